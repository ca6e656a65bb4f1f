using System;
using System.Windows.Forms;

namespace EvnoMex
{
    static class Program
    {
        /// <summary>
        /// With a result file as argument the form converts it in its constructor and closes
        /// itself (quiet mode), so it is run only when still open.
        /// </summary>
        [STAThread]
        static void Main(string[] args)
        {
            Application.EnableVisualStyles();
            Application.SetCompatibleTextRenderingDefault(false);
            FormModFlowResToDfs_2012 form = new FormModFlowResToDfs_2012(args);
            if (!form.IsDisposed)
                Application.Run(form);
        }
    }
}

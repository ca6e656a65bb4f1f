/*
 * Tests the form that converts MODFLOW and MT3D result files into dfs2 and dfs3 files, driving its
 * private handlers by reflection and reading its private controls and fields. Each test writes
 * small input files whose cell values follow a known formula, runs a handler or the command-line
 * constructor, and then reads the output back through Read2 and Read3 to check individual cells.
 * Answer lets handlers that open modal dialogs run unattended. WriteModel and OpenWithModel supply
 * a name file, so resampling, no-flow masking and geometry export can be checked. The static
 * constructor runs before any form is built, so every form in the class sees its environment
 * settings.
 */
using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

namespace EvnoMex.Tests
{
    public class ProgramTests
    {
        /// <summary>
        /// Value the tests expect in cells the converter has deleted: no-flow cells once a name
        /// file is read, and columns beyond the trial limit.
        /// </summary>
        const float Nd = 1e-35f;

        static ProgramTests()
        {
            // Usage tracking talks to a closed port, and Log.Display finds the notepad stand-in.
            Environment.SetEnvironmentVariable("EVNOMEX_USAGE_API", "http://127.0.0.1:9/api/");
            // The stubs folder sits one level above the test binaries' folder; putting it first in
            // PATH makes it win over any program of the same name further along.
            string stubs = Path.GetFullPath(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "..", "stubs"));
            Environment.SetEnvironmentVariable("PATH", stubs + Path.PathSeparator + Environment.GetEnvironmentVariable("PATH"));
        }

        /// <summary>
        /// Looks for a non-public instance method whose parameter types match the runtime types of
        /// args, with a null argument counted as object, and falls back to the (object, EventArgs)
        /// handler signature. For example, Call(form, "button_FileIn_Click", path) looks for a
        /// method taking a string. If neither lookup matches, m is null and Invoke throws.
        /// </summary>
        static object Call(object o, string name, params object[] args)
        {
            MethodInfo m = o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, args.Select(a => a == null ? typeof(object) : a.GetType()).ToArray(), null)
                ?? o.GetType().GetMethod(name, BindingFlags.NonPublic | BindingFlags.Instance, null, new[] { typeof(object), typeof(EventArgs) }, null);
            return m.Invoke(o, args);
        }
        static T F<T>(object o, string name) { return ToolsTests.Field<T>(o, name); }

        /// <summary>
        /// Runs action while a timer answers its modal dialog, as a user would: a file dialog gets
        /// fileName and Open, a message box OK, whose text is returned.
        /// </summary>
        internal static string Answer(Action action, FileDialog dialog, string fileName)
        {
            // Stays null when no message box appears before action returns.
            string seen = null;
            // A Windows Forms timer raises Tick on the UI thread, and the modal loop of a dialog
            // or message box keeps pumping messages, so this handler runs while action is blocked
            // inside that dialog.
            Timer timer = new Timer() { Interval = 300 };
            timer.Tick += (s, e) =>
            {
                // Copied to an array first, because closing a form changes Application.OpenForms
                // while it is being enumerated.
                foreach (Form f in Application.OpenForms.Cast<Form>().ToArray())
                    if (f.GetType().Name == "MessageBoxForm")
                    {
                        // Stops at the first message box, so no later message box is closed;
                        // answering a file dialog does not stop the timer.
                        timer.Stop();
                        // Reads the text from a private field of the message box's form class, so
                        // this depends on that internal field name.
                        seen = (string)f.GetType().GetField("msgbox_text", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(f);
                        f.Close();
                    }
                // The dialog's inner form is only visible while the dialog is open; until then,
                // ticks leave it alone.
                if (dialog != null && F<Form>(dialog, "form").Visible)
                {
                    // Typing the path into the name box and clicking Open gives the dialog its
                    // answer the way a user would.
                    F<ComboBox>(dialog, "fileNameComboBox").Text = fileName;
                    F<Button>(dialog, "openSaveButton").PerformClick();
                }
            };
            timer.Start();
            action();
            timer.Stop();
            return seen;
        }

        /// <summary>
        /// A MODFLOW binary head file (or MT3D .ucn): value 100 * layer + 10 * row + column + step,
        /// and -999 in the first cell of layer 1.
        /// </summary>
        internal static void WriteBinary(string fn, int prec, string text, int nlay, int nrow, int ncol, int nsteps, bool ucn)
        {
            // Each step writes one record per layer, with layers ascending inside ascending steps.
            using (BinaryWriter w = new BinaryWriter(File.Create(fn)))
                for (int t = 1; t <= nsteps; t++)
                    for (int lay = 1; lay <= nlay; lay++)
                    {
                        // A .ucn record starts with one extra integer, ahead of the step and the
                        // period.
                        if (ucn) w.Write(1);
                        // The step is always 1 and the period is t, so the form lists step t as "1
                        // , t , t" once the time t is added.
                        w.Write(1); w.Write(t);
                        // A head record carries two times and a .ucn record one; each is t,
                        // written in 4 bytes for prec 1 and in 8 otherwise.
                        for (int k = ucn ? 1 : 0; k < 2; k++) { if (prec == 1) w.Write((float)t); else w.Write((double)t); }
                        // The label is right-aligned in 16 characters; with the writer's default
                        // UTF-8 encoding, these plain letters take one byte each.
                        w.Write(text.PadLeft(16).ToCharArray());
                        // The column count comes before the row count, followed by the 1-based
                        // layer number.
                        w.Write(ncol); w.Write(nrow); w.Write(lay);
                        for (int i = 0; i < nrow; i++)
                            for (int j = 0; j < ncol; j++)
                            {
                                // Row and column indices are 0-based here, while the layer is
                                // 1-based: layer 2, row index 1, column index 2 at step 2 gives
                                // 200 + 10 + 2 + 2 = 214.
                                double v = lay == 1 && i == 0 && j == 0 ? -999 : 100 * lay + 10 * i + j + t;
                                if (prec == 1) w.Write((float)v); else w.Write(v);
                            }
                    }
        }

        /// <summary>
        /// Sets the item and the time step before ReadHeader, so Values holds that item at that
        /// step; in Read3, kZ also picks the z layer. The reader is closed before returning, and
        /// the asserts then read its header fields and Values.
        /// </summary>
        internal static DFS2_2016r Read2(string fn, int kI, int kT)
        {
            DFS2_2016r d = new DFS2_2016r() { FilePath = Path.GetDirectoryName(fn), FileName = Path.GetFileName(fn), kI = kI, kT = kT };
            d.ReadHeader(false, true);
            d.Close();
            return d;
        }
        internal static DFS3_2016r Read3(string fn, int kI, int kT, int kZ)
        {
            DFS3_2016r d = new DFS3_2016r() { FilePath = Path.GetDirectoryName(fn), FileName = Path.GetFileName(fn), kI = kI, kT = kT, kZ = kZ };
            d.ReadHeader(false, true);
            d.Close();
            return d;
        }

        [Fact]
        public void StartOpensTheMainWindowInTrialMode()
        {
            // Built with no arguments, the form stays open for the user instead of converting.
            using (FormModFlowResToDfs_2012 form = new FormModFlowResToDfs_2012(new string[0]))
            {
                form.Show();
                Assert.Equal(new[] { "Result File", "Grid" }, F<TabControl>(form, "tabControl1").TabPages.Cast<TabPage>().Select(p => p.Text));
                Assert.Equal("About", F<ToolStripMenuItem>(form, "licenseToolStripMenuItem").Text);
                Registration reg = F<Registration>(form, "_currentRegistration");
                Assert.False(reg.OkFullFunctionality);
                // The fourth registration path is the folder where the usage csv is kept.
                Assert.Equal(Registration.GetGartenixToolboxPath(), reg.FilePath[3]);
                Assert.NotNull(F<UsageTracking>(form, "_UT"));
                Assert.False(F<Button>(form, "button_Execute").Enabled);
                string csv = Path.Combine(reg.FilePath[3], "usagetmp");
                // The csv may already hold lines from earlier runs, so only its growth is checked.
                int before = File.Exists(csv) ? File.ReadAllLines(csv).Length : 0;
                // Closing the form is what records the session's usage line.
                form.Close();
                // The service is down, so the session's executions go to the local csv.
                Assert.Equal(before + 1, File.ReadAllLines(csv).Length);
            }
        }

        [Fact]
        public void OpeningResultFilesFillsItemsTimeStepsDimensionsAndLog()
        {
            string dir = ToolsTests.TempDir();
            // Heads with 2 layers, 3 rows, 4 columns and 2 steps in single precision; c.ucn and
            // d.ucn hold the same concentration grid in single and double precision.
            WriteBinary(Path.Combine(dir, "h.hds"), 1, "HEAD", 2, 3, 4, 2, false);
            WriteBinary(Path.Combine(dir, "c.ucn"), 1, "CONCENTRATION", 1, 2, 2, 3, true);
            WriteBinary(Path.Combine(dir, "d.ucn"), 2, "CONCENTRATION", 1, 2, 2, 3, true);
            using (FormModFlowResToDfs_2012 form = new FormModFlowResToDfs_2012(new string[0]))
            {
                // Call picks the handler overload that takes the path itself, so no open dialog is
                // involved.
                Call(form, "button_FileIn_Click", Path.Combine(dir, "h.hds"));
                CheckedListBox items = F<CheckedListBox>(form, "checkedListBox_ItemList");
                Assert.Equal(new[] { "HEAD" }, items.Items.Cast<string>());
                Assert.Equal(1, items.CheckedItems.Count);
                Assert.Equal(new[] { " 1 , 1 , 1", " 1 , 2 , 2" }, F<ListBox>(form, "listBox_TimeSteps").Items.Cast<string>());
                // The order is items, species, steps, columns, rows, layers; a head file has no
                // species, hence 0.
                Assert.Equal(new[] { "1", "0", "2", "4", "3", "2" }, new[] { "textBox_Items", "textBox_Species", "textBox_TimeSteps", "textBox_Columns", "textBox_Rows", "textBox_Layers" }.Select(n => F<TextBox>(form, n).Text));
                Assert.True(F<Button>(form, "button_Execute").Enabled);
                // Each read leaves a log next to the input, named by appending .log.
                Assert.Contains("MODFLOW result file read successfully.", File.ReadAllText(Path.Combine(dir, "h.hds.log")));

                // Both precisions must give 1 item, 1 species, 3 steps, 2 columns, 2 rows and 1
                // layer.
                foreach (string ucn in new[] { "c.ucn", "d.ucn" })
                {
                    Call(form, "button_FileIn_Click", Path.Combine(dir, ucn));
                    Assert.Equal(new[] { "1", "1", "3", "2", "2", "1" }, new[] { "textBox_Items", "textBox_Species", "textBox_TimeSteps", "textBox_Columns", "textBox_Rows", "textBox_Layers" }.Select(n => F<TextBox>(form, n).Text));
                    Assert.Contains("data are concentrations", File.ReadAllText(Path.Combine(dir, ucn + ".log")));
                }
            }
        }

        [Fact]
        public void FormattedResultsOpenAndConvertWhenTheBinaryReaderRefusesThem()
        {
            string dir = ToolsTests.TempDir();
            // A formatted head file with the same record layout as the binary one, holding -100 *
            // layer - 10 * row - column - step.
            using (StreamWriter w = new StreamWriter(Path.Combine(dir, "m.fhd")))
                for (int t = 1; t <= 2; t++)
                    for (int lay = 1; lay <= 2; lay++)
                    {
                        // The header holds step 1, period t, two times t, label HEAD, 3 columns, 2
                        // rows, the layer and the format (2F8.2), which means two 8-character
                        // values per line.
                        w.WriteLine("    1    {0}  {0}.000000E+00  {0}.000000E+00            HEAD     3     2     {1} (2F8.2)", t, lay);
                        for (int i = 0; i < 2; i++)
                            w.WriteLine(string.Concat(Enumerable.Range(0, 3).Select(j => (-100.0 * lay - 10 * i - j - t).ToString("0.00").PadLeft(8)).Select((s, j) => j == 2 ? "\n" + s : s)));
                    }
            // Neither binary nor formatted, to reach the refusal path.
            File.WriteAllText(Path.Combine(dir, "x.txt"), "not a result file\n");
            // A file argument converts the file without the user.
            new FormModFlowResToDfs_2012(new[] { Path.Combine(dir, "m.fhd") });
            Assert.Contains("File is in ASCII format.", File.ReadAllText(Path.Combine(dir, "m.fhd.log")));
            // Item 1 is layer 2 and step index 1 is the second step; the first dfs2 row is model
            // row 1, e.g. -200 - 10 - 0 - 2 = -212.
            DFS2_2016r d = Read2(Path.Combine(dir, "m_fhd.dfs2"), 1, 1);
            // Formatted heads give one item per layer, named by the label and the layer number.
            Assert.Equal(new[] { "HEAD, layer 1", "HEAD, layer 2" }, d.NameI);
            // Layer 2, step 2; model row 0 is the last dfs2 row.
            Assert.Equal(new float[,] { { -212, -213, -214 }, { -202, -203, -204 } }, d.Values);

            new FormModFlowResToDfs_2012(new[] { Path.Combine(dir, "x.txt") });
            Assert.Contains("File does not seems to be in ASCII format, neither.", File.ReadAllText(Path.Combine(dir, "x.txt.log")));
            // A refused input produces no output file.
            Assert.False(File.Exists(Path.Combine(dir, "x_txt.dfs2")));
        }

        [Fact]
        public void ConvertOnASquareGridFlipsRowsAndLayersAndKeepsTheTrialBlock()
        {
            string dir = ToolsTests.TempDir();
            // 52 columns take the grid past the 50 columns kept in trial mode.
            WriteBinary(Path.Combine(dir, "h.hds"), 1, "HEAD", 2, 3, 52, 2, false);
            using (FormModFlowResToDfs_2012 form = new FormModFlowResToDfs_2012(new string[0]))
            {
                Call(form, "button_FileIn_Click", Path.Combine(dir, "h.hds"));
                Call(form, "button_Execute_Click", null, EventArgs.Empty);
                Assert.Equal("dfs2 and dfs3 files created succesfully.", F<ToolStripStatusLabel>(form, "toolStripStatusLabel1").Text);
                Assert.Equal(100, F<ToolStripProgressBar>(form, "toolStripProgressBar1").Value);
            }
            DFS2_2016r d = Read2(Path.Combine(dir, "h_hds.dfs2"), 1, 1);
            // The square grid keeps the model grid: 52 by 3 cells, one item per layer, two steps.
            Assert.Equal(new object[] { 52, 3, 2, 2 }, new object[] { d.nX, d.nY, d.nI, d.nT });
            // Layer 2, step 2: model row 0 is the top dfs2 row; columns past the free 50 are deleted.
            Assert.Equal(new float[] { 202, 203, 271, Nd }, new[] { d.Values[2, 0], d.Values[2, 1], d.Values[0, 49], d.Values[0, 50] });
            // kZ 1 is the upper of the two z layers and kT 0 is the first step.
            DFS3_2016r c = Read3(Path.Combine(dir, "h_hds.dfs3"), 0, 0, 1);
            Assert.Equal(new object[] { 2, 1, "HEAD" }, new object[] { c.nZ, c.nI, c.NameI[0] });
            // Model layer 1 is the top z layer; without a name file -999 is kept.
            Assert.Equal(new float[] { -999, 102, 121 }, new[] { c.Values[2, 0], c.Values[2, 1], c.Values[0, 0] });
        }

        [Fact]
        public void QuietModeConvertsHeadsAndBudgetsAndExits()
        {
            string dir = ToolsTests.TempDir();
            // Double precision with 2 layers, 2 rows, 3 columns and one step.
            WriteBinary(Path.Combine(dir, "d.hds"), 2, "HEAD", 2, 2, 3, 1, false);
            using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "f.cbc"))))
                foreach (string text in new[] { "FLOW RIGHT FACE", "CONSTANT HEAD" })
                {
                    // A full budget record: step 1, period 1, the label, then 3 columns, 2 rows
                    // and 2 layers, followed by all 12 cells layer by layer.
                    w.Write(1); w.Write(1); w.Write(text.PadLeft(16).ToCharArray());
                    w.Write(3); w.Write(2); w.Write(2);
                    // The conditional mixes int and float, so both records are written as floats,
                    // and CONSTANT HEAD holds 0, -1, ..., -11.
                    for (int k = 0; k < 12; k++) w.Write(text == "CONSTANT HEAD" ? -k : (float)k);
                }
            using (BinaryWriter w = new BinaryWriter(File.Open(Path.Combine(dir, "f.cbc"), FileMode.Append)))
            {
                // Compact record with a layer indicator array (code 3): all layers, then all values.
                w.Write(1); w.Write(1); w.Write("RECHARGE".PadLeft(16).ToCharArray());
                // 3 columns and 2 rows, then the negative layer count -2 that marks the compact
                // form, record type 3, and three time fields of 1.
                w.Write(3); w.Write(2); w.Write(-2); w.Write(3); w.Write(1f); w.Write(1f); w.Write(1f);
                // One layer number per cell, row by row: layer 2 gets cell 0 (value 1) and cell 5
                // (value 6), and the other cells go to layer 1.
                foreach (int lay in new[] { 2, 1, 1, 1, 1, 2 }) w.Write(lay);
                for (int k = 1; k <= 6; k++) w.Write((float)k);
            }
            FormModFlowResToDfs_2012 head = new FormModFlowResToDfs_2012(new[] { Path.Combine(dir, "d.hds") });
            // With a file argument, the constructor converts the file and disposes the form by
            // itself.
            Assert.True(head.IsDisposed);
            // Layer 1 holds -999, 102, 103 in row 0 and 111, 112, 113 in row 1, listed last row
            // first; -999 stays because no name file was read.
            Assert.Equal(new float[,] { { 111, 112, 113 }, { -999, 102, 103 } }, Read2(Path.Combine(dir, "d_hds.dfs2"), 0, 0).Values);
            new FormModFlowResToDfs_2012(new[] { Path.Combine(dir, "f.cbc") });
            // Item 1 is CONSTANT HEAD and z 0 is the bottom layer.
            DFS3_2016r c = Read3(Path.Combine(dir, "f_cbc.dfs3"), 1, 0, 0);
            Assert.Equal(new[] { "FLOW RIGHT FACE", "CONSTANT HEAD", "RECHARGE" }, c.NameI);
            // Bottom z layer is model layer 2 (cells 6 to 11), rows flipped.
            Assert.Equal(new float[,] { { -9, -10, -11 }, { -6, -7, -8 } }, c.Values);
            // RECHARGE in layer 2 has 1 at row 0, column 0 and 6 at row 1, column 2; cells
            // assigned to layer 1 read 0 here.
            Assert.Equal(new float[,] { { 0, 0, 6 }, { 1, 0, 0 } }, Read3(Path.Combine(dir, "f_cbc.dfs3"), 2, 0, 0).Values);
        }

        /// <summary>
        /// Two layers of 3 rows (DELC 30, 10, 10) and 4 columns (DELR 10, 20, 10, 20), two stress
        /// periods, HNOFLO -999; top 100, bottoms 50 (40 in the last cell) and 0 (OPEN/CLOSE).
        /// </summary>
        internal static string WriteModel(string dir)
        {
            File.WriteAllText(Path.Combine(dir, "m.nam"), "# name file\nLIST 2 m.lst\nBAS6 1 m.ba6\nDIS 3 m.dis\n");
            // "2 3 4 2 4 2" sets NLAY, NROW, NCOL and NPER, then ITMUNI 4 and LENUNI 2, followed
            // by one LAYCBD flag per layer; "30 2*10" uses a repeat count to give 30, 10, 10; the
            // periods last 10 and 365.25.
            File.WriteAllText(Path.Combine(dir, "m.dis"), "# dis\n 2 3 4 2 4 2\n 0 0\nINTERNAL 1.0 (FREE) 0\n10 20 10 20\nINTERNAL 1.0 (FREE) 0\n 30 2*10\nCONSTANT 100.0\n" +
                "INTERNAL 1.0 (FREE) 0\n50 50 50 50\n50 50 50 50\n50 50 50 40\nOPEN/CLOSE bot2.txt 1.0 (FREE) 0\n 10.0 1 1.0 SS\n 365.25 12 1.2 TR\n");
            // The bottoms of layer 2, all 12 zero, are read from the file named on the OPEN/CLOSE
            // line.
            File.WriteAllText(Path.Combine(dir, "bot2.txt"), "12*0\n");
            // Layer 1's IBOUND is 0 only at row 0, column 0, layer 2 is all active, HNOFLO is
            // -999, and both starting heads are 90.
            File.WriteAllText(Path.Combine(dir, "m.ba6"), "# bas\nFREE\nINTERNAL 1 (FREE) 0\n0 1 1 1\n1 1 1 1\n1 1 1 1\nCONSTANT 1\n-999.0\nCONSTANT 90\nCONSTANT 90\n");
            return Path.Combine(dir, "m.nam");
        }

        static FormModFlowResToDfs_2012 OpenWithModel(string dir, int ncol)
        {
            // A column count other than 4 disagrees with the model.
            WriteBinary(Path.Combine(dir, "h.hds"), 1, "HEAD", 2, 3, ncol, 2, false);
            string nam = WriteModel(dir);
            FormModFlowResToDfs_2012 form = new FormModFlowResToDfs_2012(new string[0]);
            // Shown first, since the name file is picked through a modal dialog that Answer fills
            // in.
            form.Show();
            Call(form, "button_FileIn_Click", Path.Combine(dir, "h.hds"));
            F<RadioButton>(form, "radioButton_Resampling").Checked = true;
            // The open dialog receives the name file's path and is confirmed.
            Answer(() => Call(form, "button_InputFileIn_Click", null, EventArgs.Empty), F<OpenFileDialog>(form, "openFileDialog_InputFileIn"), nam);
            return form;
        }

        [Fact]
        public void NameFileShowsTheModelAndProposesACellSize()
        {
            string model = ToolsTests.TempDir();
            using (FormModFlowResToDfs_2012 form = OpenWithModel(model, 4))
            {
                // The extent is 10 + 20 + 10 + 20 = 60 by 30 + 10 + 10 = 50, so a cell size of 10
                // gives 6 columns and 5 rows.
                Assert.Equal(new[] { "2", "3", "4", "2", "10", "30", "10", "20", "2 - meters", "10", "365.25", "4 - days", "-999", "10", "6", "5" },
                    new[] { "NLAY", "NROW", "NCOL", "NPER", "DELRmin", "DELRmax", "DELCmin", "DELCmax", "LENUNI", "PERLENmin", "PERLENmax", "ITMUNI", "HNOFLO", "cellsizeOut", "nXOut", "nYOut" }
                    .Select(n => F<TextBox>(form, "textBox_" + n).Text));
                // Editing the cell size recomputes the counts: 60 / 5 = 12 and 50 / 5 = 10.
                F<TextBox>(form, "textBox_cellsizeOut").Text = "5";
                Assert.Equal(new[] { "12", "10" }, new[] { "nXOut", "nYOut" }.Select(n => F<TextBox>(form, "textBox_" + n).Text));
                // A name file without a DIS package is refused and the boxes are cleared.
                string dir = ToolsTests.TempDir();
                File.WriteAllText(Path.Combine(dir, "bad.nam"), "BAS6 1 m.ba6\n");
                // The error arrives as a message box, whose text Answer returns.
                string message = Answer(() => Call(form, "button_InputFileIn_Click", null, EventArgs.Empty), F<OpenFileDialog>(form, "openFileDialog_InputFileIn"), Path.Combine(dir, "bad.nam"));
                Assert.StartsWith("Error encountered while reading MODFLOW Name file", message);
                Assert.Equal("0", F<TextBox>(form, "textBox_NLAY").Text);
                // So is one whose DIS package reads but whose BAS6 package is missing.
                File.WriteAllText(Path.Combine(model, "nobas.nam"), "DIS 3 m.dis\n");
                // nobas.nam sits in the model folder so that its DIS entry finds m.dis.
                message = Answer(() => Call(form, "button_InputFileIn_Click", null, EventArgs.Empty), F<OpenFileDialog>(form, "openFileDialog_InputFileIn"), Path.Combine(model, "nobas.nam"));
                Assert.StartsWith("Error encountered while", message);
                Assert.Equal("0", F<TextBox>(form, "textBox_NLAY").Text);
            }
        }

        [Fact]
        public void ResamplingUsesTheRealGridMasksNoFlowAndRefusesAMismatch()
        {
            string dir = ToolsTests.TempDir();
            using (FormModFlowResToDfs_2012 form = OpenWithModel(dir, 4))
            {
                // The first run uses the default interpolation.
                Call(form, "button_Execute_Click", null, EventArgs.Empty);
                DFS2_2016r nn = Read2(Path.Combine(dir, "h_hds.dfs2"), 0, 0);
                Assert.Equal(new object[] { 6, 5, 10f }, new object[] { nn.nX, nn.nY, nn.dX });
                // The top output row is model row 0 of layer 1 at step 1; columns of widths 10,
                // 20, 10, 20 span 1, 2, 1 and 2 output cells, giving 102, 102, 103, 104, 104 after
                // the inactive first cell.
                Assert.Equal(new float[] { Nd, 102, 102, 103, 104, 104 }, Enumerable.Range(0, 6).Select(j => nn.Values[4, j]));
                // The bottom row is model row 2, holding 100 + 20 + column + 1.
                Assert.Equal(new float[] { 121, 122, 122, 123, 124, 124 }, Enumerable.Range(0, 6).Select(j => nn.Values[0, j]));
                F<ComboBox>(form, "comboBox_Interpolation").SelectedIndex = 1;
                // The outputs of the previous run, including the geometry file, are removed before
                // each rerun.
                File.Delete(Path.Combine(dir, "h_hds.dfs2"));
                File.Delete(Path.Combine(dir, "h_hds.dfs3"));
                File.Delete(Path.Combine(dir, "m_nam.dfs3"));
                Call(form, "button_Execute_Click", null, EventArgs.Empty);
                DFS2_2016r bl = Read2(Path.Combine(dir, "h_hds.dfs2"), 0, 0);
                // The output cell centre at x = 15 lies between the model column centres 5 (121)
                // and 20 (122), so 121 + (15 - 5) / 15 = 121 + 2/3.
                Assert.Equal(121 + 2 / 3.0, bl.Values[0, 1], 4);
                Assert.Equal(Nd, bl.Values[4, 0]);
                // A grid coarser than the model's, over both steps: each value is one more at step 2.
                F<TextBox>(form, "textBox_cellsizeOut").Text = "30";
                foreach (string f in new[] { "h_hds.dfs2", "h_hds.dfs3", "m_nam.dfs3" })
                    File.Delete(Path.Combine(dir, f));
                Call(form, "button_Execute_Click", null, EventArgs.Empty);
                // WriteBinary adds the step to every value, so any weighted average of cells rises
                // by exactly 1 from step 0 to step 1.
                Assert.Equal(Read2(Path.Combine(dir, "h_hds.dfs2"), 1, 0).Values[0, 1] + 1, Read2(Path.Combine(dir, "h_hds.dfs2"), 1, 1).Values[0, 1], 3);
            }
            using (FormModFlowResToDfs_2012 form = OpenWithModel(ToolsTests.TempDir(), 5))
            {
                // Only a message box appears here, so no file dialog is passed.
                string message = Answer(() => Call(form, "button_Execute_Click", null, EventArgs.Empty), null, null);
                Assert.StartsWith("Grid Mistmatch.", message);
                Assert.Contains("Number of columns: 4 != 5", message);
                // After the mismatch, the form turns resampling off.
                Assert.False(F<RadioButton>(form, "radioButton_Resampling").Checked);
            }
        }

        [Fact]
        public void TheDisGeometryGoesToADfs3WithTopBottomAndThickness()
        {
            string dir = ToolsTests.TempDir();
            using (FormModFlowResToDfs_2012 form = OpenWithModel(dir, 4))
            {
                F<RadioButton>(form, "radioButton_SquareGrid").Checked = true;
                Call(form, "button_Execute_Click", null, EventArgs.Empty);
            }
            DFS3_2016r top = Read3(Path.Combine(dir, "m_nam.dfs3"), 0, 0, 1);
            // One step, two z layers and 4 by 3 cells: the model grid itself.
            Assert.Equal(new object[] { "Top", "Bottom", "Thickness", 1, 2, 4, 3 }, new object[] { top.NameI[0], top.NameI[1], top.NameI[2], top.nT, top.nZ, top.nX, top.nY });
            Assert.Equal(100f, top.Values[0, 0]);
            // Item 1 at z 1 is the bottom of layer 1: 50 in the last column of the top row and 40
            // in dfs3 row 0, which is model row 2.
            Assert.Equal(new float[] { 50, 40 }, new[] { Read3(Path.Combine(dir, "m_nam.dfs3"), 1, 0, 1).Values[1, 3], Read3(Path.Combine(dir, "m_nam.dfs3"), 1, 0, 1).Values[0, 3] });
            // Thickness is top minus bottom: 100 - 40 = 60 in layer 1 and 40 - 0 = 40 in layer 2
            // at the same cell.
            Assert.Equal(new float[] { 60, 40 }, new[] { Read3(Path.Combine(dir, "m_nam.dfs3"), 2, 0, 1).Values[0, 3], Read3(Path.Combine(dir, "m_nam.dfs3"), 2, 0, 0).Values[0, 3] });
            // With the name file read, no-flow cells of the results are deleted in the square grid too.
            Assert.Equal(Nd, Read2(Path.Combine(dir, "h_hds.dfs2"), 0, 0).Values[2, 0]);
        }

        [Fact]
        public void EscapeAbortsRecentFoldersAndOneItemStaysChecked()
        {
            string dir1 = ToolsTests.TempDir(), dir2 = ToolsTests.TempDir();
            // Two head files in separate folders, so the recent-folder list gets two entries.
            WriteBinary(Path.Combine(dir1, "a.hds"), 1, "HEAD", 1, 2, 2, 1, false);
            WriteBinary(Path.Combine(dir2, "b.hds"), 1, "HEAD", 2, 3, 4, 5, false);
            using (FormModFlowResToDfs_2012 form = new FormModFlowResToDfs_2012(new string[0]))
            {
                form.Show();
                Call(form, "button_FileIn_Click", Path.Combine(dir1, "a.hds"));
                Call(form, "button_FileIn_Click", Path.Combine(dir2, "b.hds"));
                ComboBox paths = F<ComboBox>(form, "comboBox_PathIn");
                // The most recent folder comes first and is selected.
                Assert.Equal(new[] { dir2, dir1 }, paths.Items.Cast<string>().Take(2));
                Assert.Equal(0, paths.SelectedIndex);

                CheckedListBox items = F<CheckedListBox>(form, "checkedListBox_ItemList");
                items.SetItemChecked(0, false);
                // The handler is called by hand after the only item is unchecked; it checks the
                // item again and reports why.
                Call(form, "checkedListBox_ItemList_SelectedIndexChanged", null, EventArgs.Empty);
                Assert.True(items.GetItemChecked(0));
                Assert.Equal("At least one item must be checked", F<ToolStripStatusLabel>(form, "toolStripStatusLabel1").Text);
                Assert.True(F<Button>(form, "button_Execute").Enabled);

                // The Escape key press is delivered from a timer tick on the UI thread.
                Timer escape = new Timer() { Interval = 1 };
                escape.Tick += (s, e) => { escape.Stop(); Call(form, "FormModFlowResToDfs_KeyDown", form, new KeyEventArgs(Keys.Escape)); };
                escape.Start();
                // Sleeping past the 1 ms interval makes the tick due before the conversion starts,
                // so it runs once the conversion processes messages.
                System.Threading.Thread.Sleep(50);
                Call(form, "button_Execute_Click", null, EventArgs.Empty);
                Assert.Equal("Process aborted by user...", F<ToolStripStatusLabel>(form, "toolStripStatusLabel1").Text);
                // Opening each output with exclusive access succeeds only if the aborted run has
                // released it; otherwise File.Open throws.
                foreach (string f in new[] { "b_hds.dfs2", "b_hds.dfs3" })
                    using (File.Open(Path.Combine(dir2, f), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            }
        }
    }
}

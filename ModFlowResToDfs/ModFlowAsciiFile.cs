using System.Linq;

namespace EvnoMex
{
    /// <summary>
    /// MODFLOW formatted array output saved with labels (head or drawdown "SAVE FORMAT ... LABEL").
    /// Each record is a header line KSTP KPER PERTIM TOTIM TEXT NCOL NROW ILAY FMTIN, followed by
    /// NCOL x NROW values, row by row, each row starting on a new line and wrapped over lines as
    /// the format put them.
    /// </summary>
    public class ModFlowAsciiFile
    {
        public string FileName;
        public string FilePath;
        public System.IO.StreamReader AsciiFile;

        public int nCol;
        public int nRow;
        public int nLay;
        public int nTimeSteps;
        public int nText;

        //For reading
        public int nHeaders;
        public int[] kstpH;
        public int[] kperH;
        public int[] inlayH;
        public float[] pertimH;
        public float[] totimH;
        public string[] textH;

        //Unique (participating) Kper Kstep Time Steps
        public int[] kstpU;
        public int[] kperU;
        public float[] totimU;
        public string[] textU;
        public string sLogMessage;

        public ModFlowAsciiFile()
        {
            FileName = ""; FilePath = "";
            AsciiFile = null;
            nCol = 0; nRow = 0; nLay = 0; nTimeSteps = 0; nText = 0; nHeaders = 0;
            kstpH = null; kperH = null; inlayH = null; pertimH = null; totimH = null; textH = null;
            kstpU = null; kperU = null; totimU = null; textU = null;
            sLogMessage = "";
        }

        /// <summary>
        /// Walks every record once, checking each header and the count of its values, and
        /// collects the distinct kstp/kper combinations in order of appearance. A file that is not
        /// formatted output gives false, and sLogMessage says why.
        /// </summary>
        public bool ReadHeader()
        {
            bool ok = true;
            System.Collections.Generic.List<int> kstp = new System.Collections.Generic.List<int>(), kper = new System.Collections.Generic.List<int>(), ilay = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<float> pertim = new System.Collections.Generic.List<float>(), totim = new System.Collections.Generic.List<float>();
            System.Collections.Generic.List<string> text = new System.Collections.Generic.List<string>();
            System.Collections.Generic.List<int> kstpT = new System.Collections.Generic.List<int>(), kperT = new System.Collections.Generic.List<int>();
            System.Collections.Generic.List<float> totimT = new System.Collections.Generic.List<float>();
            try
            {
                AsciiFile = new System.IO.StreamReader(System.IO.Path.Combine(FilePath, FileName));
                int k1, k2, il, nc, nr;
                float t1, t2;
                string tx;
                while (ReadRecord(AsciiFile, out k1, out k2, out t1, out t2, out tx, out nc, out nr, out il, null))
                {
                    sLogMessage += tx + ", kstp=" + k1.ToString("0") + ", kper=" + k2.ToString("0") + ", pertim=" + t1.ToString() + ", totim=" + t2.ToString() + ", ncol=" + nc.ToString("0") + ", nrow=" + nr.ToString("0") + ", ilay=" + il.ToString("0") + " - header read." + System.Environment.NewLine;
                    // As in the binary reader, a new time step starts when kstp or kper changes.
                    if (kstp.Count == 0 || kstp[kstp.Count - 1] != k1 || kper[kper.Count - 1] != k2)
                    {
                        kstpT.Add(k1); kperT.Add(k2); totimT.Add(t2);
                    }
                    kstp.Add(k1); kper.Add(k2); pertim.Add(t1); totim.Add(t2); text.Add(tx); ilay.Add(il);
                    nCol = nc; nRow = nr;
                }
                ok = kstp.Count > 0;
                if (!ok) sLogMessage += "No formatted record found." + System.Environment.NewLine;
                else sLogMessage += "Reading header completed." + System.Environment.NewLine;
            }
            catch (System.Exception ex)
            {
                sLogMessage += "Reading header NOT completed: record " + (kstp.Count + 1).ToString("0") + " is not formatted output. " + ex.Message + System.Environment.NewLine;
                ok = false;
            }
            if (AsciiFile != null)
            {
                try { AsciiFile.Close(); }
                catch { }
                AsciiFile = null;
            }

            if (ok)
            {
                nHeaders = kstp.Count;
                kstpH = kstp.ToArray(); kperH = kper.ToArray(); inlayH = ilay.ToArray(); pertimH = pertim.ToArray(); totimH = totim.ToArray(); textH = text.ToArray();
                nTimeSteps = kstpT.Count;
                kstpU = kstpT.ToArray(); kperU = kperT.ToArray(); totimU = totimT.ToArray();
                nLay = inlayH.Max();
                textU = Math1D.DeleteRepeated(textH);
                nText = textU.Length;
            }
            else
            {
                nCol = 0; nRow = 0; nLay = 0; nTimeSteps = 0; nText = 0; nHeaders = 0;
                kstpH = null; kperH = null; inlayH = null; pertimH = null; totimH = null; textH = null;
                kstpU = null; kperU = null; totimU = null; textU = null;
            }
            return ok;
        }

        /// <summary>
        /// Reads all consecutive records that share the kstp/kper of header kHeaders0 into
        /// values[text, 0, layer - 1, row, column], and returns the index of the first record of
        /// the next time step. As in the binary reader, the file opens when kHeaders0 is 0 and
        /// stays open between calls.
        /// </summary>
        public int ReadValuesNextTimeStep(int kHeaders0, ref float[,,,,] values)
        {
            int kHeaders = kHeaders0;
            try
            {
                if (kHeaders0 == 0)
                    AsciiFile = new System.IO.StreamReader(System.IO.Path.Combine(FilePath, FileName));
                while (kHeaders < nHeaders && kstpH[kHeaders0] == kstpH[kHeaders] && kperH[kHeaders0] == kperH[kHeaders])
                {
                    int k1, k2, il, nc, nr;
                    float t1, t2;
                    string tx;
                    float[,] m2D = new float[nRow, nCol];
                    ReadRecord(AsciiFile, out k1, out k2, out t1, out t2, out tx, out nc, out nr, out il, m2D);
                    int indT = System.Array.IndexOf(textU, tx);
                    for (int j = 0; j < nRow; j++)
                        for (int i = 0; i < nCol; i++)
                            values[indT, 0, il - 1, j, i] = m2D[j, i];
                    sLogMessage += tx + ", kstp=" + k1.ToString("0") + ", kper=" + k2.ToString("0") + ", ilay=" + il.ToString("0") + " - values read." + System.Environment.NewLine;
                    kHeaders++;
                }
            }
            catch (System.Exception ex)
            {
                sLogMessage += "Reading NOT completed." + System.Environment.NewLine;
                sLogMessage += "  " + ex + System.Environment.NewLine;
                kHeaders = nHeaders + 1;
            }
            if (kHeaders >= nHeaders && AsciiFile != null)
            {
                try { AsciiFile.Close(); }
                catch { }
                AsciiFile = null;
            }
            return kHeaders;
        }

        /// <summary>
        /// Reads one record: false at the end of the file, an exception when the header or the
        /// values do not fit. The values go into m2D when given.
        /// </summary>
        static bool ReadRecord(System.IO.StreamReader sr, out int kstp, out int kper, out float pertim, out float totim, out string text, out int ncol, out int nrow, out int ilay, float[,] m2D)
        {
            kstp = 0; kper = 0; pertim = 0; totim = 0; text = ""; ncol = 0; nrow = 0; ilay = 0;
            string line = sr.ReadLine();
            while (line != null && line.Trim().Length == 0) line = sr.ReadLine();
            if (line == null) return false;
            System.Globalization.CultureInfo ci = System.Globalization.CultureInfo.InvariantCulture;
            string[] t = line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries);
            if (t.Length < 9) throw new System.FormatException("Header line expected: " + Shorten(line));
            kstp = int.Parse(t[0], ci);
            kper = int.Parse(t[1], ci);
            pertim = float.Parse(t[2], ci);
            totim = float.Parse(t[3], ci);
            // The label may hold blanks, so it is whatever stands between the times and the last
            // four fields.
            text = string.Join(" ", t, 4, t.Length - 8);
            ncol = int.Parse(t[t.Length - 4], ci);
            nrow = int.Parse(t[t.Length - 3], ci);
            ilay = System.Math.Abs(int.Parse(t[t.Length - 2], ci));
            if (kstp < 1 || kper < 1 || ncol < 1 || nrow < 1 || ilay < 1) throw new System.FormatException("Header values out of range: " + Shorten(line));
            // A format such as (10G13.5) gives the field width, so values that touch each other
            // are still told apart; without one the values are split at blanks.
            System.Text.RegularExpressions.Match fm = System.Text.RegularExpressions.Regex.Match(t[t.Length - 1], @"\d*[FEGDfegd](\d+)");
            int width = fm.Success ? int.Parse(fm.Groups[1].Value) : 0;
            for (int j = 0; j < nrow; j++)
            {
                int i = 0;
                while (i < ncol)
                {
                    line = sr.ReadLine();
                    if (line == null) throw new System.FormatException("Values missing for row " + (j + 1).ToString("0"));
                    System.Collections.Generic.List<string> v = new System.Collections.Generic.List<string>();
                    if (width > 0)
                        for (int p = 0; p < line.Length; p += width) v.Add(line.Substring(p, System.Math.Min(width, line.Length - p)));
                    else v.AddRange(line.Split(new char[] { ' ', '\t' }, System.StringSplitOptions.RemoveEmptyEntries));
                    foreach (string s in v)
                    {
                        if (s.Trim().Length == 0) continue;
                        if (i >= ncol) throw new System.FormatException("Too many values in row " + (j + 1).ToString("0"));
                        float x = float.Parse(s.Trim().Replace('D', 'E').Replace('d', 'e'), ci);
                        if (m2D != null) m2D[j, i] = x;
                        i++;
                    }
                }
            }
            return true;
        }

        static string Shorten(string line)
        {
            return line.Length > 80 ? line.Substring(0, 80) : line;
        }
    }
}

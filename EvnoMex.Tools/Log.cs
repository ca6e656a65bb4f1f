/*
 * Writes a text log through a StreamWriter that flushes after every write, and compares two log
 * files line by line while tolerating lines that vary from run to run. Open creates or overwrites
 * root plus .log in a directory and writes a header. WriteLine, Write and Flush do nothing while
 * no writer is open, and Close can show the file in Notepad first. OpenLog only records a file
 * name without opening a writer; the static Compare uses it to point two Log objects at the
 * same-named file in two directories.
 */
using System;
using System.IO;

using System.Diagnostics;

namespace EvnoMex
{
    public class Log
    {
        private StreamWriter _logwriter;
        private string sFileName;

        public Log()
        {
            _logwriter = null;
            sFileName = "";
        }

        /// <summary>
        /// Any earlier writer is closed first. On failure the writer stays null, so later writes
        /// are ignored, while sFileName keeps the new path.
        /// </summary>
        public bool Open(string path, string root, string header)
        {
            Close(false);

            sFileName = Path.Combine(path, root + ".log");
            try
            {
                _logwriter = new StreamWriter(sFileName, false);
                _logwriter.AutoFlush = true;
                _logwriter.WriteLine(header);
            }
            catch
            {
                _logwriter = null;
                return false;
            }
            return true;
        }

        public void WriteLine(string line)
        {
            if (_logwriter != null) _logwriter.WriteLine(line);
        }
        public void Write(string s)
        {
            if (_logwriter != null) _logwriter.Write(s);
        }
        public void Flush()
        {
            if (_logwriter != null) _logwriter.Flush();
        }
        public void Close(bool okDisplay)
        {
            if (_logwriter != null)
            {
                // Display runs before closing because it acts only while the writer is open.
                if (okDisplay) Display();
                _logwriter.Close();
                _logwriter = null;
            }
        }
        public void Display()
        {
            if (_logwriter != null)
            {
                _logwriter.Flush();
                string chr = '"'.ToString();
                // The path is wrapped in double quotes so that a path with spaces reaches Notepad
                // as one argument.
                Process.Start("notepad", chr + sFileName + chr);
            }
        }
        public bool IsOpen()
        {
            return _logwriter != null;
        }

        public void OpenLog(string fn)
        {
            Close(false);
            sFileName = fn;
        }
        public string GetFileName()
        {
            return sFileName;
        }
        public bool Compare(Log comp)
        {
            string fnc = comp.GetFileName();
            // Only the file-name parts must match; the directories may differ. Lines of this log
            // that carry paths, progress or timings, and the ft/day versus ft/d unit labels, are
            // skipped without checking the other line.
            if (!Path.GetFileName(sFileName).Equals(Path.GetFileName(fnc))) return false;
            //
            // Tolerance does only apply for the last decimal point
            //
            string line;
            using (StreamReader rd = new StreamReader(sFileName))
            using (StreamReader rdc = new StreamReader(fnc))
            while ((line = rd.ReadLine()) != null)
            {
                string lineComp = rdc.ReadLine();
                if (lineComp == null) return false;
                if (line.Contains("File path:"))
                {
                }
                else
                if (line.Contains("Path:"))
                {
                }
                else
                if (line.Contains("Processing"))
                {
                }
                else
                if (line.Contains("Elapsed time"))
                {
                }
                else
                if (line.Contains("Elapsed Time"))
                {
                }
                else
                if (line.Contains("( ft/day )") && lineComp.Contains("( ft/d )"))
                {
                }
                else
                if (line.Contains("( ft/d )") && lineComp.Contains("( ft/day )"))
                {
                }
                else
                if (line.Contains("Remaining ") && line.Contains("..."))
                {
                    // For progress lines only the text before "Remaining " must match.
                    if (lineComp.Contains("Remaining ") && line.Substring(0, line.IndexOf("Remaining ")).Equals(lineComp.Substring(0, lineComp.IndexOf("Remaining "))))
                    {
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                if (line.Contains("Warning: Deleting file") && lineComp.Contains("Warning: Deleting file"))
                {
                }
                else
                {
                    // A deletion warning present on only one side is dropped by reading one more
                    // line from that side.
                    if (!line.Contains("Warning: Deleting file") && lineComp.Contains("Warning: Deleting file")) lineComp = rdc.ReadLine();
                    else
                        if (line.Contains("Warning: Deleting file") && !lineComp.Contains("Warning: Deleting file")) line = rd.ReadLine();
                    // A skipped warning may have been the last line: an end of this log leaves
                    // only extra lines in comp, an end of comp leaves lines of this log unmatched.
                    if (line == null) break;
                    if (lineComp == null) return false;
                    if (!line.Equals(lineComp))
                    {
                        string[] r1 = line.Split(',');
                        string[] r2 = lineComp.Split(',');
                        // Unequal lines are split into comma fields, or into colon fields when
                        // there is no comma, and the field counts must agree.
                        if (r1.Length != r2.Length) return false;
                        if (r1.Length == 1)
                        {
                            r1 = line.Split(':');
                            r2 = lineComp.Split(':');
                            if (r1.Length != r2.Length) return false;
                        }
                        for (int k = 0; k < r1.Length; k++)
                        {
                            if (r1[k].Equals(r2[k])) continue;
                            decimal d1, d2;
                            double x1, x2;
                            bool okintd1 = decimal.TryParse(r1[k], out d1);
                            bool okintd2 = decimal.TryParse(r2[k], out d2);
                            bool okdbld1 = double.TryParse(r1[k], out x1);
                            bool okdbld2 = double.TryParse(r2[k], out x2);
                            // Fields that both parse as decimals must share their integer part, so
                            // 1.2 and 1.9 match but 1.9 and 2.0 do not. Fields that parse only as
                            // doubles, such as exponent forms, must agree when rounded to 5
                            // places.
                            if (okintd1 && okintd2)
                            {
                                if (Math.Truncate(d1) != Math.Truncate(d2)) return false;
                            }
                            else
                            if (okdbld1 && okdbld2)
                            {
                                if (Math.Round(x1, 5) != Math.Round(x2, 5)) return false;
                            }
                            else return false;
                        }
                    }
                }
            }
            // Extra trailing lines in comp are not checked.
            return true;
        }

        public static bool Compare(string fn, string path1, string path2)
        {
            Log lg1 = new Log();
            lg1.OpenLog(Path.Combine(path1, fn));
            Log lg2 = new Log();
            lg2.OpenLog(Path.Combine(path2, fn));
            return lg1.Compare(lg2);
        }
    }
}

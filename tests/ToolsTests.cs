/*
 * Tests for the program's shared tools: the About dialog, registration codes, usage tracking with
 * its local CSV fallback, log comparison, numeric and text helpers, jet colour bitmaps, and 2D/3D
 * geometry. Two helpers carry most tests: Field reads a form's private controls or an object's
 * private state by reflection, and TempDir gives each case an empty folder of its own. Tests that
 * reach the build database or the usage web service point the code at them through environment
 * variables and restore the old value in finally. The About helper also switches the process's
 * current folder, so all of this shared state needs the serial runs set below.
 */
using System;
using System.Drawing;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Xunit;

// The tests share windows, the current folder and environment settings, so they run one by one.
[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace EvnoMex.Tests
{
    public class ToolsTests
    {
        /// <summary>
        /// Walks from the runtime type up the base-type chain until some type declares a non-public
        /// instance field with this name. Reflection does not return private fields declared on a
        /// base class when queried through a derived type, so a lookup on the runtime type alone
        /// would miss them.
        /// </summary>
        internal static T Field<T>(object o, string name)
        {
            Type t = o.GetType();
            while (t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance) == null) t = t.BaseType;
            return (T)t.GetField(name, BindingFlags.NonPublic | BindingFlags.Instance).GetValue(o);
        }
        internal static string TempDir()
        {
            // Format "N" gives 32 hex digits with no dashes, so each call gets a new folder and a
            // test never sees files left by an earlier case or run.
            string d = Path.Combine(Path.GetTempPath(), "evnomex-" + Guid.NewGuid().ToString("N"));
            Directory.CreateDirectory(d);
            return d;
        }

        /// <summary>
        /// Opens the About dialog in a folder whose *.swidtag names userBuild.
        /// </summary>
        static FormAbout About(Registration reg, string userBuild)
        {
            string dir = TempDir();
            // The tag's version_name element carries the build the dialog should report as the
            // user's build.
            File.WriteAllText(Path.Combine(dir, "toolbox.swidtag"), "<swid:software_identification_tag>\n<swid:name id=\"version_name\">" + userBuild + "</swid:name>\n</swid:software_identification_tag>");
            string cwd = Directory.GetCurrentDirectory();
            // The dialog is built while this folder is current so that it finds the tag written
            // above; the finally block restores the old folder even if the constructor throws.
            Directory.SetCurrentDirectory(dir);
            try
            {
                FormAbout about = new FormAbout(reg, "Tool to Convert ModFlow Results into dfs Files");
                // Show is needed because a WinForms control's Visible reads true only when the
                // control and its parent form are shown, and the tests assert on
                // buttonDownload.Visible.
                about.Show();
                return about;
            }
            finally { Directory.SetCurrentDirectory(cwd); }
        }

        [Fact]
        public void AboutDialogShowsTrialStateAndComparesBuilds()
        {
            // The build database stand-in (stubs/services) holds the latest build.
            string saved = Environment.GetEnvironmentVariable("EVNOMEX_BUILD_DB_HOST");
            // Points the dialog's build lookup at the local database that the seeding below writes
            // to.
            Environment.SetEnvironmentVariable("EVNOMEX_BUILD_DB_HOST", "127.0.0.1");
            try
            {
                using (MySql.Data.MySqlClient.MySqlConnection db = new MySql.Data.MySqlClient.MySqlConnection("server=127.0.0.1;uid=root;pwd=<password>;database=tut;"))
                {
                    db.Open();
                    // REPLACE keeps exactly one row with id 1, so reruns overwrite the latest
                    // build instead of failing on a duplicate key.
                    MySql.Data.MySqlClient.MySqlCommand cmd = new MySql.Data.MySqlClient.MySqlCommand("REPLACE INTO Build (id, Number) VALUES (@id, @number);", db);
                    cmd.Parameters.AddWithValue("@id", 1);
                    cmd.Parameters.AddWithValue("@number", "2.0.7");
                    cmd.ExecuteNonQuery();
                }
                Registration reg = new Registration("ModFlowResToDfs");
                // Same build as the database (2.0.7 against 2.0.7): the dialog reports the latest
                // build and hides the download button.
                using (FormAbout about = About(reg, "2.0.7"))
                {
                    Assert.Equal(reg.MacAddress, Field<TextBox>(about, "textBox_Mac_address").Text);
                    Assert.Equal("Trial version", Field<Label>(about, "label_Verified").Text);
                    Assert.Equal("User Build: 2.0.7", Field<Label>(about, "labelUserBuild").Text);
                    Assert.Equal("You have the latest build", Field<Label>(about, "labelLatestBuild").Text);
                    Assert.False(Field<Button>(about, "buttonDownload").Visible);
                }
                // An older user build (2.0.6 against 2.0.7) shows the newer number and offers the
                // download.
                using (FormAbout about = About(reg, "2.0.6"))
                {
                    Assert.Equal("Latest Build: 2.0.7", Field<Label>(about, "labelLatestBuild").Text);
                    Assert.True(Field<Button>(about, "buttonDownload").Visible);
                }
                // With the host moved to an address where no database answers, the label reports a
                // connection error and the download stays offered.
                Environment.SetEnvironmentVariable("EVNOMEX_BUILD_DB_HOST", "127.0.0.2");
                using (FormAbout about = About(reg, "2.0.7"))
                {
                    Assert.Equal("Latest Build: Connection Error", Field<Label>(about, "labelLatestBuild").Text);
                    Assert.True(Field<Button>(about, "buttonDownload").Visible);
                }
            }
            finally { Environment.SetEnvironmentVariable("EVNOMEX_BUILD_DB_HOST", saved); }
        }

        [Fact]
        public void RegistrationRefusesCodesWithoutTheVendorsSignature()
        {
            Registration reg = new Registration("ModFlowResToDfs");
            Assert.True(Directory.Exists(Registration.GetGartenixToolboxPath()));
            // Three inputs: an empty code, free text, and a code shaped as a date, a dash and a
            // base64 block of 128 bytes that carries no valid signature.
            foreach (string code in new[] { "", "not a code", "20991231-" + Convert.ToBase64String(new byte[128]) })
            {
                reg.AuthorizationCodeEntered = code;
                Assert.False(reg.VerifyCodeEntered(true));
                Assert.False(reg.OkFullFunctionality);
                // After each refusal, full functionality stays off and the remaining days read
                // -99999.
                Assert.Equal(-99999, reg.RemainingDays);
            }
            // At least one refusal records a mismatch message in the debug text.
            Assert.Contains("does not match", reg.sDebugMessages);
            Assert.False(reg.VerifyCodeInFile());
            Registration copy = new Registration("other");
            // Copy takes the tool name from the source, replacing the "other" name the copy was
            // built with.
            copy.Copy(reg);
            Assert.Equal("ModFlowResToDfs", copy.ToolName[0]);
        }

        [Fact]
        public void UsageFallsBackToTheLocalCsvWhileTheServiceIsDown()
        {
            string dir = TempDir();
            string csv = Path.Combine(dir, "usagetmp");
            File.WriteAllText(csv, "bad,line\n");
            string saved = Environment.GetEnvironmentVariable("EVNOMEX_USAGE_API");
            // The usage service URL points at a local port where this test expects no service to
            // answer, so every send fails.
            Environment.SetEnvironmentVariable("EVNOMEX_USAGE_API", "http://127.0.0.1:9/api/");
            try
            {
                // The constructor replays the usagetmp file in the given folder.
                UsageTracking ut = new UsageTracking("AABBCCDDEEFF", "ModFlowResToDfs", dir);
                // The malformed line is dropped on replay; nothing was sent, so nothing is kept.
                Assert.False(File.Exists(csv));
                ut.nExecutions = 3;
                // Record reports failure while the service is unreachable and writes the row to
                // usagetmp instead.
                Assert.False(ut.Record());
                string[] row = File.ReadAllLines(csv)[0].Split(',');
                Assert.Equal(new[] { "AABBCCDDEEFF", "ModFlowResToDfs" }, new[] { row[0], row[1] });
                // The third field counts whole days since 1 January 2015; for example 1 January
                // 2016 gives 365.
                Assert.Equal((int)DateTime.Now.Subtract(new DateTime(2015, 1, 1)).TotalDays, int.Parse(row[2]));
                Assert.Equal("3", row[3]);
                // Replay with the service still down keeps the row for later.
                new UsageTracking("AABBCCDDEEFF", "ModFlowResToDfs", dir);
                // The unsent row survives a second replay, so the file still holds one line.
                Assert.Single(File.ReadAllLines(csv));
            }
            finally { Environment.SetEnvironmentVariable("EVNOMEX_USAGE_API", saved); }
        }

        [Fact]
        public void UsageIdsExecutionsReplayAndStatsOnTheService()
        {
            // The usage web service stand-in (stubs/services) listens here.
            string saved = Environment.GetEnvironmentVariable("EVNOMEX_USAGE_API");
            Environment.SetEnvironmentVariable("EVNOMEX_USAGE_API", "http://127.0.0.1:5080/api/");
            try
            {
                // A random 12-character MAC and random tool names keep rows from earlier runs
                // against the same service out of the counts below.
                string dir = TempDir(), mac = Guid.NewGuid().ToString("N").Substring(0, 12), tool = "Tool" + Guid.NewGuid().ToString("N").Substring(0, 8), other = tool + "b";
                int today = (int)DateTime.Now.Subtract(new DateTime(2015, 1, 1)).TotalDays;
                // A row of another tool kept while the service was down is replayed, then the file goes.
                File.WriteAllText(Path.Combine(dir, "usagetmp"), mac + "," + other + "," + (today - 3) + ",4\n");
                // Construction replays the other tool's row, dated three days back with 4
                // executions, and then deletes the file.
                UsageTracking ut = new UsageTracking(mac, tool, dir);
                Assert.False(File.Exists(Path.Combine(dir, "usagetmp")));
                ut.nExecutions = 2;
                Assert.True(ut.Record());
                Assert.False(File.Exists(Path.Combine(dir, "usagetmp")));
                Assert.True(ut.UpdateToolDateTime(new DateTime(2026, 5, 1), other));
                // A new tracker for the other tool reads the date stored by UpdateToolDateTime
                // into its private version field.
                Assert.Equal(new DateTime(2026, 5, 1), Field<DateTime>(new UsageTracking(mac, other, dir), "version"));

                string[] names; int[] sessions, exec, pcs; int total;
                Assert.True(ut.GetUsageStats(0, today - 3, today, out names, out sessions, out exec, out pcs, out total));
                int k = Array.IndexOf(names, tool), o = Array.IndexOf(names, other);
                // Mode 0 over the last three days: this tool has 1 session, 2 executions and 1 PC,
                // total is 1, and the replayed row gives the other tool 1 session and 4
                // executions.
                Assert.Equal(new[] { 1, 2, 1, 1, 1, 4 }, new[] { sessions[k], exec[k], pcs[k], total, sessions[o], exec[o] });
                Assert.True(ut.GetUsageStats(0, today, today, out names, out sessions, out exec, out pcs, out total));
                // A one-day range that is only today still holds this tool's row from Record.
                Assert.Equal(new[] { 1, 2 }, new[] { sessions[k], exec[k] });
                Assert.True(ut.GetUsageStats(1, today - 3, today, out names, out sessions, out exec, out pcs, out total));
                Assert.Equal(0, sessions[k]);
            }
            finally { Environment.SetEnvironmentVariable("EVNOMEX_USAGE_API", saved); }
        }

        [Fact]
        public void LogWritesAndComparesWithItsTolerances()
        {
            string d1 = TempDir();
            Log a = new Log();
            // Open creates run.log in the folder, starting with the header text.
            Assert.True(a.Open(d1, "run", "header"));
            a.WriteLine("File path: " + d1);
            a.WriteLine("Value: 12.31");
            a.WriteLine("x,1.234567e-3,b");
            a.WriteLine("Step 2. Remaining 3 minutes...");
            a.Close(false);
            // A progress line without its countdown, and a line with fewer fields, differ.
            foreach (var c in new[] { Tuple.Create("Value: 12.89\nx,1.234571e-3,b\nStep 2. Remaining 1 minutes...", true), Tuple.Create("Value: 13.0\nx,1.234571e-3,b", false),
                Tuple.Create("Value: 12.31\nx,1.3e-3,b", false), Tuple.Create("", false), Tuple.Create("Value: 12.31\nx,1.234567e-3,b\nStep 2...", false), Tuple.Create("Value", false) })
            {
                string d2 = TempDir();
                File.WriteAllText(Path.Combine(d2, "run.log"), "header\nFile path: elsewhere\n" + c.Item1);
                Assert.Equal(c.Item2, Log.Compare("run.log", d1, d2));
            }
            // Open returns false when the target folder does not exist.
            Assert.False(new Log().Open(Path.Combine(d1, "missing"), "run", "header"));
        }

        [Fact]
        public void Math0DRules()
        {
            Assert.True(Math0D.IsEqualTol(1.0, 1.04, 0.05));
            Assert.False(Math0D.IsEqualTol(1f, 1.2f, 0.1f));
            // Linear interpolation between (1, 10) and (2, 20) at 1.5 gives 15.
            Assert.Equal(15.0, Math0D.Interpolate(1.5, 1, 10, 2, 20), 9);
            // Noon lies halfway between two midnights, so the value is 0.5.
            Assert.Equal(0.5, Math0D.Interpolate(new DateTime(2020, 1, 1, 12, 0, 0), new DateTime(2020, 1, 1), 0, new DateTime(2020, 1, 2), 1), 9);
            Assert.Equal(5.0, Math0D.Distance(0.0, 0.0, 3.0, 4.0), 9);
            // 2 January at noon gives 1.5, which counts 1 January as day 0.
            Assert.Equal(1.5f, Math0D.GetJulianDay(new DateTime(2021, 1, 2, 12, 0, 0)));
            Assert.Equal(28, Math0D.CheckDayOfMonth(2023, 2, 31));
            // The day is clamped to the month's length: 28 for February 2023, and 29 for the leap
            // year 2024.
            Assert.Equal(29, Math0D.CheckDayOfMonth(2024, 2, 30));
            Assert.EndsWith("minutes", Math0D.GetRemainingTime(10, 40, DateTime.Now.AddSeconds(-30)));
            float f;
            Assert.True(Math0D.TryParse("2.5", 0f, out f));
            Assert.Equal(2.5f, f);
            // An empty string fails to parse and leaves the fallback 7 in the out value.
            Assert.False(Math0D.TryParse("", 7f, out f));
            Assert.Equal(7f, f);
            // 1.5 with one decimal, padded to width 5, gives two leading spaces.
            Assert.Equal("  1.5", Math0D.ToStringPad(1.5, 3, 1, 5, true));
            // The pattern has 1 fixed decimal and up to 2 in total.
            Assert.Equal("0.0#", Math0D.GetToStringDecimalFormat(2, 1));
            Assert.Equal("abc", Math0D.DeleteChars("a-b_c", new[] { '-', '_' }));
            Assert.Equal(2, Math0D.CountChar("a,b,c", ','));
            Assert.Equal("a_b_c.txt", Math0D.CleanFileName("a:b?c.txt", false, false));
            Assert.Equal("ab", Math0D.RemoveSpecialCharacters("a\tb", ""));
            double kh, kv;
            // Layer tops 5, 3, 0 give thicknesses of 2 and 3 in the interval from 5 to 0. The
            // thickness-weighted kh is (10·2 + 5·3)/5 = 7, and the harmonic kv is 5/(2/1 + 3/0.5)
            // = 0.625.
            Math0D.GetCompositeKh(new double[] { 5, 3, 0 }, new double[] { 10, 5 }, new double[] { 1, 0.5 }, 5, 0, out kh, out kv);
            Assert.Equal(7.0, kh, 9);
            Assert.Equal(0.625, kv, 9);
            // An interval from 10 to 6 lies above the top layer, so kh comes out as 0.
            Math0D.GetCompositeKh(new double[] { 5, 3, 0 }, new double[] { 10, 5 }, new double[] { 1, 0.5 }, 10, 6, out kh, out kv);
            Assert.Equal(0.0, kh);
        }

        [Fact]
        public void ColourMapsDrawTheGridAndAWindow()
        {
            float nd = -1e-35f;
            // Two rows of three values, with nd marking cells that have no data; the bitmap is 3
            // wide and 2 high.
            float[,] m = { { 0f, 5f, 10f }, { nd, 10f, 0f } };
            Bitmap jet = JetColor.GetBitMapJet(m, 2, 3, nd, 0f, 10f);
            Assert.Equal(new Size(3, 2), jet.Size);
            // The minimum of 0 maps to dark blue (0,0,128) and the maximum of 10 to dark red
            // (128,0,0); a no-data cell stays fully transparent.
            Assert.Equal(Color.FromArgb(0, 0, 128).ToArgb(), jet.GetPixel(0, 0).ToArgb());
            Assert.Equal(Color.FromArgb(128, 0, 0).ToArgb(), jet.GetPixel(2, 0).ToArgb());
            Assert.Equal(0, jet.GetPixel(0, 1).A);
            Bitmap window = JetColor.GetBitMapJet(m, 0, 1, 1, 2, nd, 0f, 10f);
            Assert.Equal(new Size(2, 2), window.Size);
            // The 2×2 window's pixel (1,1) matches the full bitmap's pixel (2,1), so the window
            // starts one column to the right.
            Assert.Equal(jet.GetPixel(2, 1).ToArgb(), window.GetPixel(1, 1).ToArgb());
            // The flat array is read row by row, so its third entry (nd) lands at pixel (0,1).
            Bitmap flat = JetColor.GetBitMapJet(new float[] { 1f, 2f, nd, 4f }, 2, 2, nd, 1f, 4f);
            Assert.Equal(jet.GetPixel(0, 0).ToArgb(), flat.GetPixel(0, 0).ToArgb());
            Assert.Equal(0, flat.GetPixel(0, 1).A);
        }

        [Fact]
        public void GeometryLinesPlanesSegmentsAndTriangles()
        {
            PointL p0 = new PointL() { X = 0, Y = 0 }, p1 = new PointL() { X = 2, Y = 4 };
            LineL l = new LineL(p0, p1, 1e-9);
            // The coefficients satisfy 1·x − 0.5·y = 0 at both (0,0) and (2,4).
            Assert.Equal(-0.5, l.aY, 9);
            Assert.Equal(1.0, l.aX, 9);
            Assert.True(new LineL(p0, new PointL(), 1e-9).IsNaN());
            Assert.True(new LineL(p0, p0, 1e-9).IsNaN());
            LineL perp = new LineL(p1, l);
            PointL cross = l.IntersectionPointWith(perp);
            Assert.True(cross.Equal(p1, 1e-9));
            Assert.True(new LineL(new[] { p0, new PointL() { X = 1, Y = 2 }, p1 }).IsPointOnLine(new PointL() { X = 3, Y = 6 }, 1e-9));
            // The line through (1,2) and (3,6) coincides with l, so there is no single crossing
            // point and the result is NaN.
            Assert.True(l.IntersectionPointWith(new LineL(1, 2, 3, 6, 1e-9)).IsNaN());
            // |2 − 0.5·(−1)| / √(1 + 0.25) = 2.5/1.118 = √5.
            Assert.Equal(Math.Sqrt(5), l.DistanceToPoint(new PointL() { X = 2, Y = -1 }), 9);
            Assert.Equal(3.0, l.GetXgivenY(6), 9);

            double[] plane = new Point3L(0, 0, 1).GetPlaneEquation(new Point3L(1, 0, 1), new Point3L(0, 1, 1));
            // The three points all have z = 1, so the plane is 0x + 0y + 1z − 1 = 0.
            Assert.Equal(new double[] { 0, 0, 1, -1 }, plane);

            SegmentL[] s = { new SegmentL(p0, p1), new SegmentL(p1, p0) };
            // Copies one segment starting at index 1 into new objects; the reversed segment's V12
            // is p0 − p1 = (−2, −4).
            SegmentL[] c = SegmentL1D.Copy(s, 1, 1);
            Assert.NotSame(s[1], c[0]);
            Assert.Equal(-2.0, c[0].V12.X);
            Assert.Null(SegmentL1D.ReDim(s, 3)[2]);
            // D12 is √(2² + 4²) = √20 ≈ 4.47.
            Assert.StartsWith("0:P1=(0.0,0.0),P2=(2.0,4.0),V12=(2.0,4.0),D12=4.47", SegmentL1D.ToString(s, "0.0#"));

            TriangleL[] tri = {
                new TriangleL(new PointL() { X = 10, Y = 0 }, new PointL() { X = 12, Y = 0 }, new PointL() { X = 10, Y = 2 }),
                new TriangleL(p0, new PointL() { X = 2, Y = 0 }, new PointL() { X = 0, Y = 2 }) };
            PointL[] pts = { new PointL() { X = 10.5, Y = 0.5 }, new PointL() { X = 5, Y = 5 }, new PointL() { X = 1, Y = 0 }, new PointL() { X = 0.5, Y = 0.5 } };
            // Each point gets the index of the triangle that holds it, or −1 if none does. (1,0)
            // lies on an edge of triangle 1 and still counts as inside.
            Assert.Equal(new[] { 0, -1, 1, 1 }, TriangleL1D.LocatePointsInTriangles(pts, tri, 1e-9));
            // The first triangle's centroid X is (10 + 12 + 10)/3 = 32/3.
            Assert.Equal(32.0 / 3, TriangleL1D.GetCentroidsTriangles(tri)[0].X, 9);
        }
    }
}

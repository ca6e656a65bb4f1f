using System;
using System.IO;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
using Xunit;

namespace EvnoMex.Tests
{
    public class DfsTests
    {
        const float Nd = -1e-35f;
        static readonly DateTime T0 = new DateTime(2020, 1, 1);

        /// <summary>
        /// Rows of v become the items and its columns the time steps, and every item gets the
        /// rainfall quantity in the given unit. The file is created before the method returns, so
        /// callers only write values and close.
        /// </summary>
        static DFS0_2016r NewDfs0(string dir, TimeAxisType type, DateTime[] t, float[,] v, eumUnit unit, bool okDouble = false)
        {
            // Non-equidistant axes in minutes: their times are still written in seconds.
            eumUnit tUnit = type == TimeAxisType.CalendarNonEquidistant ? eumUnit.eumUminute : eumUnit.eumUsec;
            // T0 and dT are the same for every axis type. The tests expect equidistant axes to
            // follow dT (3600 s per step), while the other types keep the given times T.
            DFS0_2016r d = new DFS0_2016r() { FilePath = dir, FileName = "ts.dfs0", TType = type, TUnit = tUnit, T0 = 0, dT = 3600, T = t, nT = t.Length, OkDouble = okDouble };
            d.nI = v.GetLength(0);
            d.NameI = new string[d.nI];
            d.QuantityI = new eumQuantity[d.nI];
            d.DataValueTypeI = new DataValueType[d.nI];
            for (int k = 0; k < d.nI; k++)
            {
                d.NameI[k] = "item" + k;
                d.QuantityI[k] = new eumQuantity(eumItem.eumIRainfall, unit);
            }
            d.Values = v;
            Assert.True(d.CreateEmptyFile("title", "test", 1, true));
            return d;
        }

        /// <summary>
        /// Builds a grid of nX by nY cells of size 10 at longitude 1, latitude 50, starting at T0
        /// with hourly steps. Dynamic items get head elevation in metres and static items an
        /// undefined quantity. The names of dynamic items are left null.
        /// </summary>
        internal static DFS2_2016r NewDfs2(string dir, string name, int nX, int nY, int nT, int nI, int nIs)
        {
            DFS2_2016r d = new DFS2_2016r() { FilePath = dir, FileName = name, nX = nX, nY = nY, dX = 10, dY = 10, nT = nT, dT = 3600, T = new[] { T0 }, NoDataValue = Nd, Longitude = 1, Latitude = 50, nI = nI, nIs = nIs };
            d.NameI = new string[nI];
            d.QuantityI = new eumQuantity[nI];
            for (int k = 0; k < nI; k++) d.QuantityI[k] = new eumQuantity(eumItem.eumIHeadElevation, eumUnit.eumUmeter);
            d.NameIs = new string[nIs];
            d.QuantityIs = new eumQuantity[nIs];
            for (int k = 0; k < nIs; k++)
            {
                d.NameIs[k] = "static" + k;
                d.QuantityIs[k] = new eumQuantity(eumItem.eumIItemUndefined, eumUnit.eumUUnitUndefined);
            }
            Assert.True(d.CreateEmptyFile("title", "test", 1, true, true));
            return d;
        }

        static DFS2_2016r Open2(string dir, string name)
        {
            DFS2_2016r d = new DFS2_2016r() { FilePath = dir, FileName = name };
            d.ReadHeader(false, false);
            Assert.True(d.OkHeader);
            return d;
        }

        [Fact]
        public void Dfs0WritesEveryTimeAxisAndReadsItBack()
        {
            // The times are 0, 1 and 3 hours. A non-equidistant axis keeps the 3-hour end, while
            // an equidistant one gives 2 hours from two steps of dT.
            DateTime[] t = { T0, T0.AddHours(1), T0.AddHours(3) };
            foreach (TimeAxisType type in new[] { TimeAxisType.CalendarEquidistant, TimeAxisType.CalendarNonEquidistant, TimeAxisType.TimeEquidistant, TimeAxisType.TimeNonEquidistant })
            {
                string dir = ToolsTests.TempDir();
                DFS0_2016r w = NewDfs0(dir, type, t, new float[,] { { 1, float.NaN, 3 }, { 4, 5, 6 } }, eumUnit.eumUmillimeter);
                // Trial limits: only item 0 and steps 0 and 1 keep their values.
                w.WriteMatrix(false, 1, 2);
                w.Close();
                DFS0_2016r r = new DFS0_2016r(dir, "ts.dfs0", false);
                Assert.True(r.OkHeader);
                Assert.Equal(type, r.TType);
                Assert.Equal(new[] { "item0", "item1" }, r.NameI);
                Assert.Equal(3, r.nT);
                bool okEqui = type == TimeAxisType.CalendarEquidistant || type == TimeAxisType.TimeEquidistant;
                bool okCalendar = type == TimeAxisType.CalendarEquidistant || type == TimeAxisType.CalendarNonEquidistant;
                Assert.Equal(okEqui ? 2.0 : 3.0, r.T[2].Subtract(r.T[0]).TotalHours);
                // Time axes without a calendar are expected to start at DateTime.MinValue rather
                // than T0.
                Assert.Equal(okCalendar ? T0 : DateTime.MinValue, r.T[0]);
                r.ReadMatrix();
                Assert.True(r.OkValues);
                // In row 0, step 0 keeps 1, the NaN at step 1 reads back as no-data and step 2 is
                // cut. All of row 1 is cut, so nNoData counts 2 and 3.
                Assert.Equal(new float[,] { { 1, Nd, Nd }, { Nd, Nd, Nd } }, r.Values);
                Assert.Equal(new[] { 2, 3 }, r.nNoData);
                r.kI = 0;
                // GetTS(true) is expected in the base unit: 1 mm becomes 0.001, as
                // eumUtil.ConvertToBase gives for millimetres, while no-data stays Nd.
                Assert.Equal(new float[] { 0.001f, Nd, Nd }, r.GetTS(true));
                DateTime[] t1; float[] x1; int n1;
                // Only the valid step comes back: one value, at the first time.
                r.GetTSValid(false, out t1, out x1, out n1);
                Assert.Equal(1, n1);
                Assert.Equal(new[] { r.T[0] }, t1);
                r.Close();
            }
        }

        [Fact]
        public void Dfs0DailyAveragesAndResampling()
        {
            string dir = ToolsTests.TempDir();
            DateTime[] t = { T0, T0.AddHours(12), T0.AddDays(1), T0.AddDays(1).AddHours(6), T0.AddDays(1).AddHours(12) };
            DFS0_2016r w = NewDfs0(dir, TimeAxisType.CalendarNonEquidistant, t, new float[,] { { 1, 3, Nd, 10, 20 } }, eumUnit.eumUmeter);
            w.WriteMatrix(true, 0, 0);
            w.Close();
            // Day one holds 1 and 3, giving a mean of 2. Day two holds Nd, 10 and 20, and the
            // expected 15 means the no-data step is left out of the mean.
            Assert.True(DFS0_2016r.CreateDailyAve(dir, "ts.dfs0", "daily.dfs0", true, 0, 0));
            // The source file is closed again.
            using (File.Open(Path.Combine(dir, "ts.dfs0"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
            DFS0_2016r d = new DFS0_2016r(dir, "daily.dfs0", false);
            d.ReadMatrix();
            Assert.Equal(new[] { T0, T0.AddDays(1) }, d.T);
            Assert.Equal(new float[,] { { 2, 15 } }, d.Values);
            // A missing source gives false, not an exception.
            Assert.False(DFS0_2016r.CreateDailyAve(dir, "missing.dfs0", "x.dfs0", true, 0, 0));
            // An hourly equidistant file of doubles over midnight gives days a day apart, in doubles.
            string dirH = ToolsTests.TempDir();
            DFS0_2016r h = NewDfs0(dirH, TimeAxisType.CalendarEquidistant, new[] { T0.AddHours(-2), T0.AddHours(-1), T0, T0.AddHours(1) }, new float[,] { { 1, 3, 10, 20 } }, eumUnit.eumUmeter, true);
            h.WriteMatrix(true, 0, 0);
            h.Close();
            Assert.True(DFS0_2016r.CreateDailyAve(dirH, "ts.dfs0", "daily.dfs0", true, 0, 0));
            DFS0_2016r dh = new DFS0_2016r(dirH, "daily.dfs0", false);
            // Steps at 22 h and 23 h of the day before T0 fall on T0 minus one day, so each day is
            // stamped at its midnight.
            Assert.Equal(new[] { T0.AddDays(-1), T0 }, dh.T);
            dh.ReadMatrix();
            Assert.True(dh.OkDouble);
            dh.Close();

            DFS0_2016r s = new DFS0_2016r(dir, "ts.dfs0", false);
            s.ReadMatrix();
            // Values are interpolated linearly in time. At 6 h, halfway from 1 to 3, the result is
            // 2; at 33 h, halfway from 10 at 30 h to 20 at 36 h, it is 15. A time before the first
            // step gives Nd, and so does 18 h, whose next neighbour is the Nd at 24 h.
            float[,] v = s.TResample(new[] { T0.AddHours(-1), T0.AddHours(6), T0.AddHours(12), T0.AddHours(18), T0.AddDays(1).AddHours(9) });
            Assert.Equal(new float[,] { { Nd, 2, 3, Nd, 15 } }, v);
        }

        [Fact]
        public void Dfs2CreatesWritesAndReadsDynamicAndStaticItems()
        {
            string dir = ToolsTests.TempDir();
            // A 3 x 2 grid with 2 time steps, 2 dynamic items and 1 static item.
            DFS2_2016r w = NewDfs2(dir, "grid.dfs2", 3, 2, 2, 2, 1);
            // NewDfs2 left NameI null, so this expects CreateEmptyFile to fill in the name "Item
            // 0".
            Assert.Equal("Item 0", w.NameI[0]);
            w.Values = new float[,] { { 1, 2, 3 }, { 4, float.PositiveInfinity, 6 } };
            w.kI = 0; w.kT = 0;
            w.WriteMatrix(true, 0);
            w.kI = 1;
            // Trial limits: only the lower-left 1 x 1 block keeps its value.
            w.WriteMatrix(false, 1);
            w.Close();

            DFS2_2016r r = Open2(dir, "grid.dfs2");
            Assert.Equal(new object[] { 3, 2, 10f, 2, 2, 1, "static0", Nd }, new object[] { r.nX, r.nY, r.dX, r.nT, r.nI, r.nIs, r.NameIs[0], r.NoDataValue });
            // T[1] is one dT, 3600 s, after T0.
            Assert.Equal(T0.AddHours(1), r.T[1]);
            r.kI = 0; r.kT = 0;
            r.ReadMatrix_dynamic();
            Assert.Equal(new float[,] { { 1, 2, 3 }, { 4, Nd, 6 } }, r.Values);
            r.GetParam();
            // The infinity reads back as Nd and is the single no-data cell that GetParam counts.
            Assert.Equal(new object[] { 1f, 6f, 1 }, new object[] { r.Vmin, r.Vmax, r.nNoData });
            r.kI = 1;
            r.ReadMatrix();
            // Row 0 is the lower row, so the kept lower-left block is cell [0, 0].
            Assert.Equal(new float[,] { { 1, Nd, Nd }, { Nd, Nd, Nd } }, r.Values);
            r.kT = 1;
            r.ReadMatrix();
            // Step 1 of item 1 was never written; for it GetMinMax is expected to return 6, the
            // number of cells in the 3 x 2 grid.
            Assert.Equal(6, Math2D.GetMinMax(r.Values, Nd, out r.Vmin, out r.Vmax));
            // With nI at 2, index 2 lies past the dynamic items; nothing was written there, so
            // no-data is expected.
            r.kI = 2;
            r.ReadMatrix();
            Assert.Equal(Nd, r.Values[1, 2]);
            r.Close();
        }

        [Fact]
        public void Dfs2PreviewsWholeGridOrWindow()
        {
            DFS2_2016r d = new DFS2_2016r() { nX = 4, nY = 2, NoDataValue = Nd, Values = new float[,] { { 0, 1, 2, 3 }, { 4, 5, 6, Nd } } };
            // The expected PreviewKXc {1, 3, 5, 7} and PreviewKYc {3, 1} fit cells of 2 x 2 pixels
            // in the 8 x 4 image, with row 0 placed lowest.
            d.GetPreview(8, 4, 0, 6, 0);
            Assert.Equal(new System.Drawing.Size(8, 4), d.Preview.Size);
            Assert.Equal(new[] { 1, 3, 5, 7 }, d.PreviewKXc);
            Assert.Equal(new[] { 3, 1 }, d.PreviewKYc);
            System.Drawing.Bitmap jet = (System.Drawing.Bitmap)d.Preview;
            // Row 0 is drawn at the bottom.
            Assert.Equal(JetColor.Value2Jet(0, 0, 6).ToArgb(), jet.GetPixel(0, 3).ToArgb());
            // Pixel (7, 0) is the top right, cell [1, 3], which is Nd, so it is expected to be
            // fully transparent.
            Assert.Equal(0, jet.GetPixel(7, 0).A);
            // The last argument picks the colour scale, 0 for JetColor and 1 for MzColor, over the
            // range 0 to 6.
            d.GetPreview(8, 4, 0, 6, 1);
            Assert.Equal(MzColor.Value2Mz(0, 0, 6).ToArgb(), ((System.Drawing.Bitmap)d.Preview).GetPixel(0, 3).ToArgb());
            Assert.NotEqual(MzColor.Value2Mz(0, 0, 6), MzColor.Value2Mz(6, 0, 6));
            d.GetPreview(4, 0.5f, 1f, 4, 0f, 1f, 0, 6, 1);
            Assert.Equal(new System.Drawing.Size(4, 4), d.Preview.Size);
            // Columns 0 and 1 fall outside this window and get -1; columns 2 and 3 are drawn at x
            // 1 and 3.
            Assert.Equal(new[] { -1, -1, 1, 3 }, d.PreviewKXc);
            Assert.Equal(new[] { 3, 1 }, d.PreviewKYc);
            d.nX = 0;
            // A grid with no columns gives no image.
            d.GetPreview(4, 0.5f, 1f, 4, 0f, 1f, 0, 6, 1);
            Assert.Null(d.Preview);
        }

        [Fact]
        public void Dfs2RegridsWithinAndAcrossProjections()
        {
            DFS2_2016r orig = new DFS2_2016r() { nX = 3, nY = 2, dX = 10, dY = 10, NoDataValue = Nd, Values = new float[,] { { 0, 10, 20 }, { 100, 110, Nd } } };
            // Cells of 5 over the same 30 x 20 extent, so each original cell covers 2 x 2 fine
            // cells.
            DFS2_2016r fine = new DFS2_2016r() { nX = 6, nY = 4, dX = 5, dY = 5, NoDataValue = Nd };
            fine.NearestNeighbor0(orig);
            Assert.Equal(new float[] { 0, 0, 10, 10, 20, 20 }, Row(fine.Values, 0));
            // Fine cell [3, 5] lies inside original cell [1, 2], which is Nd.
            Assert.Equal(Nd, fine.Values[3, 5]);
            fine.Bilinear0(orig);
            // Fine centres at x 2.5, 7.5 and so on are set against original centres at 5, 15 and
            // 25. At 7.5, a quarter of the way from 0 to 10, the result is 2.5. Centres beyond the
            // outer ones keep the edge value, 0 or 20.
            Assert.Equal(new float[] { 0, 2.5f, 7.5f, 12.5f, 17.5f, 20 }, Row(fine.Values, 0));
            Assert.Equal(Nd, fine.Values[3, 5]);
            // Cell [3, 3] sits at x 17.5, between 110 and the Nd cell. The expected 110 means a
            // no-data neighbour does not make the result no-data.
            Assert.Equal(110f, fine.Values[3, 3]);
            Assert.True(fine.CheckGridMatch(fine.Clone()));
            string message = ProgramTests.Answer(() => Assert.False(fine.CheckGridMatch(orig)), null, null);
            // The mismatch is expected to be reported with the field name and both values.
            Assert.Contains("nX: 6 != 3", message);

            // Across projections: a grid turned by 90 degrees around the same origin.
            orig.MzCart = new DHI.Projections.Cartography("NON-UTM", 1, 50, 0);
            DFS2_2016r turned = new DFS2_2016r() { nX = 2, nY = 3, dX = 10, dY = 10, NoDataValue = Nd, MzCart = new DHI.Projections.Cartography("NON-UTM", 1, 50, 90) };
            turned.MzCart.Geo2Xy(1, 50, out double x, out double y);
            Assert.Equal(0, x, 6);
            turned.MzCart.Xy2Geo(0, 25, out double lon, out double lat);
            // At 90 degrees cos is 0 and sin is 1, so local (0, 25) of the turned grid lies at
            // easting e0 + 25 and northing n0. The unturned grid with the same origin sees that
            // point at x 25, y 0.
            orig.MzCart.Geo2Xy(lon, lat, out x, out y);
            Assert.Equal(new[] { 25.0, 0.0 }, new[] { Math.Round(x, 6), Math.Round(y, 6) + 0 });
            DFS2_2016r back = new DFS2_2016r() { nX = 3, nY = 2, dX = 10, dY = 10, NoDataValue = Nd, MzCart = new DHI.Projections.Cartography("NON-UTM", 1, 50, 0) };
            // back has the same size, cells and projection as orig, so both methods must return
            // orig's values, the Nd cell included.
            back.NearestNeighbor(orig);
            Assert.Equal(orig.Values, back.Values);
            back.Bilinear(orig);
            Assert.Equal(orig.Values, back.Values);
        }

        static float[] Row(float[,] m, int i)
        {
            float[] r = new float[m.GetLength(1)];
            for (int j = 0; j < r.Length; j++) r[j] = m[i, j];
            return r;
        }

        [Fact]
        public void Dfs2GridOperations()
        {
            DFS2_2016r d = new DFS2_2016r() { nX = 3, nY = 2, NoDataValue = Nd, OkValues = true, Values = new float[,] { { 1, Nd, 3 }, { Nd, Nd, 2 } } };
            // Every valid value is a whole number; the Nd cells, which are not, must be skipped
            // for this to be false.
            Assert.False(d.IsFloat());
            // The codes are the distinct valid values in ascending order: 1, 3, 2 in the grid
            // become {1, 2, 3}.
            Assert.Equal(new[] { 1, 2, 3 }, d.GetGridCodesArray());
            int[] n;
            // Each cell gets the index of its value in the list passed in, or -1 for no-data, and
            // n counts the cells for each code.
            Assert.Equal(new int[,] { { 0, -1, 2 }, { -1, -1, 1 } }, d.GetGridCodesIndexes(new[] { 1, 2, 3 }, out n));
            Assert.Equal(new[] { 1, 1, 1 }, n);
            Assert.Equal(new bool[,] { { true, false, true }, { false, false, true } }, d.GetSelection());
            d.Extrapolation();
            // Each Nd cell takes a nearest valid value: [0, 1] gets 1 from between 1 and 3, [1, 0]
            // gets 1 and [1, 1] gets 2.
            Assert.Equal(new float[,] { { 1, 1, 3 }, { 1, 2, 2 } }, d.Values);
            Assert.Equal(new float[,] { { 1, 1, 3 }, { 1, 2, 2 } }, Math2D.NearestNeighborFilling(new float[,] { { 1, Nd, 3 }, { Nd, Nd, 2 } }, 2, 3, Nd, false));
            // With the last argument true, the gap between 1 and 3 gets their mean, 2; with false,
            // the call above gave 1.
            Assert.Equal(2f, Math2D.NearestNeighborFilling(new float[,] { { 1, Nd, 3 } }, 1, 3, Nd, true)[0, 1]);
            d.Values[0, 0] = 1.5f;
            Assert.True(d.IsFloat());
            // The added values are scaled by 2, and a -9 in them makes the cell no-data. For
            // example, 1.5 + 1 x 2 = 3.5 and 2 + 1 x 2 = 4, while [0, 2] becomes Nd.
            d.AddValuesFrom(new float[,] { { 1, 1, -9 }, { 1, 1, 1 } }, -9, 2);
            Assert.Equal(new float[,] { { 3.5f, 3, Nd }, { 3, 4, 4 } }, d.Values);
            // Values up to 3 become 0, so the 3 cells change while 3.5 and 4 stay; the Nd cell
            // stays Nd.
            d.LowerReplace(3, 0);
            Assert.Equal(new float[,] { { 3.5f, 0, Nd }, { 0, 4, 4 } }, d.Values);
            d.Values = new float[,] { { Nd, Nd, Nd }, { Nd, Nd, Nd } };
            Assert.Empty(d.GetGridCodesArray());
        }

        [Fact]
        public void Dfs3WritesCubesAndReadsLayers()
        {
            string dir = ToolsTests.TempDir();
            DFS3_2016r w = new DFS3_2016r() { FilePath = dir, FileName = "cube.dfs3", nX = 2, nY = 2, nZ = 2, dX = 1, dY = 1, dZ = 1, nT = 1, T = new[] { T0 }, NoDataValue = Nd, nI = 1, NameI = new[] { "h" }, QuantityI = new[] { new eumQuantity(eumItem.eumIHeadElevation, eumUnit.eumUmeter) } };
            w.NameIs = new string[0];
            Assert.True(w.CreateEmptyFile("t", "test", 1, true, true));
            w.kZ = 1;
            w.Values = new float[,] { { 5, 6 }, { 7, 8 } };
            // The 2D Values are copied into layer kZ = 1 of the cube; the trial limit then keeps
            // only [0, 0], the 5.
            w.CopyToValue3();
            w.WriteMatrix(false, 1);
            w.Close();
            DFS3_2016r r = new DFS3_2016r() { FilePath = dir, FileName = "cube.dfs3", kZ = 1 };
            r.ReadHeader(false, true);
            Assert.Equal(new object[] { 2, 2, 2, 1, "h" }, new object[] { r.nX, r.nY, r.nZ, r.nT, r.NameI[0] });
            // Because kZ was set first, reading the header is expected to load layer 1 into Values
            // as well.
            Assert.Equal(new float[,] { { 5, Nd }, { Nd, Nd } }, r.Values);
            r.ReadMatrix_dynamic();
            r.kZ = 0;
            r.GetValues();
            // Layer 0 was never filled, so the kept cell [0, 0] reads 0 and the cut cells read Nd.
            Assert.Equal(new float[,] { { 0, Nd }, { Nd, Nd } }, r.Values);
            r.Close();
            Assert.False(new DFS3_2016r().OkValues3);
        }

        [Fact]
        public void CompareSameNamedFilesInTwoFolders()
        {
            string a = ToolsTests.TempDir(), b = ToolsTests.TempDir(), c = ToolsTests.TempDir();
            foreach (string dir in new[] { a, b, c })
            {
                DFS2_2016r d = NewDfs2(dir, "g.dfs2", 2, 2, 1, 1, 0);
                // Folder c differs from a and b in one value of each file: 5 for 4 in the dfs2, 3
                // for 2 in the dfs3, and 1.5 for 1.2344 in the dfs0.
                d.Values = new float[,] { { 1, 2 }, { 3, dir == c ? 5 : 4 } };
                d.WriteMatrix(true, 0);
                d.Close();
                DFS3_2016r d3 = new DFS3_2016r() { FilePath = dir, FileName = "g.dfs3", nX = 1, nY = 1, nZ = 2, nT = 1, T = new[] { T0 }, NoDataValue = Nd, nI = 1, NameI = new[] { "h" }, QuantityI = new[] { new eumQuantity(eumItem.eumIHeadElevation, eumUnit.eumUmeter) } };
                Assert.True(d3.CreateEmptyFile("t", "test", 1, true, true));
                d3.Values3 = new float[,,] { { { 1 } }, { { dir == c ? 3 : 2 } } };
                d3.WriteMatrix(true, 0);
                d3.Close();
                DFS0_2016r d0 = NewDfs0(dir, TimeAxisType.CalendarNonEquidistant, new[] { T0 }, new float[,] { { dir == c ? 1.5f : 1.2344f } }, eumUnit.eumUmeter);
                d0.WriteMatrix(true, 0, 0);
                d0.Close();
            }
            Assert.True(DFS2_2016r.Compare("g.dfs2", a, b));
            Assert.False(DFS2_2016r.Compare("g.dfs2", a, c));
            Assert.True(DFS3_2016r.Compare("g.dfs3", a, b));
            Assert.False(DFS3_2016r.Compare("g.dfs3", a, c));
            Assert.True(DFS0_2016r.Compare("ts.dfs0", a, b));
            Assert.False(DFS0_2016r.Compare("ts.dfs0", a, c));
            // Both files are closed again.
            foreach (string dir in new[] { a, c })
                using (File.Open(Path.Combine(dir, "ts.dfs0"), FileMode.Open, FileAccess.ReadWrite, FileShare.None)) { }
        }

        [Fact]
        public void DhiVersionFindsTheNewestInstalledRelease()
        {
            string root = ToolsTests.TempDir();
            // The variable is restored in finally, so a failed assertion still leaves it as it
            // was.
            string saved = Environment.GetEnvironmentVariable("MIKE_INSTALL_ROOT");
            try
            {
                Environment.SetEnvironmentVariable("MIKE_INSTALL_ROOT", root);
                // A version without a release year counts as none.
                Directory.CreateDirectory(Path.Combine(root, "11", "MIKE Zero"));
                DHI_Version none = new DHI_Version();
                Assert.Equal(-1, none.getVersionNumber());
                // The message for version 19 names release 2021.
                Assert.Equal("Cannot find MIKE Zero 2021 installation.", none.getInstallError(19));
                Directory.CreateDirectory(Path.Combine(root, "15", "MIKE Zero"));
                Directory.CreateDirectory(Path.Combine(root, "19", "MIKE Zero"));
                // Of 11, 15 and 19, the newest with a release year wins: 19, reported as 2021.
                Assert.Equal(2021, new DHI_Version().getVersionNumber());
            }
            finally { Environment.SetEnvironmentVariable("MIKE_INSTALL_ROOT", saved); }
        }
    }
}

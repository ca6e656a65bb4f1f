/*
 * Holds the header and one 2D grid of a dfs2 file in public fields, and moves that data between
 * the DHI DFS library, an in-memory matrix and preview bitmaps. A caller fills the grid, time and
 * projection fields (directly, through Copy or through a header reader), then chooses an item and
 * a time step through kI and kT before calling ReadMatrix or WriteMatrix. Those two methods and
 * the preview, resampling and editing methods all share the Values matrix, indexed [row, column]
 * with nY rows and nX columns. NaN cells read from a file become NoDataValue, and most later steps
 * treat NoDataValue as an empty cell. Dynamic items take indexes 0..nI-1 and static items follow
 * at nI..nI+nIs-1, so kI alone selects either kind.
 */
using System;
using System.IO;
using System.Globalization;
using System.Windows.Forms;

using DHI.Generic.MikeZero; // eumUnit
using DHI.Generic.MikeZero.DFS; // ProjectionType
using DHI.Generic.MikeZero.DFS.dfs123; // Dfs123Builder
using DHI.Projections; // Cartography
using System.Drawing;
using System.Linq;

namespace EvnoMex {
    public partial class DFS2_2016r {
        public string FileName;
        public string FilePath;
        /// <summary>
        /// Open file handle set by CreateEmptyFile or by the header reader; ReadMatrix, WriteMatrix
        /// and Compare read through it.
        /// </summary>
        public Dfs2File Dfs2File;
        /// <summary>
        /// Set by CreateEmptyFile; WriteMatrix still uses it to add static items after the file has
        /// been created.
        /// </summary>
        public Dfs2Builder Builder;
        /// <summary>
        /// Passed unchanged to Builder.SetDataType when a file is created.
        /// </summary>
        public int dataType;

        /// <summary>
        /// Number of columns, which is the second index of Values and the fastest-varying index in
        /// the flat file arrays.
        /// </summary>
        public int nX;
        /// <summary>
        /// Spatial axis origin written to new files; the resampling methods use Easting and
        /// Northing instead.
        /// </summary>
        public float X0;
        public float dX;

        /// <summary>
        /// Number of rows, which is the first index of Values.
        /// </summary>
        public int nY;
        public float Y0;
        public float dY;

        /// <summary>
        /// Number of time steps; ToStr and Compare index T from 0 to nT-1.
        /// </summary>
        public int nT;
        /// <summary>
        /// Start offset passed to the temporal axis together with the calendar start T[0].
        /// </summary>
        public double T0;
        /// <summary>
        /// Step length in seconds, the unit of the temporal axis built in CreateEmptyFile;
        /// WriteMatrix writes step kT at time kT * dT.
        /// </summary>
        public double dT;
        /// <summary>
        /// Calendar time of each step; T[0] is the start date of new files, so T needs at least one
        /// entry before CreateEmptyFile.
        /// </summary>
        public DateTime[] T;

        public ProjectionType projectionType;
        /// <summary>
        /// Projection string passed to CreateProjectionGeoOrigin; CheckGridMatch compares it
        /// without case, while Compare compares it exactly.
        /// </summary>
        public string ProjName;
        public double Longitude;
        public double Latitude;
        public double Orientation;
        /// <summary>
        /// Easting and Northing are the grid origins that NearestNeighbor0 and Bilinear0 subtract
        /// to find the offset between two grids.
        /// </summary>
        public double Easting; // x
        public double Northing; // y
        public double Rotation;
        /// <summary>
        /// Derived by GetSouthing as Northing + dY * nY and compared to three decimals in Compare.
        /// </summary>
        public double Southing; // y
        /// <summary>
        /// Converts between this grid's local coordinates and geographic coordinates;
        /// NearestNeighbor and Bilinear need it set on both the target and the source grid.
        /// </summary>
        public Cartography MzCart;

        /// <summary>
        /// Marks empty cells; it also becomes the file's delete value, the fill value of new files
        /// and the replacement for NaN on reading.
        /// </summary>
        public float NoDataValue;

        /// <summary>
        /// Count of dynamic items; NameI, QuantityI and ListI are read as parallel arrays with at
        /// least nI entries.
        /// </summary>
        public int nI;
        public string[] NameI;
        public eumQuantity[] QuantityI;
        public string[] ListI;

        /// <summary>
        /// Count of static items, addressed by kI values from nI upward; NameIs, QuantityIs and
        /// ListIs are parallel to it.
        /// </summary>
        public int nIs;
        public string[] NameIs;
        public eumQuantity[] QuantityIs;
        public string[] ListIs;

        /// <summary>
        /// Starts false in the constructor and is carried over by Clone and Copy.
        /// </summary>
        public bool OkHeader;

        /// <summary>
        /// kI + 1 is the one-based DFS item number for dynamic items, and kI - nI + 1 the static
        /// item number once kI reaches nI.
        /// </summary>
        public int kI; // temporary, save index of item
        public int kT; // temporary, save index of time step

        /// <summary>
        /// Sized [nY, nX]; each read, resampling or filling assigns a new matrix here instead of
        /// resizing the old one.
        /// </summary>
        public float[,] Values;
        public bool OkValues;

        /// <summary>
        /// Vmin, Vmax and nNoData are refreshed only by GetParam, so they go stale after editing
        /// Values directly.
        /// </summary>
        public float Vmin;
        public float Vmax;
        public int nNoData;
        /// <summary>
        /// Bitmap produced by the last GetPreview call.
        /// </summary>
        public System.Drawing.Image Preview;
        /// <summary>
        /// For each grid column, the pixel column of its centre in Preview; PreviewKYc does the
        /// same for rows.
        /// </summary>
        public int[] PreviewKXc;
        public int[] PreviewKYc;

        /// <summary>
        /// Zero counts make the item, time and cell loops in ToStr run no iterations before a
        /// header has been loaded.
        /// </summary>
        public DFS2_2016r() {
            Dfs2File = null;
            Builder = null;
            dataType = 0;

            nI = 0;
            nIs = 0;
            nT = 0;
            T0 = 0;

            nX = 0;
            nY = 0;

            projectionType = 0;
            ProjName = "NON-UTM";

            OkHeader = false;
            OkValues = false;

        }
        /// <summary>
        /// Every assignment copies a reference for arrays, the file handle, the builder, MzCart and
        /// Preview, so the clone shares them with this object; PreviewKXc and PreviewKYc are not
        /// assigned and stay null in the clone.
        /// </summary>
        public DFS2_2016r Clone() {
            DFS2_2016r o = new DFS2_2016r();
            o.FileName = this.FileName;
            o.FilePath = this.FilePath;
            o.Dfs2File = this.Dfs2File;
            o.Builder = this.Builder;
            o.dataType = this.dataType;
            o.nX = this.nX;
            o.X0 = this.X0;
            o.dX = this.dX;
            o.nY = this.nY;
            o.Y0 = this.Y0;
            o.dY = this.dY;
            o.nT = this.nT;
            o.T0 = this.T0;
            o.dT = this.dT;
            o.T = this.T;
            o.projectionType = this.projectionType;
            o.ProjName = this.ProjName;
            o.Longitude = this.Longitude;
            o.Latitude = this.Latitude;
            o.Orientation = this.Orientation;
            o.Easting = this.Easting;
            o.Northing = this.Northing;
            o.Rotation = this.Rotation;
            o.Southing = this.Southing;
            o.MzCart = this.MzCart;
            o.NoDataValue = this.NoDataValue;
            o.nI = this.nI;
            o.NameI = this.NameI;
            o.QuantityI = this.QuantityI;
            o.ListI = this.ListI;
            o.nIs = this.nIs;
            o.NameIs = this.NameIs;
            o.QuantityIs = this.QuantityIs;
            o.ListIs = this.ListIs;
            o.OkHeader = this.OkHeader;
            o.kI = this.kI;
            o.kT = this.kT;
            o.Values = this.Values;
            o.OkValues = this.OkValues;
            o.Vmin = this.Vmin;
            o.Vmax = this.Vmax;
            o.nNoData = this.nNoData;
            o.Preview = this.Preview;
            return o;
        }
        /// <summary>
        /// Takes the same field set as Clone, sharing references, onto an existing object;
        /// PreviewKXc and PreviewKYc keep their current values.
        /// </summary>
        public void Copy(DFS2_2016r source) {

            this.FileName = source.FileName;
            this.FilePath = source.FilePath;
            this.Dfs2File = source.Dfs2File;
            this.Builder = source.Builder;
            this.dataType = source.dataType;
            this.nX = source.nX;
            this.X0 = source.X0;
            this.dX = source.dX;
            this.nY = source.nY;
            this.Y0 = source.Y0;
            this.dY = source.dY;
            this.nT = source.nT;
            this.T0 = source.T0;
            this.dT = source.dT;
            this.T = source.T;
            this.projectionType = source.projectionType;
            this.ProjName = source.ProjName;
            this.Longitude = source.Longitude;
            this.Latitude = source.Latitude;
            this.Orientation = source.Orientation;
            this.Easting = source.Easting;
            this.Northing = source.Northing;
            this.Rotation = source.Rotation;
            this.Southing = source.Southing;
            this.MzCart = source.MzCart;
            this.NoDataValue = source.NoDataValue;
            this.nI = source.nI;
            this.NameI = source.NameI;
            this.QuantityI = source.QuantityI;
            this.ListI = source.ListI;
            this.nIs = source.nIs;
            this.NameIs = source.NameIs;
            this.QuantityIs = source.QuantityIs;
            this.ListIs = source.ListIs;
            this.OkHeader = source.OkHeader;
            this.kI = source.kI;
            this.kT = source.kT;
            this.Values = source.Values;
            this.OkValues = source.OkValues;
            this.Vmin = source.Vmin;
            this.Vmax = source.Vmax;
            this.nNoData = source.nNoData;
            this.Preview = source.Preview;
        }        
        /// <summary>
        /// Gives this object the 3D source's header and matrix under a dfs2 name: "model.dfs3"
        /// becomes "model.dfs2", and any directory part of the name is dropped. Dfs2File and
        /// Builder are not taken from the source, so they keep this object's own values.
        /// </summary>
        public void Copy(DFS3_2016r source) {

            this.FileName = Path.GetFileNameWithoutExtension(source.FileName) + ".dfs2";
            this.FilePath = source.FilePath;
            this.dataType = source.dataType;
            this.nX = source.nX;
            this.X0 = source.X0;
            this.dX = source.dX;
            this.nY = source.nY;
            this.Y0 = source.Y0;
            this.dY = source.dY;
            this.nT = source.nT;
            this.T0 = source.T0;
            this.dT = source.dT;
            this.T = source.T;
            this.projectionType = source.projectionType;
            this.ProjName = source.ProjName;
            this.Longitude = source.Longitude;
            this.Latitude = source.Latitude;
            this.Orientation = source.Orientation;
            this.Easting = source.Easting;
            this.Northing = source.Northing;
            this.Rotation = source.Rotation;
            this.Southing = source.Southing;
            this.MzCart = source.MzCart;
            this.NoDataValue = source.NoDataValue;
            this.nI = source.nI;
            this.NameI = source.NameI;
            this.QuantityI = source.QuantityI;
            this.ListI = source.ListI;
            this.nIs = source.nIs;
            this.NameIs = source.NameIs;
            this.QuantityIs = source.QuantityIs;
            this.ListIs = source.ListIs;
            this.OkHeader = source.OkHeader;
            this.kI = source.kI;
            this.kT = source.kT;
            this.Values = source.Values;
            this.OkValues = source.OkValues;
            this.Vmin = source.Vmin;
            this.Vmax = source.Vmax;
            this.nNoData = source.nNoData;
            this.Preview = source.Preview;
        }        
        /// <summary>
        /// Builds a text dump by string concatenation, one line per time step, item and cell, so a
        /// 100 x 100 grid alone adds 10,000 lines. T, NameI, QuantityI and the static arrays must
        /// hold at least nT, nI and nIs entries.
        /// </summary>
        public string ToStr() {
            string report = "";

            report += "FileName = " + FileName + Environment.NewLine;
            report += "FilePath = " + FilePath + Environment.NewLine;
            if (Dfs2File == null) report += "dfs2File = null" + Environment.NewLine;
            else report += "dfs2File = NOT null" + Environment.NewLine;
            if (Builder == null) report += "builder = null" + Environment.NewLine;
            else report += "builder = NOT null" + Environment.NewLine;
            report += "dataType = " + dataType.ToString("0") + Environment.NewLine;
            report += "nX = " + nX.ToString("0") + Environment.NewLine;
            report += "X0 = " + X0.ToString() + Environment.NewLine;
            report += "dX = " + dX.ToString() + Environment.NewLine;
            report += "nY = " + nY.ToString("0") + Environment.NewLine;
            report += "Y0 = " + Y0.ToString() + Environment.NewLine;
            report += "dY = " + dY.ToString() + Environment.NewLine;
            report += "nT = " + nT.ToString("0") + Environment.NewLine;
            report += "T0 = " + T0.ToString() + Environment.NewLine;
            report += "dT = " + dT.ToString() + Environment.NewLine;
            for (int k = 0; k < nT; k++) {
                // Formats each time with the current culture, so the text differs between
                // machines.
                report += "T[" + k.ToString("0") + "] = " + T[k].ToString(CultureInfo.CurrentCulture) + Environment.NewLine;
            }
            report += "ProjectionType = " + projectionType.ToString() + Environment.NewLine;
            report += "ProjName = " + ProjName + Environment.NewLine;
            report += "Longitude = " + Longitude.ToString() + Environment.NewLine;
            report += "Latitude = " + Latitude.ToString() + Environment.NewLine;
            report += "Orientation = " + Orientation.ToString() + Environment.NewLine;
            report += "Easting = " + Easting.ToString() + Environment.NewLine;
            report += "Northing = " + Northing.ToString() + Environment.NewLine;
            report += "Rotation = " + Rotation.ToString() + Environment.NewLine;
            report += "Southing = " + Southing.ToString() + Environment.NewLine;
            report += "MzCart = " + MzCart + Environment.NewLine;
            report += "NODATA_value = " + NoDataValue.ToString() + Environment.NewLine;
            report += "nI = " + nI.ToString("0") + Environment.NewLine;
            for (int k = 0; k < nI; k++) {
                report += "nameI[" + k.ToString("0") + "] = " + NameI[k] + Environment.NewLine;
                report += "QuantityI[" + k.ToString("0") + "] = " + QuantityI[k] + Environment.NewLine;
            }
            report += "nIs = " + nIs.ToString("0") + Environment.NewLine;
            for (int k = 0; k < nIs; k++) {
                report += "nameIs[" + k.ToString("0") + "] = " + NameIs[k] + Environment.NewLine;
                report += "QuantityIs[" + k.ToString("0") + "] = " + QuantityIs[k] + Environment.NewLine;
                report += "listIs[" + k.ToString("0") + "] = " + ListIs[k] + Environment.NewLine;
            }
            report += "okHeader = " + OkHeader.ToString() + Environment.NewLine;
            report += "kI = " + kI.ToString("0") + Environment.NewLine;
            report += "kT = " + kT.ToString("0") + Environment.NewLine;
            if (Values != null) {
                for (int j = 0; j < nX; j++) {
                    for (int i = 0; i < nY; i++) {
                        // The outer loop runs over columns, so cells are listed column by column
                        // while each label still reads [row, column].
                        report += "Values[" + i.ToString("0") + "," + j.ToString("0") + "] = " + Values[i, j].ToString() + Environment.NewLine;
                    }
                }
            } else {
                report += "Values = null" + Environment.NewLine;
            }
            report += "okValues = " + OkValues.ToString() + Environment.NewLine;
            report += "vmin = " + Vmin.ToString() + Environment.NewLine;
            report += "vmax = " + Vmax.ToString() + Environment.NewLine;
            report += "nNODATA = " + nNoData.ToString() + Environment.NewLine;

            return report;
        }
        /// <summary>
        /// Reads dynamic item kI + 1 at step kT through the typed 2D interface; the cast fails
        /// unless the item holds float data. The copy reads _values[j, i] into Values[i, j], so the
        /// library array is taken as indexed [column, row].
        /// </summary>
        public void ReadMatrix_dynamic() {
            IDfsItemData2D<Single> itm2d = (IDfsItemData2D<Single>)Dfs2File.ReadItemTimeStep(kI + 1, kT);
            Single[,] _values = itm2d.To2DArray();

            Values = new float[nY, nX];
            for (int i = 0; i < nY; i++) {
                for (int j = 0; j < nX; j++) {
                    Values[i, j] = _values[j, i];
                    // NaN cells become NoDataValue so later steps need only one empty-cell test.
                    if (Single.IsNaN(Values[i, j])) Values[i, j] = NoDataValue;
                }
            }
            OkValues = true;
        }
        /// <summary>
        /// Reads either kind of item into Values. With nI = 3, kI = 1 reads dynamic item 2 at step
        /// kT, while kI = 4 reads static item 2 and ignores kT. The flat data is taken row by row
        /// with columns varying fastest: with nX = 4, element 6 lands in row 1, column 2.
        /// </summary>
        public void ReadMatrix() {
            System.Array vnet2d;
            if (kI < nI)
                vnet2d = Dfs2File.ReadItemTimeStep(kI + 1, kT).Data;
            else
                vnet2d = Dfs2File.ReadStaticItem(kI - nI + 1).Data;
            Values = new float[nY, nX];
            int k = 0;
            for (int i = 0; i < nY; i++) {
                for (int j = 0; j < nX; j++) {
                    // Convert.ToSingle accepts whatever numeric element type the item stores and
                    // turns it into float.
                    Values[i, j] = Convert.ToSingle(vnet2d.GetValue(k));
                    if (Single.IsNaN(Values[i, j])) Values[i, j] = NoDataValue;
                    k++;
                }
            }

            OkValues = true;
        }
        /// <summary>
        /// Any exception from closing is swallowed, and the reference in Dfs2File is kept.
        /// </summary>
        public void Close() {
            if (Dfs2File != null) {
                try {
                    Dfs2File.Close();
                } catch {
                }
            }
        }
        public void GetSouthing() {
            // Example: Northing 1000, dY 50 and nY 20 give Southing 2000.
            Southing = Northing + dY * nY;
        }
        
        public void GetParam() {
            // Vmin and Vmax come back through out parameters, and the count returned by
            // Math2D.GetMinMax is stored in nNoData; NoDataValue is passed as the empty-cell
            // marker.
            nNoData = Math2D.GetMinMax(Values, NoDataValue, out Vmin, out Vmax);           
        }
        /// <summary>
        /// Draws the whole grid with the Jet palette when opColor is 0 and with the Mz palette
        /// otherwise, mapping zmin..zmax to colours. Each cell becomes an nZoomIn x nZoomIn block
        /// of pixels, where nZoomIn is the largest whole factor that fits the grid into nXmax x
        /// nYmax.
        /// </summary>
        public void GetPreview(int nXmax, int nYmax, float zmin, float zmax, int opColor) {
            double[] zoomin = new double[2];
            zoomin[0] = (double)nYmax / nY;
            zoomin[1] = (double)nXmax / nX;
            // Example: nXmax 800, nYmax 600, nX 100 and nY 200 give factors 8 and 3, so nZoomIn is
            // 3. Math.Round rounds halves to even, so 2.5 becomes 2.
            int nZoomIn = (int)Math.Round(zoomin.Min());

            float[,] values2 = Math2D.Reflection(Values, nY, nX, true, false);
            if (nZoomIn > 1) values2 = Math2D.ZoomIn(values2, nY, nX, nZoomIn);
            else nZoomIn = 1;

            Bitmap img;
            if (opColor == 0) img = JetColor.GetBitMapJet(values2, nY * nZoomIn, nX * nZoomIn, NoDataValue,
                    zmin, zmax);
            else img = MzColor.GetBitMapMz(values2, nY * nZoomIn, nX * nZoomIn, NoDataValue,
                    zmin, zmax);

            // PreviewKXc[c] holds the pixel column at the centre of grid column c. With nZoomIn =
            // 4 that is 2, 6, 10, ... Each column is written once per covering pixel, always from
            // the start of its block, so every column ends up set.
            PreviewKXc = Math1D.Uniform(nX, -1);
            for (int iC = 0; iC < nX * nZoomIn; iC++) {
                // For an odd factor such as 3, block 0 covers pixels 0..2 and its centre truncates
                // from 1.5 to 1.
                PreviewKXc[iC / nZoomIn] = (int)Math.Truncate(iC - iC % nZoomIn + nZoomIn / 2.0);
            }
            // Rows are indexed from the top of the image, so the row index is flipped back to grid
            // order. The centre pixel row of each block is found the same way.
            PreviewKYc = Math1D.Uniform(nY, -1);
            for (int iR = 0; iR < nY * nZoomIn; iR++)
                PreviewKYc[(nY - 1) - (iR / nZoomIn)] = (int)Math.Truncate(iR - iR % nZoomIn + nZoomIn / 2.0);

            Preview = img;

        }
        
        /// <summary>
        /// Draws only a window of the grid. x0r..x1r and y0r..y1r are fractions of the grid extent,
        /// and the zoom factor makes that window fill nXmax x nYmax. Example: nX 100, x0r 0.25, x1r
        /// 0.75 and nXmax 500 give a factor of 500 / 0.5 / 100 = 10.
        /// </summary>
        public void GetPreview(int nXmax,float x0r,float x1r, int nYmax,float y0r,float y1r, 
            float zmin, float zmax, int opColor) {
            // An empty grid produces no preview and returns before the divisions by nX and nY.
            if (nX == 0 || nY == 0) {
                Preview = null;
                return;
            }
        
            float[,] values2 = Math2D.Reflection(Values, nY, nX, true, false);
        
            float[] zoomin = new float[2];
            zoomin[0] = nYmax / (y1r - y0r) / nY;
            zoomin[1] = nXmax / (x1r - x0r) / nX;
            int nZoomIn = (int)Math.Round(zoomin.Min());
            if (nZoomIn > 1) {
                // Caps the factor so the zoomed width and height still fit in an int; with nX =
                // 100000 it cannot exceed 21474.
                if ((long)nZoomIn * nX > int.MaxValue) nZoomIn = int.MaxValue / nX;
                if ((long)nZoomIn*nY > int.MaxValue) nZoomIn = int.MaxValue / nY;
                values2 = Math2D.ZoomIn(values2, nY, nX, nZoomIn);
            } else
                nZoomIn = 1;

            // Pixel bounds are inclusive. Example: nX 100, nZoomIn 10, x0r 0.25 and x1r 0.75 give
            // xmin 250 and xmax 749, which is 500 pixel columns.
            int xmin = (int)Math.Round(nX * nZoomIn * x0r);
            int xmax = (int)Math.Round(nX * nZoomIn * x1r) - 1;
            int ymin = (int)Math.Round(nY * nZoomIn * y0r);
            int ymax = (int)Math.Round(nY * nZoomIn * y1r) - 1;

            Bitmap img;
            if (opColor == 0)
                img = JetColor.GetBitMapJet(values2, ymin, ymax, xmin, xmax, NoDataValue,
                        zmin, zmax);
            else
                img = MzColor.GetBitMapMz(values2, ymin, ymax, xmin, xmax, NoDataValue,
                        zmin, zmax);

            // Centres are measured from xmin, so they index the cropped image. Columns outside the
            // window are never written and keep the value Math1D.Uniform(nX, -1) gave them.
            // Example: xmin 250 and factor 10 put grid column 25 at pixel 5; if the window starts
            // inside a block, as with xmin 258, that column's centre becomes 250 - 258 + 5 = -3.
            PreviewKXc = Math1D.Uniform(nX, -1);
            for (int iC = xmin; iC <= xmax; iC++) {
                PreviewKXc[iC / nZoomIn] = (int)Math.Truncate(iC - iC % nZoomIn - xmin + nZoomIn / 2.0);
            }
            PreviewKYc = Math1D.Uniform(nY, -1);
            // Rows are mapped like columns, measured from ymin and flipped back to grid row order.
            for (int iR = ymin; iR <= ymax; iR++)
                PreviewKYc[(nY - 1) - (iR / nZoomIn)]=(int)Math.Truncate(iR-iR%nZoomIn-ymin + nZoomIn / 2.0);
               
            Preview=img;
        }
        /// <summary>
        /// Returns false when the user declines to overwrite, the old file cannot be deleted, or
        /// building the file throws. The header, spatial and time axes and dynamic items are set on
        /// the builder before CreateFile. Static items are added, and Dfs2File is set, only when
        /// okFillNoDataValues is true; in that case every item and step is prefilled with
        /// NoDataValue and the file is reopened for editing.
        /// </summary>
        public bool CreateEmptyFile(string fileTitle, string appTitle, int appVersionNo,
                bool okForceOverWrite, bool okFillNoDataValues) {

            if (File.Exists(Path.Combine(FilePath, FileName))) {
                if (!okForceOverWrite) {
                    // The Yes/No dialog appears only when okForceOverWrite is false, and answering
                    // No leaves the existing file untouched.
                    if (MessageBox.Show("Do you want to overwrite the file " + FileName +
                            Environment.NewLine + "at " + FilePath,
                            "Overwrite file notification", MessageBoxButtons.YesNo,
                            MessageBoxIcon.Asterisk) == DialogResult.No) {
                        return false;
                    }
                }
                try {
                    File.Delete(Path.Combine(FilePath, FileName));
                } catch {
                    return false;
                }
            }

            DfsFactory factory = new DfsFactory();

            // Define dfs2 file
            Builder = Dfs2Builder.Create(fileTitle, appTitle, appVersionNo);
            // Set data type
            Builder.SetDataType(dataType);
            // Set geographic mapping
            Builder.SetGeographicalProjection(
                    factory.CreateProjectionGeoOrigin(ProjName, Longitude, Latitude, Orientation));
            // Builds the temporal axis in seconds, starting at calendar time T[0]; this line sits
            // outside the try, so an empty T throws to the caller.
            Builder.SetTemporalAxis(factory.CreateTemporalEqCalendarAxis(eumUnit.eumUsec,
                    T[0], T0, dT));
            // Need to set the spatial axis as well
            Builder.SetSpatialAxis(factory.CreateAxisEqD2(eumUnit.eumUmeter, nX, X0, dX, nY, Y0, dY));
            Builder.DeleteValueFloat = NoDataValue;
        
            // Adds a seven-float custom block whose first entry is Orientation and whose third is
            // the negated dX; the other constants are written as they stand.
            Builder.AddCustomBlock(factory.CreateCustomBlock<float>("M21_Misc", new float[] { 
                Convert.ToSingle(Orientation), 0.2f, -dX, 10f, 
                0, 0, 0 }));
    
            for (int k = 0; k < nI; k++) {
                // A blank name is written back into NameI as "Item k" with a zero-based k, so the
                // third item becomes "Item 2" for later code as well.
                if (NameI[k] == null || NameI[k].Length == 0)
                    NameI[k] = "Item " + k.ToString();
                Builder.AddDynamicItem(NameI[k], QuantityI[k],
                        DfsSimpleType.Float, DataValueType.Instantaneous);
            }
            
            try {
                Builder.CreateFile(Path.Combine(FilePath, FileName));

                if (okFillNoDataValues) {
                    // A single array of nX * nY NoDataValue floats is reused for every static item
                    // and every time step.
                    Array values = new float[nX * nY];
                    for (int iOffset = 0; iOffset < values.Length; iOffset++)
                        values.SetValue(NoDataValue, iOffset);

                    for (int k = 0; k < nIs; k++)
                        Builder.AddStaticItem(NameIs[k], QuantityIs[k], values);

                    Dfs2File = Builder.GetFile();
                    // Makes nI * nT write calls, which is the number of item-steps in the file;
                    // the time argument depends only on iTime.
                    for (int iItem = 0; iItem < nI; iItem++) {
                        for (int iTime = 0; iTime < nT; iTime++) {
                            Dfs2File.WriteItemTimeStepNext(iTime * dT, values);
                        }
                    }
                    // Closing finishes the written file, and reopening it in edit mode leaves
                    // Dfs2File ready for later WriteMatrix calls.
                    Dfs2File.Close();
                    Dfs2File = DfsFileFactory.Dfs2FileOpenEdit(Path.Combine(FilePath, FileName));
                }
                return true;
            } catch {
                return false;
            }
        }
        
        /// <summary>
        /// Flattens Values row by row, with columns fastest, which is the order ReadMatrix reads.
        /// When okCodeVerified is false, only cells whose row and column are both below nMaxFree
        /// keep their values; with nMaxFree 10, that is the 10 x 10 block at rows and columns 0..9.
        /// Every other cell, and any NaN or infinite cell, is written as NoDataValue. Nothing
        /// happens while Values is null.
        /// </summary>
        public void WriteMatrix(bool okCodeVerified, int nMaxFree) {
            Array values;
            if (Values != null) {
                values = new float[nX * nY];

                int iOffset = 0;
                for (int jY = 0; jY < nY; jY++) {
                    for (int iX = 0; iX < nX; iX++) {
                        float valueNow = Values[jY, iX];
                        if ((okCodeVerified || (iX < nMaxFree && jY < nMaxFree)) &&
                                !(float.IsNaN(valueNow)) && !(float.IsInfinity(valueNow))) {
                            values.SetValue(valueNow, iOffset);
                        } else {
                            values.SetValue(NoDataValue, iOffset);
                        }
                        iOffset++;
                    }
                }

                // Dynamic items go to the next item-step of the open file at time kT * dT; static
                // item kI - nI is added through the builder with its own name and quantity.
                if (kI < nI) {
                    Dfs2File.WriteItemTimeStepNext(kT * dT, values);
                } else {
                    // static item
                    int k = kI - nI;
                    Builder.AddStaticItem(NameIs[k], QuantityIs[k], values);
                }
            }
        }
        /// <summary>
        /// Compares seven properties with another grid: ProjName without case, nX and nY exactly,
        /// and Orientation, Easting, Northing and dX within 0.1 (Easting 500000.05 against
        /// 500000.12 passes). Every mismatch adds one line to a single error dialog, and the method
        /// returns whether the list stayed empty.
        /// </summary>
        public bool CheckGridMatch(DFS2_2016r other) {
            string message = "";
            bool sameGrids;
            if (!ProjName.Equals(other.ProjName, StringComparison.OrdinalIgnoreCase)) {
                message += Environment.NewLine + "Projection: " + ProjName + " != " + other.ProjName;
            }
            if (Math.Abs(Orientation - other.Orientation) > 0.1) {
                message += Environment.NewLine + "Orientation: " + Orientation.ToString() +
                        " != " + other.Orientation.ToString();
            }
            if (Math.Abs(Easting - other.Easting) > 0.1) {
                message += Environment.NewLine + "Easting: " + Easting.ToString() +
                        " != " + other.Easting.ToString();
            }
            if (Math.Abs(Northing - other.Northing) > 0.1) {
                message += Environment.NewLine + "Northing: " + Northing.ToString() +
                        " != " + other.Northing.ToString();
            }
            if (nX != other.nX) {
                message += Environment.NewLine + "nX: " + nX.ToString() + " != " +
                        other.nX.ToString();
            }
            if (nY != other.nY) {
                message += Environment.NewLine + "nY: " + nY.ToString() + " != " +
                        other.nY.ToString();
            }
            if (Math.Abs(dX - other.dX) > 0.1) {
                message += Environment.NewLine + "dX: " + dX.ToString() + " != " +
                        other.dX.ToString();
            }
            sameGrids = (message.Length == 0);
            if (!sameGrids) {
                message = "Grid mismatch between:" + Environment.NewLine + Environment.NewLine
                 + FileName + Environment.NewLine + Environment.NewLine + "and" + Environment.NewLine
                 + Environment.NewLine + other.FileName + Environment.NewLine + message;
                MessageBox.Show(message, "Error message", MessageBoxButtons.OK, MessageBoxIcon.Error);
            }
            return sameGrids;
        }
        /// <summary>
        /// Resamples the original grid onto this grid's cells. Both grids get their Southing
        /// refreshed first, which also changes the original. The offsets passed are this grid's
        /// origin minus the original's: an Easting of 1250 against 1000 gives a column offset of
        /// 250. Vmin, Vmax and nNoData are refreshed afterwards.
        /// </summary>
        public void NearestNeighbor0(DFS2_2016r original) {
            GetSouthing();
            original.GetSouthing();

            Values = Math2D.NearestNeighbor(original.Values, original.nY, original.nX, 0,
                original.dY, 0, original.dX, original.NoDataValue,
                nY, nX, Convert.ToSingle(Northing - original.Northing), dY,
                Convert.ToSingle(Easting - original.Easting), dX, NoDataValue);
            GetParam();
            OkValues = true;
         }
        /// <summary>
        /// Same origin offsets and follow-up steps as NearestNeighbor0, but the values come from
        /// Math2D.Bilinear.
        /// </summary>
        public void Bilinear0(DFS2_2016r original) {
            GetSouthing();
            original.GetSouthing();

            Values = Math2D.Bilinear(original.Values, original.nY, original.nX, 0,
                original.dY, 0, original.dX, original.NoDataValue,
                nY, nX, Convert.ToSingle(Northing - original.Northing), dY,
                Convert.ToSingle(Easting - original.Easting), dX, NoDataValue);
            GetParam();
            OkValues = true;
        }
        /// <summary>
        /// Returns true as soon as a non-empty cell lies more than 0.01 from its nearest whole
        /// number: 3.02 counts, while 3.005 does not. A grid with only whole numbers or only
        /// NoDataValue cells returns false. The loops use the array's own bounds instead of nX and
        /// nY.
        /// </summary>
        public bool IsFloat() {
            float cTol = 0.01f;
            float vNow;
            for (int iY = Values.GetLowerBound(0); iY <= Values.GetUpperBound(0); iY++) {
                for (int iX = Values.GetLowerBound(1); iX <= Values.GetUpperBound(1); iX++) {
                    vNow = Values[iY, iX];
                    if (vNow == NoDataValue || !(Math.Abs(vNow - Math.Round(vNow)) > cTol)) {
                        // do nothing
                    } else {
                        return true;
                    }
                }
            }
            return false;
        }
        
        public void Extrapolation() {
            const int nMaxBig = 200; // Limit for large grids
        
            // Grids above 200 * 200 = 40,000 cells take the first branch, which also receives the
            // IsFloat result: 250 x 200 = 50,000 takes it, while 200 x 200 does not.
            if (nY * nX > (nMaxBig * nMaxBig))
                Values = Math2D.NearestNeighborFilling(Values, nY, nX, NoDataValue, IsFloat());
            else
                Values = Math2D.NearestNeighborFillingS(Values, nY, nX, NoDataValue);
        
            GetParam();
            OkValues = true;
        }
        /// <summary>
        /// Projection-aware nearest neighbour. Each target cell centre, at ((column + 0.5) dX, (row
        /// + 0.5) dY) from local coordinate 0, goes through this grid's MzCart to geographic
        /// coordinates and then through the original's MzCart into its local coordinates. Target
        /// cells that land outside the original, or on an empty source cell, stay NoDataValue.
        /// </summary>
        public void NearestNeighbor(DFS2_2016r original) {
            Values = Math2D.Uniform(nY, nX, NoDataValue);
            for (int iRow = 0; iRow < nY; iRow++) {
                double y0 = dY * (iRow + 0.5);
                for (int jColumn = 0; jColumn < nX; jColumn++) {
                    double x0 = dX * (jColumn + 0.5);
                    double Xp, Yp;
                    MzCart.Xy2Geo(x0, y0, out Xp, out Yp);
                    double xp0, yp0;
                    original.MzCart.Geo2Xy(Xp, Yp, out xp0, out yp0);
                    // Finds the source cell that holds the point: xp0 125 with dX 50 gives 2.5 -
                    // 0.5 = 2, the cell spanning 100..150. A point exactly on an edge rounds a
                    // half, and Math.Round sends halves to the even index.
                    int i = (int) Math.Round(xp0 / original.dX - 0.5f);
                    int j = (int) Math.Round(yp0 / original.dY - 0.5f);
                    if (0 <= i && i <= original.nX - 1 && 0 <= j && j <= original.nY - 1) {
                        if (original.Values[j, i] != original.NoDataValue) {
                            Values[iRow, jColumn] = original.Values[j, i];
                        }
                    }
                }
            }
            GetParam();
            OkValues = true;
        }
        
        /// <summary>
        /// Projection-aware bilinear interpolation, mapping cells the same way as NearestNeighbor.
        /// The source is first passed through Math2D.ExtendBoundary, and the loop indexes the
        /// result as (nY + 2) x (nX + 2), with one extra border row and column on each side.
        /// </summary>
        public void Bilinear(DFS2_2016r original) {
            Values = Math2D.Uniform(nY, nX, NoDataValue);
            float[,] valuesExt = Math2D.ExtendBoundary(original.Values, original.nY, original.nX,
                original.NoDataValue);
            int nRowExt = original.nY + 2;
            int nColumnExt = original.nX + 2;
        
            for (int iRow = 0; iRow < nY; iRow++) {
                double y0 = dY * (iRow + 0.5);
                for (int jColumn = 0; jColumn < nX; jColumn++) {
                    double x0 = dX * (jColumn + 0.5);
                    double Xp; double Yp;
                    MzCart.Xy2Geo(x0, y0, out Xp, out Yp);
                    double xp0; double yp0;
                    original.MzCart.Geo2Xy(Xp, Yp, out xp0, out yp0);
                    // In valuesExt, whole-number positions are source cell centres shifted by one
                    // for the border: xp0 125 with dX 50 gives 2.5 + 0.5 = 3.0, the centre of
                    // source column 2.
                    float xp = Convert.ToSingle(xp0 / original.dX + 1.0f - 0.5f); // coordinates in matrix valuesExt
                    float yp = Convert.ToSingle(yp0 / original.dY + 1.0f - 0.5f);
                    int i = (int) xp;
                    int j = (int) yp;
                    if (0.0f <= xp && xp <= nColumnExt - 1 && 0.0f <= yp && yp <= nRowExt - 1) {
                        // A point exactly on the last index is moved one cell back so that i + 1
                        // and j + 1 stay inside valuesExt.
                        if (i == nColumnExt - 1) {
                            i = nColumnExt - 2;
                        }
                        if (j == nRowExt - 1) {
                            j = nRowExt - 2;
                        }
                        // bilinear
                        float V = 0.0f; float W = 0.0f;
                        // Corners equal to NoDataValue are skipped and the rest are renormalised
                        // by W. Example: with xp 3.25, yp 1.5, i 3 and j 1, the weights are 0.375,
                        // 0.125, 0.375 and 0.125; if only the two left corners hold data, the
                        // result is their plain average.
                        if (valuesExt[j, i] != original.NoDataValue) {
                            float wn = (j + 1.0f - yp) * (i + 1.0f - xp);
                            V += valuesExt[j, i] * wn;
                            W += wn;
                        }
                        if (valuesExt[j, i + 1] != original.NoDataValue) {
                            float wn = (j + 1 - yp) * (xp - i);
                            V += valuesExt[j, i + 1] * wn;
                            W += wn;
                        }
                        if (valuesExt[j + 1, i] != original.NoDataValue) {
                            float wn = (yp - j) * (i + 1 - xp);
                            V += valuesExt[j + 1, i] * wn;
                            W += wn;
                        }
                        if (valuesExt[j + 1, i + 1] != original.NoDataValue) {
                            float wn = (yp - j) * (xp - i);
                            V += valuesExt[j + 1, i + 1] * wn;
                            W += wn;
                        }
                        // A zero total weight, meaning all four corners are empty, leaves the cell
                        // at NoDataValue.
                        if (W > 0.0f) {
                            Values[iRow, jColumn] = V / W;
                        }
                    }
                }
            }
            GetParam();
            OkValues = true;
        }
        /// <summary>
        /// m0 must be at least [nY, nX]. A cell that is empty in either grid becomes NoDataValue;
        /// otherwise the scaled m0 value is added, so a scale of -1 turns 10 and 4 into 6. Vmin and
        /// Vmax are not refreshed here.
        /// </summary>
        public void AddValuesFrom(float[,] m0, float m0_NoDataValueF, float m0_ScaleFactor) {
            for (int jRow = 0; jRow < nY; jRow++) {
                for (int iColumn = 0; iColumn < nX; iColumn++) {
                    if (Values[jRow, iColumn] != NoDataValue && m0[jRow, iColumn] != m0_NoDataValueF) {
                        Values[jRow, iColumn] += m0_ScaleFactor * m0[jRow, iColumn];
                    } else
                        Values[jRow, iColumn] = NoDataValue;
                }
            }
        }
        /// <summary>
        /// Every non-empty cell at or below v0 is set to v1, so v0 0 and v1 0.01 lift zero and
        /// negative cells to 0.01; empty cells are left alone.
        /// </summary>
        public void LowerReplace(float v0, float v1) {
            for (int jRow = 0; jRow < nY; jRow++) {
                for (int iC = 0; iC < nX; iC++) {
                    if (Values[jRow, iC] != NoDataValue && Values[jRow, iC] <= v0)
                        Values[jRow, iC] = v1;
                }
            }
        }
        /// <summary>
        /// A cell is selected when it is neither NoDataValue nor zero; before values are loaded,
        /// every entry stays false.
        /// </summary>
        public bool[,] GetSelection() {
            bool[,] v = new bool[nY, nX];

            if (OkValues) {
                for (int i = 0; i < nY; i++) {
                    for (int j = 0; j < nX; j++) {
                        v[i, j] = (Values[i, j] != NoDataValue && Values[i, j] != 0);
                    }
                }
            }
            return v;
        }
        /// <summary>
        /// Collects the distinct rounded values of non-empty cells and sorts them ascending. Values
        /// 3, 1.2, 3.4 and an empty cell give {1, 3}. Rounding sends halves to even, so 2.5 becomes
        /// 2 and 3.5 becomes 4. The buffer is sized for the worst case of one code per cell and
        /// then trimmed to the codes found.
        /// </summary>
        public int[] GetGridCodesArray() {
            int[] gridCodes = new int[nY * nX];
            int nGridCodes = 0;
            for (int j = 0; j < nY; j++) {
                for (int i = 0; i < nX; i++) {
                    if (Values[j, i] != NoDataValue) {
                        int gv = (int)Math.Round(Values[j, i]);
                        bool found = false;
                        for (int k = 0; k < nGridCodes; k++) {
                            found = (gv == gridCodes[k]);
                            // Setting k to nGridCodes ends the search, and the loop increment then
                            // fails the test before found can be reassigned.
                            if (found) k = nGridCodes;
                        }
                        if (!found) {
                            gridCodes[nGridCodes] = gv;
                            nGridCodes++;
                        }
                    }
                }
            }
            gridCodes = Math1D.Copy(gridCodes, 0, nGridCodes - 1);
            Array.Sort(gridCodes);
            return gridCodes;
        }
        
        /// <summary>
        /// Maps each cell to the index of its rounded value in GC, or to -1 when the cell is empty
        /// or its code is not in GC. GCN counts the cells for each code: with GC {1, 3}, a cell of
        /// 3.2 gets index 1 and adds one to GCN[1]. The rounding matches GetGridCodesArray, so that
        /// method's output can serve as GC.
        /// </summary>
        public int[,] GetGridCodesIndexes(int[] GC, out int[] GCN) {
            int nGC = GC.Length;
            GCN = new int[nGC];
        
            int[,] gridIndexes = new int[nY, nX];
            for (int j = 0; j < nY; j++) {
                for (int i = 0; i < nX; i++) {
                    gridIndexes[j, i] = -1;
                    if (Values[j, i] != NoDataValue) {
                        int gv = (int)Math.Round(Values[j, i]);
                        for (int k = 0; k < nGC; k++) {
                            if (gv == GC[k]) {
                                gridIndexes[j, i] = k;
                                GCN[k]++;
                                k = nGC;
                            }
                        }
                    }
                }
            }
            return gridIndexes;
        }
        /// <summary>
        /// Returns false at the first difference. Latitude and longitude are compared to 9
        /// decimals; Easting, Northing, Rotation and Southing to 3; Orientation, the grid steps and
        /// the origins exactly. Spatial axis properties are read from both open files. Every
        /// dynamic item at every step is then read into both objects, which overwrites kI, kT,
        /// Values and OkValues on both. For static items, only names and quantities are compared.
        /// </summary>
        public bool Compare(DFS2_2016r comp) {
            bool ok;
            ok = FileName.Equals(comp.FileName);
            if (!ok) return false;
            ok = ProjName.Equals(comp.ProjName);
            if (!ok) return false;
            ok = (Math.Round(Latitude, 9) == Math.Round(comp.Latitude, 9));
            if (!ok) return false;
            ok = (Math.Round(Longitude, 9) == Math.Round(comp.Longitude, 9));
            if (!ok) return false;
            ok = (Orientation == comp.Orientation);
            if (!ok) return false;
            ok = (Math.Round(Easting, 3) == Math.Round(comp.Easting, 3));
            if (!ok) return false;
            ok = (Math.Round(Northing, 3) == Math.Round(comp.Northing, 3));
            if (!ok) return false;
            ok = (Math.Round(Rotation, 3) == Math.Round(comp.Rotation, 3));
            if (!ok) return false;
            ok = (Math.Round(Southing, 3) == Math.Round(comp.Southing, 3));
            if (!ok) return false;
            ok = Dfs2File.SpatialAxis.AxisType.Equals(comp.Dfs2File.SpatialAxis.AxisType);
            if (!ok) return false;
            ok = Dfs2File.SpatialAxis.AxisUnit.Equals(comp.Dfs2File.SpatialAxis.AxisUnit);
            if (!ok) return false;
            ok = Dfs2File.SpatialAxis.Dimension.Equals(comp.Dfs2File.SpatialAxis.Dimension);
            if (!ok) return false;
            ok = Dfs2File.SpatialAxis.SizeOfData.Equals(comp.Dfs2File.SpatialAxis.SizeOfData);
            if (!ok) return false;
            ok = nX == comp.nX;
            if (!ok) return false;
            ok = nY == comp.nY;
            if (!ok) return false;
            ok = dX == comp.dX;
            if (!ok) return false;
            ok = dY == comp.dY;
            if (!ok) return false;
            ok = nX == comp.nX;
            if (!ok) return false;
            ok = nY == comp.nY;
            if (!ok) return false;
            ok = X0 == comp.X0;
            if (!ok) return false;
            ok = Y0 == comp.Y0;
            if (!ok) return false;

            ok = nT == comp.nT;
            if (!ok) return false;
            ok = T0 == comp.T0;
            if (!ok) return false;
            ok = dT == comp.dT;
            if (!ok) return false;
            for (int iT = 0; iT < T.Length; iT++) {
                // A shorter comp.T returns false instead of indexing past its end.
                ok = (iT < comp.T.Length);
                if (!ok) return false;
                ok = T[iT].Equals(comp.T[iT]);
                if (!ok) return false;
            }
            ok = nI == comp.nI;
            if (!ok) return false;
            if (nI > 0) {
                // The loop runs to this object's NameI length, so comp's arrays must be at least
                // as long.
                for (int iI = 0; iI < NameI.Length; iI++) {
                    ok = NameI[iI].Equals(comp.NameI[iI]);
                    if (!ok) return false;
                    ok = QuantityI[iI].Item.Equals(comp.QuantityI[iI].Item);
                    if (!ok) return false;
                    ok = QuantityI[iI].ItemDescription.Equals(comp.QuantityI[iI].ItemDescription);
                    if (!ok) return false;
                    ok = QuantityI[iI].ItemInt.Equals(comp.QuantityI[iI].ItemInt);
                    if (!ok) return false;
                    ok = QuantityI[iI].Unit.Equals(comp.QuantityI[iI].Unit);
                    if (!ok) return false;
                    ok = QuantityI[iI].UnitAbbreviation.Equals(comp.QuantityI[iI].UnitAbbreviation);
                    if (!ok) return false;
                    ok = QuantityI[iI].UnitDescription.Equals(comp.QuantityI[iI].UnitDescription);
                    if (!ok) return false;
                    ok = QuantityI[iI].UnitInt.Equals(comp.QuantityI[iI].UnitInt);
                    if (!ok) return false;
                    ok = ListI[iI].Equals(comp.ListI[iI]);
                    if (!ok) return false;
                }
            }
            ok = nIs == comp.nIs;
            if (!ok) return false;
            if (nIs > 0) {
                for (int iIs = 0; iIs < NameIs.Length; iIs++) {
                    ok = NameIs[iIs].Equals(comp.NameIs[iIs]);
                    if (!ok) return false;
                    ok = QuantityIs[iIs].Item.Equals(comp.QuantityIs[iIs].Item);
                    if (!ok) return false;
                    ok = QuantityIs[iIs].ItemDescription.Equals(comp.QuantityIs[iIs].ItemDescription);
                    if (!ok) return false;
                    ok = QuantityIs[iIs].ItemInt.Equals(comp.QuantityIs[iIs].ItemInt);
                    if (!ok) return false;
                    ok = QuantityIs[iIs].Unit.Equals(comp.QuantityIs[iIs].Unit);
                    if (!ok) return false;
                    ok = QuantityIs[iIs].UnitAbbreviation.Equals(comp.QuantityIs[iIs].UnitAbbreviation);
                    if (!ok) return false;
                    ok = QuantityIs[iIs].UnitDescription.Equals(comp.QuantityIs[iIs].UnitDescription);
                    if (!ok) return false;
                    ok = QuantityIs[iIs].UnitInt.Equals(comp.QuantityIs[iIs].UnitInt);
                    if (!ok) return false;
                    ok = ListIs[iIs].Equals(comp.ListIs[iIs]);
                    if (!ok) return false;
                }
            }

            for (int jT = 0; jT < nT; jT++) {
                kT = jT;
                comp.kT = jT;
                for (int iI = 0; iI < nI; iI++) {
                    kI = iI;
                    comp.kI = iI;
                    ReadMatrix();
                    comp.ReadMatrix();
                    for (int jY = 0; jY < nY; jY++) {
                        for (int iX = 0; iX < nX; iX++) {
                            // Two cells match when they differ by at most 0.001, or when they
                            // agree after rounding to 3 decimals: 1.0004 and 1.0013 differ by
                            // 0.0009 and pass. Empty cells are compared as plain numbers.
                            ok = !(Math.Abs(Values[jY, iX] - comp.Values[jY, iX]) > 0.001) ||
                                Math.Round(Values[jY, iX], 3) == Math.Round(comp.Values[jY, iX], 3);
                            if (!ok) return false;
                        }
                    }
                }
            }
            return true;
        }
        /// <summary>
        /// Loads the header of the same file name from two folders and compares the two, closing
        /// both files afterwards.
        /// </summary>
        public static bool Compare(string fn, string path1, string path2) {
            DFS2_2016r A = new DFS2_2016r();
            A.FileName = fn;
            A.FilePath = path1;
            A.ReadHeader(false, false);
            DFS2_2016r B = new DFS2_2016r();
            B.FileName = fn;
            B.FilePath = path2;
            B.ReadHeader(false, false);
            bool ok = A.Compare(B);
            A.Close();
            B.Close();
            return ok;

        }

    }
}

/*
 * Holds the header of a three-dimensional DFS grid file in public fields, together with one loaded
 * item as arrays, and moves cell values between the file and memory. ReadMatrix or
 * ReadMatrix_dynamic fills Values3 for item kI at time step kT, then GetValues copies layer kZ
 * into the two-dimensional Values. CopyToValue3 and WriteMatrix go the other way. CreateEmptyFile
 * builds a new file from the header fields, and Compare checks two instances field by field and
 * then cell by cell. Callers set kI, kT and kZ before each read or write, and the Ok flags record
 * which arrays currently hold data.
 */
using System;
using System.IO;
using System.Windows.Forms;
using System.Drawing;

using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
using DHI.Generic.MikeZero.DFS.dfs123;
using DHI.Projections;

namespace EvnoMex
{
    public partial class DFS3_2016r
    {
        #region properties
        public string FileName;
        public string FilePath;
        public Dfs3File Dfs3File;
        public Dfs3Builder Builder;

        /// <summary>
        /// Passed unchanged to Builder.SetDataType when CreateEmptyFile builds a new file.
        /// </summary>
        public int dataType;

        /// <summary>
        /// NUMBER OF COLUMNS IN THE GRID
        /// </summary>
        public int nX;
        /// <summary>
        /// LOWER LEFT X (CENTER OF CELL)
        /// </summary>
        public float X0;
        /// <summary>
        /// GRID SIZE IN X-DIRECTION
        /// </summary>
        public float dX;
        /// <summary>
        /// NUMBER OF ROWS IN THE GRID
        /// </summary>
        public int nY;
        /// <summary>
        /// LOWER LEFT Y (CENTER OF CELL)
        /// </summary>
        public float Y0;
        /// <summary>
        /// GRID SIZE IN Y-DIRECTION
        /// </summary>
        public float dY;

        /// <summary>
        /// Vertical axis, the counterpart of nX/X0/dX; CreateEmptyFile passes all nine grid values
        /// together to CreateAxisEqD3.
        /// </summary>
        public int nZ;
        public float Z0;
        public float dZ;

        /// <summary>
        /// T0 and dT are in seconds, because CreateEmptyFile builds the temporal axis with eumUsec.
        /// T[0] is the start date of that axis, and WriteMatrix stamps step kT with kT * dT.
        /// </summary>
        public int nT;
        public double T0, dT;
        public DateTime[] T;

        public ProjectionType projectionType;
        public string ProjName = "NON-UTM";
        public double Longitude, Latitude, Orientation;
        public double Easting, Northing, Rotation;
        /// <summary>
        /// Derived by GetSouthing from Northing, dY and nY, not read from the file.
        /// </summary>
        public double Southing;
        public Cartography MzCart;

        /// <summary>
        /// Read values that are NaN are replaced by this value. It is also the delete value of a
        /// new file and the fill value in WriteMatrix.
        /// </summary>
        public float NoDataValue;

        /// <summary>
        /// Dynamic items come first in the combined item index kI. Indexes from nI upward refer to
        /// static item kI - nI.
        /// </summary>
        public int nI;
        public string[] NameI;
        public eumQuantity[] QuantityI;
        public string[] ListI;

        public int nIs;
        public string[] NameIs;
        public eumQuantity[] QuantityIs;
        public string[] ListIs;

        public bool OkHeader = false;

        /// <summary>
        /// Zero-based cursor used by the read and write methods: kZ picks the layer, kI the item
        /// and kT the time step. File calls add 1 to the item index.
        /// </summary>
        public int kZ;
        public int kI;
        public int kT;
        /// <summary>
        /// Slice of Values3 for layer kZ, indexed [row, column].
        /// </summary>
        public float[,] Values;
        public bool OkValues = false;
        /// <summary>
        /// Filled by GetParam from Values.
        /// </summary>
        public float Vmin;
        public float Vmax;
        public int nNoData;

        public Image Preview;

        /// <summary>
        /// Whole grid of the current item and step, indexed [layer, row, column], which is the
        /// reverse of the x, y, z order used by the file.
        /// </summary>
        public float[,,] Values3;
        public bool OkValues3 = false;
        #endregion

        /// <summary>
        /// Only resets counts, flags and the projection. Grid, time and item fields stay at their
        /// defaults until a caller or ReadHeader sets them.
        /// </summary>
        public DFS3_2016r()
        {
            Dfs3File = null;
            Builder = null;
            dataType = 0;
            nI = 0;
            nIs = 0;
            nT = 0;

            T0 = 0;
            nX = 0;
            nY = 0;
            nZ = 0;
            projectionType = ProjectionType.Undefined;

            ProjName = "NON-UTM";

            OkHeader = false;
            OkValues = false;
            OkValues3 = false;
        }

        /// <summary>
        /// Shallow copy: arrays, Dfs3File, Builder, MzCart and Preview are shared with the clone.
        /// Editing Values3 cells in one instance is therefore seen in the other, and closing either
        /// one closes the shared file object.
        /// </summary>
        public DFS3_2016r Clone()
        {
            DFS3_2016r c = new DFS3_2016r();
            c.FileName = FileName;
            c.FilePath = FilePath;
            c.Dfs3File = Dfs3File;
            c.Builder = Builder;
            c.dataType = this.dataType;
            c.nX = this.nX;
            c.X0 = this.X0;
            c.dX = this.dX;
            c.nY = this.nY;
            c.Y0 = this.Y0;
            c.dY = this.dY;
            c.nZ = this.nZ;
            c.Z0 = this.Z0;
            c.dZ = this.dZ;
            c.nT = this.nT;
            c.T0 = this.T0;
            c.dT = this.dT;
            c.T = this.T;
            c.projectionType = this.projectionType;
            c.ProjName = this.ProjName;
            c.Longitude = this.Longitude;
            c.Latitude = this.Latitude;
            c.Orientation = this.Orientation;
            c.Easting = this.Easting;
            c.Northing = this.Northing;
            c.Rotation = this.Rotation;
            c.Southing = this.Southing;
            c.MzCart = this.MzCart;
            c.NoDataValue = this.NoDataValue;
            c.nI = this.nI;
            c.NameI = this.NameI;
            c.QuantityI = this.QuantityI;
            c.ListI = this.ListI;
            c.nIs = this.nIs;
            c.NameIs = this.NameIs;
            c.QuantityIs = this.QuantityIs;
            c.ListIs = this.ListIs;
            c.OkHeader = this.OkHeader;
            c.kZ = this.kZ;
            c.kI = this.kI;
            c.kT = this.kT;
            c.Values = this.Values;
            c.OkValues = this.OkValues;
            c.Vmin = this.Vmin;
            c.Vmax = this.Vmax;
            c.nNoData = this.nNoData;
            c.Preview = this.Preview;
            c.Values3 = this.Values3;
            c.OkValues3 = this.OkValues3;
            return c;
        }

        /// <summary>
        /// Same field list as Clone, taken from source instead, so the same sharing of arrays and
        /// file objects applies.
        /// </summary>
        public void Copy(DFS3_2016r source)
        {
            FileName = source.FileName;
            FilePath = source.FilePath;
            Dfs3File = source.Dfs3File;
            Builder = source.Builder;
            dataType = source.dataType;
            nX = source.nX;
            X0 = source.X0;
            dX = source.dX;
            nY = source.nY;
            Y0 = source.Y0;
            dY = source.dY;
            nZ = source.nZ;
            Z0 = source.Z0;
            dZ = source.dZ;
            nT = source.nT;
            T0 = source.T0;
            dT = source.dT;
            T = source.T;
            projectionType = source.projectionType;
            ProjName = source.ProjName;
            Longitude = source.Longitude;
            Latitude = source.Latitude;
            Orientation = source.Orientation;
            Easting = source.Easting;
            Northing = source.Northing;
            Rotation = source.Rotation;
            Southing = source.Southing;
            MzCart = source.MzCart;
            NoDataValue = source.NoDataValue;
            nI = source.nI;
            NameI = source.NameI;
            QuantityI = source.QuantityI;
            ListI = source.ListI;
            nIs = source.nIs;
            NameIs = source.NameIs;
            QuantityIs = source.QuantityIs;
            ListIs = source.ListIs;
            OkHeader = source.OkHeader;
            kZ = source.kZ;
            kI = source.kI;
            kT = source.kT;
            Values = source.Values;
            OkValues = source.OkValues;
            Vmin = source.Vmin;
            Vmax = source.Vmax;
            nNoData = source.nNoData;
            Preview = source.Preview;
            Values3 = source.Values3;
            OkValues3 = source.OkValues3;
        }
        /// <summary>
        /// Reads only a dynamic item, with no static branch. Item numbers in the file start at 1,
        /// hence kI + 1. To3DArray is indexed [x, y, z] here, so the loop swaps the first and last
        /// index into [layer, row, column].
        /// </summary>
        public void ReadMatrix_dynamic()
        {
            //read time step
            IDfsItemData3D<float> ItemData = (IDfsItemData3D<float>)Dfs3File.ReadItemTimeStep(kI + 1, kT);

            float[,,] ival = ItemData.To3DArray();

            Values3 = new float[nZ, nY, nX];
            for (int k = 0; k < nZ; k++)
            {
                for (int j = 0; j < nY; j++)
                {
                    for (int i = 0; i < nX; i++)
                    {
                        Values3[k, j, i] = ival[i, j, k];
                        // Replacing NaN here means GetParam, Compare and WriteMatrix only ever see
                        // NoDataValue for missing cells.
                        if (Single.IsNaN(Values3[k, j, i])) Values3[k, j, i] = NoDataValue;
                    }
                }
            }
            OkValues3 = true;

            // Keeps Values in step with the newly read layer kZ.
            GetValues();
        }
        /// <summary>
        /// Reads item kI at step kT whether it is dynamic or static. For example, with nI = 3 and
        /// kI = 4 this reads static item 4 - 3 + 1 = 2.
        /// </summary>
        public void ReadMatrix()
        {
            //read item
            Array ItemData;
            if (kI < nI)
            {
                ItemData = Dfs3File.ReadItemTimeStep(kI + 1, kT).Data;
            }
            else
            {
                ItemData = Dfs3File.ReadStaticItem(kI - nI + 1).Data;
            }

            // The flat data runs with x fastest, then y, then z: n = i + nX * (j + nY * k). For nX
            // = 10 and nY = 5, the cell k = 1, j = 2, i = 3 is element 3 + 10 * (2 + 5) = 73.
            // WriteMatrix builds its buffer in the same order.
            Values3 = new float[nZ, nY, nX];
            int n = 0;
            for (int k = 0; k < nZ; k++)
            {
                for (int j = 0; j < nY; j++)
                {
                    for (int i = 0; i < nX; i++)
                    {
                        // Convert.ToSingle accepts whatever numeric element type the item data
                        // array holds.
                        Values3[k, j, i] = Convert.ToSingle(ItemData.GetValue(n));
                        if (Single.IsNaN(Values3[k, j, i])) Values3[k, j, i] = NoDataValue;
                        n++;
                    }
                }
            }
            OkValues3 = true;

            GetValues();
        }

        /// <summary>
        /// Any exception from closing is swallowed. Dfs3File keeps its reference afterwards.
        /// </summary>
        public void Close()
        {
            if (Dfs3File != null)
            {
                try
                {
                    Dfs3File.Close();
                }
                catch
                {
                }
            }
        }

        /// <summary>
        /// kZ must lie in 0..nZ-1 or the copy throws. When Values3 was never loaded, the old Values
        /// array is left in place but OkValues is set to false.
        /// </summary>
        public void GetValues()
        {
            if (OkValues3)
            {
                Values = new float[nY, nX];
                for (int j = 0; j < nY; j++)
                {
                    for (int i = 0; i < nX; i++)
                    {
                        Values[j, i] = Values3[kZ, j, i];
                    }
                }
                OkValues = true;
            }
            else
            {
                OkValues = false;
            }
        }
        /// <summary>
        /// Writes Values back into layer kZ only. When Values3 has to be allocated here, every
        /// other layer starts at zero, and OkValues3 is left unchanged.
        /// </summary>
        public void CopyToValue3()
        {
            if (Values3 == null) Values3 = new float[nZ, nY, nX];
            for (int j = 0; j < nY; j++)
            {
                for (int i = 0; i < nX; i++)
                {
                    Values3[kZ, j, i] = Values[j, i];
                }
            }
        }

        /// <summary>
        /// Adds the grid height to Northing; for example, Northing 1000, dY 10 and nY 50 give 1500.
        /// </summary>
        public void GetSouthing()
        {
            Southing = Northing + dY * nY;
        }

        /// <summary>
        /// Values must already be filled, for example by GetValues.
        /// </summary>
        public void GetParam()
        {
            nNoData = Math2D.GetMinMax(Values, NoDataValue, out Vmin, out Vmax);
        }

        /// <summary>
        /// Returns false when the user declines to overwrite, when the old file cannot be deleted,
        /// or when building or filling throws. Needs T to have at least one entry, NameI and
        /// QuantityI of length nI, and, when filling, NameIs and QuantityIs of length nIs.
        /// </summary>
        public bool CreateEmptyFile(string fileTitle, string appTitle, int appVersionNo, bool okForceOverWrite, bool okFillNoDataValues)
        {

            if (File.Exists(Path.Combine(FilePath, FileName)))
            {
                if (!okForceOverWrite)
                {
                    // The dialog is shown only when overwriting is not forced.
                    if (MessageBox.Show("Do you want to overwrite the file " + FileName + Environment.NewLine + "at " + FilePath, "Overwrite file notification", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
                    {
                        return false;
                    }
                }
                try
                {
                    File.Delete(Path.Combine(FilePath, FileName));
                }
                catch
                {
                    return false;
                }
            }

            DfsFactory theFactory = new DfsFactory();
            Builder = Dfs3Builder.Create(fileTitle, appTitle, appVersionNo);
            Builder.SetDataType(dataType);
            // The origin is taken from Longitude, Latitude and Orientation. Easting, Northing and
            // Rotation are not used here.
            Builder.SetGeographicalProjection(theFactory.CreateProjectionGeoOrigin(ProjName, Longitude, Latitude, Orientation));
            // Time axis starts at date T[0] with offset T0 and step dT, both in seconds.
            Builder.SetTemporalAxis(theFactory.CreateTemporalEqCalendarAxis(eumUnit.eumUsec, T[0], T0, dT));
            Builder.SetSpatialAxis(theFactory.CreateAxisEqD3(eumUnit.eumUmeter, nX, X0, dX, nY, Y0, dY, nZ, Z0, dZ));
            Builder.DeleteValueFloat = NoDataValue;

            for (int i = 0; i < nI; i++)
            {
                // Blank names are replaced in NameI itself; for example, index 2 becomes "Item 2".
                if (NameI[i] == null || NameI[i].Length == 0) NameI[i] = "Item " + i;
                Builder.AddDynamicItem(NameI[i], QuantityI[i], DfsSimpleType.Float, DataValueType.Instantaneous);
            }

            try
            {
                Builder.CreateFile(Path.Combine(FilePath, FileName));

                // Without filling, Dfs3File is not set here and static items are not added, so
                // later writes go through Builder.
                if (okFillNoDataValues)
                {
                    // One buffer of nX * nY * nZ cells is reused for every static item and every
                    // time step.
                    Array itemDataNoData = new float[nX * nY * nZ];
                    for (int i = 0; i < itemDataNoData.Length; i++)
                    {
                        itemDataNoData.SetValue(NoDataValue, i);
                    }
                    for (int j = 0; j < nIs; j++)
                    {
                        Builder.AddStaticItem(NameIs[j], QuantityIs[j], itemDataNoData);
                    }

                    Dfs3File = Builder.GetFile();

                    // WriteItemTimeStepNext takes the next item-and-step slot in file order.
                    // Because every buffer is identical, only the total of nI * nT writes matters,
                    // not the loop order.
                    for (int i = 0; i < nI; i++)
                    {
                        for (int t = 0; t < nT; t++)
                        {
                            Dfs3File.WriteItemTimeStepNext(t * dT, itemDataNoData);
                        }
                    }
                    // Reopens the finished file for editing, so ReadMatrix and later writes work
                    // on the new file.
                    Dfs3File.Close();
                    Dfs3File = DfsFileFactory.Dfs3FileOpenEdit(Path.Combine(FilePath, FileName));
                }
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Write Matrix to file
        /// </summary>
        /// <param name="okCodeVerified"> okSaveAll </param>
        /// <param name="nMaxFree"> size of the free area written when not okCodeVerified </param>
        public void WriteMatrix(bool okCodeVerified, int nMaxFree)
        {
            // Does nothing when Values3 is null. Cells are flattened in the same order ReadMatrix
            // uses.
            if (Values3 != null)
            {
                Array values = new float[nX * nY * nZ];
                int n = 0;
                float v = 0;
                for (int k = 0; k < nZ; k++)
                {
                    for (int j = 0; j < nY; j++)
                    {
                        for (int i = 0; i < nX; i++)
                        {
                            v = Values3[k, j, i];
                            // NaN and infinite values are always written as NoDataValue. Unless
                            // okCodeVerified is set, cells with i or j at or above nMaxFree are
                            // also written as NoDataValue; with nMaxFree = 20, the cell i = 25, j
                            // = 3 becomes NoDataValue.
                            if ((okCodeVerified || (i < nMaxFree && j < nMaxFree)) && !Single.IsNaN(v) && !Single.IsInfinity(v)) values.SetValue(v, n); else values.SetValue(NoDataValue, n);
                            n++;
                        }
                    }
                }
                // Dynamic data goes to the next free slot in the file, so calls must come in file
                // order: each item in turn for a time step, then the next step. Static data is
                // added through Builder, which must still be set.
                if (kI < nI)
                {
                    Dfs3File.WriteItemTimeStepNext(kT * dT, values);
                }
                else
                {
                    int i = kI - nI;
                    Builder.AddStaticItem(NameIs[i], QuantityIs[i], values);
                }
            }
        }

        /// <summary>
        /// Both instances need their headers and an open Dfs3File. The method returns false at the
        /// first difference. It reads every dynamic item at every step in both files, which
        /// overwrites kT, kI, Values3 and Values on both. Static item data are not compared cell by
        /// cell.
        /// </summary>
        public bool Compare(DFS3_2016r comp)
        {
            if (!FileName.Equals(comp.FileName)) return false;
            if (!Dfs3File.SpatialAxis.AxisType.Equals(comp.Dfs3File.SpatialAxis.AxisType)) return false;
            if (!Dfs3File.SpatialAxis.AxisUnit.Equals(comp.Dfs3File.SpatialAxis.AxisUnit)) return false;
            if (!Dfs3File.SpatialAxis.Dimension.Equals(comp.Dfs3File.SpatialAxis.Dimension)) return false;
            if (!Dfs3File.SpatialAxis.SizeOfData.Equals(comp.Dfs3File.SpatialAxis.SizeOfData)) return false;
            if (nX != comp.nX) return false;
            if (X0 != comp.X0) return false;
            if (dX != comp.dX) return false;
            if (nY != comp.nY) return false;
            if (Y0 != comp.Y0) return false;
            if (dY != comp.dY) return false;
            if (nZ != comp.nZ) return false;
            if (Z0 != comp.Z0) return false;
            if (dZ != comp.dZ) return false;
            if (nT != comp.nT) return false;
            if (T0 != comp.T0) return false;
            if (dT != comp.dT) return false;
            // A comp.T shorter than T returns false.
            for (int t = 0; t < T.Length; t++)
            {
                if (t >= comp.T.Length) return false;
                if (!T[t].Equals(comp.T[t])) return false;
            }
            if (!ProjName.Equals(comp.ProjName)) return false;
            if (Latitude != comp.Latitude) return false;
            if (Longitude != comp.Longitude) return false;
            if (Orientation != comp.Orientation) return false;
            if (Easting != comp.Easting) return false;
            if (Northing != comp.Northing) return false;
            if (Rotation != comp.Rotation) return false;
            if (Southing != comp.Southing) return false;
            if (nI != comp.nI) return false;
            if (nI > 0)
            {
                // Loops over this instance's arrays, so comp's arrays must be at least as long.
                for (int i = 0; i < NameI.Length; i++)
                {
                    if (!NameI[i].Equals(comp.NameI[i])) return false;
                    if (!QuantityI[i].Item.Equals(comp.QuantityI[i].Item)) return false;
                    if (!QuantityI[i].ItemDescription.Equals(comp.QuantityI[i].ItemDescription)) return false;
                    if (!QuantityI[i].ItemInt.Equals(comp.QuantityI[i].ItemInt)) return false;
                    if (!QuantityI[i].Unit.Equals(comp.QuantityI[i].Unit)) return false;
                    if (!QuantityI[i].UnitAbbreviation.Equals(comp.QuantityI[i].UnitAbbreviation)) return false;
                    if (!QuantityI[i].UnitDescription.Equals(comp.QuantityI[i].UnitDescription)) return false;
                    if (!QuantityI[i].UnitInt.Equals(comp.QuantityI[i].UnitInt)) return false;
                    if (!ListI[i].Equals(comp.ListI[i])) return false;
                }
            }
            if (nIs != comp.nIs) return false;
            if (nIs > 0)
            {
                for (int i = 0; i < NameIs.Length; i++)
                {
                    if (!NameIs[i].Equals(comp.NameIs[i])) return false;
                    if (!QuantityIs[i].Item.Equals(comp.QuantityIs[i].Item)) return false;
                    if (!QuantityIs[i].ItemDescription.Equals(comp.QuantityIs[i].ItemDescription)) return false;
                    if (!QuantityIs[i].ItemInt.Equals(comp.QuantityIs[i].ItemInt)) return false;
                    if (!QuantityIs[i].Unit.Equals(comp.QuantityIs[i].Unit)) return false;
                    if (!QuantityIs[i].UnitAbbreviation.Equals(comp.QuantityIs[i].UnitAbbreviation)) return false;
                    if (!QuantityIs[i].UnitDescription.Equals(comp.QuantityIs[i].UnitDescription)) return false;
                    if (!QuantityIs[i].UnitInt.Equals(comp.QuantityIs[i].UnitInt)) return false;
                    if (!ListIs[i].Equals(comp.ListIs[i])) return false;
                }
            }
            // After a full match, kT and kI are left at the last step and item.
            for (int t = 0; t < nT; t++)
            {
                kT = t; comp.kT = t;
                for (int i = 0; i < nI; i++)
                {
                    kI = i; comp.kI = i;
                    ReadMatrix(); comp.ReadMatrix();
                    for (int k = 0; k < nZ; k++)
                    {
                        for (int j = 0; j < nY; j++)
                        {
                            for (int l = 0; l < nX; l++)
                            {
                                // Exact float equality is reliable here because ReadMatrix has
                                // already turned NaN into NoDataValue on both sides.
                                if (Values3[k, j, l] != comp.Values3[k, j, l]) return false;

                            }
                        }
                    }
                }
            }
            return true;
        }

        /// <summary>
        /// Compares files of the same name in two folders. Both headers are read, both files are
        /// closed, and the result of the instance Compare is returned.
        /// </summary>
        public static bool Compare(string fn, string path1, string path2)
        {
            DFS3_2016r Dfs1 = new DFS3_2016r();
            Dfs1.FileName = fn;
            Dfs1.FilePath = path1;
            Dfs1.ReadHeader(false, false);

            DFS3_2016r Dfs2 = new DFS3_2016r();
            Dfs2.FileName = fn;
            Dfs2.FilePath = path2;
            Dfs2.ReadHeader(false, false);

            bool ok = Dfs1.Compare(Dfs2);
            Dfs1.Close();
            Dfs2.Close();
            return ok;
        }
    }
}

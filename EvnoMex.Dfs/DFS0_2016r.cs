/*
 * Wraps one dfs0 time-series file through the DHI DFS library, holding its time axis, its item
 * descriptions and an item-by-time matrix of float values in public fields. For reading, the
 * path-taking constructors call ReadHeader; ReadMatrix then pulls every value into Values in file
 * order and calls GetParam for per-item statistics, and GetTS, TResample and Compare work on that
 * matrix. For writing, the caller fills the header fields and Values, calls CreateEmptyFile, which
 * opens Dfs0File, then WriteMatrix or WriteValue, then closes the handle. CreateDailyAve chains
 * these steps to turn one file into a file of daily averages.
 */
using System;
using System.IO;
using System.Windows.Forms;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
using DHI.Generic.MikeZero.DFS.dfs123;
using DHI.Projections;
using EvnoMex;

namespace EvnoMex
{
    public partial class DFS0_2016r
    {
        /// <summary>
        /// FilePath and FileName are joined with Path.Combine whenever the file is created or
        /// tested for existence.
        /// </summary>
        public string FileName;
        public string FilePath;
        /// <summary>
        /// The open file handle that ReadValue, ReadMatrix, WriteValue and WriteMatrix all use. It
        /// must be open before those calls, and Close releases it.
        /// </summary>
        public IDfsFile Dfs0File;
        public DfsBuilder Builder;

        /// <summary>
        /// Passed unchanged to Builder.SetDataType when the file is created.
        /// </summary>
        public int dataType;
        /// <summary>
        /// Number of time steps. T must hold at least nT stamps, because ToStr, TResample and the
        /// non-equidistant write path index it up to nT-1.
        /// </summary>
        public int nT;
        public double T0;
        public double dT;
        public DateTime[] T;
        public TimeAxisType TType;
        public eumUnit TUnit;
        /// <summary>
        /// Sentinel for missing data. NaN values read from the file are replaced by it, and
        /// CreateEmptyFile replaces it with the delete value the new file reports.
        /// </summary>
        public float NoDataValue;

        /// <summary>
        /// Item count. NameI, QuantityI, DataValueTypeI and ListI are parallel arrays read at
        /// indices 0..nI-1.
        /// </summary>
        public int nI;
        public string[] NameI;
        public eumQuantity[] QuantityI;
        public DataValueType[] DataValueTypeI;
        public string[] ListI;

        public bool OkHeader;

        /// <summary>
        /// Zero-based item and time-step cursor used by ReadValue, WriteValue and GetTS. TResample
        /// overwrites kT as its own scan position.
        /// </summary>
        public int kI;
        public int kT;
        public float Value;
        public bool OkValue;

        /// <summary>
        /// Indexed [item, time step]. Values are stored as float even when the file holds doubles.
        /// </summary>
        public float[,] Values;
        /// <summary>
        /// Set by ReadMatrix from the element type of the first value read. It picks Double or
        /// Float for the items CreateEmptyFile declares and for the arrays the write methods pass.
        /// </summary>
        public bool OkDouble;
        public bool OkValues;

        /// <summary>
        /// Per-item minimum, maximum and no-data count, filled by GetParam. For an item whose
        /// values are all no-data, Vmin and Vmax keep their allocated 0.
        /// </summary>
        public float[] Vmin;
        public float[] Vmax;
        public int[] nNoData;

        
    

        /// <summary>
        /// Leaves the object empty with no file opened, so the caller must set the header fields
        /// before creating or reading a file.
        /// </summary>
        public DFS0_2016r()
        {
            FileName = "";
            FilePath = "";
            Dfs0File = null;
            Builder = null;
            

            dataType = 0; // fill later in CreateEmptyFile
            nT = 0;
            T0 = 0;
            // -1e-35f is the default until a file supplies its own delete value.
            NoDataValue = -1e-35f;

            nI = 0;


            OkHeader = false;
            kI = 0;
            kT = 0;
            OkValue = false;
            OkValues = false;
        }


        /// <summary>
        /// Sets the file location, resets the state, then reads the header at once. okClose is
        /// passed straight to ReadHeader.
        /// </summary>
        public DFS0_2016r(string FilePath0, string FileName0, bool okClose)
        {
            FileName = FileName0;
            FilePath = FilePath0;
            Dfs0File = null;
            Builder = null;
            

            dataType = 0; // fill later in CreateEmptyFile
            nT = 0;
            T0 = 0;
            NoDataValue = -1e-35f;

            nI = 0;


            OkHeader = false;
            kI = 0;
            kT = 0;
            OkValue = false;
            OkValues = false;

            ReadHeader(okClose);
        }


        /// <summary>
        /// The chained constructor runs first and already calls ReadHeader(okClose). The tolerance
        /// overload is then called on the same object.
        /// </summary>
        public DFS0_2016r(string FilePath0, string FileName0, bool okClose, int tolerance)
            : this(FilePath0, FileName0, okClose)
        {
            ReadHeader(okClose, tolerance);
        }


        /// <summary>
        /// Makes a shallow copy. Arrays, Dfs0File and Builder are shared references, so editing the
        /// copy's Values changes the original, and closing either object closes the shared handle.
        /// </summary>
        public DFS0_2016r Clone()
        {
            DFS0_2016r copy = new DFS0_2016r();

            copy.FileName = FileName;
            copy.FilePath = FilePath;
            copy.Dfs0File = Dfs0File;
            copy.Builder = Builder;

            copy.dataType = dataType;
            copy.nT = nT;
            copy.T0 = T0;
            copy.dT = dT;
            copy.T = T;
            copy.TType = TType;
            copy.TUnit = TUnit;
            copy.NoDataValue = NoDataValue;

            copy.nI = nI;
            copy.NameI = NameI;
            copy.QuantityI = QuantityI;
            copy.DataValueTypeI = DataValueTypeI;
            copy.ListI = ListI;

            copy.OkHeader = OkHeader;

            copy.kI = kI;
            copy.kT = kT;
            copy.Value = Value;
            copy.OkValue = OkValue;

            copy.Values = Values;
            copy.OkDouble = OkDouble;
            copy.OkValues = OkValues;

            copy.Vmin = Vmin;
            copy.Vmax = Vmax;
            copy.nNoData = nNoData;

            return copy;
        }


        /// <summary>
        /// Takes every field from source by reference, with the same sharing as Clone.
        /// </summary>
        public void Copy(DFS0_2016r source)
        {
            FileName = source.FileName;
            FilePath = source.FilePath;
            Dfs0File = source.Dfs0File;
            Builder = source.Builder;

            dataType = source.dataType;
            nT = source.nT;
            T0 = source.T0;
            dT = source.dT;
            T = source.T;
            TType = source.TType;
            TUnit = source.TUnit;
            NoDataValue = source.NoDataValue;

            nI = source.nI;
            NameI = source.NameI;
            QuantityI = source.QuantityI;
            DataValueTypeI = source.DataValueTypeI;
            ListI = source.ListI;

            OkHeader = source.OkHeader;

            kI = source.kI;
            kT = source.kT;
            Value = source.Value;
            OkValue = source.OkValue;

            Values = source.Values;
            OkDouble = source.OkDouble;
            OkValues = source.OkValues;

            Vmin = source.Vmin;
            Vmax = source.Vmax;
            nNoData = source.nNoData;
        }


        /// <summary>
        /// Takes only the time and item description from a DFS2_2016r. Dfs0File, Builder and Values
        /// are not taken, and OkValue and OkValues are cleared, so Values must be filled before
        /// anything is written.
        /// </summary>
        public void Copy(DFS2_2016r source)
        {
            FileName = source.FileName;
            FilePath = source.FilePath;

            dataType = 0;// to be filled in Create Empty File
            nT = source.nT;
            T0 = source.T0;
            dT = source.dT;
            T = source.T;
            // Forces a calendar non-equidistant axis in seconds. WriteMatrix then writes each step
            // as seconds since T[0].
            TType = TimeAxisType.CalendarNonEquidistant;
            TUnit = eumUnit.eumUsec;// seconds since reference time.
            NoDataValue = source.NoDataValue;

           
            nI = source.nI;
            NameI = source.NameI;
            QuantityI = source.QuantityI;
            // A new array whose entries keep the enum's default value. Set them before
            // CreateEmptyFile if another value type is needed.
            DataValueTypeI = new DHI.Generic.MikeZero.DFS.DataValueType[nI];
            ListI = source.ListI;

            OkHeader = source.OkHeader;

            kI = source.kI;
            kT = source.kT;

            OkValue = false;
            OkValues = false;
        }


        /// <summary>
        /// Builds a multi-line text dump of every field. T and the item arrays are indexed up to nT
        /// and nI, so they must be at least that long.
        /// </summary>
        public string ToStr()
        {
            string report = "";

            report += "fileName = " + FileName + Environment.NewLine;
            report += "filePath = " + FilePath + Environment.NewLine;
            if (Dfs0File == null) report += "dfs0File = null" + Environment.NewLine;
            else report += "dfs0File = NOT null" + Environment.NewLine;
            if (Builder == null) report += "builder = null" + Environment.NewLine;
            else report += "builder = NOT null" + Environment.NewLine;

            report += "Data Type = " + dataType.ToString() + Environment.NewLine;
            report += "nT = " + nT.ToString("0") + Environment.NewLine;
            report += "T0 = " + T0.ToString() + Environment.NewLine;
            report += "dT = " + dT.ToString() + Environment.NewLine;
            for (int kt = 0; kt < nT; kt++)
            {
                report += "T[" + kt.ToString("0") + "] = " + T[kt].ToString(System.Globalization.CultureInfo.CurrentCulture) + Environment.NewLine;
            }
            report += "TType = " + TType.ToString() + Environment.NewLine;
            report += "TUnit = " + TUnit.ToString() + Environment.NewLine;
            report += "NoDataValue = " + NoDataValue.ToString() + Environment.NewLine;

            report += "nI = " + nI.ToString("0") + Environment.NewLine;
            for (int ki = 0; ki < nI; ki++)
            {
                report += "NameI[" + ki.ToString("0") + "] = " + NameI[ki] + Environment.NewLine;
                report += "QuantityI[" + ki.ToString("0") + "] = " + QuantityI[ki].ItemDescription + ","
                    + QuantityI[ki].UnitDescription + Environment.NewLine;
                report += "TypeI[" + ki.ToString("0") + "] = " + DataValueTypeI[ki] + Environment.NewLine;
            }

            report += "OkHeader = " + OkHeader.ToString() + Environment.NewLine;

            // The value listing appears only when the matrix size matches the header. For example,
            // 2 items and 3 steps need Values.Length == 6.
            if (Values != null && Values.Length == nI * nT)
            {
                for (int ki = 0; ki < nI; ki++)
                {
                    for (int kt = 0; kt < nT; kt++)
                    {
                        report += "ValuesF[" + ki.ToString("0") + "," + kt.ToString("0") + "] = "
                            + Values[ki, kt].ToString() + Environment.NewLine;
                    }
                }
            }
            else
                report += "ValuesF = null" + Environment.NewLine;
    
            // This block also prints Vmin, Vmax and nNoData, which exist only after GetParam has
            // run. ReadMatrix calls GetParam on success.
            if (Values != null && Values.Length == nI * nT)
            {
                for (int ki = 0; ki < nI; ki++)
                {
                    for (int kt = 0; kt < nT; kt++)
                    {
                        report += "Values[" + ki.ToString("0") + "," + kt.ToString("0") + "] = "
                                    + Values[ki, kt].ToString() + Environment.NewLine;
                    }
                    report += "Vmin[" + ki.ToString("0") + "] = " + Vmin[ki].ToString() + Environment.NewLine;
                    report += "Vmax[" + ki.ToString("0") + "] = " + Vmax[ki].ToString() + Environment.NewLine;
                    report += "nNoData[" + ki.ToString("0") + "] = " + nNoData[ki].ToString("0") + Environment.NewLine;
                }
            }
            else
                report += "ValuesD = null" + Environment.NewLine;

            report += "OkDouble = " + OkDouble.ToString() + Environment.NewLine;
            report += "OkValues = " + OkValues.ToString() + Environment.NewLine;

            return report;
        }



        /// <summary>
        /// Reads the single value at item kI and step kT. The library numbers items from 1, hence
        /// kI + 1.
        /// </summary>
        public void ReadValue()
        {
            IDfsItemData itemData = Dfs0File.ReadItemTimeStep(kI + 1, kT);

            Value = Convert.ToSingle(itemData.Data.GetValue(0));// float 32
            // NaN from the file is stored as the sentinel, so later checks only need to compare
            // against NoDataValue.
            if (float.IsNaN(Value)) Value = NoDataValue;
            OkValue = true;
        }
        
        
        /// <summary>
        /// Reads the whole file into a new Values matrix and returns a short text report on the
        /// stored value type. Time steps run in the outer loop and items in the inner one, because
        /// each ReadItemTimeStepNext call returns the next item of the current step.
        /// </summary>
        public string ReadMatrix()
        {
            string report = "";
            

            Values = new float[nI, nT];

            bool okContinue = true;

            for (int kt = 0; kt < nT; kt++)
            {
                for (int ki = 0; ki < nI; ki++)
                {
                    if (okContinue)
                    {
                        IDfsItemData itemData = Dfs0File.ReadItemTimeStepNext();

                        // The first value read decides OkDouble for the whole file. An
                        // unrecognized type sets okContinue to false, which still stores that
                        // first value but skips every later read.
                        if (kt == 0 && ki == 0)
                        {
                            Type valueType = itemData.Data.GetType().GetElementType();
                            if (valueType == typeof(double))
                            {
                                OkDouble = true;
                                report = "Dfs0 data of type = double." + Environment.NewLine;
                            }
                            else if (valueType == typeof(float))
                            {
                                OkDouble = false;
                                report = "Dfs0 data of type = float." + Environment.NewLine;
                            }
                            else
                            {
                                report = "Dfs0 data of type = " + valueType + " is not recognized";
                                okContinue = false;
                            }
                        }



                        Values[ki, kt] = Convert.ToSingle(itemData.Data.GetValue(0));// float 32

                        if (float.IsNaN(Values[ki, kt]))
                            Values[ki, kt] = NoDataValue;
                    }
                }
            }
            // Statistics are computed and OkValues is set only when every value was read.
            // Otherwise OkValues is false and the report names the unrecognized type.
            if (okContinue)
                GetParam();

            OkValues = okContinue;

            return report;
        }

        /// <summary>
        /// Returns item kI's series as a new array, optionally scaled to the base unit. Values are
        /// read first if needed. When kI is out of range, a message box is shown and Z is returned
        /// as made by Math1D.Uniform(nT, NoDataValue).
        /// </summary>
        public float[] GetTS(bool okConvertToBase)
        {
            float[] Z = Math1D.Uniform(nT, NoDataValue);

            if (kI < nI)
            {
                float BaseUnit = 1;
                // ConvertToBase of one unit gives the scale factor. For example, a factor of 0.001
                // turns a value of 5 into 0.005.
                if (okConvertToBase) BaseUnit = Convert.ToSingle(eumUtil.ConvertToBase(QuantityI[kI].Unit, 1));

                if (!OkValues) ReadMatrix();

                for (int kt = 0; kt < nT; kt++)
                {
                    Z[kt] = Values[kI, kt];
                    // Sentinels are left unscaled so callers can still recognize them.
                    if (Z[kt] != NoDataValue) Z[kt] *= BaseUnit;
                }
            }
            else
                MessageBox.Show("Error while trying to access item # " + (kI + 1).ToString() + " in file '" + FileName
                    + "' with a total of " + nI.ToString() + " items.", "Error notification", MessageBoxButtons.OK, MessageBoxIcon.Hand);

            return Z;
        }

        /// <summary>
        /// Hands the series and T to Math1D.DeleteRepeated with the sentinel. Its return value
        /// becomes nT1, and its outputs become T1 and X1.
        /// </summary>
        public void GetTSValid(bool okConvertToBase, out DateTime[] T1, out float[] X1, out int nT1)
        {
            float[] X0 = GetTS(okConvertToBase);

            nT1 = Math1D.DeleteRepeated(X0, T, NoDataValue, out X1, out T1);
        }

        /// <summary>
        /// Any exception thrown while closing is swallowed, and Dfs0File keeps its reference
        /// afterwards.
        /// </summary>
        public void Close()
        {
            if (Dfs0File != null)
            {
                try
                {
                    Dfs0File.Close();
                }
                catch
                {
                }
            }
        }


        /// <summary>
        /// For each item, counts values equal to NoDataValue and tracks the minimum and maximum of
        /// the rest. kv counts valid values so that the first valid one seeds both bounds. For
        /// example, [NoData, 3, 1, 4] gives nNoData 1, Vmin 1 and Vmax 4.
        /// </summary>
        public void GetParam()
        {
            Vmin = new float[nI];
            Vmax = new float[nI];
            nNoData = new int[nI];

            for (int ki = 0; ki < nI; ki++)
            {
                int kv = 0;
                for (int kt = 0; kt < nT; kt++)
                {
                    if (Values[ki, kt] == NoDataValue)
                    {
                        nNoData[ki]++;
                    }
                    else
                    {
                        kv++;
                        if (kv == 1)
                        {
                            Vmin[ki] = Values[ki, kt];
                            Vmax[ki] = Values[ki, kt];
                        }
                        else
                        {
                            if (Vmin[ki] > Values[ki, kt]) Vmin[ki] = Values[ki, kt];
                            if (Vmax[ki] < Values[ki, kt]) Vmax[ki] = Values[ki, kt];
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Create an empty .dfs0.
        /// - With description of geographical location as Undefined.
        /// </summary>
        /// <param name="fileTitle">File title, e.g. "MyData"</param>
        /// <param name="appTitle">Application title, e.g. "DFS0_2012r"</param>
        /// <param name="appVersionNo">1</param>
        public bool CreateEmptyFile(string fileTitle, string appTitle, int appVersionNo, bool okForceOverWrite)
        {
            // If the target exists, the user is asked before overwriting unless okForceOverWrite
            // is true. Answering No, or failing to delete the file, returns false before anything
            // is built.
            if (File.Exists(Path.Combine(FilePath, FileName)))
            {
                if (!okForceOverWrite)
                {
                    if (MessageBox.Show("Do you want to overwrite the file " + FileName + Environment.NewLine
                        + "at " + FilePath,
                                "Overwrite file notification", MessageBoxButtons.YesNo, MessageBoxIcon.Asterisk) == DialogResult.No)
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

            DHI.Generic.MikeZero.DFS.DfsFactory factory = new DHI.Generic.MikeZero.DFS.DfsFactory();

            Builder = DfsBuilder.Create(fileTitle, appTitle, appVersionNo);

            // dataType is 0 unless the caller set it, as the constructors and Copy(DFS2_2016r)
            // leave it.
            Builder.SetDataType(dataType);

            Builder.DeleteValueDouble = NoDataValue;
            // geographical undefined
            Builder.SetGeographicalProjection(factory.CreateProjectionUndefined());

            // The temporal axis follows TType. The calendar axes start at T[0], so T needs at
            // least one entry, and the equidistant ones also use T0 and dT. Any other TType
            // returns false with no file created.
            if (TType == TimeAxisType.CalendarEquidistant)
                Builder.SetTemporalAxis(factory.CreateTemporalEqCalendarAxis(TUnit, T[0], T0, dT));
            else if (TType == TimeAxisType.CalendarNonEquidistant)
                Builder.SetTemporalAxis(factory.CreateTemporalNonEqCalendarAxis(TUnit, T[0]));
            else if (TType == TimeAxisType.TimeEquidistant)
                Builder.SetTemporalAxis(factory.CreateTemporalEqTimeAxis(TUnit, T0, dT));
            else if (TType == TimeAxisType.TimeNonEquidistant)
                Builder.SetTemporalAxis(factory.CreateTemporalNonEqTimeAxis(TUnit));
            else
                return false;


            Builder.SetItemStatisticsType(StatType.RegularStat);
            Builder.DeleteValueFloat = NoDataValue;

            // Declares one dynamic item per entry in NameI, QuantityI and DataValueTypeI, stored
            // as Double or Float according to OkDouble.
            for (int ki = 0; ki < nI; ki++)
            {
                DfsDynamicItemBuilder Dbuilder = Builder.CreateDynamicItemBuilder();
                Dbuilder.Set(NameI[ki], QuantityI[ki], OkDouble ? DfsSimpleType.Double : DfsSimpleType.Float);
                Dbuilder.SetValueType(DataValueTypeI[ki]);
                Dbuilder.SetAxis(factory.CreateAxisEqD0());
                Dbuilder.SetReferenceCoordinates(1, 2, 3);
                Builder.AddDynamicItem(Dbuilder.GetDynamicItemInfo());
            }


            try
            {
                // After creation, GetFile gives the handle the write methods append to. Any
                // exception here returns false.
                Builder.CreateFile(Path.Combine(FilePath, FileName));
                Dfs0File = Builder.GetFile();
                IDfsFileInfo info = Dfs0File.FileInfo;
                // The sentinel now matches the delete value stored in the file, so later writes of
                // NoDataValue are read back as missing.
                NoDataValue = info.DeleteValueFloat;
                return true;
            }
            catch
            {
                return false;
            }
        }

        /// <summary>
        /// Appends Value as the next item-time-step with time kT*dT, in a one-element array whose
        /// type matches OkDouble. Calls must follow the file's item order within each step. For
        /// example, kT 3 with dT 60 gives time 180.
        /// </summary>
        public void WriteValue()
        {
            Array WriteArray = OkDouble ? (Array)new double[1] : new float[1];
            WriteArray.SetValue(Value, 0);
            Dfs0File.WriteItemTimeStepNext(kT*dT, WriteArray);
        }

        /// <summary>
        /// Write all data with time values.
        /// </summary>
        /// <param name="okCodeVerified"></param>
        /// <param name="nIMaxFree"></param>
        /// <param name="nTMaxFree"></param>
        public void WriteMatrix(bool okCodeVerified, int nIMaxFree, int nTMaxFree)
        {
            // Writes all of Values, step by step and item by item within each step, since each
            // WriteItemTimeStepNext appends the next item. For equidistant axes the time argument
            // is 0. Otherwise it is seconds since T[0], so a stamp one hour after T[0] is written
            // as 3600.
            bool okEqui = TType == TimeAxisType.CalendarEquidistant || TType == TimeAxisType.TimeEquidistant;

            if (OkDouble)
            {
                double[] WriteArray = new double[1];

                for (int kt = 0; kt < nT; kt++)
                {
                    for (int ki = 0; ki < nI; ki++)
                    {
                        double val = Values[ki, kt];
                        // A value is written only when okCodeVerified is true or its indices are
                        // within nIMaxFree and nTMaxFree, and it is also finite. For example, with
                        // nIMaxFree 2 and okCodeVerified false, item index 2 is written as
                        // NoDataValue.
                        if ((okCodeVerified || (ki < nIMaxFree && kt < nTMaxFree)) && !Double.IsNaN(val) && !Double.IsInfinity(val))
                            WriteArray[0] = val;
                        else
                            WriteArray[0] = NoDataValue;
                        if (okEqui)
                            Dfs0File.WriteItemTimeStepNext(0, WriteArray);
                        else
                            Dfs0File.WriteItemTimeStepNext(T[kt].Subtract(T[0]).TotalSeconds, WriteArray);
                    }
                }
            }
            else
            {
                // Same rule as the double branch, with float arrays.
                float[] WriteArray = new float[1];

                for (int kt = 0; kt < nT; kt++)
                {
                    for (int ki = 0; ki < nI; ki++)
                    {
                        float val = Values[ki, kt];
                        if ((okCodeVerified || (ki < nIMaxFree && kt < nTMaxFree)) && !Single.IsNaN(val) && !Single.IsInfinity(val))
                            WriteArray[0] = val;
                        else
                            WriteArray[0] = NoDataValue;
                        if (okEqui)
                            Dfs0File.WriteItemTimeStepNext(0, WriteArray);
                        else
                            Dfs0File.WriteItemTimeStepNext(T[kt].Subtract(T[0]).TotalSeconds, WriteArray);
                    }
                }
            }
        }

        /// <summary>
        /// Reads file sF from folder sP and writes its daily averages to sFda in the same folder.
        /// Returns false if the header or values cannot be read or the output cannot be created.
        /// </summary>
        public static bool CreateDailyAve(string sP, string sF, string sFda, bool okCodeVerified, int nIMaxFree, int nTMaxFree)
        {
            DFS0_2016r Dfs0 = new DFS0_2016r(sP, sF, false);
            if (!Dfs0.OkHeader) return false;
            Dfs0.ReadMatrix();
            // The source handle can be closed at once because all values are now in memory.
            Dfs0.Close();
            if (!Dfs0.OkValues) return false;

            DFS0_2016r Dfs0D = new DFS0_2016r();
            Dfs0D.FileName = sFda;
            Dfs0D.FilePath = sP;
            Dfs0D.T0 = Dfs0.T0;
            Dfs0D.dT = Dfs0.dT;
            Dfs0D.T = Dfs0.T;
            // The days are written with their own times, in seconds from the first day.
            Dfs0D.TType = TimeAxisType.CalendarNonEquidistant;
            Dfs0D.TUnit = eumUnit.eumUsec;
            Dfs0D.NoDataValue = Dfs0.NoDataValue;

            Dfs0D.nI = Dfs0.nI;
            Dfs0D.NameI = Dfs0.NameI;
            Dfs0D.QuantityI = Dfs0.QuantityI;
            Dfs0D.DataValueTypeI = Dfs0.DataValueTypeI;
            Dfs0D.ListI = Dfs0.ListI;

            Dfs0D.OkHeader = true;
            Dfs0D.OkDouble = Dfs0.OkDouble;

            // Math1D.DailyAverage supplies the new step count, values and stamps, replacing the T
            // copied above.
            Dfs0D.nT = Math1D.DailyAverage(Dfs0.Values, Dfs0.T, Dfs0.NoDataValue, out Dfs0D.Values, out Dfs0D.T);

            Dfs0D.OkValues = true;

            // Overwrite is forced, so an existing sFda is replaced without asking.
            if (Dfs0D.CreateEmptyFile("Daily Average", "DFS0_2012r", 1, true))
            {
                Dfs0D.WriteMatrix(okCodeVerified, nIMaxFree, nTMaxFree);
                Dfs0D.Dfs0File.Close();
            }
            else
                return false;

            return true;
        }


        /// <summary>
        /// Resamples a scalar time series at given time stamps with linear interpolation.
        /// </summary>
        /// <param name="T0">time stamps</param>
        /// <returns></returns>
        public float[,] TResample(DateTime[] T0)
        {
            // The parameter T0 shadows the T0 field in this method. For each item, kT only moves
            // forward, so both the requested stamps and T must be ascending. Stamps outside
            // T[0]..T[nT-1] get NoDataValue.
            int n = T0.Length;
            float[,] V = new float[nI, n];

            for (int ki = 0; ki < nI; ki++)
            {
                kT = 0;// next greater
                for (int k = 0; k < n; k++)
                {
                    if (T0[k] < T[0] || T[nT - 1] < T0[k])
                    {
                        V[ki, k] = NoDataValue;
                        continue;
                    }

                    while (kT < nT - 1 && T[kT + 1] < T0[k]) kT++;

                    // For the last stamp the cursor can sit at kT = nT-1 only if nT == 1, and then
                    // the stamp is T[0] itself; otherwise kT + 1 stays in range because
                    // T0[k] <= T[nT-1].
                    if (Values[ki, kT] == NoDataValue || (kT + 1 < nT && Values[ki, kT + 1] == NoDataValue))
                    {
                        V[ki, k] = NoDataValue;
                        continue;
                    }

                    // Exact matches copy the stored value. Otherwise Math0D.Interpolate receives
                    // the bracketing pair, for example (00:00, 10) and (01:00, 20) for a stamp at
                    // 00:30.
                    if (T0[k] == T[kT]) V[ki, k] = Values[ki, kT];
                    else if (T0[k] == T[kT + 1]) V[ki, k] = Values[ki, kT + 1];
                    else V[ki, k] = (float)Math0D.Interpolate(T0[k], T[kT], Values[ki, kT], T[kT + 1], Values[ki, kT + 1]);
                }
            }

            return V;
        }

        /// <summary>
        /// Compares header fields first and returns false on the first difference. It then reads
        /// both matrices and compares the values rounded to 3 decimals, so 1.2341 and 1.2344 are
        /// equal but 1.2344 and 1.2346 are not.
        /// </summary>
        public bool Compare(DFS0_2016r comp)
        {
            if (!FileName.Equals(comp.FileName)) return false;
            if (nT != comp.nT) return false;
            if (T0 != comp.T0) return false;
            if (dT != comp.dT) return false;

            // Each stamp in this object's T must exist in comp.T and be equal to it.
            for (int kt = 0; kt < T.Length; kt++)
            {
                if (kt >= comp.T.Length) return false;
                if (!T[kt].Equals(comp.T[kt])) return false;
            }

            if (!TType.Equals(comp.TType)) return false;
            if (!TUnit.Equals(comp.TUnit)) return false;
            if (NoDataValue != comp.NoDataValue)  return false;

            if (nI != comp.nI) return false;
            if (nI > 0)
            {
                for (int ki = 0; ki < NameI.Length; ki++)
                {
                    if (!NameI[ki].Equals(comp.NameI[ki])) return false;
                    
                    if (!QuantityI[ki].Item.Equals(comp.QuantityI[ki].Item)) return false;
                    if (!QuantityI[ki].ItemDescription.Equals(comp.QuantityI[ki].ItemDescription)) return false;
                    if (!QuantityI[ki].ItemInt.Equals(comp.QuantityI[ki].ItemInt)) return false;
                    if (!QuantityI[ki].Unit.Equals(comp.QuantityI[ki].Unit)) return false;
                    if (!QuantityI[ki].UnitAbbreviation.Equals(comp.QuantityI[ki].UnitAbbreviation)) return false;
                    if (!QuantityI[ki].UnitDescription.Equals(comp.QuantityI[ki].UnitDescription)) return false;
                    if (!QuantityI[ki].UnitInt.Equals(comp.QuantityI[ki].UnitInt)) return false;
                    
                    if (!DataValueTypeI[ki].Equals(comp.DataValueTypeI[ki])) return false;

                    if (!ListI[ki].Equals(comp.ListI[ki])) return false;
                }
            }

            // Re-reads both files into new matrices, so both handles must be open at this point.
            ReadMatrix();
            comp.ReadMatrix();
            for (int ki = 0; ki < nI; ki++)
            {
                for (int kt = 0; kt < nT; kt++)
                {
                    if (0 <= ki && ki < comp.nI && 0 <= kt && kt < comp.nT)
                    {
                        if (Math.Round(Values[ki, kt], 3) != Math.Round(comp.Values[ki, kt],3))
                            return false;
                    }
                    else
                        return false;
                }
            }

            return true;
        }




        /// <summary>
        /// Compares the file named fn in two folders. Each header is read with okClose false, and
        /// both objects are closed after the comparison.
        /// </summary>
        public static bool Compare(string fn, string path1, string path2)
        {
            DFS0_2016r comp1 = new DFS0_2016r();
            comp1.FileName = fn;
            comp1.FilePath = path1;
            comp1.ReadHeader(false);

            DFS0_2016r comp2 = new DFS0_2016r();
            comp2.FileName = fn;
            comp2.FilePath = path2;
            comp2.ReadHeader(false);

            bool ok = comp1.Compare(comp2);
            comp1.Close();
            comp2.Close();
            return ok;
        }





    }
}

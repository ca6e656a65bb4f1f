using System;
using System.Collections.Generic;
using System.IO;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;

namespace EvnoMex
{
    public partial class DFS0_2016r
    {
        /// <summary>
        /// Opens FilePath\FileName and fills the header: time axis, times, delete value and items.
        /// The file stays open at its first slot for the value reads, unless okClose. OkHeader
        /// tells whether it was read.
        /// </summary>
        public void ReadHeader(bool okClose)
        {
            OkHeader = false;
            OkValues = false;
            try
            {
                Dfs0File = DfsFileFactory.DfsGenericOpen(Path.Combine(FilePath, FileName));
            }
            catch
            {
                Dfs0File = null;
                return;
            }
            IDfsFileInfo info = Dfs0File.FileInfo;
            dataType = info.DataType;
            NoDataValue = info.DeleteValueFloat;
            TType = info.TimeAxis.TimeAxisType;
            TUnit = info.TimeAxis.TimeUnit;
            T0 = info.TimeAxis.StartTimeOffset;
            dT = info.TimeAxis.TimeStep;
            nT = Dfs0File.NumberOfTimeSteps;
            T = ReadTimes(Dfs0File, nT);

            IList<IDfsDynamicItemInfo> items = Dfs0File.ItemInfo;
            GetItems(items, out nI, out NameI, out QuantityI, out ListI);
            DataValueTypeI = new DataValueType[nI];
            for (int ki = 0; ki < nI; ki++) DataValueTypeI[ki] = items[ki].ValueType;
            OkHeader = true;
            if (okClose) Close();
        }

        /// <summary>
        /// Same, with the times rounded to the nearest multiple of tolerance seconds (none when
        /// tolerance is 0 or less).
        /// </summary>
        public void ReadHeader(bool okClose, int tolerance)
        {
            ReadHeader(okClose);
            if (OkHeader && tolerance > 0)
            {
                for (int kt = 0; kt < nT; kt++)
                {
                    double s = Math.Round(T[kt].Subtract(T[0]).TotalSeconds / tolerance) * tolerance;
                    T[kt] = T[0].AddSeconds(s);
                }
            }
        }

        /// <summary>
        /// Calendar times of the nT steps: the axis start plus each step's time, which equidistant
        /// axes give from their start offset and step in the axis unit, and other axes hold in
        /// seconds from the start, as WriteMatrix writes them. Leaves the file at its first slot.
        /// </summary>
        internal static DateTime[] ReadTimes(IDfsFile file, int nT)
        {
            DfsTemporalAxis axis = file.FileInfo.TimeAxis;
            DateTime[] t = new DateTime[nT];
            for (int kt = 0; kt < nT; kt++)
            {
                double time = axis.IsEquidistant ? eumUtil.ConvertToBase(axis.TimeUnit, axis.StartTimeOffset + kt * axis.TimeStep) : file.ReadItemTimeStep(1, kt).Time;
                t[kt] = axis.StartDateTime.AddSeconds(time);
            }
            file.Reset();
            return t;
        }

        /// <summary>
        /// Names, quantities and list texts ("name (item, unit)") of the items.
        /// </summary>
        internal static void GetItems(IList<IDfsDynamicItemInfo> items, out int n, out string[] names, out eumQuantity[] quantities, out string[] list)
        {
            n = items.Count;
            names = new string[n];
            quantities = new eumQuantity[n];
            list = new string[n];
            for (int k = 0; k < n; k++)
            {
                names[k] = items[k].Name;
                quantities[k] = items[k].Quantity;
                list[k] = names[k] + " (" + quantities[k].ItemDescription + ", " + quantities[k].UnitAbbreviation + ")";
            }
        }
    }
}

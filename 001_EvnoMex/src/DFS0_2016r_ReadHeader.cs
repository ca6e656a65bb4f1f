using System;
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

            nI = Dfs0File.ItemInfo.Count;
            NameI = new string[nI];
            QuantityI = new eumQuantity[nI];
            DataValueTypeI = new DataValueType[nI];
            ListI = new string[nI];
            for (int ki = 0; ki < nI; ki++)
            {
                IDfsDynamicItemInfo item = Dfs0File.ItemInfo[ki];
                NameI[ki] = item.Name;
                QuantityI[ki] = item.Quantity;
                DataValueTypeI[ki] = item.ValueType;
                ListI[ki] = ItemListText(item.Name, item.Quantity);
            }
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
        /// axes give from their start offset and step. Leaves the file at its first slot.
        /// </summary>
        internal static DateTime[] ReadTimes(IDfsFile file, int nT)
        {
            DfsTemporalAxis axis = file.FileInfo.TimeAxis;
            DateTime[] t = new DateTime[nT];
            for (int kt = 0; kt < nT; kt++)
            {
                double time = axis.IsEquidistant ? axis.StartTimeOffset + kt * axis.TimeStep : file.ReadItemTimeStep(1, kt).Time;
                t[kt] = axis.StartDateTime.AddSeconds(eumUtil.ConvertToBase(axis.TimeUnit, time));
            }
            file.Reset();
            return t;
        }

        internal static string ItemListText(string name, eumQuantity quantity)
        {
            return name + " (" + quantity.ItemDescription + ", " + quantity.UnitAbbreviation + ")";
        }
    }
}

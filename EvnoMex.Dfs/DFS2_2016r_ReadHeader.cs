using System;
using System.Collections.Generic;
using System.IO;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
using DHI.Generic.MikeZero.DFS.dfs123;
using DHI.Projections;

namespace EvnoMex
{
    public partial class DFS2_2016r
    {
        /// <summary>
        /// Opens FilePath\FileName and fills the header: grid, time axis and times, projection
        /// (MzCart), delete value, dynamic and static items. okReadValues then reads item kI at
        /// step kT into Values. The file stays open at its first slot unless okClose. OkHeader
        /// tells whether it was read.
        /// </summary>
        public void ReadHeader(bool okClose, bool okReadValues)
        {
            OkHeader = false;
            OkValues = false;
            try
            {
                Dfs2File = DfsFileFactory.Dfs2FileOpen(Path.Combine(FilePath, FileName));
            }
            catch
            {
                Dfs2File = null;
                return;
            }
            IDfsFileInfo info = Dfs2File.FileInfo;
            dataType = info.DataType;
            NoDataValue = info.DeleteValueFloat;
            DfsAxisEq axis = Dfs2File.SpatialAxis;
            nX = axis.XCount; X0 = (float)axis.X0; dX = (float)axis.Dx;
            nY = axis.YCount; Y0 = (float)axis.Y0; dY = (float)axis.Dy;
            T0 = info.TimeAxis.StartTimeOffset;
            dT = info.TimeAxis.TimeStep;
            nT = Dfs2File.NumberOfTimeSteps;
            T = DFS0_2016r.ReadTimes(Dfs2File, nT);

            projectionType = info.Projection.Type;
            ProjName = info.Projection.WKTString;
            Longitude = info.Projection.Longitude;
            Latitude = info.Projection.Latitude;
            Orientation = info.Projection.Orientation;
            Rotation = Orientation;
            MzCart = new Cartography(ProjName, Longitude, Latitude, Orientation);
            MzCart.Geo2Proj(Longitude, Latitude, out Easting, out Northing);
            GetSouthing();

            DFS0_2016r.GetItems(Dfs2File.ItemInfo, out nI, out NameI, out QuantityI, out ListI);
            List<IDfsDynamicItemInfo> statics = new List<IDfsDynamicItemInfo>();
            for (int k = 0; k < Dfs2File.StaticItemCount; k++) statics.Add(Dfs2File.StaticItemInfo(k + 1));
            DFS0_2016r.GetItems(statics, out nIs, out NameIs, out QuantityIs, out ListIs);
            OkHeader = true;
            if (okReadValues)
            {
                ReadMatrix();
                GetParam();
                Dfs2File.Reset();
            }
            if (okClose) Close();
        }
    }
}

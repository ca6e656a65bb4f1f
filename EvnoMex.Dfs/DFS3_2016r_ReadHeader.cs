using System;
using System.Collections.Generic;
using System.IO;
using DHI.Generic.MikeZero;
using DHI.Generic.MikeZero.DFS;
using DHI.Generic.MikeZero.DFS.dfs123;
using DHI.Projections;

namespace EvnoMex
{
    public partial class DFS3_2016r
    {
        /// <summary>
        /// Opens FilePath\FileName and fills the header: grid, time axis and times, projection
        /// (MzCart), delete value, dynamic and static items. okReadValues then reads item kI at
        /// step kT into Values3 (and layer kZ into Values). The file stays open at its first slot
        /// unless okClose. OkHeader tells whether it was read.
        /// </summary>
        public void ReadHeader(bool okClose, bool okReadValues)
        {
            OkHeader = false;
            OkValues = false;
            OkValues3 = false;
            try
            {
                Dfs3File = DfsFileFactory.Dfs3FileOpen(Path.Combine(FilePath, FileName));
            }
            catch
            {
                Dfs3File = null;
                return;
            }
            IDfsFileInfo info = Dfs3File.FileInfo;
            dataType = info.DataType;
            NoDataValue = info.DeleteValueFloat;
            DfsAxisEq axis = Dfs3File.SpatialAxis;
            nX = axis.XCount; X0 = (float)axis.X0; dX = (float)axis.Dx;
            nY = axis.YCount; Y0 = (float)axis.Y0; dY = (float)axis.Dy;
            nZ = axis.ZCount; Z0 = (float)axis.Z0; dZ = (float)axis.Dz;
            T0 = info.TimeAxis.StartTimeOffset;
            dT = info.TimeAxis.TimeStep;
            nT = Dfs3File.NumberOfTimeSteps;
            T = DFS0_2016r.ReadTimes(Dfs3File, nT);

            projectionType = info.Projection.Type;
            ProjName = info.Projection.WKTString;
            Longitude = info.Projection.Longitude;
            Latitude = info.Projection.Latitude;
            Orientation = info.Projection.Orientation;
            Rotation = Orientation;
            MzCart = new Cartography(ProjName, Longitude, Latitude, Orientation);
            MzCart.Geo2Proj(Longitude, Latitude, out Easting, out Northing);
            GetSouthing();

            DFS0_2016r.GetItems(Dfs3File.ItemInfo, out nI, out NameI, out QuantityI, out ListI);
            List<IDfsDynamicItemInfo> statics = new List<IDfsDynamicItemInfo>();
            for (int k = 0; k < Dfs3File.StaticItemCount; k++) statics.Add(Dfs3File.StaticItemInfo(k + 1));
            DFS0_2016r.GetItems(statics, out nIs, out NameIs, out QuantityIs, out ListIs);
            OkHeader = true;
            if (okReadValues)
            {
                ReadMatrix();
                Dfs3File.Reset();
            }
            if (okClose) Close();
        }
    }
}

// Stand-in for DHI's DFS file library: own code, written from the project's calls. Files use a
// simple binary layout of its own: header, static items, then the dynamic data in time-major
// order (every item of step 0, then of step 1, ...), each slot the step's time and the item's
// values, x fastest, then y, then z.
using System;
using System.Collections.Generic;
using System.IO;
using DHI.Generic.MikeZero.DFS.dfs123;

namespace DHI.Generic.MikeZero.DFS
{
    public enum TimeAxisType { Undefined, TimeEquidistant, TimeNonEquidistant, CalendarEquidistant, CalendarNonEquidistant }
    public enum DataValueType { Instantaneous, Accumulated, StepAccumulated, MeanStepBackward, MeanStepForward }
    public enum StatType { NoStat, RegularStat, LargeStat }
    public enum DfsSimpleType { Float = 1, Double = 2 }
    public enum ProjectionType { Undefined, Projection }
    public enum SpaceAxisType { EqD0, EqD2, EqD3 }

    public class DfsAxisEq
    {
        public SpaceAxisType AxisType { get; internal set; }
        public eumUnit AxisUnit { get; internal set; }
        public int XCount = 1, YCount = 1, ZCount = 1;
        public double X0, Dx, Y0, Dy, Z0, Dz;
        public int Dimension { get { return AxisType == SpaceAxisType.EqD0 ? 0 : AxisType == SpaceAxisType.EqD2 ? 2 : 3; } }
        public int SizeOfData { get { return XCount * YCount * ZCount; } }
    }

    public class DfsTemporalAxis
    {
        public TimeAxisType TimeAxisType;
        public eumUnit TimeUnit;
        public DateTime StartDateTime;
        public double StartTimeOffset, TimeStep;
        public bool IsEquidistant { get { return TimeAxisType == TimeAxisType.TimeEquidistant || TimeAxisType == TimeAxisType.CalendarEquidistant; } }
    }

    public class DfsProjection
    {
        public ProjectionType Type;
        public string WKTString = "";
        public double Longitude, Latitude, Orientation;
    }

    public class DfsCustomBlock
    {
        public string Name;
        public float[] Values;
    }

    public interface IDfsDynamicItemInfo
    {
        string Name { get; }
        eumQuantity Quantity { get; }
        DfsSimpleType DataType { get; }
        DataValueType ValueType { get; }
        DfsAxisEq SpatialAxis { get; }
    }

    public class DfsItemInfo : IDfsDynamicItemInfo
    {
        public string Name { get; set; }
        public eumQuantity Quantity { get; set; }
        public DfsSimpleType DataType { get; set; }
        public DataValueType ValueType { get; set; }
        public DfsAxisEq SpatialAxis { get; set; }
        public float[] StaticData;
    }

    public interface IDfsFileInfo
    {
        string FileTitle { get; }
        int DataType { get; }
        float DeleteValueFloat { get; }
        double DeleteValueDouble { get; }
        DfsTemporalAxis TimeAxis { get; }
        DfsProjection Projection { get; }
        IList<DfsCustomBlock> CustomBlocks { get; }
    }

    public interface IDfsItemData
    {
        int ItemNumber { get; }
        double Time { get; }
        Array Data { get; }
    }
    public interface IDfsItemData2D<T> : IDfsItemData { T[,] To2DArray(); }
    public interface IDfsItemData3D<T> : IDfsItemData { T[,,] To3DArray(); }

    public class DfsItemData<T> : IDfsItemData2D<T>, IDfsItemData3D<T>
    {
        private readonly DfsAxisEq _axis;
        public int ItemNumber { get; private set; }
        public double Time { get; private set; }
        public Array Data { get { return Values; } }
        public T[] Values;

        internal DfsItemData(int itemNumber, double time, T[] values, DfsAxisEq axis)
        {
            ItemNumber = itemNumber;
            Time = time;
            Values = values;
            _axis = axis;
        }
        public T[,] To2DArray()
        {
            T[,] r = new T[_axis.XCount, _axis.YCount];
            for (int j = 0; j < _axis.YCount; j++)
                for (int i = 0; i < _axis.XCount; i++) r[i, j] = Values[i + j * _axis.XCount];
            return r;
        }
        public T[,,] To3DArray()
        {
            T[,,] r = new T[_axis.XCount, _axis.YCount, _axis.ZCount];
            for (int k = 0; k < _axis.ZCount; k++)
                for (int j = 0; j < _axis.YCount; j++)
                    for (int i = 0; i < _axis.XCount; i++) r[i, j, k] = Values[i + _axis.XCount * (j + _axis.YCount * k)];
            return r;
        }
    }

    public interface IDfsFileIO
    {
        IDfsItemData ReadItemTimeStep(int itemNumber, int timestepIndex);
        IDfsItemData ReadItemTimeStepNext();
        void WriteItemTimeStepNext(double time, Array data);
        void Reset();
    }

    public interface IDfsFile : IDfsFileIO
    {
        IDfsFileInfo FileInfo { get; }
        IList<IDfsDynamicItemInfo> ItemInfo { get; }
        int NumberOfTimeSteps { get; }
        IDfsItemData ReadStaticItem(int staticItemNumber);
        int StaticItemCount { get; }
        IDfsDynamicItemInfo StaticItemInfo(int staticItemNumber);
        void Close();
    }

    /// <summary>
    /// An open file: the header in memory and the stream positioned at a dynamic data slot.
    /// </summary>
    public class DfsFile : IDfsFile, IDfsFileInfo
    {
        internal const string Magic = "EVNOMEX-DFS-STANDIN-1";
        internal string fileTitle = "", appTitle = "";
        internal int appVersion, dataType;
        internal float deleteFloat = 1e-35f;
        internal double deleteDouble = -1e-255;
        internal DfsTemporalAxis timeAxis = new DfsTemporalAxis();
        internal DfsProjection projection = new DfsProjection();
        internal List<DfsCustomBlock> customBlocks = new List<DfsCustomBlock>();
        internal List<DfsItemInfo> items = new List<DfsItemInfo>();
        internal List<DfsItemInfo> staticItems = new List<DfsItemInfo>();

        private FileStream _stream;
        private long _dataStart;
        private long[] _slotOffset;
        private long _stepBytes;
        private long _next;

        public IDfsFileInfo FileInfo { get { return this; } }
        public IList<IDfsDynamicItemInfo> ItemInfo { get { return items.ConvertAll(i => (IDfsDynamicItemInfo)i); } }
        public string FileTitle { get { return fileTitle; } }
        public int DataType { get { return dataType; } }
        public float DeleteValueFloat { get { return deleteFloat; } }
        public double DeleteValueDouble { get { return deleteDouble; } }
        public DfsTemporalAxis TimeAxis { get { return timeAxis; } }
        public DfsProjection Projection { get { return projection; } }
        public IList<DfsCustomBlock> CustomBlocks { get { return customBlocks; } }
        public int StaticItemCount { get { return staticItems.Count; } }
        public IDfsDynamicItemInfo StaticItemInfo(int staticItemNumber) { return staticItems[staticItemNumber - 1]; }
        public int NumberOfTimeSteps
        {
            get { return items.Count == 0 || _stepBytes == 0 ? 0 : (int)((_stream.Length - _dataStart) / _stepBytes); }
        }

        internal void WriteNew(string path)
        {
            _stream = new FileStream(path, FileMode.Create, FileAccess.ReadWrite);
            BinaryWriter w = new BinaryWriter(_stream);
            w.Write(Magic);
            w.Write(fileTitle); w.Write(appTitle); w.Write(appVersion); w.Write(dataType);
            w.Write(deleteFloat); w.Write(deleteDouble);
            w.Write((int)timeAxis.TimeAxisType); w.Write((int)timeAxis.TimeUnit); w.Write(timeAxis.StartDateTime.Ticks);
            w.Write(timeAxis.StartTimeOffset); w.Write(timeAxis.TimeStep);
            w.Write((int)projection.Type); w.Write(projection.WKTString);
            w.Write(projection.Longitude); w.Write(projection.Latitude); w.Write(projection.Orientation);
            w.Write(customBlocks.Count);
            foreach (DfsCustomBlock b in customBlocks)
            {
                w.Write(b.Name); w.Write(b.Values.Length);
                foreach (float f in b.Values) w.Write(f);
            }
            foreach (List<DfsItemInfo> list in new[] { items, staticItems })
            {
                w.Write(list.Count);
                foreach (DfsItemInfo it in list)
                {
                    w.Write(it.Name); w.Write((int)it.Quantity.Item); w.Write((int)it.Quantity.Unit);
                    w.Write((int)it.DataType); w.Write((int)it.ValueType);
                    DfsAxisEq a = it.SpatialAxis;
                    w.Write((int)a.AxisType); w.Write((int)a.AxisUnit);
                    w.Write(a.XCount); w.Write(a.X0); w.Write(a.Dx); w.Write(a.YCount); w.Write(a.Y0); w.Write(a.Dy);
                    w.Write(a.ZCount); w.Write(a.Z0); w.Write(a.Dz);
                    if (list == staticItems) foreach (float f in it.StaticData) w.Write(f);
                }
            }
            w.Flush();
            Layout();
        }

        internal void ReadExisting(string path, bool okEdit)
        {
            _stream = new FileStream(path, FileMode.Open, okEdit ? FileAccess.ReadWrite : FileAccess.Read);
            BinaryReader r = new BinaryReader(_stream);
            // Only files written by this stub carry this marker, so a real dfs file made by DHI's
            // library is refused here with an IOException instead of being read.
            if (r.ReadString() != Magic) { _stream.Close(); throw new IOException("Not a dfs file: " + path); }
            fileTitle = r.ReadString(); appTitle = r.ReadString(); appVersion = r.ReadInt32(); dataType = r.ReadInt32();
            deleteFloat = r.ReadSingle(); deleteDouble = r.ReadDouble();
            timeAxis.TimeAxisType = (TimeAxisType)r.ReadInt32(); timeAxis.TimeUnit = (eumUnit)r.ReadInt32();
            timeAxis.StartDateTime = new DateTime(r.ReadInt64());
            timeAxis.StartTimeOffset = r.ReadDouble(); timeAxis.TimeStep = r.ReadDouble();
            projection.Type = (ProjectionType)r.ReadInt32(); projection.WKTString = r.ReadString();
            projection.Longitude = r.ReadDouble(); projection.Latitude = r.ReadDouble(); projection.Orientation = r.ReadDouble();
            int n = r.ReadInt32();
            for (int k = 0; k < n; k++)
            {
                DfsCustomBlock b = new DfsCustomBlock() { Name = r.ReadString(), Values = new float[r.ReadInt32()] };
                for (int i = 0; i < b.Values.Length; i++) b.Values[i] = r.ReadSingle();
                customBlocks.Add(b);
            }
            foreach (List<DfsItemInfo> list in new[] { items, staticItems })
            {
                n = r.ReadInt32();
                for (int k = 0; k < n; k++)
                {
                    DfsItemInfo it = new DfsItemInfo() { Name = r.ReadString() };
                    eumItem item = (eumItem)r.ReadInt32();
                    it.Quantity = new eumQuantity(item, (eumUnit)r.ReadInt32());
                    it.DataType = (DfsSimpleType)r.ReadInt32(); it.ValueType = (DataValueType)r.ReadInt32();
                    DfsAxisEq a = new DfsAxisEq() { AxisType = (SpaceAxisType)r.ReadInt32(), AxisUnit = (eumUnit)r.ReadInt32() };
                    a.XCount = r.ReadInt32(); a.X0 = r.ReadDouble(); a.Dx = r.ReadDouble();
                    a.YCount = r.ReadInt32(); a.Y0 = r.ReadDouble(); a.Dy = r.ReadDouble();
                    a.ZCount = r.ReadInt32(); a.Z0 = r.ReadDouble(); a.Dz = r.ReadDouble();
                    it.SpatialAxis = a;
                    if (list == staticItems)
                    {
                        it.StaticData = new float[a.SizeOfData];
                        for (int i = 0; i < it.StaticData.Length; i++) it.StaticData[i] = r.ReadSingle();
                    }
                    list.Add(it);
                }
            }
            Layout();
        }

        private void Layout()
        {
            _dataStart = _stream.Position;
            _slotOffset = new long[items.Count];
            _stepBytes = 0;
            for (int k = 0; k < items.Count; k++)
            {
                _slotOffset[k] = _stepBytes;
                _stepBytes += 8 + items[k].SpatialAxis.SizeOfData * (items[k].DataType == DfsSimpleType.Double ? 8 : 4);
            }
            _next = 0;
        }

        private void Seek(long slot)
        {
            int nI = items.Count;
            _stream.Position = _dataStart + (slot / nI) * _stepBytes + _slotOffset[slot % nI];
        }

        public IDfsItemData ReadItemTimeStep(int itemNumber, int timestepIndex)
        {
            if (itemNumber < 1 || itemNumber > items.Count || timestepIndex < 0 || timestepIndex >= NumberOfTimeSteps)
                throw new ArgumentOutOfRangeException("itemNumber", "No item " + itemNumber + " at time step " + timestepIndex);
            _next = (long)timestepIndex * items.Count + itemNumber - 1;
            return ReadItemTimeStepNext();
        }

        public IDfsItemData ReadItemTimeStepNext()
        {
            int nI = items.Count;
            if (nI == 0 || _next >= (long)NumberOfTimeSteps * nI) return null;
            Seek(_next);
            int step = (int)(_next / nI);
            DfsItemInfo it = items[(int)(_next % nI)];
            BinaryReader r = new BinaryReader(_stream);
            double time = r.ReadDouble();
            if (timeAxis.IsEquidistant) time = timeAxis.StartTimeOffset + step * timeAxis.TimeStep;
            int n = it.SpatialAxis.SizeOfData;
            IDfsItemData d;
            if (it.DataType == DfsSimpleType.Double)
            {
                double[] v = new double[n];
                for (int i = 0; i < n; i++) v[i] = r.ReadDouble();
                d = new DfsItemData<double>((int)(_next % nI) + 1, time, v, it.SpatialAxis);
            }
            else
            {
                float[] v = new float[n];
                for (int i = 0; i < n; i++) v[i] = r.ReadSingle();
                d = new DfsItemData<float>((int)(_next % nI) + 1, time, v, it.SpatialAxis);
            }
            _next++;
            return d;
        }

        public void WriteItemTimeStepNext(double time, Array data)
        {
            if (!_stream.CanWrite) throw new IOException("File is open for reading only");
            DfsItemInfo it = items[(int)(_next % items.Count)];
            if (data.Length != it.SpatialAxis.SizeOfData) throw new ArgumentException("Item " + it.Name + " takes " + it.SpatialAxis.SizeOfData + " values");
            Seek(_next);
            BinaryWriter w = new BinaryWriter(_stream);
            w.Write(time);
            foreach (object o in data)
            {
                if (it.DataType == DfsSimpleType.Double) w.Write(Convert.ToDouble(o));
                else w.Write(Convert.ToSingle(o));
            }
            w.Flush();
            _next++;
        }

        /// <summary>
        /// Back to the first slot.
        /// </summary>
        public void Reset()
        {
            _next = 0;
        }

        public IDfsItemData ReadStaticItem(int staticItemNumber)
        {
            DfsItemInfo it = staticItems[staticItemNumber - 1];
            return new DfsItemData<float>(staticItemNumber, 0, (float[])it.StaticData.Clone(), it.SpatialAxis);
        }

        public void Close()
        {
            if (_stream != null) _stream.Close();
        }
    }

    public class DfsFactory
    {
        public DfsProjection CreateProjectionUndefined()
        {
            return new DfsProjection() { Type = ProjectionType.Undefined };
        }
        public DfsProjection CreateProjectionGeoOrigin(string wkt, double lon, double lat, double orientation)
        {
            return new DfsProjection() { Type = ProjectionType.Projection, WKTString = wkt, Longitude = lon, Latitude = lat, Orientation = orientation };
        }
        public DfsTemporalAxis CreateTemporalEqCalendarAxis(eumUnit unit, DateTime start, double startOffset, double step)
        {
            return new DfsTemporalAxis() { TimeAxisType = TimeAxisType.CalendarEquidistant, TimeUnit = unit, StartDateTime = start, StartTimeOffset = startOffset, TimeStep = step };
        }
        public DfsTemporalAxis CreateTemporalNonEqCalendarAxis(eumUnit unit, DateTime start)
        {
            return new DfsTemporalAxis() { TimeAxisType = TimeAxisType.CalendarNonEquidistant, TimeUnit = unit, StartDateTime = start };
        }
        public DfsTemporalAxis CreateTemporalEqTimeAxis(eumUnit unit, double startOffset, double step)
        {
            return new DfsTemporalAxis() { TimeAxisType = TimeAxisType.TimeEquidistant, TimeUnit = unit, StartTimeOffset = startOffset, TimeStep = step };
        }
        public DfsTemporalAxis CreateTemporalNonEqTimeAxis(eumUnit unit)
        {
            return new DfsTemporalAxis() { TimeAxisType = TimeAxisType.TimeNonEquidistant, TimeUnit = unit };
        }
        public DfsAxisEq CreateAxisEqD0()
        {
            return new DfsAxisEq() { AxisType = SpaceAxisType.EqD0, AxisUnit = eumUnit.eumUUnitUndefined };
        }
        public DfsAxisEq CreateAxisEqD2(eumUnit unit, int nX, double x0, double dx, int nY, double y0, double dy)
        {
            return new DfsAxisEq() { AxisType = SpaceAxisType.EqD2, AxisUnit = unit, XCount = nX, X0 = x0, Dx = dx, YCount = nY, Y0 = y0, Dy = dy };
        }
        public DfsAxisEq CreateAxisEqD3(eumUnit unit, int nX, double x0, double dx, int nY, double y0, double dy, int nZ, double z0, double dz)
        {
            return new DfsAxisEq() { AxisType = SpaceAxisType.EqD3, AxisUnit = unit, XCount = nX, X0 = x0, Dx = dx, YCount = nY, Y0 = y0, Dy = dy, ZCount = nZ, Z0 = z0, Dz = dz };
        }
        public DfsCustomBlock CreateCustomBlock<T>(string name, T[] values)
        {
            // Custom block values are always turned into float in this stub, whereas DHI's library
            // keeps the block's own element type (int, float or double).
            return new DfsCustomBlock() { Name = name, Values = Array.ConvertAll(values, v => Convert.ToSingle(v)) };
        }
    }

    public class DfsDynamicItemBuilder
    {
        private readonly DfsItemInfo _info = new DfsItemInfo() { ValueType = DataValueType.Instantaneous };
        public void Set(string name, eumQuantity quantity, DfsSimpleType type)
        {
            _info.Name = name; _info.Quantity = quantity; _info.DataType = type;
        }
        public void SetValueType(DataValueType valueType) { _info.ValueType = valueType; }
        public void SetAxis(DfsAxisEq axis) { _info.SpatialAxis = axis; }
        /// <summary>
        /// The coordinates are dropped in this stub and never reach the file, unlike DHI's item
        /// builder, which stores them with the item.
        /// </summary>
        public void SetReferenceCoordinates(float x, float y, float z) { }
        public DfsItemInfo GetDynamicItemInfo() { return _info; }
    }

    /// <summary>
    /// Collects the header; CreateFile names the file, static items may follow, and GetFile
    /// writes it and opens it for the dynamic data.
    /// </summary>
    public class DfsBuilder
    {
        internal DfsFile file = new DfsFile();
        internal DfsAxisEq spatialAxis;
        private string _path;

        public static DfsBuilder Create(string fileTitle, string appTitle, int appVersion)
        {
            DfsBuilder b = new DfsBuilder();
            b.Init(fileTitle, appTitle, appVersion);
            return b;
        }
        internal void Init(string fileTitle, string appTitle, int appVersion)
        {
            file.fileTitle = fileTitle; file.appTitle = appTitle; file.appVersion = appVersion;
        }
        public double DeleteValueDouble { get { return file.deleteDouble; } set { file.deleteDouble = value; } }
        public float DeleteValueFloat { get { return file.deleteFloat; } set { file.deleteFloat = value; } }
        public void SetDataType(int dataType) { file.dataType = dataType; }
        public void SetGeographicalProjection(DfsProjection projection) { file.projection = projection; }
        public void SetTemporalAxis(DfsTemporalAxis axis) { file.timeAxis = axis; }
        public void SetSpatialAxis(DfsAxisEq axis) { spatialAxis = axis; }
        /// <summary>
        /// The statistics type is ignored in this stub, while DHI's builder records it in the file.
        /// </summary>
        public void SetItemStatisticsType(StatType statType) { }
        public void AddCustomBlock(DfsCustomBlock block) { file.customBlocks.Add(block); }
        public DfsDynamicItemBuilder CreateDynamicItemBuilder() { return new DfsDynamicItemBuilder(); }
        public void AddDynamicItem(DfsItemInfo info)
        {
            if (_path != null) throw new InvalidOperationException("Dynamic items must be added before CreateFile");
            file.items.Add(info);
        }
        public void AddDynamicItem(string name, eumQuantity quantity, DfsSimpleType type, DataValueType valueType)
        {
            AddDynamicItem(new DfsItemInfo() { Name = name, Quantity = quantity, DataType = type, ValueType = valueType, SpatialAxis = spatialAxis });
        }
        public void AddStaticItem(string name, eumQuantity quantity, Array data)
        {
            if (_path == null) throw new InvalidOperationException("Static items are added after CreateFile");
            float[] v = new float[data.Length];
            // Static data are always kept as float here, so double values lose precision, unlike
            // DHI's library, which keeps the type of the given array.
            for (int i = 0; i < v.Length; i++) v[i] = Convert.ToSingle(data.GetValue(i));
            file.staticItems.Add(new DfsItemInfo() { Name = name, Quantity = quantity, DataType = DfsSimpleType.Float, SpatialAxis = spatialAxis, StaticData = v });
        }
        public void CreateFile(string path)
        {
            // Only an empty file is created in this stub, and the header and static items reach
            // disk later in GetFile, whereas DHI's CreateFile writes the header at this call.
            using (new FileStream(path, FileMode.Create)) { }
            _path = path;
        }
        public IDfsFile GetFile()
        {
            file.WriteNew(_path);
            return file;
        }
    }

    public static class DfsFileFactory
    {
        public static IDfsFile DfsGenericOpen(string path)
        {
            DfsFile f = new DfsFile();
            f.ReadExisting(path, false);
            return f;
        }
        public static Dfs2File Dfs2FileOpen(string path) { return Open<Dfs2File>(path, false); }
        public static Dfs2File Dfs2FileOpenEdit(string path) { return Open<Dfs2File>(path, true); }
        public static Dfs3File Dfs3FileOpen(string path) { return Open<Dfs3File>(path, false); }
        public static Dfs3File Dfs3FileOpenEdit(string path) { return Open<Dfs3File>(path, true); }
        private static T Open<T>(string path, bool okEdit) where T : DfsFile, new()
        {
            T f = new T();
            f.ReadExisting(path, okEdit);
            return f;
        }
    }
}

namespace DHI.Generic.MikeZero.DFS.dfs123
{
    public class Dfs2File : DfsFile
    {
        public DfsAxisEq SpatialAxis { get { return items.Count > 0 ? items[0].SpatialAxis : staticItems[0].SpatialAxis; } }
    }
    public class Dfs3File : Dfs2File { }

    public class Dfs2Builder : DfsBuilder
    {
        public Dfs2Builder() { file = new Dfs2File(); }
        public static new Dfs2Builder Create(string fileTitle, string appTitle, int appVersion)
        {
            Dfs2Builder b = new Dfs2Builder();
            b.Init(fileTitle, appTitle, appVersion);
            return b;
        }
        public new Dfs2File GetFile() { return (Dfs2File)base.GetFile(); }
    }
    public class Dfs3Builder : DfsBuilder
    {
        public Dfs3Builder() { file = new Dfs3File(); }
        public static new Dfs3Builder Create(string fileTitle, string appTitle, int appVersion)
        {
            Dfs3Builder b = new Dfs3Builder();
            b.Init(fileTitle, appTitle, appVersion);
            return b;
        }
        public new Dfs3File GetFile() { return (Dfs3File)base.GetFile(); }
    }
}

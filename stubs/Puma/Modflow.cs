// Stand-in for USGS.Puma.Modflow: own code, written from the program's calls. It parses the
// MODFLOW-2005 name file and its DIS and BAS6 packages: '#' comment lines, free-format values
// (with r*value repeats), and arrays under CONSTANT, INTERNAL and OPEN/CLOSE control records.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace USGS.Puma.Modflow
{
    public class NameFileItem
    {
        public string FileType;
        public int UnitNumber;
        public string FileName;
    }

    public class ModflowNameData
    {
        internal string Folder;
        internal List<NameFileItem> Items = new List<NameFileItem>();

        /// <summary>
        /// Entries of file type ftype (case ignored), file names made absolute.
        /// </summary>
        public List<NameFileItem> GetItemsAsList(string ftype)
        {
            return Items.FindAll(i => i.FileType.Equals(ftype, StringComparison.OrdinalIgnoreCase));
        }
    }

    public static class ModflowNameFileReader
    {
        public static ModflowNameData Read(string nameFile)
        {
            ModflowNameData d = new ModflowNameData() { Folder = Path.GetDirectoryName(Path.GetFullPath(nameFile)) };
            foreach (string line in File.ReadAllLines(nameFile))
            {
                string[] t = line.Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries);
                if (t.Length == 0 || t[0].StartsWith("#")) continue;
                if (t.Length < 3) throw new FormatException("Name file line needs Ftype Nunit Fname: " + line);
                d.Items.Add(new NameFileItem() { FileType = t[0], UnitNumber = int.Parse(t[1]), FileName = Path.Combine(d.Folder, t[2].Replace('\\', Path.DirectorySeparatorChar)) });
            }
            return d;
        }
    }

    public class Array1d<T>
    {
        private readonly T[] _v;
        internal Array1d(T[] v) { _v = v; }
        public T[] ToArray() { return (T[])_v.Clone(); }
    }

    public class Array2d<T>
    {
        private readonly T[,] _v;
        internal Array2d(T[,] v) { _v = v; }
        public T[,] ToArray() { return (T[,])_v.Clone(); }
    }

    public class ModflowDataArray1d<T>
    {
        internal T[] Values;
        /// <summary>
        /// A copy of the values (a constant array expanded).
        /// </summary>
        public Array1d<T> GetDataArrayCopy(bool expandConstant) { return new Array1d<T>((T[])Values.Clone()); }
    }

    public interface IModflowDataArray2d<T>
    {
        int RowCount { get; }
        int ColumnCount { get; }
        T ConstantValue { get; }
        /// <summary>
        /// Null for a CONSTANT array.
        /// </summary>
        Array2d<T> DataArray { get; }
    }

    public class ModflowDataArray2d<T> : IModflowDataArray2d<T>
    {
        public int RowCount { get; internal set; }
        public int ColumnCount { get; internal set; }
        public T ConstantValue { get; internal set; }
        public Array2d<T> DataArray { get; internal set; }
    }

    public class StressPeriod
    {
        public float PeriodLength;
    }

    public class TimeDiscretization
    {
        internal List<StressPeriod> Periods = new List<StressPeriod>();
        public int StressPeriodCount { get { return Periods.Count; } }
        /// <summary>
        /// Stress period i, counted from 1.
        /// </summary>
        public StressPeriod StressPeriod(int i) { return Periods[i - 1]; }
    }

    public class DisFileData
    {
        public int LayerCount, RowCount, ColumnCount, LengthUnit, TimeUnit;
        public ModflowDataArray1d<float> DelR, DelC;
        public IModflowDataArray2d<float> Top;
        internal List<IModflowDataArray2d<float>> Bottoms = new List<IModflowDataArray2d<float>>();
        public TimeDiscretization TimeDiscretization = new TimeDiscretization();
        /// <summary>
        /// Bottom of model layer, counted from 1 (confining beds left out).
        /// </summary>
        public IModflowDataArray2d<float> GetBottom(int layer) { return Bottoms[layer - 1]; }
    }

    public class DisDataReader
    {
        public DisFileData Read(ModflowNameData nameData)
        {
            PackageReader r = new PackageReader(nameData.GetItemsAsList("DIS")[0].FileName, nameData.Folder);
            DisFileData d = new DisFileData();
            d.LayerCount = r.NextInt(); d.RowCount = r.NextInt(); d.ColumnCount = r.NextInt();
            int nper = r.NextInt();
            d.TimeUnit = r.NextInt();
            d.LengthUnit = r.NextInt();
            int[] laycbd = new int[d.LayerCount];
            for (int k = 0; k < d.LayerCount; k++) laycbd[k] = r.NextInt();
            d.DelR = new ModflowDataArray1d<float>() { Values = r.ReadVector(d.ColumnCount) };
            d.DelC = new ModflowDataArray1d<float>() { Values = r.ReadVector(d.RowCount) };
            d.Top = r.ReadArray(d.RowCount, d.ColumnCount);
            for (int k = 0; k < d.LayerCount; k++)
            {
                d.Bottoms.Add(r.ReadArray(d.RowCount, d.ColumnCount));
                if (laycbd[k] != 0) r.ReadArray(d.RowCount, d.ColumnCount);
            }
            for (int p = 0; p < nper; p++)
            {
                r.NextLine();
                // Only PERLEN is kept from a stress period line. NSTP, TSMULT and the Ss/Tr flag,
                // which MODFLOW-2005 gives on the same line, are dropped when the next NextLine
                // starts a new token queue.
                d.TimeDiscretization.Periods.Add(new StressPeriod() { PeriodLength = r.NextFloat() });
            }
            return d;
        }
    }

    public class BasFileData
    {
        public float HNoFlo;
        public List<IModflowDataArray2d<float>> IBound = new List<IModflowDataArray2d<float>>();
        public List<IModflowDataArray2d<float>> StartingHeads = new List<IModflowDataArray2d<float>>();
    }

    public class BasDataReader
    {
        public BasFileData Read(ModflowNameData nameData, int nlay, int nrow, int ncol)
        {
            PackageReader r = new PackageReader(nameData.GetItemsAsList("BAS6")[0].FileName, nameData.Folder);
            BasFileData d = new BasFileData();
            r.NextLine(); // options
            // IBOUND is an integer array in MODFLOW-2005; this stub reads and holds it as float,
            // like the starting heads.
            for (int k = 0; k < nlay; k++) d.IBound.Add(r.ReadArray(nrow, ncol));
            r.NextLine();
            d.HNoFlo = r.NextFloat();
            for (int k = 0; k < nlay; k++) d.StartingHeads.Add(r.ReadArray(nrow, ncol));
            return d;
        }
    }

    /// <summary>
    /// Reads a package file line by line, the values of a line in free format.
    /// </summary>
    internal class PackageReader
    {
        private readonly string[] _lines;
        private readonly string _folder;
        private int _line = -1;
        private Queue<string> _tokens = new Queue<string>();

        internal PackageReader(string file, string folder)
        {
            _lines = File.ReadAllLines(file);
            _folder = folder;
        }
        /// <summary>
        /// Moves to the next line that is not a comment and returns it; its values follow.
        /// </summary>
        internal string NextLine()
        {
            do
            {
                _line++;
                if (_line >= _lines.Length) throw new EndOfStreamException("Unexpected end of package file");
            } while (_lines[_line].TrimStart().StartsWith("#"));
            _tokens = new Queue<string>();
            foreach (string t in _lines[_line].Split(new[] { ' ', '\t', ',' }, StringSplitOptions.RemoveEmptyEntries))
            {
                int star = t.IndexOf('*');
                if (star > 0) for (int k = int.Parse(t.Substring(0, star)); k > 0; k--) _tokens.Enqueue(t.Substring(star + 1));
                else _tokens.Enqueue(t);
            }
            return _lines[_line];
        }
        internal string NextToken()
        {
            while (_tokens.Count == 0) NextLine();
            return _tokens.Dequeue();
        }
        internal int NextInt() { return int.Parse(NextToken(), CultureInfo.InvariantCulture); }
        internal float NextFloat() { return float.Parse(NextToken().Replace('d', 'e').Replace('D', 'E'), CultureInfo.InvariantCulture); }

        /// <summary>
        /// One array: its control record (CONSTANT c, INTERNAL cnstnt fmtin iprn, or OPEN/CLOSE
        /// file cnstnt fmtin iprn), then, for the last two, nrow x ncol values in free format,
        /// multiplied by cnstnt unless it is 0.
        /// </summary>
        internal ModflowDataArray2d<float> ReadArray(int nrow, int ncol)
        {
            NextLine();
            // Only CONSTANT, INTERNAL and OPEN/CLOSE are accepted. EXTERNAL records and
            // fixed-format control records, both read by MODFLOW-2005, throw here.
            string key = NextToken().ToUpperInvariant();
            ModflowDataArray2d<float> a = new ModflowDataArray2d<float>() { RowCount = nrow, ColumnCount = ncol };
            if (key == "CONSTANT")
            {
                a.ConstantValue = NextFloat();
                _tokens.Clear();
                return a;
            }
            PackageReader source = this;
            if (key == "OPEN/CLOSE")
            {
                string f = NextToken().Trim('\'', '"').Replace('\\', Path.DirectorySeparatorChar);
                source = new PackageReader(Path.Combine(_folder, f), _folder);
            }
            else if (key != "INTERNAL") throw new FormatException("Array control record not supported: " + _lines[_line]);
            // FMTIN is never used: values are always read in free format, whereas MODFLOW-2005
            // applies the given Fortran format unless it is (FREE).
            float cnstnt = NextFloat();
            a.ConstantValue = cnstnt;
            _tokens.Clear();
            float[,] v = new float[nrow, ncol];
            for (int i = 0; i < nrow; i++)
                for (int j = 0; j < ncol; j++)
                {
                    v[i, j] = source.NextFloat();
                    if (cnstnt != 0) v[i, j] *= cnstnt;
                }
            a.DataArray = new Array2d<float>(v);
            // The values end their line: the next record starts on a new one.
            _tokens.Clear();
            return a;
        }
        internal float[] ReadVector(int n)
        {
            ModflowDataArray2d<float> a = ReadArray(1, n);
            float[,] d = a.DataArray == null ? null : a.DataArray.ToArray();
            float[] v = new float[n];
            for (int j = 0; j < n; j++) v[j] = d == null ? a.ConstantValue : d[0, j];
            return v;
        }
    }
}

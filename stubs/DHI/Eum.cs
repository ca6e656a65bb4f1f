// Stand-in for DHI's EUM (units) library: own code, written from the project's calls.
using System;

namespace DHI.Generic.MikeZero
{
    public enum eumItem { eumIItemUndefined = 999, eumIWaterLevel = 100000, eumIHeadElevation = 100078, eumIConcentration = 100027, eumIDischarge = 100001, eumIRainfall = 100005 }

    public enum eumUnit { eumUUnitUndefined = 0, eumUmeter = 1000, eumUmillimeter = 1002, eumUsec = 1400, eumUminute = 1401, eumUhour = 1402, eumUday = 1403, eumUm3PerSec = 1800, eumUmilliGramPerL = 2203 }

    public class eumQuantity
    {
        public eumItem Item { get; private set; }
        public eumUnit Unit { get; private set; }
        public eumQuantity(eumItem item, eumUnit unit)
        {
            Item = item;
            Unit = unit;
        }
        public int ItemInt { get { return (int)Item; } }
        public int UnitInt { get { return (int)Unit; } }
        public string ItemDescription { get { return Item.ToString().Substring(4); } }
        public string UnitDescription { get { return Unit.ToString().Substring(4); } }
        public string UnitAbbreviation { get { return eumUtil.Abbreviation(Unit); } }
        public override string ToString() { return ItemDescription + " [" + UnitAbbreviation + "]"; }
    }

    public static class eumUtil
    {
        /// <summary>
        /// Value in the base unit of the unit's dimension (metre, second, m3/s, mg/l).
        /// </summary>
        public static double ConvertToBase(eumUnit unit, double value)
        {
            switch (unit)
            {
                case eumUnit.eumUmillimeter: return value * 0.001;
                case eumUnit.eumUminute: return value * 60;
                case eumUnit.eumUhour: return value * 3600;
                case eumUnit.eumUday: return value * 86400;
                default: return value;
            }
        }
        internal static string Abbreviation(eumUnit unit)
        {
            switch (unit)
            {
                case eumUnit.eumUmeter: return "m";
                case eumUnit.eumUmillimeter: return "mm";
                case eumUnit.eumUsec: return "s";
                case eumUnit.eumUminute: return "min";
                case eumUnit.eumUhour: return "h";
                case eumUnit.eumUday: return "day";
                case eumUnit.eumUm3PerSec: return "m^3/s";
                case eumUnit.eumUmilliGramPerL: return "mg/l";
                default: return "()";
            }
        }
    }
}

namespace DHI.Projections
{
    /// <summary>
    /// Plain stand-in for DHI's projection engine, not a real map projection: one planar
    /// projection ("NON-UTM", equirectangular on a sphere), projected metres E = R * lon and
    /// N = R * lat in radians. A grid's local x/y start at the origin (lon0, lat0) and are turned
    /// clockwise from north by the orientation, in degrees.
    /// </summary>
    public class Cartography
    {
        private const double R = 6371000.0;
        private readonly double _e0, _n0, _cos, _sin;

        public Cartography(string projectionString, double lon0, double lat0, double orientation)
        {
            Geo2Proj(lon0, lat0, out _e0, out _n0);
            double a = orientation * Math.PI / 180.0;
            _cos = Math.Cos(a);
            _sin = Math.Sin(a);
        }
        public void Geo2Proj(double lon, double lat, out double easting, out double northing)
        {
            easting = R * lon * Math.PI / 180.0;
            northing = R * lat * Math.PI / 180.0;
        }
        public void Xy2Geo(double x, double y, out double lon, out double lat)
        {
            double e = _e0 + x * _cos + y * _sin;
            double n = _n0 - x * _sin + y * _cos;
            lon = e / R * 180.0 / Math.PI;
            lat = n / R * 180.0 / Math.PI;
        }
        public void Geo2Xy(double lon, double lat, out double x, out double y)
        {
            double e, n;
            Geo2Proj(lon, lat, out e, out n);
            e -= _e0;
            n -= _n0;
            x = e * _cos - n * _sin;
            y = e * _sin + n * _cos;
        }
    }
}

namespace DHI.Mike.Install
{
    /// <summary>
    /// Plain stand-in for the MIKE Zero installation lookup: version v of a product counts as
    /// installed when the folder MIKE_INSTALL_ROOT/v/product exists.
    /// </summary>
    public static class MikeImport
    {
        public static bool Setup(int version, string[] products)
        {
            string root = Environment.GetEnvironmentVariable("MIKE_INSTALL_ROOT");
            if (string.IsNullOrEmpty(root)) return false;
            foreach (string p in products)
                if (!System.IO.Directory.Exists(System.IO.Path.Combine(root, version.ToString(), p))) return false;
            return true;
        }
    }
}

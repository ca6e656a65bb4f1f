using System;
using System.IO;

namespace EvnoMex
{
    public class Math0D
        /// <summary>
        /// Collection of 0-dimensional functions.
        /// </summary>
    {
        //=========================================================================
        //Numerical methods
        //=========================================================================
        /// <summary>
        /// Compares floating point values, x1 and x2, with a specific tolerance.
        /// </summary>
        public static bool IsEqualTol(float x1, float x2, float tol)
        {
            return Math.Abs(x1 - x2) <= tol;
        }
        /// <summary>
        /// Compares doublefloating point values, x1 and x2, with a specific tolerance.
        /// </summary>
        public static bool IsEqualTol(double x1, double x2, double tol)
        {
            return Math.Abs(x1 - x2) <= tol;
        }
        /// <summary>
        /// Linear interpolation between a point (x0,y0) and a point (x1,y1) for the value of x.
        /// </summary>
        public static float Interpolate(float x, float x0, float y0, float x1, float y1)
        {
            // x1 equal to x0 divides by zero.
            return (x - x0) * (y1 - y0) / (x1 - x0) + y0;
        }
        /// <summary>
        /// Linear interpolation between a point (x0,y0) and a point (x1,y1) for the value of x.
        /// </summary>
        public static double Interpolate(double x, double x0, double y0, double x1, double y1)
        {
            return (x - x0) * (y1 - y0) / (x1 - x0) + y0;
        }
        /// <summary>
        /// Linear interpolation of a DateTime.
        /// </summary>
        public static double Interpolate(DateTime x, DateTime x0, double y0, DateTime x1, double y1)
        {
            // Dates are turned into days after x0, so x0 maps to 0; x1 equal to x0 divides by
            // zero.
            double xx = x.Subtract(x0).TotalDays;
            double xx0 = 0;
            double xx1 = x1.Subtract(x0).TotalDays;
            return (xx - xx0) * (y1 - y0) / (xx1 - xx0) + y0;
        }
        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        public static double Distance(double x0, double y0, double x1, double y1)
        {
            double dx = x1 - x0;
            double dy = y1 - y0;
            return Math.Sqrt(dx * dx + dy * dy);
        }
        /// <summary>
        /// Calculates the distance between two points.
        /// </summary>
        public static float Distance(float x0, float y0, float x1, float y1)
        {
            float dx = x1 - x0;
            float dy = y1 - y0;
            return Convert.ToSingle(Math.Sqrt(dx * dx + dy * dy));
        }
        /// <summary>
        /// Swaps two values.
        /// </summary>
        public static void Swapping(ref int n1, ref int n2)
        {
            int n = n1;
            n1 = n2;
            n2 = n;
        }
        /// <summary>
        /// Swaps two values.
        /// </summary>
        public static void Swapping(ref double x1, ref double x2)
        {
            double x = x1;
            x1 = x2;
            x2 = x;
        }
        /// <summary>
        /// Gets precision of variable x.
        /// </summary>
        public static float GetPrecision(float x)
        {
            float f = Math.Abs(x);
            while (x != x + f) f *= 0.1F;
            f *= 10F;
            return f;
        }

        //=========================================================================
        //Date & Time methods
        //=========================================================================
        /// <summary>
        /// Calculates remaining time in seconds, minutes, hours, or days
        /// from the current time in time expired time.
        /// </summary>
        public static string GetRemainingTime(int kT, int nT, DateTime dateTimeNow0)
        {
            double dTs = DateTime.Now.Subtract(dateTimeNow0).TotalSeconds;
            // Linear extrapolation: elapsed time is scaled by remaining steps over done steps.
            // Example: 30 s for kT = 10 of nT = 40 gives 30 * 30 / 10 = 90 s, shown as "1.5
            // minutes". kT = 0 divides by zero and gives infinity or NaN.
            dTs *= (double)(nT - kT) / kT;
            string s;
            if (dTs < 60)
                s = dTs.ToString("0") + " seconds";
            else
            {
                dTs /= 60;
                if (dTs < 60)
                    s = dTs.ToString("0.0") + " minutes";
                else
                {
                    dTs /= 60;
                    if (dTs < 24)
                        s = dTs.ToString("0.0") + " hours";
                    else
                    {
                        dTs /= 24;
                        s = dTs.ToString("0.0") + " days";
                    }
                }
            }
            return s;
        }
        /// <summary>
        /// Gets Julian Day of the year.
        /// </summary>
        public static float GetJulianDay(DateTime T)
        {
            // Zero-based: midnight on 1 January gives 0.0, noon on 2 January gives 1.5.
            return (T.DayOfYear - 1) + Convert.ToSingle(T.TimeOfDay.TotalDays);
        }
        /// <summary>
        /// Returns the valid daysOfMonth for a given year and month.
        /// </summary>
        public static int CheckDayOfMonth(int y, int m, int d)
        {
            int dm = d;
            // Days up to 28 exist in every month, so only larger days are checked. The loop steps
            // down until DateTime accepts the date, e.g. y = 2023, m = 2, d = 31 returns 28.
            // Stopping at 28 bounds the loop when m or y is itself invalid.
            if (d > 28)
            {
                bool loop = true;
                while (loop)
                {
                    try
                    {
                        DateTime dt = new DateTime(y, m, dm);
                        loop = false;
                    }
                    catch
                    {
                        //Reduce dm by one
                        dm -= 1;
                        loop = (dm >= 28);
                    }
                }
            }
            return dm;
        }

        //=========================================================================
        //String methods
        //=========================================================================
        /// <summary>
        /// Parses a string and returns float.
        /// Empty' string returns xdefault.
        /// </summary>
        public static bool TryParse(string s, float xdefault, out float x)
        {
            bool isOk = true;
            try
            {
                x = float.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                x = xdefault;
                isOk = false;
            }
            return isOk;
        }
        /// <summary>
        /// Parses a string and returns double.
        /// Empty' string returns xdefault.
        /// </summary>
        public static bool TryParse(string s, double xdefault, out double x)
        {
            bool isOk = true;
            try
            {
                x = double.Parse(s, System.Globalization.CultureInfo.InvariantCulture);
            }
            catch
            {
                x = xdefault;
                isOk = false;
            }
            return isOk;
        }
        /// <summary>
        /// Simplifies string representing a number.
        /// </summary>
        public static string SimplifyStringAsNumber(string s0)
        {
            double x;
            // This parse and the ToString and Parse below use the current culture, unlike TryParse
            // above, which uses the invariant culture.
            if (double.TryParse(s0, out x))
            {
                string[] form = { "0", "0.##########", "0e+0", "0.##########e+0" };
                for (int i = 0; i < form.Length; i++)
                {
                    string s1 = x.ToString(form[i]);
                    double y = double.Parse(s1);
                    // Exponent forms must be more than 2 chars shorter than the input to win, so
                    // plain notation is kept on near ties. A form is used only if it parses back
                    // to exactly the same value.
                    int ifac = i < 2 ? 0 : 2;
                    if (y == x && (s1.Length + ifac) < s0.Length) s0 = s1;
                }
            }
            return s0;
        }
        /// <summary>
        /// Removes characters, given by a char array, from a string.
        /// </summary>
        public static string DeleteChars(string s0, char[] cha)
        {
            string s = s0;
            // First maps every listed char to cha[0], so one Replace then removes them all; cha
            // must hold at least one element.
            for (int j = 1; j < cha.Length; j++) s = s.Replace(cha[j], cha[0]);
            s = s.Replace(cha[0].ToString(), "");
            return s;
        }
        /// <summary>
        /// Counts character in a string.
        /// </summary>
        public static int CountChar(string s0, char cha)
        {
            int i = 0;
            foreach (char c in s0)
            {
                if (c == cha) i += 1;
            }
            return i;
        }
        /// <summary>
        /// Gets 'ToString' decimal format.
        /// </summary>
        public static string GetToStringDecimalFormat(int nDecimals, int nDecimalsFixed)
        {
            string df = nDecimals > 0 ? "0." : "0";
            for (int i = 0; i < nDecimals; i++)
                df += i < nDecimalsFixed ? "0" : "#";
            return df;
        }
        /// <summary>
        /// Sets the padding, pad spaces to the left or right of a string.
        /// The float parameter, f, is truncated until string ToString(format)
        /// less than or equal to the desired total width.
        /// </summary>
        public static string ToStringPad(float f, int nDecimals,
                                         int nDecimalsFixed,
                                         int totalWidth, bool okPadLeft)
        {
            string s = "";
            bool loop = true;
            while (nDecimals >= 0 && loop)
            {
                string df = GetToStringDecimalFormat(nDecimals, nDecimalsFixed);
                s = f.ToString(df).TrimEnd();
                s = okPadLeft ? s.PadLeft(totalWidth) : s.PadRight(totalWidth);
                // When the padded text is still too wide, the next pass drops one decimal; fixed
                // decimals are cut with it so they never exceed the total. If no decimal count
                // fits, the last, widest-than-allowed text with zero decimals is returned.
                loop = s.Length > totalWidth;
                nDecimals -= 1;
                if (nDecimalsFixed > nDecimals) nDecimalsFixed -= 1;
            }
            return s;
        }
        /// <summary>
        /// Sets the padding, pad spaces to the left or right of a string.
        /// The float parameter, d, is truncated until string ToString(format)
        /// less than or equal to the desired total width.
        /// </summary>
        public static string ToStringPad(double d, int nDecimals,
                                         int nDecimalsFixed,
                                         int totalWidth, bool okPadLeft)
        {
            string s = "";
            bool loop = true;
            while (nDecimals >= 0 && loop)
            {
                string df = GetToStringDecimalFormat(nDecimals, nDecimalsFixed);
                s = d.ToString(df).TrimEnd();
                s = okPadLeft ? s.PadLeft(totalWidth) : s.PadRight(totalWidth);
                // Same narrowing as the float version: one decimal less per pass, fixed decimals
                // capped by it.
                loop = s.Length > totalWidth;
                nDecimals -= 1;
                if (nDecimalsFixed > nDecimals) nDecimalsFixed -= 1;
            }
            return s;
        }
        /// <summary>
        /// Removes specific (special) characters from the string.
        /// </summary>
        public static string RemoveSpecialCharacters(string s0, string s1)
        {
            string s = "";
            foreach (char c0 in s0)
            {
                // Keeps only printable ASCII, codes 32 to 126; each other char becomes s1, which
                // may be empty to drop it.
                s += (c0 < 32 || c0 > 126) ? s1 : c0.ToString();
            }
            return s;
        }
        /// <summary>
        /// Cleans a complete file path by inserting char '_'
        /// in place of invalid characters in a file name.
        /// </summary>
        public static string CleanFileName(string fn, bool isDrive, bool isFolder)
        {
            string name = isFolder ? fn : Path.GetFileNameWithoutExtension(fn);
            // A name that is only an extension, such as ".txt", yields an empty stem, so the whole
            // input is cleaned instead.
            if (name.Equals("")) name = fn;
            name = name.Replace('/', '_');
            name = name.Replace('\\', '_');
            // The drive segment keeps its ':' so "C:" survives path cleaning.
            if (!isDrive) name = name.Replace(':', '_');
            name = name.Replace('?', '_');
            name = name.Replace('*', '_');
            name = name.Replace('|', '_');
            name = name.Replace('\"', '_');
            name = name.Replace('<', '_');
            name = name.Replace('>', '_');
            // For folders a single trailing '.' is removed.
            if (isFolder && name.LastIndexOf('.') == name.Length - 1)
                name = name.Substring(0, name.Length - 1);
            name = name.Replace(',', '_');
            name = name.Replace(';', '_');
            name = name.Replace('=', '_');

            // The extension is taken from the raw input and appended uncleaned, unless the name
            // fell back to the whole input, which already ends with it.
            string ext = Path.GetExtension(fn);
            return name + (isFolder || Path.GetFileNameWithoutExtension(fn).Equals("") ? "" : ext);
        }
        /// <summary>
        /// Cleans a complete file path by inserting char '_'
        /// in place of invalid characters in file or folder names.
        /// </summary>
        public static string CleanFilePath(string fp)
        {
            char[] cc = { Path.DirectorySeparatorChar };
            // Empty segments are dropped, so doubled and leading separators vanish; the result
            // always ends with a separator, and only a leading UNC prefix is restored below.
            string[] s = fp.Split(cc, StringSplitOptions.RemoveEmptyEntries);
            string fpr = "";
            for (int i = 0; i < s.Length; i++)
            {
                fpr += CleanFileName(s[i], i == 0, true)
                    + Path.DirectorySeparatorChar;
            }
            //Add leading "\\"
            if (fp.StartsWith("\\\\")) fpr = "\\\\" + fpr;
            return fpr;
        }

        //=========================================================================
        //Groundwater methods
        //=========================================================================
        /// <summary>
        /// Gets an approximate value of Kh and Kv for the equivalent
        /// aquifer medium given the transmissivity, Kh*b, entering
        /// the well formula (Hanteman et al,. 1984, p.6).
        /// </summary>
        public static void GetCompositeKh(double[] za, double[] kha, double[] kva,
                                          double top, double bot,
                                          out double kh, out double kv)
        {
            kh = 0; kv = 0;
            // Layer i spans za[i] (top) down to za[i+1] (bottom), so za needs at least kha.Length
            // + 1 entries, ordered top to bottom; kva must be as long as kha.
            int n = kha.Length;
            double b = 0;
            double t = 0;
            double d = 0;
            for (int i = 0; i < n; i++)
            {
                // Each layer is clipped to the [bot, top] window; a layer wholly outside it gives
                // zt <= zb and adds nothing.
                double zt = (za[i] < top) ? za[i] : top;
                double zb = (bot < za[i + 1]) ? za[i + 1] : bot;
                if (zt > zb)
                {
                    double dz = zt - zb;
                    // Horizontal flow sees layers in parallel: kh is the thickness-weighted mean,
                    // t / b. Example: 2 m at 10 and 3 m at 5 give (20 + 15) / 5 = 7.
                    b += dz; t += kha[i] * dz;
                    // Vertical flow sees layers in series: kv is the harmonic mean b / sum(dz /
                    // kv). For the same layers with kv 1 and 0.5: 5 / (2 + 6) = 0.625. A zero kva
                    // inside the window makes d infinite and kv zero.
                    d += dz / kva[i];
                }
            }
            // If no layer overlaps the window, both outputs stay 0 rather than dividing by zero.
            if (b > 0)
            {
                kh = t / b;
                kv = b / d;
            }
        }
    }
}

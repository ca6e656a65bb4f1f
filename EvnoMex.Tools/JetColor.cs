/*
 * Renders grids of float values as Jet-coloured bitmaps. Each overload walks its cells and sends
 * every value that differs from noDataValue through Value2Jet, then writes the colour with
 * SetPixel; no-data cells get Color.Empty. Value2Jet clamps the value to xmin..xmax and maps it
 * onto -1..+1. It then evaluates one trapezoid weight, Basef, shifted by +0.5, 0 and -0.5 for
 * blue, green and red, so low values run blue, middle values green and high values red.
 */
using System;

using System.Drawing;

namespace EvnoMex
{
    public class JetColor
    {
        /// <summary>
        /// The flat array is read row-major into a bitmap n2 pixels wide and n1 high: after every
        /// n2 values the column wraps to 0 and the row advances. A null array returns an unpainted
        /// bitmap.
        /// </summary>
        public static Bitmap GetBitMapJet(float[] m, int n1, int n2, float noDataValue, float xmin, float xmax)
        {
            Bitmap bm = new Bitmap(n2, n1);
            if (m != null)
            {
                int nj = 0;
                int ni = 0;
                foreach (float f in m)
                {
                    Color c = Color.Empty;
                    if (f != noDataValue) c = Value2Jet(f, xmin, xmax);
                    bm.SetPixel(ni, nj, c);
                    ni++;
                    if (ni == n2) { ni = 0; nj++;}
                }
            }
            return bm;
        }

        public static Bitmap GetBitMapJet(float[,] m, int n1, int n2, float noDataValue, float xmin, float xmax)
        {
            Bitmap bm = new Bitmap(n2, n1);
            for (int j = 0; j < n1; j++)
            {
                for (int i = 0; i < n2; i++)
                {
                    Color c = Color.Empty;
                    if (m[j,i] != noDataValue) c = Value2Jet(m[j,i], xmin, xmax);
                    bm.SetPixel(i, j, c);
                }
            }
            return bm;
        }
        /// <summary>
        /// Renders only the inclusive window of rows k10..k11 and columns k20..k21, shifted to the
        /// bitmap origin; for example rows 2..4 give a height of 3.
        /// </summary>
        public static Bitmap GetBitMapJet(float[,] m, int k10, int k11, int k20, int k21, float noDataValue, float xmin, float xmax)
        {
            Bitmap bm = new Bitmap(k21 - k20 + 1, k11 - k10 + 1);
            for (int j = k10; j <= k11; j++)
            {
                for (int i = k20; i <= k21; i++)
                {
                    Color c = Color.Empty;
                    if (m[j, i] != noDataValue) c = Value2Jet(m[j, i], xmin, xmax);
                    bm.SetPixel(i - k20, j - k10, c);
                }
            }
            return bm;
        }
        public static Color Value2Jet(float x, float xmin, float xmax)
        {
            if (x > xmax) x = xmax;
            else if (x < xmin) x = xmin;
            // When the range is empty or inverted, every value maps to gray 0, the middle of the
            // scale where the green weight is 1.
            float gray = (xmax>xmin)?Math0D.Interpolate(x, xmin, -1, xmax, +1):0;
            // Each channel's 0..1 weight is scaled to 0..255. Example: gray -1 gives blue weight
            // Basef(-0.5) = 0.5 and red weight 0, so the colour is (0,0,128).
            int r = Convert.ToInt32(Math.Round(Math0D.Interpolate(Red(gray), 0.0, 0.0, 1.0, 255.0)));
            int g = Convert.ToInt32(Math.Round(Math0D.Interpolate(Green(gray), 0.0, 0.0, 1.0, 255.0)));
            int b = Convert.ToInt32(Math.Round(Math0D.Interpolate(Blue(gray), 0.0, 0.0, 1.0, 255.0)));
            return Color.FromArgb(r, g, b);
        }
        /// <summary>
        /// Trapezoid weight: 0 up to -0.75, rising to 1 by -0.25, 1 through 0.25, falling back to 0
        /// by 0.75, and 0 beyond.
        /// </summary>
        private static float Basef(float val)
        {
            if (val <= -0.75) return 0;
            else if (val <= -0.25) return Math0D.Interpolate(val, -0.75f, 0, -0.25f, 1);
            else if (val <= 0.25) return 1;
            else if (val <= 0.75) return Math0D.Interpolate(val, 0.25f, 1, 0.75f, 0);
            else return 0;
        }
        private static float Red(float gray)
        {
            return Basef(gray - 0.5f);
        }
        private static float Green(float gray)
        {
            return Basef(gray);
        }
        private static float Blue(float gray)
        {
            return Basef(gray + 0.5f);
        }
    }
}

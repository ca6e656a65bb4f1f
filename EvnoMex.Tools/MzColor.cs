using System;

using System.Drawing;

namespace EvnoMex
{
    /// <summary>
    /// Maps values onto a stepped scale of 12 colours, dark blue through cyan, green, yellow and
    /// red to magenta, for drawing grids as bitmaps.
    /// </summary>
    public class MzColor
    {
        private static readonly Color[] Scale = {
            Color.FromArgb(0, 0, 128), Color.FromArgb(0, 0, 255), Color.FromArgb(0, 128, 255), Color.FromArgb(0, 255, 255),
            Color.FromArgb(0, 192, 128), Color.FromArgb(0, 160, 0), Color.FromArgb(128, 224, 0), Color.FromArgb(255, 255, 0),
            Color.FromArgb(255, 192, 0), Color.FromArgb(255, 128, 0), Color.FromArgb(255, 0, 0), Color.FromArgb(255, 0, 255) };

        /// <summary>
        /// m is n1 rows by n2 columns. Pixels equal to noDataValue stay Color.Empty, which is
        /// transparent.
        /// </summary>
        public static Bitmap GetBitMapMz(float[,] m, int n1, int n2, float noDataValue, float xmin, float xmax)
        {
            return GetBitMapMz(m, 0, n1 - 1, 0, n2 - 1, noDataValue, xmin, xmax);
        }
        /// <summary>
        /// Draws only rows k10..k11 and columns k20..k21, inclusive, so the bitmap's origin is
        /// (k20, k10).
        /// </summary>
        public static Bitmap GetBitMapMz(float[,] m, int k10, int k11, int k20, int k21, float noDataValue, float xmin, float xmax)
        {
            Bitmap bm = new Bitmap(k21 - k20 + 1, k11 - k10 + 1);
            for (int j = k10; j <= k11; j++)
            {
                for (int i = k20; i <= k21; i++)
                {
                    Color c = Color.Empty;
                    if (m[j, i] != noDataValue) c = Value2Mz(m[j, i], xmin, xmax);
                    bm.SetPixel(i - k20, j - k10, c);
                }
            }
            return bm;
        }
        /// <summary>
        /// The range xmin..xmax is cut into 12 equal classes; values beyond it take the end
        /// classes. When xmax &lt;= xmin every value takes the middle class.
        /// </summary>
        public static Color Value2Mz(float x, float xmin, float xmax)
        {
            int k = Scale.Length / 2;
            if (xmax > xmin) k = (int)Math.Floor(Math0D.Interpolate(x, xmin, 0, xmax, Scale.Length));
            if (k < 0) k = 0;
            else if (k >= Scale.Length) k = Scale.Length - 1;
            return Scale[k];
        }
    }
}

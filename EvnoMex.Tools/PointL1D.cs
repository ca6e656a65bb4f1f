using System;

namespace EvnoMex
{
    /// <summary>
    /// One-dimension array of points of type PointL
    /// </summary>
    public class PointL1D
    {
        /// <summary>
        /// Sorts by X (okByX) or by Y, ties broken by the other coordinate, ascending or not. p
        /// itself is left as it is: order[k] is the index in p of the k-th point in sorted order.
        /// </summary>
        public static PointL[] SortPoints(PointL[] p, bool okByX, bool okAscending, out int[] order)
        {
            order = new int[p.Length];
            for (int i = 0; i < p.Length; i++) order[i] = i;
            int sign = okAscending ? 1 : -1;
            Array.Sort(order, (a, b) =>
            {
                double a1 = okByX ? p[a].X : p[a].Y;
                double b1 = okByX ? p[b].X : p[b].Y;
                int c = a1.CompareTo(b1);
                if (c == 0) c = (okByX ? p[a].Y : p[a].X).CompareTo(okByX ? p[b].Y : p[b].X);
                if (c == 0) c = a.CompareTo(b);
                return sign * c;
            });
            PointL[] res = new PointL[p.Length];
            for (int i = 0; i < p.Length; i++) res[i] = p[order[i]];
            return res;
        }
    }
}

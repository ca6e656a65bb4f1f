/*
 * Assigns each point the index of a triangle that contains it, or -1 when none does. Points and
 * triangle centroids are both sorted, and each search starts at the triangle found for the
 * previous sorted point, so nearby points are found quickly.
 */
using System.Drawing;
using static System.Drawing.Graphics;

namespace EvnoMex
{
    public class TriangleL1D
    {
        public static PointL[] GetCentroidsTriangles(TriangleL[] T)
        {
            PointL[] res = new PointL[T.Length];
            for (int i = 0; i < T.Length; i++)
                res[i] = T[i].Centroid();
            return res;
        }
        public static int[] LocatePointsInTriangles(PointL[] P, TriangleL[] T, double presXY)
        {
            // Every point starts at -1, and a point keeps -1 if the search runs past both ends of
            // the triangle list.
            int[] tri = Math1D.Uniform(P.Length, -1);

            PointL[] cT = GetCentroidsTriangles(T);
            int[] iis, jjs;
            PointL1D.SortPoints(P, true, true, out iis);
            PointL1D.SortPoints(cT, true, true, out jjs);

            int im = 0;
            for (int i = 0; i < P.Length; i++)
            {
                int j = im;
                int h = 1;
                bool ini = false;
                bool sw = true;
                while (sw)
                {
                    if (0 <= j && j < T.Length && T[jjs[j]].GetPointPosition(P[iis[i]], presXY) != -1)
                    {
                        // The iis and jjs arrays map sorted positions back to the caller's
                        // original indices.
                        tri[iis[i]] = jjs[j];
                        im = j;
                        sw = false;
                    }
                    else
                    {
                        // The search probes outward from im, one step further each time on
                        // alternating sides: im, im-1, im+1, im-2, im+2 and so on.
                        j = im + (ini ? h : -h);
                        sw = im - h >= 0 || im + h < T.Length;
                        ini = !ini;
                        if (!ini) h++;
                    }
                }
            }
            return tri;
        }
    }
}

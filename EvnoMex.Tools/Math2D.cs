using System;
using System.Collections.Generic;

namespace EvnoMex
{
    /// <summary>
    /// Collection of 2-dimensional functions. Matrices are indexed [row, column].
    /// </summary>
    public class Math2D
    {
        /// <summary>
        /// Matrix of n1 x n2 values, all equal to x.
        /// </summary>
        public static float[,] Uniform(int n1, int n2, float x)
        {
            float[,] r = new float[n1, n2];
            for (int i = 0; i < n1; i++)
                for (int j = 0; j < n2; j++) r[i, j] = x;
            return r;
        }
        /// <summary>
        /// Min and max over the cells that are not noData. Returns the count of noData cells; with
        /// no data at all, vmin and vmax are noData.
        /// </summary>
        public static int GetMinMax(float[,] v, float noData, out float vmin, out float vmax)
        {
            int nNoData = 0;
            vmin = noData;
            vmax = noData;
            bool okFirst = true;
            foreach (float x in v)
            {
                if (x == noData) nNoData++;
                else if (okFirst)
                {
                    vmin = x;
                    vmax = x;
                    okFirst = false;
                }
                else
                {
                    if (x < vmin) vmin = x;
                    if (x > vmax) vmax = x;
                }
            }
            return nNoData;
        }
        /// <summary>
        /// Mirrors the rows (okRows: row 0 becomes the last) and/or the columns.
        /// </summary>
        public static float[,] Reflection(float[,] v, int n1, int n2, bool okRows, bool okColumns)
        {
            float[,] r = new float[n1, n2];
            for (int i = 0; i < n1; i++)
                for (int j = 0; j < n2; j++)
                    r[okRows ? n1 - 1 - i : i, okColumns ? n2 - 1 - j : j] = v[i, j];
            return r;
        }
        /// <summary>
        /// Each cell becomes a block of nZoom x nZoom cells.
        /// </summary>
        public static float[,] ZoomIn(float[,] v, int n1, int n2, int nZoom)
        {
            float[,] r = new float[n1 * nZoom, n2 * nZoom];
            for (int i = 0; i < n1 * nZoom; i++)
                for (int j = 0; j < n2 * nZoom; j++) r[i, j] = v[i / nZoom, j / nZoom];
            return r;
        }
        /// <summary>
        /// Pads the matrix with one cell on each side holding the nearest edge value.
        /// </summary>
        public static float[,] ExtendBoundary(float[,] v, int n1, int n2, float noData)
        {
            float[,] r = new float[n1 + 2, n2 + 2];
            for (int i = 0; i < n1 + 2; i++)
                for (int j = 0; j < n2 + 2; j++)
                    r[i, j] = v[Math.Min(Math.Max(i - 1, 0), n1 - 1), Math.Min(Math.Max(j - 1, 0), n2 - 1)];
            return r;
        }
        /// <summary>
        /// Regrids a regular grid (origin y0, x0 at its lower-left corner, cells dy x dx) onto
        /// another one (origin y1, x1, cells dy1 x dx1), both in the same frame, by nearest
        /// neighbour. Target cells whose centre falls outside the grid or on noData get noData1.
        /// </summary>
        public static float[,] NearestNeighbor(float[,] v, int n1, int n2, float y0, float dy, float x0, float dx, float noData,
            int m1, int m2, float y1, float dy1, float x1, float dx1, float noData1)
        {
            return NearestNeighbor(v, n1, n2, Centres(n1, y0, dy), Centres(n2, x0, dx), noData, m1, m2, y1, dy1, x1, dx1, noData1);
        }
        /// <summary>
        /// Same as the nearest neighbour, bilinear between the four nearest cell centres.
        /// </summary>
        public static float[,] Bilinear(float[,] v, int n1, int n2, float y0, float dy, float x0, float dx, float noData,
            int m1, int m2, float y1, float dy1, float x1, float dx1, float noData1)
        {
            return Bilinear(v, n1, n2, Centres(n1, y0, dy), Centres(n2, x0, dx), noData, m1, m2, y1, dy1, x1, dx1, noData1);
        }
        /// <summary>
        /// Nearest neighbour from a grid of uneven cells, given by the positions of its row and
        /// column centres kY and kX (ascending), onto the regular grid of m1 x m2 cells starting
        /// at y1, x1 with cells dy1 x dx1, in the same units. A cell reaches halfway to its
        /// neighbours' centres, the outer ones as far out as inwards. Target cells outside, or
        /// nearest to a noData cell, get noData1.
        /// </summary>
        public static float[,] NearestNeighbor(float[,] v, int n1, int n2, float[] kY, float[] kX, float noData,
            int m1, int m2, float y1, float dy1, float x1, float dx1, float noData1)
        {
            float[,] r = Uniform(m1, m2, noData1);
            for (int i = 0; i < m1; i++)
            {
                int i0; float wy;
                if (!Locate(kY, y1 + (i + 0.5f) * dy1, out i0, out wy)) continue;
                if (wy > 0.5f) i0++;
                for (int j = 0; j < m2; j++)
                {
                    int j0; float wx;
                    if (!Locate(kX, x1 + (j + 0.5f) * dx1, out j0, out wx)) continue;
                    if (wx > 0.5f) j0++;
                    if (v[i0, j0] != noData) r[i, j] = v[i0, j0];
                }
            }
            return r;
        }
        /// <summary>
        /// Bilinear form of the uneven-grid nearest neighbour. noData neighbours are left out and
        /// the other weights scaled up; beyond the outer centres the edge values hold.
        /// </summary>
        public static float[,] Bilinear(float[,] v, int n1, int n2, float[] kY, float[] kX, float noData,
            int m1, int m2, float y1, float dy1, float x1, float dx1, float noData1)
        {
            float[,] r = Uniform(m1, m2, noData1);
            for (int i = 0; i < m1; i++)
            {
                int i0; float wy;
                if (!Locate(kY, y1 + (i + 0.5f) * dy1, out i0, out wy)) continue;
                for (int j = 0; j < m2; j++)
                {
                    int j0; float wx;
                    if (!Locate(kX, x1 + (j + 0.5f) * dx1, out j0, out wx)) continue;
                    float V = 0, W = 0;
                    for (int a = 0; a <= 1; a++)
                        for (int b = 0; b <= 1; b++)
                        {
                            float w = (a == 0 ? 1 - wy : wy) * (b == 0 ? 1 - wx : wx);
                            int ia = Math.Min(i0 + a, n1 - 1), jb = Math.Min(j0 + b, n2 - 1);
                            if (w > 0 && v[ia, jb] != noData)
                            {
                                V += w * v[ia, jb];
                                W += w;
                            }
                        }
                    if (W > 0) r[i, j] = V / W;
                }
            }
            return r;
        }
        private static float[] Centres(int n, float origin, float d)
        {
            float[] k = new float[n];
            for (int i = 0; i < n; i++) k[i] = origin + (i + 0.5f) * d;
            return k;
        }
        /// <summary>
        /// Finds p among the ascending centres k: k[i0] + w * (k[i0 + 1] - k[i0]), w in 0..1, and
        /// w = 0 beyond the outer centres. False outside the cells' extent.
        /// </summary>
        private static bool Locate(float[] k, float p, out int i0, out float w)
        {
            int n = k.Length;
            i0 = 0;
            w = 0;
            float h0 = n > 1 ? (k[1] - k[0]) / 2 : 0.5f;
            float hn = n > 1 ? (k[n - 1] - k[n - 2]) / 2 : 0.5f;
            if (p < k[0] - h0 || p > k[n - 1] + hn) return false;
            if (p <= k[0]) return true;
            if (p >= k[n - 1])
            {
                i0 = n - 1;
                return true;
            }
            while (i0 < n - 2 && k[i0 + 1] < p) i0++;
            w = (p - k[i0]) / (k[i0 + 1] - k[i0]);
            return true;
        }
        /// <summary>
        /// Fills noData cells from the nearest data, growing ring by ring from the data cells
        /// (4-neighbours). Codes take the value that reaches the cell first; floats (okFloat) the
        /// mean of the values that reach it in the same ring.
        /// </summary>
        public static float[,] NearestNeighborFilling(float[,] v, int n1, int n2, float noData, bool okFloat)
        {
            float[,] r = (float[,])v.Clone();
            List<int> front = new List<int>();
            for (int i = 0; i < n1; i++)
                for (int j = 0; j < n2; j++)
                    if (r[i, j] != noData) front.Add(i * n2 + j);
            int[] di = { -1, 1, 0, 0 }, dj = { 0, 0, -1, 1 };
            while (front.Count > 0)
            {
                Dictionary<int, float[]> next = new Dictionary<int, float[]>();
                foreach (int c in front)
                    for (int k = 0; k < 4; k++)
                    {
                        int i = c / n2 + di[k], j = c % n2 + dj[k];
                        if (i < 0 || i >= n1 || j < 0 || j >= n2 || r[i, j] != noData) continue;
                        float[] s;
                        if (!next.TryGetValue(i * n2 + j, out s)) next[i * n2 + j] = s = new float[2];
                        if (okFloat || s[1] == 0)
                        {
                            s[0] += r[c / n2, c % n2];
                            s[1]++;
                        }
                    }
                foreach (KeyValuePair<int, float[]> kv in next) r[kv.Key / n2, kv.Key % n2] = kv.Value[0] / kv.Value[1];
                front = new List<int>(next.Keys);
            }
            return r;
        }
        /// <summary>
        /// Fills each noData cell with the value of the data cell nearest to it (Euclidean
        /// distance in cells, the first one found on ties), searching the whole grid: for small
        /// grids.
        /// </summary>
        public static float[,] NearestNeighborFillingS(float[,] v, int n1, int n2, float noData)
        {
            float[,] r = (float[,])v.Clone();
            List<int> data = new List<int>();
            for (int i = 0; i < n1; i++)
                for (int j = 0; j < n2; j++)
                    if (v[i, j] != noData) data.Add(i * n2 + j);
            if (data.Count == 0) return r;
            for (int i = 0; i < n1; i++)
                for (int j = 0; j < n2; j++)
                {
                    if (v[i, j] != noData) continue;
                    int best = data[0];
                    long dBest = long.MaxValue;
                    foreach (int c in data)
                    {
                        long d = (long)(c / n2 - i) * (c / n2 - i) + (long)(c % n2 - j) * (c % n2 - j);
                        if (d < dBest)
                        {
                            dBest = d;
                            best = c;
                        }
                    }
                    r[i, j] = v[best / n2, best % n2];
                }
            return r;
        }
    }
}

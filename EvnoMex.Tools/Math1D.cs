using System;
using System.Collections.Generic;

namespace EvnoMex
{
    /// <summary>
    /// Collection of 1-dimensional functions.
    /// </summary>
    public class Math1D
    {
        /// <summary>
        /// Array of n values, all equal to x.
        /// </summary>
        public static int[] Uniform(int n, int x)
        {
            int[] r = new int[n];
            for (int i = 0; i < n; i++) r[i] = x;
            return r;
        }
        public static long[] Uniform(int n, long x)
        {
            long[] r = new long[n];
            for (int i = 0; i < n; i++) r[i] = x;
            return r;
        }
        public static float[] Uniform(int n, float x)
        {
            float[] r = new float[n];
            for (int i = 0; i < n; i++) r[i] = x;
            return r;
        }
        /// <summary>
        /// The distinct values of v in order of first appearance.
        /// </summary>
        public static int[] DeleteRepeated(int[] v)
        {
            List<int> r = new List<int>();
            foreach (int x in v) if (!r.Contains(x)) r.Add(x);
            return r.ToArray();
        }
        public static string[] DeleteRepeated(string[] v)
        {
            List<string> r = new List<string>();
            foreach (string x in v) if (!r.Contains(x)) r.Add(x);
            return r.ToArray();
        }
        /// <summary>
        /// Keeps the valid part of a series: values equal to noData are dropped, and so is any
        /// entry whose time repeats, or goes back from, the last time kept. Returns the count kept.
        /// </summary>
        public static int DeleteRepeated(float[] x0, DateTime[] t0, float noData, out float[] x1, out DateTime[] t1)
        {
            List<float> x = new List<float>();
            List<DateTime> t = new List<DateTime>();
            for (int k = 0; k < x0.Length; k++)
            {
                if (x0[k] == noData || float.IsNaN(x0[k])) continue;
                if (t.Count > 0 && t0[k] <= t[t.Count - 1]) continue;
                x.Add(x0[k]);
                t.Add(t0[k]);
            }
            x1 = x.ToArray();
            t1 = t.ToArray();
            return x1.Length;
        }
        /// <summary>
        /// Averages the values of each item [item, time] over each calendar day present in t,
        /// leaving noData out. A day with no valid value gets noData. td holds the days at
        /// midnight; returns their count.
        /// </summary>
        public static int DailyAverage(float[,] v, DateTime[] t, float noData, out float[,] vd, out DateTime[] td)
        {
            List<DateTime> days = new List<DateTime>();
            foreach (DateTime d in t) if (days.Count == 0 || days[days.Count - 1] != d.Date) days.Add(d.Date);
            td = days.ToArray();
            int nI = v.GetLength(0);
            vd = new float[nI, td.Length];
            for (int ki = 0; ki < nI; ki++)
            {
                int kd = 0;
                double s = 0;
                int n = 0;
                for (int kt = 0; kt < t.Length; kt++)
                {
                    if (v[ki, kt] != noData && !float.IsNaN(v[ki, kt]))
                    {
                        s += v[ki, kt];
                        n++;
                    }
                    // The day closes at the last step or when the next step starts another day.
                    if (kt == t.Length - 1 || t[kt + 1].Date != td[kd])
                    {
                        vd[ki, kd] = n > 0 ? (float)(s / n) : noData;
                        s = 0;
                        n = 0;
                        kd++;
                    }
                }
            }
            return td.Length;
        }
        /// <summary>
        /// Copy of v[k1..k2], both inclusive; k2 &lt; k1 gives an empty array.
        /// </summary>
        public static int[] Copy(int[] v, int k1, int k2)
        {
            int[] r = new int[Math.Max(0, k2 - k1 + 1)];
            for (int i = k1; i <= k2; i++) r[i - k1] = v[i];
            return r;
        }
    }
}

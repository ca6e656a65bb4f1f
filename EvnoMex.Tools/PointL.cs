using System;

namespace EvnoMex
{
    /// <summary>
    /// A 2D point in Lahey precision. NaN marks a point whose coordinates were never set.
    /// </summary>
    public class PointL
    {
        public double X, Y;

        public PointL()
        {
            X = double.NaN;
            Y = double.NaN;
        }
        public bool IsNaN()
        {
            return double.IsNaN(X) || double.IsNaN(Y);
        }
        /// <summary>
        /// Both coordinates within presXY of p's.
        /// </summary>
        public bool Equal(PointL p, double presXY)
        {
            return Math.Abs(X - p.X) <= presXY && Math.Abs(Y - p.Y) <= presXY;
        }
        public string ToString(string format)
        {
            return "(" + X.ToString(format) + "," + Y.ToString(format) + ")";
        }
    }
}

namespace EvnoMex
{
    /// <summary>
    /// Triangle given by its three vertices.
    /// </summary>
    public class TriangleL
    {
        public PointL P1, P2, P3;

        public TriangleL(PointL p1, PointL p2, PointL p3)
        {
            P1 = p1;
            P2 = p2;
            P3 = p3;
        }
        public PointL Centroid()
        {
            return new PointL() { X = (P1.X + P2.X + P3.X) / 3.0, Y = (P1.Y + P2.Y + P3.Y) / 3.0 };
        }
        /// <summary>
        /// -1 outside, 0 inside, 1 on an edge or vertex, within presXY.
        /// </summary>
        public int GetPointPosition(PointL p, double presXY)
        {
            double[] d = { Side(P1, P2, p), Side(P2, P3, p), Side(P3, P1, p) };
            // The signed distances to the three edges, oriented so that inside is positive.
            double area = Side(P1, P2, P3);
            if (area == 0) return -1;
            bool okEdge = false;
            for (int k = 0; k < 3; k++)
            {
                if (area < 0) d[k] = -d[k];
                if (d[k] < -presXY) return -1;
                if (d[k] <= presXY) okEdge = true;
            }
            return okEdge ? 1 : 0;
        }
        private static double Side(PointL a, PointL b, PointL p)
        {
            double l = Math0D.Distance(a.X, a.Y, b.X, b.Y);
            double c = (b.X - a.X) * (p.Y - a.Y) - (b.Y - a.Y) * (p.X - a.X);
            return l > 0 ? c / l : c;
        }
    }
}

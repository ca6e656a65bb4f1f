namespace EvnoMex
{
    /// <summary>
    /// Segment from P1 to P2 with its direction vector V12 = P2 - P1 and its length D12.
    /// </summary>
    public class SegmentL
    {
        public PointL P1, P2, V12;
        public double D12;

        public SegmentL(PointL p1, PointL p2)
        {
            P1 = new PointL() { X = p1.X, Y = p1.Y };
            P2 = new PointL() { X = p2.X, Y = p2.Y };
            V12 = new PointL() { X = p2.X - p1.X, Y = p2.Y - p1.Y };
            D12 = Math0D.Distance(p1.X, p1.Y, p2.X, p2.Y);
        }
        public SegmentL Copy()
        {
            return new SegmentL(P1, P2);
        }
    }
}

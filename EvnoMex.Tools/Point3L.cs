namespace EvnoMex
{
	/// <summary>
	/// This is a 3D point like Vector3 but in Lahey, with 15 numbers precision
	/// </summary>
	public class Point3L
	{
		public double X, Y, Z;

		public Point3L()
		{
			// NaN marks a point whose coordinates were never set.
			X = double.NaN;
			Y = double.NaN;
			Z = double.NaN;
		}
		public Point3L(double pX, double pY, double pZ)
		{
			X = pX;
			Y = pY;
			Z = pZ;
		}
		public Point3L(PointL P2, double pZ)
		{
			X = P2.X;
			Y = P2.Y;
			Z = pZ;
		}
		public Point3L GetVectorFrom(Point3L P0)
		{
			return new Point3L(X - P0.X, Y - P0.Y, Z - P0.Z);
		}
		public double ScalarProduct(Point3L V0)
		{
			return X * V0.X + Y * V0.Y + Z * V0.Z;
		}
		public Point3L VectorialProduct(Point3L V0)
		{
			// Cross product this × V0. For example, (1,0,0) × (0,1,0) = (0,0,1).
			return new Point3L(Y * V0.Z - Z * V0.Y, Z * V0.X - X * V0.Z, X * V0.Y - Y * V0.X);
		}
		/// <summary>
		/// Obtain Plane equation from:
		/// 1. Point (coordinates 3D) and Normal vector
		/// 2. Three non aligned points
		/// Output: Coefficients: A,B, C, D
		/// </summary>
		/// <param name="P1"></param>
		/// <param name="P2"></param>
		/// <returns></returns>
		public double[] GetPlaneEquation(Point3L P1, Point3L P2)
		{
			// AX + BY + CZ + D =0
			Point3L t = GetVectorFrom(P1);
			Point3L t1 = GetVectorFrom(P2);
			// The normal comes from the vectors this−P1 and this−P2. Aligned points give the zero
			// vector, so A = B = C = 0.
			Point3L n = t.VectorialProduct(t1);
			// D = -AX0 - BY0 - CZ0
			double D = -ScalarProduct(n);
			// Coefficients are returned in the order A, B, C, D.
			return new double[] { n.X, n.Y, n.Z, D };
		}
	}
}

/*
 * Represents a 2D line by the coefficients aY, aX and a0, with NaN coefficients marking an
 * undefined line. A line can be built from two points, as the perpendicular through a point, or as
 * a least-squares fit. All but the perpendicular constructor finish with Normalize, which scales
 * the coefficients so the larger of aX and aY becomes 1. The query methods solve for one
 * coordinate, intersect two lines, and measure how far a point lies from the line.
 */
using System;
using System.Linq;

namespace EvnoMex
{
    //Line in space given by:  aY*Y + aX*X + a0 = 0
    public class LineL
    {
        public double aY;
        public double aX;
        public double a0;
        public LineL()
        {
            aY = Double.NaN;
            aX = Double.NaN;
            a0 = Double.NaN;
        }
        /// <summary>
        /// Points that are NaN or coincide within presXY give an all-NaN line. Otherwise aY = 1 and
        /// aX is minus the slope, with vertical and horizontal special cases, and a0 makes p1
        /// satisfy the equation. For example, (0,1) and (2,5) give Y - 2X - 1 = 0, normalized to
        /// -0.5Y + X + 0.5 = 0.
        /// </summary>
        public LineL(PointL p1, PointL p2, double presXY)
        {
            if (p1.IsNaN() || p2.IsNaN() || p1.Equal(p2, presXY))
            {
                aY = Double.NaN;
                aX = Double.NaN;
                a0 = Double.NaN;
            }
            else
            {
                bool isXequal = p1.X == p2.X;
                bool isYequal = p1.Y == p2.Y;
                if (isXequal && isYequal)
                {
                    aY = 1;
                    aX = -1;
                }
                else if (isXequal)
                {
                    aY = 0;
                    aX = 1;
                }
                else if (isYequal)
                {
                    aY = 1;
                    aX = 0;
                }
                else
                {
                    aY = 1;
                    aX = -(p1.Y - p2.Y) / (p1.X - p2.X);
                }
                a0 = -aY * p1.Y - aX * p1.X;
                Normalize();
             }
        }

        public LineL(double x1, double y1, double x2, double y2, double presXY)
        {
            bool isXequal = x1 == x2;
            bool isYequal = y1 == y2;
            if (isXequal && isYequal)
            {
                aY = 1;
                aX = -1;
            }
            else if (isXequal)
            {
                aY = 0;
                aX = 1;
            }
            else if (isYequal)
            {
                aY = 1;
                aX = 0;
            }
            else
            {
                aY = 1;
                aX = -(y1 - y2) / (x1 - x2);
            }
            a0 = -aY * y1 - aX * x1;
            Normalize();
        }

        /// <summary>
        /// Turning lE0's normal (aX, aY) into (-aY, aX) gives an orthogonal normal, and a0 puts p0
        /// on the line; the result is not normalized.
        /// </summary>
        public LineL(PointL p0, LineL lE0)
        {
            //
            // The line passing by p0 in the perpendicular direction of lE0
            //
            aY = lE0.aX;
            aX = -lE0.aY;
            a0 = -aY * p0.Y - aX * p0.X;
        }


        public LineL(PointL[] p)
        {
            //
            // aY*Y + aX*X + a0 = 0 fitted to the data
            //
            int n = p.Length;
            double sX = 0;
            double sY = 0;
            double sX2 = 0;
            double sY2 = 0;
            double sXY = 0;
            //
            // Sx = SUM x_i; Sy = SUM y_i; Sxx = SUM x_i*x_i; Syy = SUM y_i*y_i; Sxy = SUM x_i*y_i
            //
            for (int k = 0; k < n; k++)
              {
                  sX += p[k].X;
                  sY += p[k].Y;
                  sX2 += p[k].X * p[k].X;
                  sY2 += p[k].Y * p[k].Y;
                  sXY += p[k].X * p[k].Y;
              }
            double Ex = (sX / n);
            double Ey = (sY / n);
            // Ax and Ay are the sums of squared deviations of X and Y, and sXY - sX*Ey is the sum
            // of cross deviations. The fit regresses along the axis with the larger spread, so
            // vertical or horizontal point sets avoid a zero divisor, and a0 puts the centroid on
            // the line. An empty array gives NaN coefficients; a single point gives all three as
            // zero.
            double Ax = sX2 - sX * Ex;
            double Ay = sY2 - sY * Ey;
            if (Math.Abs(Ax) > Math.Abs(Ay))
            {
                aX = sXY - sX * Ey;
                aY = -Ax;
            }
            else
            {
                aY = sXY - sY * Ex;
                aX = -Ay;
            }
            a0 = -aY * Ey - aX * Ex;
            Normalize();
        }
        public LineL Copy()
        {
            return new LineL() { aY = aY, aX = aX, a0 = a0 };
        }
        /// <summary>
        /// On a tie aY is chosen. The chosen coefficient becomes exactly 1 and the other lies
        /// within -1..1; an all-zero pair is left unchanged.
        /// </summary>
        public void Normalize()
        {
            //
            // Chose the aX or the aY and make it +-1
            //
            double ach = Math.Abs(aX) > Math.Abs(aY) ? aX : aY;
            if (ach != 0)
            {
                aY /= ach;
                aX /= ach;
                a0 /= ach;
            }
        }
        public bool IsNaN()
        {
            return (Double.IsNaN(a0) || Double.IsNaN(aX) || Double.IsNaN(aY));
        }
        //Returns NaN if aX = 0
        public double GetXgivenY(double y)
        {
            return aX == 0 ? Double.NaN : -(aY * y + a0) / aX;
        }
        //Returns NaN if aY = 0
        public double GetYgivenX(double x)
        {
            return aY == 0 ? Double.NaN : -(aX * x + a0) / aY;
        }

        //
        //Return point of the intersection, left unset if none is found
        //
        public PointL IntersectionPointWith(LineL lE0)
        {
            PointL p = new PointL();
            // The first four branches handle a horizontal (aX = 0) or vertical (aY = 0) line by
            // reading its fixed coordinate directly and solving the other line for the remaining
            // one.
            if (aX == 0 && aY != 0 && lE0.aX != 0)
            {
                p.Y = -a0 / aY;
                p.X = -(lE0.aY * p.Y + lE0.a0) / lE0.aX;
            }
            else if (lE0.aX == 0 && lE0.aY != 0 && aX != 0)
            {
                p.Y = -lE0.a0 / lE0.aY;
                p.X = -(aY * p.Y + a0) / aX;
            }
            else if (aY == 0 && aX != 0 && lE0.aY != 0)
            {
                p.X = -a0 / aX;
                p.Y = -(lE0.aX * p.X + lE0.a0) / lE0.aY;
            }
            else if (lE0.aY == 0 && lE0.aX != 0 && aY != 0)
            {
                p.X = -lE0.a0 / lE0.aX;
                p.Y = -(aX * p.X + a0) / aY;
            }
            else
            {
                // A zero determinant means parallel or coincident lines, and no coordinates are
                // assigned. Example: Y - X = 0 and Y + X - 2 = 0 give determinant -2, X = 1, then
                // Y = 1.
                if (lE0.aY * aX - aY * lE0.aX != 0)
                {
                    if (lE0.aY != 0 && aY != 0)
                    {
                        p.X = -(lE0.aY * a0 - aY * lE0.a0) / (lE0.aY * aX - aY * lE0.aX);
                        p.Y = -(aX * p.X + a0) / aY;
                    }
                    else
                        if (lE0.aX != 0 && aX != 0)
                    {
                        p.Y = -(lE0.aX * a0 - aX * lE0.a0) / (lE0.aX * aY - aX * lE0.aY);
                        p.X = -(aY * p.Y + a0) / aX;
                    }
                }
            }
            return p;
        }
        //Returns if point p0 is within presXY from the line
        public bool IsPointOnLine(PointL p0, double presXY)
        {
            // Measures the offset along the axis of the larger coefficient rather than the
            // perpendicular distance: vertical when |aY| is larger, horizontal otherwise. NaN
            // input returns false.
            bool ok = (!p0.IsNaN() && !IsNaN());
            if (ok)
            {
                if (aX == 0 && aY == 0) ok = Math.Abs(a0) <= presXY;
                else if (Math.Abs(aX) < Math.Abs(aY)) ok = Math.Abs(p0.Y + ((aX * p0.X + a0) / aY)) <= presXY;
                else ok = Math.Abs(p0.X + ((aY * p0.Y + a0) / aX)) <= presXY;
            }
            return ok;
        }

        public double DistanceToPoint(PointL p0)
        {
            // Perpendicular distance; for example, X - 2 = 0 and point (5,7) give 3.
            return Math.Abs(aY * p0.Y + aX * p0.X + a0) / Math.Sqrt(aY * aY + aX * aX);
        }
    }
}

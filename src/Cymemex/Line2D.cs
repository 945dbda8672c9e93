/*
 * A 2D line segment held as two endpoints in four public doubles. It can be built from numbers,
 * arrays, points, a 32-byte buffer or a string, and Bytes writes the same 32-byte layout back. The
 * implicit form A·x + B·y + C = 0 (FanCen, and A, B, C) drives the point-distance operator & and
 * Parallel. SinCos gives the direction's sine and cosine, with exact values for axis-aligned
 * segments, and feeds Offset2L, YanSpt, YanEpt and OrderBy. Operators and transforms return new
 * segments, while the endpoint setters and OrderBy change existing data.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;

namespace Cymemex
{
    public struct Line2D
    {
        public double X1;
        public double Y1;
        public double X2;
        public double Y2;
        public Line2D(double nX1, double nY1, double nX2, double nY2)
        {
            X1 = nX1;
            Y1 = nY1;
            X2 = nX2;
            Y2 = nY2;
        }
        public Line2D(double[] pt1, double[] pt2)
        {
            X1 = pt1[0];
            Y1 = pt1[1];
            X2 = pt2[0];
            Y2 = pt2[1];
        }
        public Line2D(Point2D pt1, Point2D pt2)
        {
            X1 = pt1.X;
            Y1 = pt1.Y;
            X2 = pt2.X;
            Y2 = pt2.Y;
        }
        /// <summary>
        /// Reads four doubles in X1, Y1, X2, Y2 order at offsets 0, 8, 16 and 24 in machine byte
        /// order, matching Bytes; any other length yields the zero segment instead of throwing.
        /// </summary>
        public Line2D(byte[] b)
        {
            if (b.Length == 32)
            {
                X1 = BitConverter.ToDouble(b, 0);
                Y1 = BitConverter.ToDouble(b, 8);
                X2 = BitConverter.ToDouble(b, 16);
                Y2 = BitConverter.ToDouble(b, 24);
            }
            else
            {
                X1 = 0;
                Y1 = 0;
                X2 = 0;
                Y2 = 0;
            }
        }
        /// <summary>
        /// Squared length, for comparisons that need no square root; (0,0)-(3,4) gives 25, and
        /// Length gives 5.
        /// </summary>
        public double Length2 { get { var dx = X1 - X2; var dy = Y1 - Y2; return dx * dx + dy * dy; } }
        public double Length { get { return Math.Sqrt(Length2); } }
        public Point2D StartPoint { get { return new Point2D(X1, Y1); } set { X1 = value.X; Y1 = value.Y; } }
        public Point2D EndPoint { get { return new Point2D(X2, Y2); } set { X2 = value.X; Y2 = value.Y; } }
        public Point2D MidPoint { get { return new Point2D((X1 + X2) / 2, (Y1 + Y2) / 2); } }
        /// <summary>
        /// Coefficients of the line through both endpoints as A·x + B·y + C = 0; for (0,0)-(2,2), A
        /// = 2, B = -2 and C = 0, so every point with x = y satisfies it.
        /// </summary>
        public double A { get { return Y2 - Y1; } }
        public double B { get { return X1 - X2; } }
        public double C { get { return X2 * Y1 - X1 * Y2; } }
        /// <summary>
        /// For a vertical segment the double division gives ±infinity, or NaN when both endpoints
        /// coincide.
        /// </summary>
        public double K { get { return (Y2 - Y1) / (X2 - X1); } }
        public double Angle { get { return RLibrary.Angle(this); } }
        /// <summary>
        /// Translates both endpoints by p; the minus operator below shifts them the opposite way.
        /// </summary>
        public static Line2D operator +(Line2D L, Point2D p)
        {
            return new Line2D(L.X1 + p.X, L.Y1 + p.Y, L.X2 + p.X, L.Y2 + p.Y);
        }
        public static Line2D operator -(Line2D L, Point2D p)
        {
            return new Line2D(L.X1 - p.X, L.Y1 - p.Y, L.X2 - p.X, L.Y2 - p.Y);
        }
        /// <summary>
        /// Perpendicular distance from p to the infinite line, |A·px + B·py + C| / sqrt(A² + B²). A
        /// zero-length segment has A = B = 0, so it falls back to the plain distance to the start
        /// point. For (0,0)-(2,0), A = 0, B = -2 and C = 0, so point (1,3) gives |-6| / 2 = 3.
        /// </summary>
        public static double operator &(Line2D L, Point2D p)
        {
            double[] ds = L.FanCen;
            if (ds[0] == 0 && ds[1] == 0) return p | L.StartPoint;
            double f1 = Math.Abs(ds[0] * p.X + ds[1] * p.Y + ds[2]);
            double f2 = Math.Sqrt(ds[0] * ds[0] + ds[1] * ds[1]);
            return f1 / f2;
        }
        /// <summary>
        /// With wc &lt;= 0 the test is an exact cross product of the two direction vectors (A_L·B
        /// == B_L·A). With a positive wc it instead accepts when L's two endpoints lie at distances
        /// from this line that differ by at most wc. A zero-length segment on either side counts as
        /// parallel.
        /// </summary>
        public bool Parallel(Line2D L, double wc = 0)
        {
            double[] dss = L.FanCen;
            if (dss[0] == 0 && dss[1] == 0) return true;
            double[] ds = this.FanCen;
            if (ds[0] == 0 && ds[1] == 0) return true;
            if (wc <= 0)
            {
                return dss[0] * ds[1] == dss[1] * ds[0];
            }
            else
            {
                double d1 = this & L.StartPoint;
                double d2 = this & L.EndPoint;
                return Math.Abs(d1 - d2) <= wc;
            }
        }
        /// <summary>
        /// Same A, B and C as the separate properties, returned together in one array.
        /// </summary>
        public double[] FanCen
        {
            get
            {
                double A = Y2 - Y1;
                double B = X1 - X2;
                double C = X2 * Y1 - X1 * Y2;
                return new double[] { A, B, C };
            }
        }
        public Line2D Reverse()
        {
            return new Line2D(X2, Y2, X1, Y1);
        }
        public override string ToString()
        {
            return X1.ToString() + " " + Y1.ToString() + ", " + X2.ToString() + " " + Y2.ToString();
        }
        /// <summary>
        /// Fills the endpoints only when ZAN.StrToArr returns exactly four numbers, otherwise gives
        /// the zero segment; the implicit string conversion below relies on this.
        /// </summary>
        public Line2D(string v)
        {
            double[] d = ZAN.StrToArr<double>(v);
            if (d.Length == 4)
            {
                X1 = d[0];
                Y1 = d[1];
                X2 = d[2];
                Y2 = d[3];
            }
            else
            {
                X1 = 0;
                Y1 = 0;
                X2 = 0;
                Y2 = 0;
            }
        }
        public static implicit operator Line2D(string s)
        {
            return new Line2D(s);
        }
        public Point2D RecentlyPt(Point2D P)
        {
            return RLibrary.RecentlyPt(this, P);
        }
        public int Intersect(Line2D L)
        {
            return RLibrary.Intersect(this, L);
        }
        /// <summary>
        /// The endpoint checks compare squared distances with r². The square pt ± r is then tested
        /// through Box2D against the segment's box and the segment. Only then is the infinite-line
        /// distance compared with r itself, not r².
        /// </summary>
        public bool Intersect(Point2D pt, double r)
        {
            if ((StartPoint & pt) <= r * r) return true;
            if ((EndPoint & pt) <= r * r) return true;
            Box2D B = new Box2D(pt.X - r, pt.Y - r, pt.X + r, pt.Y + r);
            if (Box.Intersection(B) == false) return false;
            if (B.Intersection(this) == false) return false;
            if ((this & pt) <= r) return true;
            return false;
        }
        public Point2D IntersectPt(Line2D L)
        {
            return RLibrary.IntersectPt(this, L);
        }
        public Line2D Offset(double w)
        {
            return RLibrary.OffsetLine(this, w);
        }
        /// <summary>
        /// Returns two copies shifted w/2 to each side, so they lie w apart; (-sin, cos) is
        /// perpendicular to the direction (cos, sin). For (0,0)-(4,0) and w = 2 this gives
        /// (0,1)-(4,1) and (0,-1)-(4,-1). A zero-length segment comes back twice unchanged.
        /// </summary>
        public Line2D[] Offset2L(double w)
        {
            w /= 2;
            double[] d = SinCos();
            if (d == null) return new Line2D[] { this, this };
            d[0] *= w;
            d[1] *= w;
            Line2D L1 = new Line2D(X1 - d[0], Y1 + d[1], X2 - d[0], Y2 + d[1]);
            Line2D L2 = new Line2D(X1 + d[0], Y1 - d[1], X2 + d[0], Y2 - d[1]);
            return new Line2D[] { L1, L2 };
        }
        public int Position(Point2D Pt)
        {
            return RLibrary.Position(this, Pt);
        }
        /// <summary>
        /// Returns {sin, cos} of the direction from start to end, or null for a zero-length
        /// segment. Axis-aligned cases are set exactly rather than through Angle; for example, an
        /// upward vertical segment gives {1, 0}.
        /// </summary>
        public double[] SinCos()
        {
            if (X1 == X2 && Y1 == Y2) return null;
            if (X1 == X2)
            {
                if (Y1 < Y2) return new double[] { 1, 0 };
                else return new double[] { -1, 0 };
            }
            if (Y1 == Y2)
            {
                if (X1 < X2) return new double[] { 0, 1 };
                else return new double[] { 0, -1 };
            }
            double Ang = Angle;
            return new double[] { Math.Sin(Ang), Math.Cos(Ang) };
        }
        /// <summary>
        /// Start point moved L backward along the direction, using x step cos·L and y step sin·L;
        /// for (0,0)-(4,0) and L = 1 the result is (-1,0).
        /// </summary>
        public Point2D YanSpt(double L)
        {
            double[] d = SinCos();
            if (d == null) return this.StartPoint;
            return new Point2D(X1 - d[1] * L, Y1 - d[0] * L);
        }
        /// <summary>
        /// End point moved L forward along the direction; a zero-length segment returns the end
        /// point unchanged.
        /// </summary>
        public Point2D YanEpt(double L)
        {
            double[] d = SinCos();
            if (d == null) return this.EndPoint;
            return new Point2D(X2 + d[1] * L, Y2 + d[0] * L);
        }
        public Line2D Rotation(Point2D pt, double a)
        {
            double Si = Math.Sin(a);
            double Co = Math.Cos(a);
            return Rotation(pt, Si, Co);
        }
        /// <summary>
        /// Applies x' = x·cos − y·sin and y' = x·sin + y·cos to each endpoint relative to pt, then
        /// adds pt back; taking Si and Co lets callers reuse a precomputed pair.
        /// </summary>
        public Line2D Rotation(Point2D pt, double Si, double Co)
        {
            double x1 = this.X1 - pt.X, y1 = this.Y1 - pt.Y;
            double x2, y2;
            x2 = x1 * Co - y1 * Si + pt.X;
            y2 = x1 * Si + y1 * Co + pt.Y;
            x1 = this.X2 - pt.X;
            y1 = this.Y2 - pt.Y;
            double x3, y3;
            x3 = x1 * Co - y1 * Si + pt.X;
            y3 = x1 * Si + y1 * Co + pt.Y;
            return new Line2D(x2, y2, x3, y3);
        }
        public Box2D Box { get { return new Box2D(Math.Min(X1, X2), Math.Min(Y1, Y2), Math.Max(X1, X2), Math.Max(Y1, Y2)); } }
        /// <summary>
        /// Tests only the bounding box, so a point inside the box but off the segment also returns
        /// true.
        /// </summary>
        public bool Contains(Point2D Pt)
        {
            return Pt.X >= Math.Min(X1, X2) && Pt.X <= Math.Max(X1, X2) && Pt.Y >= Math.Min(Y1, Y2) && Pt.Y <= Math.Max(Y1, Y2);
        }
        /// <summary>
        /// Writes 32 bytes in the order the byte-array constructor reads.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] b = new byte[32];
                Array.Copy(BitConverter.GetBytes(X1), 0, b, 0, 8);
                Array.Copy(BitConverter.GetBytes(Y1), 0, b, 8, 8);
                Array.Copy(BitConverter.GetBytes(X2), 0, b, 16, 8);
                Array.Copy(BitConverter.GetBytes(Y2), 0, b, 24, 8);
                return b;
            }
        }
        /// <summary>
        /// Insertion-sorts the caller's list in place by position along the segment. Each point is
        /// rotated about the start point by minus the segment angle (sine negated, cosine kept),
        /// which lays the segment on +x, so the rotated X is the projection. Only a strictly
        /// smaller X moves an element, so equal keys keep their order. A zero-length segment or
        /// fewer than two points leaves the list as is.
        /// </summary>
        public void OrderBy(List<Point2D> ps)
        {
            double[] ds = SinCos();
            if (ds == null || ps.Count < 2) return;
            for (int i = 1; i < ps.Count; i++)
            {
                var tmp = ps[i];
                int j = i - 1;
                for (; j >= 0; j--)
                {
                    var p1 = tmp.Rotation(StartPoint, -ds[0], ds[1]);
                    var p2 = ps[j].Rotation(StartPoint, -ds[0], ds[1]);
                    if (p1.X < p2.X) ps[j + 1] = ps[j];
                    else break;
                }
                ps[j + 1] = tmp;
            }
        }
        /// <summary>
        /// True when height y lies between the endpoint heights, inclusive; horizontal segments
        /// give false even when they lie on y.
        /// </summary>
        public bool isLevel(double y)
        {
            if (Y1 == Y2) return false;
            if (Y1 > y && Y2 > y) return false;
            if (Y1 < y && Y2 < y) return false;
            return true;
        }
        /// <summary>
        /// Returns x = (y − Y1) / slope + X1, with endpoint heights and vertical segments answered
        /// directly. For (0,0)-(2,4) and y = 2 the slope is 2, so x = 1.
        /// </summary>
        public double LevelPoint(double y)
        {
            if (Y1 == y) return X1;
            if (Y2 == y) return X2;
            if (X1 == X2) return X1;
            double t1 = y - Y1;
            double t2 = (Y2 - Y1) / (X2 - X1);
            return t1 / t2 + X1;
        }
    }
}

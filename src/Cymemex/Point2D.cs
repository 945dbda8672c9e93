/*
 * A 2D point value type with arithmetic operators and exact component equality. It orders points
 * by X, then by Y, and offers squared and plain distance operators. It converts to and from
 * strings, Point3D and System.Drawing.PointF. Bytes writes 16 bytes that the (byte[], ref int)
 * constructor reads back while advancing the caller's offset, so successive points can be read
 * from one buffer.
 */
using System;
using System.Text;

namespace Cymemex
{
    public struct Point2D
    {
        public double X;
        public double Y;
        /// <summary>
        /// A positive w rounds both coordinates to w decimal places; zero or a negative w keeps
        /// them exactly as given.
        /// </summary>
        public Point2D(double nX, double nY, int w = 0)
        {
            if (w > 0)
            {
                X = Math.Round(nX, w);
                Y = Math.Round(nY, w);
            }
            else
            {
                X = nX;
                Y = nY;
            }
        }
        public Point2D(double[] pt)
        {
            X = pt[0];
            Y = pt[1];
        }
        /// <summary>
        /// Reads X and Y as two doubles from st, then advances st by 16 so the next read starts
        /// right after this point.
        /// </summary>
        public Point2D(byte[] b, ref int st)
        {
            X = BitConverter.ToDouble(b, st);
            Y = BitConverter.ToDouble(b, st + 8);
            st += 16;
        }
        public static Point2D operator +(Point2D p1, Point2D p2)
        {
            return new Point2D(p1.X + p2.X, p1.Y + p2.Y);
        }
        public static Point2D operator -(Point2D p1, Point2D p2)
        {
            return new Point2D(p1.X - p2.X, p1.Y - p2.Y);
        }
        /// <summary>
        /// Adds the same scalar to both coordinates, shifting the point diagonally.
        /// </summary>
        public static Point2D operator +(Point2D p, double v)
        {
            return new Point2D(p.X + v, p.Y + v);
        }
        public static Point2D operator -(Point2D p, double v)
        {
            return new Point2D(p.X - v, p.Y - v);
        }
        public static Point2D operator *(Point2D p, double v)
        {
            return new Point2D(p.X * v, p.Y * v);
        }
        public static Point2D operator /(Point2D p, double v)
        {
            return new Point2D(p.X / v, p.Y / v);
        }
        public static bool operator ==(Point2D p1, Point2D p2)
        {
            return p1.X == p2.X && p1.Y == p2.Y;
        }
        public static bool operator !=(Point2D p1, Point2D p2)
        {
            return p1.X != p2.X || p1.Y != p2.Y;
        }
        /// <summary>
        /// Compares X first and falls to Y only when the X values are equal, so (2,0) &gt; (1,5);
        /// points equal under == are neither greater nor smaller.
        /// </summary>
        public static bool operator >(Point2D p1, Point2D p2)
        {
            if (p1.X > p2.X) return true;
            if (p1.X != p2.X) return false;
            if (p1.Y > p2.Y) return true;
            return false;
        }
        public static bool operator <(Point2D p1, Point2D p2)
        {
            if (p1.X < p2.X) return true;
            if (p1.X != p2.X) return false;
            if (p1.Y < p2.Y) return true;
            return false;
        }
        /// <summary>
        /// 两点间距离的平方
        /// </summary>
        public static double operator &(Point2D p1, Point2D p2)
        {
            // Squared distance with no square root, so (0,0) and (3,4) give 25; Line2D compares
            // this value with r² in its circle test.
            Point2D pt = p1 - p2;
            return pt.X * pt.X + pt.Y * pt.Y;
        }
        /// <summary>
        /// 两点间的距离
        /// </summary>
        public static double operator |(Point2D p1, Point2D p2)
        {
            return Math.Sqrt(p1 & p2);
        }
        /// <summary>
        /// Uses the same exact comparison as ==; a null or non-Point2D argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Point2D == false) return false;
            Point2D pt = (Point2D)obj;
            if (pt.X == X && pt.Y == Y) return true;
            return false;
        }
        public override string ToString()
        {
            return X.ToString() + " " + Y.ToString();
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Any parse result other than exactly two numbers leaves the point at (0,0).
        /// </summary>
        public Point2D(string v)
        {
            if (v == null)
            {
                X = 0;
                Y = 0;
            }
            double[] d = ZAN.StrToArr<double>(v);
            if (d.Length == 2)
            {
                X = d[0];
                Y = d[1];
            }
            else
            {
                X = 0;
                Y = 0;
            }
        }
        /// <summary>
        /// Joins the coordinates with a comma, unlike ToString, which uses a space.
        /// </summary>
        public static implicit operator string(Point2D p)
        {
            return p.X.ToString() + "," + p.Y.ToString();
        }
        public static implicit operator Point2D(string s)
        {
            return new Point2D(s);
        }
        public static implicit operator Point3D(Point2D p)
        {
            return new Point3D(p.X, p.Y, 0);
        }
        /// <summary>
        /// Narrowing to float loses precision for large or finely detailed coordinates.
        /// </summary>
        public static implicit operator System.Drawing.PointF(Point2D p)
        {
            return new System.Drawing.PointF((float)p.X, (float)p.Y);
        }
        public static implicit operator Point2D(System.Drawing.PointF p)
        {
            return new Point2D(p.X, p.Y);
        }
        /// <summary>
        /// Eight bytes for X, then eight for Y, in machine byte order, matching the byte-array
        /// constructor.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] b = new byte[16];
                Array.Copy(BitConverter.GetBytes(X), 0, b, 0, 8);
                Array.Copy(BitConverter.GetBytes(Y), 0, b, 8, 8);
                return b;
            }
        }
        /// <summary>
        /// Same rotation formula as Line2D.Rotation; Line2D.OrderBy passes the negated sine here to
        /// project points onto a segment's direction.
        /// </summary>
        public Point2D Rotation(Point2D pt, double Si, double Co)
        {
            double x1 = this.X - pt.X, y1 = this.Y - pt.Y;
            double x2, y2;
            x2 = x1 * Co - y1 * Si + pt.X;
            y2 = x1 * Si + y1 * Co + pt.Y;
            return new Point2D(x2, y2);
        }
    }
}

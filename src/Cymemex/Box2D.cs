/*
 * Holds an axis-aligned rectangle as two corner coordinates and offers overlap tests against
 * boxes, segments and points, translation by a point, a 32-byte binary form, and size and centre
 * queries. The overlap tests compare X1 with X2 and Y1 with Y2 directly, so they expect X1 ≤ X2
 * and Y1 ≤ Y2. Width and Height take absolute differences and accept either order.
 */
using System;
using System.Text;

namespace Cymemex
{
    /// <summary>
    /// 2D Box
    /// </summary>
    public struct Box2D
    {
        public Double X1;
        public Double Y1;
        public Double X2;
        public Double Y2;

        public Box2D(Double nX1, Double nY1, Double nX2, Double nY2)
        {
            X1 = nX1;
            Y1 = nY1;
            X2 = nX2;
            Y2 = nY2;
        }
        public Box2D(Point2D p1, Point2D p2)
        {
            X1 = p1.X;
            Y1 = p1.Y;
            X2 = p2.X;
            Y2 = p2.Y;
        }
        /// <summary>
        /// Reads exactly 32 bytes as four doubles in the order X1, Y1, X2, Y2 at offsets 0, 8, 16
        /// and 24, which is the layout Bytes writes. Any other length yields an all-zero box.
        /// </summary>
        public Box2D(Byte[] b)
        {
            if (b.Length == 8 * 4)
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
        /// Two boxes overlap unless the larger lower bound exceeds the smaller upper bound on
        /// either axis. Touching edges count: X ranges 0–2 and 2–5 give 2 &gt; 2, which is false,
        /// so the result is true.
        /// </summary>
        public bool Intersection(Box2D b)
        {
            if (Math.Max(X1, b.X1) > Math.Min(X2, b.X2) || Math.Max(Y1, b.Y1) > Math.Min(Y2, b.Y2))
            {
                return false;
            }
            else
            {
                return true;
            }
        }
        /// <summary>
        /// Falls back to an all-zero box unless the parsed string yields exactly four numbers,
        /// which are taken as X1, Y1, X2, Y2.
        /// </summary>
        public Box2D(String v)
        {
            double[] a = ZAN.StrToArr<double>(v);
            if (a.Length == 4)
            {
                X1 = a[0];
                Y1 = a[1];
                X2 = a[2];
                Y2 = a[3];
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
        /// Tests the line against the left, top, right and bottom edges in turn, and returns true
        /// as soon as RLibrary.Intersect gives a positive value for one of them.
        /// </summary>
        public bool Intersection(Line2D L)
        {
            if (RLibrary.Intersect(L, new Line2D(X1, Y1, X1, Y2)) > 0) return true;
            if (RLibrary.Intersect(L, new Line2D(X1, Y2, X2, Y2)) > 0) return true;
            if (RLibrary.Intersect(L, new Line2D(X2, Y2, X2, Y1)) > 0) return true;
            if (RLibrary.Intersect(L, new Line2D(X2, Y1, X1, Y1)) > 0) return true;

            return false;
        }
        /// <summary>
        /// Bounds are inclusive, so a point lying on an edge counts as inside.
        /// </summary>
        public bool Intersection(Point2D P)
        {
            if (P.X < X1) return false;
            if (P.X > X2) return false;
            if (P.Y < Y1) return false;
            if (P.Y > Y2) return false;
            return true;
        }

        public static Box2D operator +(Box2D b, Point2D v)
        {
            return new Box2D(b.X1 + v.X, b.Y1 + v.Y, b.X2 + v.X, b.Y2 + v.Y);
        }
        public static Box2D operator -(Box2D b, Point2D v)
        {
            return new Box2D(b.X1 - v.X, b.Y1 - v.Y, b.X2 - v.X, b.Y2 - v.Y);
        }

        public Byte[] Bytes
        {
            get
            {
                Byte[] B = new Byte[8 * 4]; //256ビットを確保
                Array.Copy(BitConverter.GetBytes(X1), 0, B, 0 * 8, 8);
                Array.Copy(BitConverter.GetBytes(Y1), 0, B, 1 * 8, 8);
                Array.Copy(BitConverter.GetBytes(X2), 0, B, 2 * 8, 8);
                Array.Copy(BitConverter.GetBytes(Y2), 0, B, 3 * 8, 8);
                return B;
            }

        }
        public Double Width
        {
            get { return Math.Abs(X2 - X1); }
        }
        public Double Height
        {
            get { return Math.Abs(Y2 - Y1); }
        }
        public Point2D Center
        {
            get { return new Point2D((X1 + X2) / 2.0, (Y1 + Y2) / 2.0, 0); }
        }
    }
}

/*
 * A 3D point value type with component-wise addition and subtraction and exact equality. It
 * converts to and from comma-separated strings, and to Point2D, dropping Z. Bytes writes 24 bytes
 * in X, Y, Z order, which the (byte[], ref int) constructor reads back. That constructor advances
 * the caller's offset by 24, so consecutive points can be read from one buffer.
 */
using System;
using System.Text;

namespace Cymemex
{
    public struct Point3D
    {
        public double X;
        public double Y;
        public double Z;
        public Point3D(double nX, double nY, double nZ)
        {
            X = nX;
            Y = nY;
            Z = nZ;
        }
        public Point3D(double[] pt)
        {
            X = pt[0];
            Y = pt[1];
            Z = pt[2];
        }
        /// <summary>
        /// Reads doubles at st, st + 8 and st + 16, then moves st past all three.
        /// </summary>
        public Point3D(byte[] b, ref int st)
        {
            X = BitConverter.ToDouble(b, st);
            Y = BitConverter.ToDouble(b, st + 8);
            Z = BitConverter.ToDouble(b, st + 16);
            st += 24;
        }
        public static Point3D operator +(Point3D p1, Point3D p2)
        {
            double x = p1.X + p2.X;
            double y = p1.Y + p2.Y;
            double z = p1.Z + p2.Z;
            return new Point3D(x, y, z);
        }
        public static Point3D operator -(Point3D p1, Point3D p2)
        {
            double x = p1.X - p2.X;
            double y = p1.Y - p2.Y;
            double z = p1.Z - p2.Z;
            return new Point3D(x, y, z);
        }
        public static bool operator ==(Point3D p1, Point3D p2)
        {
            return p1.X == p2.X && p1.Y == p2.Y && p1.Z == p2.Z;
        }
        public static bool operator !=(Point3D p1, Point3D p2)
        {
            return p1.X != p2.X || p1.Y != p2.Y || p1.Z != p2.Z;
        }
        /// <summary>
        /// Defers to ==, so equality is exact per component; a non-Point3D argument gives false.
        /// </summary>
        public override bool Equals(object obj)
        {
            if (obj is Point3D == false) return false;
            return (Point3D)obj == this;
        }
        /// <summary>
        /// Comma-separated in X, Y, Z order, unlike Point2D.ToString, which uses a space.
        /// </summary>
        public override string ToString()
        {
            return X.ToString() + "," + Y.ToString() + "," + Z.ToString();
        }
        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        /// <summary>
        /// Any parse result other than exactly three numbers gives the origin.
        /// </summary>
        public Point3D(string v)
        {
            double[] d = ZAN.StrToArr<double>(v);
            if (d.Length == 3)
            {
                X = d[0];
                Y = d[1];
                Z = d[2];
            }
            else
            {
                X = 0;
                Y = 0;
                Z = 0;
            }
        }
        public static implicit operator Point3D(string s)
        {
            return new Point3D(s);
        }
        /// <summary>
        /// Drops Z, and Point2D's own conversion back to Point3D sets Z to 0, so a round trip loses
        /// the original Z.
        /// </summary>
        public static implicit operator Point2D(Point3D p)
        {
            return new Point2D(p.X, p.Y);
        }
        /// <summary>
        /// Fixed 24-byte layout, eight bytes per coordinate in machine byte order.
        /// </summary>
        public byte[] Bytes
        {
            get
            {
                byte[] b = new byte[24];
                Array.Copy(BitConverter.GetBytes(X), 0, b, 0, 8);
                Array.Copy(BitConverter.GetBytes(Y), 0, b, 8, 8);
                Array.Copy(BitConverter.GetBytes(Z), 0, b, 16, 8);
                return b;
            }
        }
    }
}

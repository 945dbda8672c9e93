/*
 * Plane geometry on points and lines, mostly through the cross product: intersections, angles,
 * nearest points, offsets, side tests and miter joins for wide lines.
 */
using System;

namespace Cymemex
{
    /// <summary>
    /// 几何计算库
    /// </summary>
    public static class RLibrary
    {
        /// <summary>
        /// Gives twice the signed area of triangle o-a-b, which is positive when b lies
        /// counterclockwise of o→a and zero when the three points are collinear.
        /// </summary>
        static double Cross(Point2D o, Point2D a, Point2D b)
        {
            return (a.X - o.X) * (b.Y - o.Y) - (a.Y - o.Y) * (b.X - o.X);
        }

        /// <summary>
        /// 线段相交: 0 不相交, 1 共线且有公共点, 2 不共线且有公共点
        /// </summary>
        public static int Intersect(Line2D a, Line2D b)
        {
            double d1 = Cross(a.StartPoint, a.EndPoint, b.StartPoint);
            double d2 = Cross(a.StartPoint, a.EndPoint, b.EndPoint);
            double d3 = Cross(b.StartPoint, b.EndPoint, a.StartPoint);
            double d4 = Cross(b.StartPoint, b.EndPoint, a.EndPoint);
            if (d1 == 0 && d2 == 0 && d3 == 0 && d4 == 0)
            {
                if (a.Contains(b.StartPoint) || a.Contains(b.EndPoint) || b.Contains(a.StartPoint) || b.Contains(a.EndPoint)) return 1;
                return 0;
            }
            // The segments straddle each other; for example, (0,0)-(2,0) and (1,-1)-(1,1) give
            // d1·d2 = d3·d4 = -4, so the result is 2.
            if (d1 * d2 <= 0 && d3 * d4 <= 0) return 2;
            return 0;
        }

        /// <summary>
        /// 两直线交点
        /// </summary>
        public static Point2D IntersectPt(Line2D a, Line2D b)
        {
            double d = a.A * b.B - b.A * a.B;
            return new Point2D((a.B * b.C - b.B * a.C) / d, (b.A * a.C - a.A * b.C) / d);
        }

        /// <summary>
        /// 方向角 [0, 2π)
        /// </summary>
        public static double Angle(Line2D L)
        {
            double a = Math.Atan2(L.Y2 - L.Y1, L.X2 - L.X1);
            // Atan2 returns (-π, π]; a line pointing straight down gives -π/2, which shifts to
            // 3π/2.
            if (a < 0) a += 2 * Math.PI;
            return a;
        }

        /// <summary>
        /// 线段上离点最近的点
        /// </summary>
        public static Point2D RecentlyPt(Line2D L, Point2D P)
        {
            double l2 = L.Length2;
            // A zero-length segment returns its start point instead of dividing by zero.
            if (l2 == 0) return L.StartPoint;
            // t is P's projection parameter, clamped to [0,1]; for segment (0,0)-(2,0) and P
            // (3,1), t clamps to 1, giving (2,0).
            double t = ((P.X - L.X1) * (L.X2 - L.X1) + (P.Y - L.Y1) * (L.Y2 - L.Y1)) / l2;
            t = Math.Max(0, Math.Min(1, t));
            return new Point2D(L.X1 + t * (L.X2 - L.X1), L.Y1 + t * (L.Y2 - L.Y1));
        }

        /// <summary>
        /// 沿左法线偏移线段
        /// </summary>
        public static Line2D OffsetLine(Line2D L, double w)
        {
            double a = Angle(L);
            // (-sin a, cos a) is the left unit normal, so a line along +x shifts by (0, w).
            return L + new Point2D(-Math.Sin(a) * w, Math.Cos(a) * w);
        }

        /// <summary>
        /// 点在线的左侧 1, 右侧 -1, 线上 0
        /// </summary>
        public static int Position(Line2D L, Point2D P)
        {
            return Math.Sign(Cross(L.StartPoint, L.EndPoint, P));
        }

        /// <summary>
        /// 绕原点旋转向量
        /// </summary>
        public static Point2D RotationV(Point2D v, double sin, double cos)
        {
            return v.Rotation(new Point2D(0, 0), sin, cos);
        }

        /// <summary>
        /// 宽线在 b 点的斜接线: 左边点到右边点
        /// </summary>
        public static Line2D TurnAngle(Point2D a, Point2D b, Point2D c, double w)
        {
            Line2D ab = new Line2D(a, b);
            Line2D bc = new Line2D(b, c);
            double h = w / 2;
            // Collinear points make the offset lines parallel, so the left offset end of ab is
            // used and mirrored through b to get the right point.
            if (Cross(a, b, c) == 0)
            {
                Point2D l = ab.Offset(h).EndPoint;
                return new Line2D(l, b * 2 - l);
            }
            // Each side point is where the offsets of ab and bc by half the width meet.
            Point2D left = ab.Offset(h).IntersectPt(bc.Offset(h));
            Point2D right = ab.Offset(-h).IntersectPt(bc.Offset(-h));
            return new Line2D(left, right);
        }
    }
}

/*
 * A grip point on a figure holds its location, an ID and a Move callback supplied by the caller,
 * and X and Y read straight from Point.
 */
using System;

namespace Cymemex
{
    /// <summary>
    /// 夹点
    /// </summary>
    public class Pinch
    {
        public Point2D Point;
        public int ID;
        public Action<Pinch> Move;

        public Pinch(Point2D point, int id, Action<Pinch> move, object tag = null)
        {
            Point = point;
            ID = id;
            Move = move;
        }

        public double X { get { return Point.X; } }
        public double Y { get { return Point.Y; } }
    }
}

/*
 * Holds a rectangle given by any two opposite corners and draws it as a dotted outline. The
 * setters call Created only when the value changes and the rectangle belongs to a Document. DBox
 * turns the two points into min/max bounds, so drawing and extent do not depend on which corner
 * comes first.
 */
using System;
using System.Linq;
using OpenGLV;

namespace Cymemex
{
    /// <summary>
    /// 矩形类
    /// </summary>
    public class Rectangular : Entity
    {
        // 起点坐标
        private Point2D startPoint;

        // 终点坐标
        private Point2D endPoint;

        /// <summary>
        /// 矩形构造函数
        /// </summary>
        /// <param name="sp">起点</param>
        /// <param name="ep">终点</param>
        public Rectangular(Point2D sp, Point2D ep)
        {
            startPoint = sp;
            endPoint = ep;
            Color = new Color3ub(255, 255, 255);
        }

        /// <summary>
        /// 矩阵起点
        /// </summary>
        public Point2D StartPoint
        {
            get { return startPoint; }
            set
            {
                if (startPoint == value) return;
                startPoint = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 矩阵终点
        /// </summary>
        public Point2D EndPoint
        {
            get { return endPoint; }
            set
            {
                if (endPoint == value) return;
                endPoint = value;
                if (Document != null) Created();
            }
        }

        public override void DrawShow()
        {
            // Stipple factor 3 with pattern 0xAAAA gives the dotted look. It is enabled only
            // around this outline and disabled afterwards, so later lines draw solid.
            VGL.glLineStipple(3, 0xAAAA); //Draws dot line.
            VGL.glEnable(VGL.GL_LINE_STIPPLE); //Draws dot line.

            Box2D b = DBox();

            // The corners go around the box in the order (X1, Y1), (X1, Y2), (X2, Y2), (X2, Y1).
            ZAN.DrawLineS(Color, new double[]{
                b.X1, b.Y1,
                b.X1, b.Y2,
                b.X2, b.Y2,
                b.X2, b.Y1
            }, 0, true);

            VGL.glDisable(VGL.GL_LINE_STIPPLE); //dot line off
        }

        /// <summary>
        /// X投影尺寸
        /// </summary>
        public override Box2D DBox()
        {
            // Takes the min and max of each axis, e.g. start (5, 1) and end (2, 4) give (2, 1)-(5,
            // 4).
            return new Box2D(Math.Min(startPoint.X, endPoint.X), Math.Min(startPoint.Y, endPoint.Y),
                Math.Max(startPoint.X, endPoint.X), Math.Max(startPoint.Y, endPoint.Y));
        }
    }
}

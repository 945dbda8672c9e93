/*
 * Represents a point entity drawn as a circular marker of radius R, as an outline, a filled disk
 * or a ring of width W, with optional text inside. Setters clamp their input: R is at least 1, W
 * lies between 0 and R, and text is trimmed. When a value changes and the point belongs to a
 * Document, the setters call Created. DrawShow picks the marker style from W and R, and Draw
 * replays display list DrawID in the entity color, or in red when the point is selected.
 */
using System;
using System.Linq;
using OpenGLV;

namespace Cymemex
{
    /// <summary>
    /// 点类
    /// </summary>
    public class DBPoint : Entity
    {
        private double _X;                              // 点X坐标
        private double _Y;                              // 点Y坐标
        private double _R;                              // 点外半径
        private double _W;                              // 点环宽度

        private string txt;

        /// <summary>
        /// 点构造函数
        /// </summary>
        /// <param name="x">x坐标</param>
        /// <param name="y">y坐标</param>
        /// <param name="r">半径</param>
        public DBPoint(double x, double y, double r)
        {
            txt = "";
            _X = x;
            _Y = y;
            // The radius is floored at 1, e.g. 0.2 becomes 1.
            _R = Math.Max(r, 1);
        }

        /// <summary>
        /// 点构造函数
        /// </summary>
        /// <param name="p">点</param>
        /// <param name="r">半径</param>
        public DBPoint(Point2D p, double r)
        {
            txt = "";
            _X = p.X;
            _Y = p.Y;
            _R = Math.Max(r, 1);
        }

        /// <summary>
        /// 圆心坐标
        /// </summary>
        public Point2D Point
        {
            // The getter returns a new Point2D each time. The setter has no equality check, unlike
            // the X and Y setters.
            get { return new Point2D(_X, _Y); }
            set
            {
                _X = value.X;
                _Y = value.Y;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// x坐标
        /// </summary>
        public double X
        {
            get { return _X; }
            set
            {
                if (_X == value) return;
                _X = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// y坐标
        /// </summary>
        public double Y
        {
            get { return _Y; }
            set
            {
                if (_Y == value) return;
                _Y = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 半径
        /// </summary>
        public double R
        {
            get { return _R; }
            set
            {
                // The value is clamped before the comparison, so setting 0 when the radius is
                // already 1 changes nothing.
                value = Math.Max(value, 1);
                if (_R == value) return;
                _R = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 环宽
        /// </summary>
        public double W
        {
            get { return _W; }
            set
            {
                // W is clamped to 0..R using the current R. Lowering R later does not re-clamp W.
                if (value < 0) value = 0;
                if (value > _R) value = _R;

                if (_W == value) return;
                _W = value;
                if (Document != null) Created();
            }
        }

        public string Text
        {
            get { return txt; }
            set
            {
                // Trimmed first, so "  A " and "A" count as the same text.
                value = value.Trim();
                if (txt == value) return;
                txt = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 显示表达式
        /// </summary>
        public override void DrawShow()
        {
            // 计算圆面数
            int face = R < 50 ? 30 : (int)(R / 2.5);

            // 每个面夹角
            double ag = Math.PI * 2 / face;



            // W 0 draws an outline, and W greater than R - 1 fills the whole disk as a triangle
            // fan. Any other W draws a ring. E.g. with R 10, W 9.5 fills and W 3 gives a ring with
            // inner radius 7.
            if (_W == 0 || _W > _R - 1)
            {
                if (_W == 0) VGL.glBegin(VGL.GL_LINE_STRIP);
                else VGL.glBegin(VGL.GL_TRIANGLE_FAN);
                for (int i = 0; i <= face; i++)
                {
                    VGL.glVertex2d(X + R * Math.Cos(ag * i), Y + R * Math.Sin(ag * i)); //draws line/point by angle
                }
            }
            else
            {
                // 内径
                double iR = _R - _W;

                // Each quad joins the outer and inner points of the previous angle (x1, y1 and x2,
                // y2) with those of the current angle, so the first pass only records points.
                double x1 = 0, y1 = 0;
                double x2 = 0, y2 = 0;

                VGL.glBegin(VGL.GL_QUADS);
                for (int i = 0; i <= face; i++)
                {
                    if (i > 0)
                    {
                        VGL.glVertex2d(x2, y2);
                        VGL.glVertex2d(x1, y1);
                    }

                    x1 = X + R * Math.Cos(ag * i);
                    y1 = Y + R * Math.Sin(ag * i); //draws line/point by angle
                    x2 = X + iR * Math.Cos(ag * i);
                    y2 = Y + iR * Math.Sin(ag * i); //draws line/point by angle

                    if (i > 0)
                    {
                        VGL.glVertex2d(x1, y1);
                        VGL.glVertex2d(x2, y2);
                    }
                }
            }
            VGL.glEnd();

            // h starts as the inner radius times 0.707. E.g. R 10 and W 3 give inner radius 7 and
            // h 4.949, so the text starts at (X - 4.949, Y - 4.949) with height 9.898, roughly the
            // square inscribed in the inner circle.
            if (txt != "")
            {
                double h = (_R - _W) * 0.707;

                // These locals hide the _X and _Y fields and hold only the text origin.
                double _X = this.X - h;
                double _Y = this.Y - h;
                h *= 2;

                double w = SHX.GetWidth(txt, h, 1);


                SHX.DrawText(txt, new Point2D(_X, _Y), null, h, h / w, 0);



            }
        }

        /// <summary>
        /// 绘制
        /// </summary>
        public override void Draw()
        {
            if (!Visible) return; // 隐藏
            VGL.glColor3ub(Color.R, Color.G, Color.B);
            // A selected point overrides its color with red.
            if (isSelected) VGL.glColor3ub(255, 0, 0);
            VGL.glCallList(DrawID);
        }

        /// <summary>
        /// X投影尺寸
        /// </summary>
        public override Box2D DBox()
        {
            return new Box2D(X - R, Y - R, X + R, Y + R);
        }

        /// <summary>
        /// 移动
        /// </summary>
        public override void Move(double x, double y, double z)
        {
            _X += x;
            _Y += y;
            // Calls Created even when Document is null, unlike the setters.
            Created();
        }

        /// <summary>
        /// 点串是否与编辑框相交
        /// </summary>
        /// <param name="e">矩形框</param>
        /// <param name="p">点串</param>
        /// <returns></returns>
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // The bounding-box test rejects distant points before the exact squared-distance test.
            // E.g. center (0, 0), R 5 and p (3, 4) give 9 + 16 = 25 ≤ 25, which returns a catch at
            // the center.
            if (!DBox().Intersection(p)) return null;

            double X1 = p.X - X;
            double Y1 = p.Y - Y;
            X1 *= X1;
            Y1 *= Y1;
            if (X1 + Y1 <= R * R) return new CatchEndPoint(Point);

            return null;
        }

        public override bool Select(Box2D e)
        {
            return base.Select(e);
        }
    }
}

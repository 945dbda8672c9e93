/*
 * Models a circle entity by its center and radius. It draws the circle as an OpenGL line strip,
 * builds it from XML or a byte array, writes its bytes, exports a LISP call, and handles hit tests
 * and grip edits. DrawShow both draws the circle and refills the cached point list PS, and Select
 * reads that list, so selection follows the last drawn shape. The Center and Radius setters, Move
 * and grip drags call Created when the circle belongs to a Document. GetBytes writes a tag, a body
 * length and the body, while the byte-array constructor reads layer and color indexes, center and
 * radius from a given offset.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using OpenGLV;

namespace Cymemex
{
    /// <summary>
    /// 圆类
    /// </summary>
    public class Circle : Entity
    {
        private Point2D center;         // 圆心坐标
        private double radius;          // 圆半径
        /// <summary>
        /// Filled only by DrawShow. Select walks consecutive pairs of these points, so while the
        /// list is empty the circle cannot be box-selected.
        /// </summary>
        private List<Point2D> PS;       // 缓存一下第一次画出的点

        /// <summary>
        /// 圆构造函数
        /// </summary>
        public Circle(Point2D pt, double r)
        {
            PS = new List<Point2D>();

            center = pt;
            radius = r;
            Color = Color3ub.White;
        }

        /// <summary>
        /// 圆构造函数
        /// </summary>
        public Circle()
        {
            PS = new List<Point2D>();

            Color = Color3ub.White;
        }

        /// <summary>
        /// 圆心坐标
        /// </summary>
        public Point2D Center
        {
            get { return center; }
            set
            {
                // Equal values return early so Created is not run for no change, and Created runs
                // only once the circle is attached to a Document.
                if (center == value) return;
                center = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 圆半径
        /// </summary>
        public double Radius
        {
            get { return radius; }
            set
            {
                if (radius == value) return;
                radius = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 显示表达式
        /// </summary>
        public override void DrawShow()
        {
            // The list is reset first, so a radius below 1 leaves PS empty and nothing is drawn or
            // selectable.
            PS = new List<Point2D>();
            if (radius < 1) return;

            // 计算圆面数
            int face = radius < 50 ? 30 : (int)(radius / 2.5);

            // 每个面夹角
            double ag = Math.PI * 2 / face;
            // Segment count is 30 below radius 50 and radius / 2.5 otherwise, so radius 100 gives
            // 40 segments of 2π/40 each.
            VGL.glBegin(VGL.GL_LINE_STRIP);
            // The loop runs face + 1 times, so the last vertex lands at angle 2π, repeats the
            // first point and closes the strip.
            for (int i = 0; i <= face; i++)
            {
                double X = Center.X + radius * Math.Cos(ag * i);
                double Y = Center.Y + radius * Math.Sin(ag * i);
                VGL.glVertex2d(X, Y); //draws line/PS by angle
                PS.Add(new Point2D(X, Y));
            }
            // Appends the first point once more, so PS ends with two copies of the start point,
            // and Select sees one extra zero-length chord.
            if (PS.Count > 0) PS.Add(PS[0]);
            VGL.glEnd();
        }

        /// <summary>
        /// 移动
        /// </summary>
        public override void Move(double x, double y, double z)
        {
            // Only X and Y change and z is ignored. Unlike the Center setter, there is no equality
            // check, so any call counts as a change.
            center.X += x;
            center.Y += y;
            if (Document != null) Created();
        }

        /// <summary>
        /// 类型描述
        /// </summary>
        public override string ToString()
        {
            // The placeholders take the center text, the radius text and the result of Data().
            string str = "圆类型：圆心坐标{0}，半径{1}{2}";
            return string.Format(str, center.ToString(), radius.ToString(), Data());
        }

        /// <summary>
        /// 从XML节点描述构造Circle对象
        /// </summary>
        public Circle(XmlNode Node)
        {
            PS = new List<Point2D>();

            // Attribute strings are assigned straight to the Point2D and Color fields, which
            // relies on implicit conversions from string in those types.
            center = ZAN.AttrVal<string>(Node, "Center");
            radius = ZAN.AttrVal<double>(Node, "Radius");
            Layer = ZAN.AttrVal<string>(Node, "Layer");
            Color = ZAN.AttrVal<string>(Node, "Color");
        }

        /// <summary>
        /// 获取字节数组
        /// </summary>
        public override void GetBytes(List<byte> BytS, Dictionary<string, int> LayerS, Dictionary<Color3ub, int> ColorS)
        {
            // Record layout is tag byte 4, then an Int32 body length, then the body. The body is
            // built in T first so that its length is known before it is written.
            BytS.Add(4); // 圆标记

            List<byte> T = new List<byte>();

            base.GetBytes(T, LayerS, ColorS);

            T.AddRange(center.Bytes);
            // BitConverter writes the radius as 8 bytes in machine byte order.
            T.AddRange(BitConverter.GetBytes(radius));

            BytS.AddRange(BitConverter.GetBytes(T.Count));
            BytS.AddRange(T);
        }

        /// <summary>
        /// 从字节数组中构造Circle对象
        /// </summary>
        public Circle(byte[] BytS, ref int st, List<string> LayerS, List<Color3ub> ColorS)
        {
            PS = new List<Point2D>();

            // Reading starts at the layer index, so st must already be past any tag and length.
            // Each read advances st by the bytes it consumed, which leaves st at whatever follows
            // this circle.
            int L = BitConverter.ToInt32(BytS, st); st += 4;
            int C = BitConverter.ToInt32(BytS, st); st += 4;

            // Both values are positions in the passed lists, and an index outside a list throws.
            Layer = LayerS[L];
            Color = ColorS[C];

            center = new Point2D(BytS, ref st);

            radius = BitConverter.ToDouble(BytS, st); st += 8;

        }

        /// <summary>
        /// XY投影尺寸
        /// </summary>
        public override Box2D DBox()
        {
            // Axis-aligned bounds of the whole circle, e.g. center (10, 10) with radius 5 gives
            // (5, 5)-(15, 15).
            return new Box2D(center.X - radius, center.Y - radius, center.X + radius, center.Y + radius);
        }

        public override bool Select(Box2D e)
        {
            // Each step tests one cached point and the chord to the next one. Stopping at Count -
            // 1 keeps PS[i + 1] in range.
            for (int i = 0; i < PS.Count - 1; i++)
            {
                if (e.Intersection(PS[i])) return true;
                if (e.Intersection(new Line2D(PS[i], PS[i + 1]))) return true;
            }

            return false;
        }

        /// <summary>
        /// 选择范围检测框选功能专用（如果为真，则绘图控件中的显示将用拉框选择的虚线显示）
        /// </summary>
        public override bool LBoxSelect(Box2D e)
        {
            return Select(e);
        }

        /// <summary>
        /// 点串是否与编辑框相交
        /// </summary>
        /// <param name="e">矩形框</param>
        /// <param name="p">点串</param>
        /// <returns></returns>
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // Only the center is offered as an end-point snap.
            if (e.Intersection(Center)) return new CatchEndPoint(Center);

            return null;
        }

        /// <summary>
        /// 需要计算最近点，的处理方法
        /// </summary>
        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            // Projects p onto the circle along the direction from the center to p. The snap is
            // offered only when that point on the circle lies inside box e.
            Line2D l = new Line2D(Center, p);

            double ag = l.Angle;
            Point2D p2 = new Point2D(
                Center.X + radius * Math.Cos(ag),
                Center.Y + radius * Math.Sin(ag));
            if (!e.Intersection(p2)) return null;


            return new CatchLatelyPoint(p2);
        }

        /// <summary>
        /// 夹点
        /// </summary>
        public override void GetPinch(List<Pinch> Pinchs)
        {
            // Grip IDs are 0 for the center, 1 left, 2 right, 3 bottom and 4 top, and MovePinch
            // switches on these IDs.
            Pinchs.Add(new Pinch(Center, 0, MovePinch));
            Pinchs.Add(new Pinch(new Point2D(Center.X - radius, Center.Y), 1, MovePinch));
            Pinchs.Add(new Pinch(new Point2D(Center.X + radius, Center.Y), 2, MovePinch));
            Pinchs.Add(new Pinch(new Point2D(Center.X, Center.Y - radius), 3, MovePinch));
            Pinchs.Add(new Pinch(new Point2D(Center.X, Center.Y + radius), 4, MovePinch));
        }

        private void MovePinch(Pinch p)
        {
            switch (p.ID)
            {
                case 0:
                    // Assigning through the property makes Created run.
                    Center = p.Point; // 中心点
                    break;
                case 1:
                    // A radius grip takes effect only when dragged more than 1 unit outward on its
                    // own side. E.g. with center X 10, grip 1 dragged to X 4 gives radius 6, while
                    // X 9.5 is ignored, so grips never set a radius of 1 or less.
                    if (p.X < center.X - 1) Radius = center.X - p.X;
                    break;
                case 2:
                    if (p.X > center.X + 1) Radius = p.X - center.X;
                    break;
                case 3:
                    if (p.Y < center.Y - 1) Radius = center.Y - p.Y;
                    break;
                case 4:
                    if (p.Y > center.Y + 1) Radius = p.Y - center.Y;
                    break;
            }
        }

        /// <summary>
        /// 检查这个点是否在该实体上-基于捕捉测试的
        /// </summary>
        public override bool isAbove(Point2D Pt)
        {
            // Compares the result of Pt & center with the radius squared.
            return (Pt & center) <= radius * radius;
        }

        /// <summary>
        /// 复制
        /// </summary>
        public override Entity Copy()
        {
            // Copies center, radius and color, and the copy's Layer is left unset.
            return new Circle(center, radius) { Color = Color };
        }

        /// <summary>
        /// 输出LISP文本
        /// </summary>
        public override string LispText(double x, double y, string layer)
        {
            string str = "(AAD_XR {0} {1} \"{2}\" {3} {4})\r\n";
            // AAD_XR 参数是 坐标x,y 半径r 颜色字符串"c#,#,#,#" 和图层

            string lay = "\"\"";
            // With no layer the LISP argument is an empty string literal. Otherwise the layer text
            // is wrapped in a CONVERTTUHAO call.
            if (Layer != null && Layer != "") lay = "(CONVERTTUHAO \"" + Layer.Ltxt() + "\")";

            string c = ZAN.LispColor(Color);

            // x and y offset the center coordinates, and all numbers use the current culture's
            // ToString.
            return String.Format(str, (center.X + x).ToString(), (center.Y + y).ToString(), radius.ToString(), c, lay);
        }
    }
}

/*
 * Defines a drawing-entity base class, an arc entity, a rebar straighten entity and a joint
 * record. Each entity compiles its geometry into an OpenGL display list through Created, which
 * runs the overridable DrawShow; Draw then replays that list, adding stipple when the entity is
 * selected. Property setters re-run Created only while the entity belongs to a Drawing. Entities
 * write themselves as XML attribute text and as a binary record in which layers and colors become
 * indices into shared dictionaries, and constructors that take the matching lists read those
 * records back. Selection, snapping and grip editing are virtual hooks that the arc implements
 * from its center, radius and normalized angles.
 */
using System;
using System.Collections.Generic;
using System.Text;
using System.Xml;
using OpenGLV;
using System.Windows.Forms;
using System.Drawing;

namespace Cymemex
{
    /// <summary>
    /// Value record for one rebar joint: its type, a length and a position X along the bar.
    /// </summary>
    public struct SteelJoint
    {
        public SteelJointType Type;
        public int Length;
        public double X;
        /// <summary>
        /// The joint types that isC reports (套筒 and 对焊) always get Length 0 here, so new
        /// SteelJoint(套筒, 500, 1.5) stores Length 0 and X 1.5.
        /// </summary>
        public SteelJoint(SteelJointType t, int l, double x)
        {
            Type = t; Length = l; X = x;
            if (Type == SteelJointType.套筒 || Type == SteelJointType.对焊)
            {
                Length = 0;
            }
        }
        /// <summary>
        /// Builds a joint of the given type with zero length and zero position.
        /// </summary>
        public SteelJoint(SteelJointType t)
        {
            Type = t; Length = 0; X = 0;
        }
        /// <summary>
        /// True for exactly the two types whose length the three-argument constructor forces to
        /// zero.
        /// </summary>
        public bool isC
        {
            get
            {
                return Type == SteelJointType.对焊 || Type == SteelJointType.套筒;
            }
        }
        /// <summary>
        /// 转换为字符
        /// </summary>
        /// <returns>字符</returns>
        public override string ToString()
        {
            // The type is written as its integer value, giving text such as "2,300,1.5" in the
            // order type, length, X.
            return (int)Type + "," + Length + "," + X;
        }
        /// <summary>
        /// 将字符转换为SteelJoint类型
        /// </summary>
        /// <param name="s">字符</param>
        /// <returns>SteelJoint</returns>
        public static implicit operator SteelJoint(string s)
        {
            // A three-value array is read back in the order ToString writes; any other count
            // yields a 搭接 joint with zero length and X.
            double[] a = ZAN.StrToArr<double>(s);
            // The type is cast from its integer value and the length is truncated to int.
            if (a.Length == 3) return new SteelJoint((SteelJointType)((int)a[0]), (int)a[1], a[2]);
            else return new SteelJoint(SteelJointType.搭接);
        }
        /// <summary>
        /// 返回接头类型名称
        /// </summary>
        /// <param name="j">接头类型</param>
        /// <returns>类型名称</returns>
        public static string GetName(SteelJointType j)
        {
            // Every value not listed, 搭接 included, falls to the default branch.
            switch (j)
            {
                case SteelJointType.套筒:
                    return "_M_套筒连接";
                case SteelJointType.对焊:
                    return "_M_对焊";
                case SteelJointType.单焊:
                    return "_M_单焊";
                case SteelJointType.双焊:
                    return "_M_双焊";
                default:
                    return "_M_搭接";
            }
        }
    }
    /// <summary>
    /// 抽象实体函数类
    /// 必须继承以实现具体的画图,捕捉等功能
    /// </summary>
    public class Entity
    {
        /// <summary>
        /// Owner drawing; while it is null, setters skip rebuilding the display list and Delete
        /// does nothing.
        /// </summary>
        public Drawing Document;//实体所属图纸
        public Color3ub Color;//实体颜色
        public String Layer;//实体所属图层
        /// <summary>
        /// Display list name that Created compiles into and Draw replays with glCallList.
        /// </summary>
        public uint DrawID;//实体绘制列表索引
        public bool isSelected;//选择标记
        private bool visible = true;//可视显示标记
        /// <summary>
        /// 实体可视显示设置属性
        /// </summary>
        public bool Visible
        {
            get { return visible; }//可视属性
            set
            {
                if (visible != value)//可视属性改变
                {
                    visible = value;//属性赋值
                    // The display list is recompiled only when the value actually changes and the
                    // entity has an owner.
                    if (Document != null) Created();//如果属性赋值，并且实体属于文档的话，便重新创建实体列表内容
                }
            }
        }

        public Entity()
        {
            Layer = "";
        }

        /// <summary>
        /// 实现实体绘制的函数
        /// </summary>
        public virtual void Draw()
        {
            // A hidden entity issues no GL calls at all, and EndDraw is skipped too.
            if (!Visible) return;//可视关闭，返回
            VGL.glColor3ub(Color.R, Color.G, Color.B);//设置绘制颜色
            if (isSelected)
            {
                // Stipple factor 3 with pattern 0xAAAA gives alternating on and off runs, which
                // marks selected lines as dashed.
                VGL.glLineStipple(3, 0xAAAA);//创建虚线模式
                VGL.glEnable(VGL.GL_LINE_STIPPLE);//开启线模式
                VGL.glEnable(VGL.GL_POLYGON_STIPPLE);//开启多边形模式
                // Polygons are stippled with the mask in ZAN.Image1, so filled selected shapes
                // also look different.
                VGL.glPolygonStipple(ZAN.Image1);//设置多边形填充模式
            }
            VGL.glCallList(DrawID);//绘制实体列表内容

            if (isSelected)//如果被选择的话，创建的虚线模式不能影响后续绘制，故关闭模式
            {
                VGL.glDisable(VGL.GL_LINE_STIPPLE);
                VGL.glDisable(VGL.GL_POLYGON_STIPPLE);
            }
            // Runs after the list has been replayed and stipple is off, so anything drawn here is
            // never stippled.
            EndDraw();
        }

        /// <summary>
        /// 绘制之后的函数(如果需要在结尾绘制什么的话)
        /// </summary>
        public virtual void EndDraw()
        {
        }
        /// <summary>
        /// 绘图内容
        /// </summary>
        public virtual void DrawShow()
        {
        }

        /// <summary>
        /// 创建实体的绘制列表
        /// </summary>
        public virtual void Created()
        {
            // Compile mode records the GL calls made by DrawShow into DrawID without drawing them
            // now; subclasses must therefore emit all their geometry in DrawShow.
            VGL.glNewList(DrawID, VGL.GL_COMPILE);//创建绘制列表
            DrawShow();//绘制实体
            VGL.glEndList();//结束绘制列表
        }
        /// <summary>
        /// 删除实体
        /// </summary>
        public void Delete()
        {
            if (Document == null) return;
            // The owning drawing performs the actual removal.
            Document.Remove(this);
        }

        /// <summary>
        /// 移动实体函数
        /// </summary>
        /// <param name="x">X轴方向</param>
        /// <param name="y">Y轴方向</param>
        /// <param name="z">未定义</param>
        public virtual void Move(double x, double y, double z)
        {
        }

        /// <summary>
        /// 返回实体属性数据
        /// </summary>
        /// <returns>实体属性数据</returns>
        public virtual string Data()
        {
            // The leading space lets the result be appended directly after other attributes of an
            // XML element, as Arc.ToString does.
            String n = " color=\"{0},{1},{2}\" layer=\"{3}\"";
            return String.Format(n, Color.R, Color.G, Color.B, ZAN.Xtxt(Layer));
        }
        /// <summary>
        /// 实体包围盒
        /// </summary>
        /// <returns>Entity Box2D</returns>
        public virtual Box2D DBox()
        {
            // The base box is an empty box at the origin; subclasses supply their real extents.
            return new Box2D(0, 0, 0, 0);
        }

        /// <summary>
        /// 图形选择函数
        /// </summary>
        /// <param name="e">用户拉框图形</param>
        /// <returns>图形是否被选择</returns>
        public virtual bool Select(Box2D e)
        {
            return false;
        }

        /// <summary>
        /// 图形框选函数
        /// </summary>
        /// <param name="e">用户拉框图形</param>
        /// <returns>图形是否被选择</returns>
        public virtual bool LBoxSelect(Box2D e)
        {
            return false;
        }

        /// <summary>
        /// 查找实体端点
        /// </summary>
        /// <param name="e">查找包围盒</param>
        /// <returns>图形端点</returns>
        public virtual CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // Null means no snap point was found; the base entity offers none.
            return null;
        }

        /// <summary>
        /// 对实体最近的捕捉查找
        /// </summary>
        /// <param name="e">查找包围盒</param>
        /// <param name="p">鼠标所在点</param>
        /// <returns>实体最近的捕捉点</returns>
        public virtual CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            return null;
        }

        /// <summary>
        /// 查找实体可能的交点
        /// </summary>
        /// <param name="e">查找包围盒</param>
        /// <param name="es">用于添加捕捉直线图形的执行链表</param>
        public virtual void FindInterCatch(Box2D e, List<Line2D> es)
        {
        }
        /// <summary>
        /// 返回实体的文本框，用于修改实体属性
        /// </summary>
        /// <returns></returns>
        public virtual TextBox GetTextBox()
        {
            return null;
        }

        /// <summary>
        /// 获取文档二进制数据
        /// </summary>
        /// <param name="BytS">文档二进制列表</param>
        /// <param name="LayerS">文档图层数据</param>
        /// <param name="ColorS">文档颜色数据</param>
        public virtual void GetBytes(List<byte> BytS, Dictionary<string, int> LayerS, Dictionary<Color3ub, int> ColorS)
        {
            // A null or whitespace layer is written as index 0 and is not added to the dictionary.
            int laynum = 0, colnum = 0;
            if (!String.IsNullOrWhiteSpace(Layer))
                if (LayerS.ContainsKey(Layer)) laynum = LayerS[Layer];
                else
                {
                    // New keys get the current dictionary count, so indices stay dense in
                    // first-seen order: with {"A":0} already present, layer "B" is stored as 1.
                    laynum = LayerS.Count;
                    LayerS.Add(Layer, laynum);
                }
            if (ColorS.ContainsKey(Color)) colnum = ColorS[Color];
            else
            {
                // Colors follow the same rule as layers, but every entity's color is registered
                // because there is no blank case.
                colnum = ColorS.Count;
                ColorS.Add(Color, colnum);
            }
            // Two 4-byte integers, layer index then color index, start every entity payload; the
            // binary constructors read them in the same order.
            BytS.AddRange(BitConverter.GetBytes(laynum));
            BytS.AddRange(BitConverter.GetBytes(colnum));
        }

        /// <summary>
        /// 获取实体的操作点
        /// </summary>
        /// <param name="Pinchs">操作点队列</param>
        public virtual void GetPinch(List<Pinch> Pinchs)
        {
        }
        /// <summary>
        /// 返回一个TextBox对象
        /// </summary>
        /// <param name="FH">字体大小</param>
        /// <param name="txt">内容</param>
        /// <param name="H">TextBox大小</param>
        /// <param name="pt">TextBox对象在坐标系中的位置</param>
        /// <returns></returns>
        protected TextBox ThisTextBox(int FH, System.String txt, int H, System.Drawing.Point pt)
        {
            // A font size below 1 produces no text box.
            if (FH < 1) return null;
            return new TextBox()
            {
                BorderStyle = BorderStyle.FixedSingle,
                Font = new System.Drawing.Font("黑体", FH),
                Multiline = true,
                Text = txt,
                Height = H,
                Location = pt             
            };
           
        }

        /// <summary>
        /// 实体相交
        /// </summary>
        /// <param name="e">实体</param>
        /// <returns>实体是否相交</returns>
        public virtual bool Intersect(Entity e)
        {
            return false;
        }

        /// <summary>
        /// 实体相交
        /// </summary>
        /// <param name="L">线段</param>
        /// <returns>实体是否相交</returns>
        public virtual bool Intersect(Line2D L)
        {
            return false;
        }

        /// <summary>
        /// 点是否在钢筋上方
        /// </summary>
        /// <param name="Pt">点</param>
        /// <returns>点是否在钢筋上方</returns>
        public virtual bool isAbove(Point2D Pt)
        {
            return false;
        }
        /// <summary>
        /// 根据实体类型，获得实体的副本
        /// </summary>
        /// <returns>与实体类型相同的副本</returns>
        public virtual Entity Copy()
        {
            return null;
        }

        /// <summary>
        /// 返回实体转换为可供Lisp方法处理的文本内容
        /// </summary>
        /// <param name="x">转换后的实体点的偏移量</param>
        /// <param name="y">转换后的实体点的偏移量</param>
        /// <param name="layer">实体所在图层</param>
        /// <returns>Lisp文本</returns>
        public virtual String LispText(double x, double y, String layer)
        {
            return "";
        }
    }

    /// <summary>
    /// 圆弧类型
    /// </summary>
    public class Arc : Entity
    {
        /// <summary>
        /// The fields are the raw state; the matching properties also normalize angles and rebuild
        /// the display list.
        /// </summary>
        private Point2D center;//圆心
        private double radius;//半径
        private double startAngle;//开始角度
        private double endAngle;//结束角度
        /// <summary>
        /// Vertices recorded by the last DrawShow; selection tests run against this polyline, so it
        /// is empty until the display list has been built.
        /// </summary>
        private List<Point2D> PS;//绘图数据，用于拉框选择算法

        /// <summary>
        /// 圆弧圆心属性 
        /// </summary>
        public Point2D Center
        {
            get { return center; }
            set
            {
                // Skipping unchanged values avoids recompiling the display list for nothing.
                if (center == value) return;//属性未改变
                center = value;//属性改变
                if (Document != null) Created();//重建绘制列表
            }
        }
        /// <summary>
        /// 圆弧半径属性
        /// </summary>
        public double Radius
        {
            get
            {
                return radius;
            }
            set
            {
                if (radius == value) return;//属性未改变
                radius = value;//属性改变
                if (Document != null)
                    Created();//重建绘制列表
            }
        }
        /// <summary>
        /// 圆弧起始角度属性
        /// </summary>
        public double StartAngle
        {
            get
            {
                return startAngle;
            }
            set
            {
                // Brings the angle into the range 0 to 2π by whole turns, so -π/2 becomes 3π/2 and
                // 7 becomes about 0.717; exactly 2π is kept as is.
                double s = value;
                while (s > 2 * Math.PI) s -= 2 * Math.PI;
                while (s < 0) s += 2 * Math.PI;
                // The comparison uses the normalized value, so assigning 2π+1 when the angle is
                // already 1 changes nothing.
                if (startAngle == s) return;
                startAngle = s;
                if (Document != null)
                    Created();
            }
        }
        /// <summary>
        /// 圆弧结束角度
        /// </summary>
        public double EndAngle
        {
            get
            {
                return endAngle;
            }
            set
            {
                // Same normalization as StartAngle, which keeps the sweep calculation in DrawShow
                // within one turn.
                double s = value;
                while (s > 2 * Math.PI) s -= 2 * Math.PI;
                while (s < 0) s += 2 * Math.PI;
                if (endAngle == s) return;
                endAngle = s;
                if (Document != null)
                    Created();
            }
        }

        /// <summary>
        /// 圆弧绘制
        /// </summary>
        public override void DrawShow()
        {
            // PS is reset on every rebuild so it matches the current geometry.
            PS = new List<Point2D>();
            // A radius under 1 draws nothing and leaves PS empty, so Select then always returns
            // false.
            if (radius < 1) return;//半径无效，返回
            // Small arcs use 30 segments per full turn; larger ones use radius/2.5, so radius 100
            // gives 40 segments and a step of 2π/40 (9 degrees).
            int nseg = radius < 50 ? 30 : (int)(radius / 2.5);//分段数目
            double step = Math.PI * 2 / nseg;//角度步进式

            double StartA = startAngle;//绘图起始角度
            double EndA = endAngle;//绘图结束角度
            Action<double> drawPoint =
                new Action<double>(
                    (ang) =>
                    {
                        // Each sample is both sent to GL and stored in PS, so the drawn polyline
                        // and the selection polyline are the same.
                        double x = center.X + radius * Math.Cos(ang);
                        double y = center.Y + radius * Math.Sin(ang);
                        VGL.glVertex2d(x, y);//添加点
                        PS.Add(new Point2D(x, y));
                    }
                    );
            double ngl = EndA - StartA;//角度增量
            // The arc runs counterclockwise from start to end; when start exceeds end it wraps
            // through 0, so start 3π/2 and end π/2 give a sweep of π.
            if (StartA > EndA) ngl += 2 * Math.PI;

            VGL.glBegin(VGL.GL_LINE_STRIP);
                drawPoint(StartA);//添加起始点
                StartA += step;
                // Intermediate samples are added while more than one step remains; the final
                // partial step is closed by the explicit end point, and equal start and end angles
                // draw only those two coincident points.
                while (ngl > step)//添加中间点
                {
                    drawPoint(StartA);
                    StartA += step;
                    ngl -= step;
                }
                drawPoint(EndA);//添加结束点
            VGL.glEnd();
        }
        /// <summary>
        /// 移动圆弧
        /// </summary>
        /// <param name="x">X轴方法增量</param>
        /// <param name="y">Y轴方向增量</param>
        /// <param name="z">暂未定义</param>
        public override void Move(double x, double y, double z)
        {
            // The center field is changed directly instead of through Center, so the rebuild below
            // is done explicitly.
            center.X += x;
            center.Y += y;
            if (Document != null)
                Created();//重建绘制列表
        }
        /// <summary>
        /// 转换为字符
        /// </summary>
        /// <returns>圆弧字符</returns>
        public override string ToString()
        {
            String n = @"
<Arc	    center=""{0}""
					radius=""{1}""
					startAngle=""{2}""
					endAngle=""{3}""
            {4}/>";
            // The center is converted with Point2D's string cast, and Data appends the color and
            // layer attributes before the element is closed.
            return string.Format(n, (string)center, radius.ToString(), startAngle.ToString(), endAngle.ToString(), Data());
        }
        /// <summary>
        /// 由XML节点构造圆弧实体
        /// </summary>
        /// <param name="Node">XML节点</param>
        public Arc(XmlNode Node)
        {
            PS = new List<Point2D>();
            // Attribute names match those written by ToString; the center and color rely on string
            // conversions of Point2D and Color3ub.
            center = ZAN.AttrVal<String>(Node, "center");//initi center
            radius = ZAN.AttrVal<Double>(Node, "radius");//initi radius
            // The angles go through the properties so that loaded values are normalized; Document
            // is still null here, so no display list is built.
            StartAngle = ZAN.AttrVal<Double>(Node, "startAngle");//initi start angle 
            EndAngle = ZAN.AttrVal<Double>(Node, "endAngle");//initi end angle
            Layer = ZAN.AttrVal<String>(Node, "layer");//initi layer
            Color = ZAN.AttrVal<String>(Node, "color");//initi color
        }

        public override void GetBytes(List<byte> BytS, Dictionary<string, int> LayerS, Dictionary<Color3ub, int> ColorS)
        {
            // Byte 5 tags the record as an arc, and a 4-byte length of the payload follows it
            // before the payload itself.
            BytS.Add(5);
            // The payload is built separately first so that its byte count can be written ahead of
            // it.
            List<byte> t = new List<byte>();
            base.GetBytes(t, LayerS, ColorS);
            t.AddRange(center.Bytes);
            t.AddRange(BitConverter.GetBytes(radius));
            // The angles are written in radians as they are stored, after normalization.
            t.AddRange(BitConverter.GetBytes(StartAngle));
            t.AddRange(BitConverter.GetBytes(EndAngle));
            BytS.AddRange(BitConverter.GetBytes(t.Count));
            BytS.AddRange(t);
        }
        /// <summary>
        /// 通过二进制数据构造实体
        /// </summary>
        /// <param name="BytS">二进制数据</param>
        /// <param name="st">起始索引</param>
        /// <param name="LayerS">图层列表</param>
        /// <param name="ColorS">颜色列表</param>
        public Arc(byte[] BytS, ref int st, List<string> LayerS, List<Color3ub> ColorS)
        {
            // st must point at the payload, just past the type tag and length prefix, and it is
            // advanced past every field read.
            PS = new List<Point2D>();
            int lays = BitConverter.ToInt32(BytS, st);
            st += 4;
            int cols = BitConverter.ToInt32(BytS, st);
            st += 4;
            // The lists must hold layers and colors in the index order that GetBytes assigned
            // through its dictionaries.
            Layer = LayerS[lays];
            Color = ColorS[cols];
            // The Point2D constructor advances st itself.
            center = new Point2D(BytS, ref st);
            radius = BitConverter.ToDouble(BytS, st);
            st += 8;
            StartAngle = BitConverter.ToDouble(BytS, st);
            st += 8;
            EndAngle = BitConverter.ToDouble(BytS, st);
            st += 8;
        }

        /// <summary>
        /// 实体包围盒
        /// </summary>
        /// <returns>Entity Box2D</returns>
        public override Box2D DBox()
        {
            // Uses the full circle's square, which always contains the arc whatever its angles.
            return new Box2D(center.X - radius, center.Y - radius, center.X + radius, center.Y + radius);
        }

        public override bool Select(Box2D e)
        {
            if (PS.Count == 0) return false;
            // Tests the first sample point on its own, then each later point together with the
            // chord from the previous one, so a box that crosses the arc between samples still
            // selects it.
            if (e.Intersection(PS[0])) return true;
            for (int i = 1; i < PS.Count; i++)
            {
                if (e.Intersection(PS[i])) return true;
                if (e.Intersection(new Line2D(PS[i - 1], PS[i]))) return true;
            }
            return false;
        }

        public override bool LBoxSelect(Box2D e)
        {
            // Box selection uses the same hit test as single-box picking.
            return Select(e);
        }

        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // Checks in a fixed order, center then start point then end point, and returns the
            // first one inside the search box.
            if (e.Intersection(Center)) return new CatchEndPoint(Center);
            double cx = center.X + radius * Math.Cos(startAngle);
            double cy = center.Y + radius * Math.Sin(startAngle);
            if (e.Intersection(new Point2D(cx, cy))) return new CatchEndPoint(new Point2D(cx, cy));
            cx = center.X + radius * Math.Cos(endAngle);
            cy = center.Y + radius * Math.Sin(endAngle);
            if (e.Intersection(new Point2D(cx, cy))) return new CatchEndPoint(new Point2D(cx, cy));
            return null;
        }
        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            // The angle of the direction from the center to the cursor picks the point on the
            // circle nearest to the cursor.
            Line2D l = new Line2D(Center, p);
            double k = l.Angle;
            // For a non-wrapping arc the angle must lie between start and end; otherwise the arc
            // crosses 0 and only angles strictly between end and start are rejected, so with start
            // 5.5 and end 1.0 angle 0.5 is kept and angle 3 is rejected.
            if (startAngle < endAngle)
            {
                if (k < startAngle || k > endAngle) return null;
            }
            else if (k < startAngle && k > endAngle) return null;
            double cx = Center.X + radius * Math.Cos(k);
            double cy = Center.Y + radius * Math.Sin(k);
            // The projected point must also lie inside the search box.
            if (!e.Intersection(new Point2D(cx, cy))) return null;
            return new CatchLatelyPoint(new Point2D(cx, cy));
        }

        public override void GetPinch(List<Pinch> Pinchs)
        {
            // Grip IDs 0, 1 and 2 stand for center, start point and end point, and MovePinch
            // dispatches on them.
            Pinchs.Add(new Pinch(Center, 0, MovePinch));
            double cx = Center.X + radius * Math.Cos(startAngle);
            double cy = Center.Y + radius * Math.Sin(startAngle);
            Pinchs.Add(new Pinch(new Point2D(cx, cy), 1, MovePinch));
            cx = Center.X + radius * Math.Cos(endAngle);
            cy = Center.Y + radius * Math.Sin(endAngle);
            Pinchs.Add(new Pinch(new Point2D(cx, cy), 2, MovePinch));
        }

        private void MovePinch(Pinch p)
        {
            
            switch (p.ID)
            {
                // Moving grip 0 moves the whole arc and keeps its radius and angles.
                case 0: Center = p.Point; break;
                // Dragging an end grip changes only that angle, taken from the center toward the
                // grip; the radius stays as it is even if the grip is off the circle.
                case 1: StartAngle = new Line2D(Center, p.Point).Angle; break;
                case 2: EndAngle = new Line2D(Center, p.Point).Angle; break;
            }
        }
        public override string LispText(double x, double y, string layer)
        {
            String n = "(command \"_arcaa\" \"_non\" (list {0} {1}) {2} {3} \"_l\" {3} \"_a\" {5} {6}{4})";
            String s = "";
            // A layer clause is added only when the entity has a non-empty layer.
            if (Layer != null && Layer != "")
            {
                s = " \"_la\" \"" + Layer.Ltxt() + "\"";
            }
            String c = ZAN.LispColor(Color);
            // The x and y offsets shift only the center; the radius and angles are written
            // unchanged.
            return string.Format(n, (center.X + x).ToString(), (center.Y + y).ToString(), radius.ToString(),
                c, s, startAngle.ToString(), endAngle.ToString());
        }


    }
    /// <summary>
    /// 钢筋矫直
    /// </summary>
    public class SteelStraighten : Entity
    {
        /// <summary>
        /// The endpoint fields are set by the constructor without a rebuild; later changes go
        /// through the properties.
        /// </summary>
        private Point2D startPoint;//起始点
        private Point2D endPoint;//结束点
        private int swg;
        private int ewg;
        private JBZJ JB;
        /// <summary>
        /// Joint records of this bar; the list is public and editing it does not rebuild the
        /// display list.
        /// </summary>
        public List<SteelJoint> Joint;

        public SteelStraighten(Point2D p1, Point2D p2)
        {
            // A new bar starts with JBZJ.Y and no joints.
            JB = JBZJ.Y; Joint = new List<SteelJoint>();
            startPoint = p1; endPoint = p2;
        }

        /// <summary>
        /// 矫直直线起始点属性
        /// </summary>
        public Point2D StartPoint
        {
            get { return startPoint; }
            set
            {
                if (startPoint == value) return;//属性未改变
                startPoint = value;//属性改变
                if (Document != null) Created();//重建绘制列表
            }
        }
        /// <summary>
        /// 矫直直线结束点属性
        /// </summary>
        public Point2D EndPoint
        {
            get { return endPoint; }
            set
            {
                if (endPoint == value) return;//属性未改变
                endPoint = value;//属性改变
                if (Document != null) Created();//重建绘制列表
            }
        }
        /// <summary>
        /// 指定起始点弯钩数
        /// </summary>
        public int SWG
        {
            // Hook count at the start point; a change triggers a rebuild only while the entity has
            // an owner.
            get { return swg; }
            set
            {
                if (swg == value) return;//属性未改变
                swg = value;//属性改变
                if (Document != null) Created();//重建绘制列表
            }
        }
        /// <summary>
        /// 指定结束点弯钩数
        /// </summary>
        public int EWG
        {
            get { return ewg; }
            set
            {
                if (ewg == value) return;//属性未改变
                ewg = value;//属性改变
                if (Document != null) Created();//重建绘制列表
            }
        }
        /// <summary>
        /// Changes rebuild the display list in the same way as the other properties.
        /// </summary>
        public JBZJ JBZJ
        {
            get { return JB; }
            set
            {
                if (JB == value) return;//属性未改变
                JB = value;//属性改变
                if (Document != null) Created();//重建绘制列表
            }

        }
    }
}

/*
 * Stores a 2D polyline as an ordered list of points with a width and a closed flag, and supplies
 * the drawing, hit-testing, snapping, grip editing, binary, XML and LISP output that the Entity
 * overrides require. Most reads go through the indexer, which clamps out-of-range indices to the
 * first or last point. Because of that, loops that read this[i + 1] reach the closing
 * last-to-first segment without special cases. The setters and editing methods call Created() only
 * when Document is not null, so edits on a polyline outside a document skip that step.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows.Forms;
using System.Drawing;
using OpenGLV;


namespace Cymemex
{
    /// <summary>
    /// 多段线
    /// </summary>
    public class Polyline :Entity
	{
		/// <summary>
		/// Points in drawing order. Direct edits to this public list do not call Created(), unlike
		/// AddPoint, Insert and the indexer setter.
		/// </summary>
		public List<Point2D> Coordinates;

        public Polyline()
        {
            Coordinates = new List<Point2D>();
            Color = new Color3ub(255, 255, 255);
        }

        /// <summary>
        /// Reads the arguments as x,y pairs, so (0,0,10,0,10,5) gives three points with Z 0. The
        /// argument count must be even: with an odd count the final ps[i + 1] read throws
        /// IndexOutOfRangeException.
        /// </summary>
        public Polyline(params double[] ps)
        {
            Coordinates = new List<Point2D>();
            for (int i = 0; i < ps.Length; i += 2)
            {
                double x = ps[i];
                double y = ps[i + 1];
                Coordinates.Add(new Point2D(x, y,0));
            }
            Color = new Color3ub(255, 255, 255);
        }

        public Polyline(params Point2D[] ps)
        {
            Coordinates = new List<Point2D>();
            Coordinates.AddRange(ps);
            Color = new Color3ub(255, 255, 255);
        }

        public int Count { get { return Coordinates.Count; } }
        /// <summary>
        /// 返回最后点
        /// </summary>
        public Point2D Last
        {
            get
            {
                // Enumerable.Last throws InvalidOperationException on an empty list; the setter
                // below likewise needs at least one point, since Count - 1 is -1 otherwise.
                return Coordinates.Last();
            }
            set
            {
                Coordinates[Count - 1] = value;
                if (Document != null) Created();
            }
        }
        public Point2D this[int i]
        {
            get
            {
                // Reads clamp rather than wrap modulo. With 4 points, this[4] and this[9] both
                // give point 0, and this[-1] gives point 3. Writes use the list indexer directly
                // and do no such clamping.
                if (i >= Count) return Coordinates[0];
                if (i < 0) return Coordinates.Last();
                return Coordinates[i];
            }
            set
            {
           
                // A value that compares equal to the stored point returns early, so Created() is
                // not called.
                if(Coordinates[i] ==value)return;
                Coordinates[i] = value;

                if (Document != null) Created();
            }
        } 
        /// <summary>
        /// 返回线切片
        /// </summary>
        /// <param name="i"></param>
        /// <returns></returns>
        public Line2D Line(int i)
        {
            // Any index from Count - 1 up, or below 0, yields the closing segment from the last
            // point back to the first. With 4 points, Line(3) and Line(-1) both join p3 to p0,
            // while Line(1) joins p1 to p2.
            if(i>=Count-1)return new Line2D(this[Count-1],this[0]);
            if (i< 0) return new Line2D(this[Count - 1], this[0]); 
            return new Line2D(this[i],this[i+1]);
        }
        private bool isClosed;
        /// <summary>
        /// 是否闭合
        /// </summary>
        public bool Closed
        {
            get { return isClosed; }
            // Created() runs only when the flag actually changes; Width follows the same rule.
            set { if (isClosed == value) return; isClosed = value; if (Document != null) Created(); }
        }

        double nWidth;
        /// <summary>
        /// 宽度
        /// </summary>
        public double Width
        {
            get
            {
                return nWidth;
            }
            set
            {
                if (nWidth == value) return;
                nWidth = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 添加点
        /// </summary>
        /// <param name="x"></param>
        /// <param name="y"></param>
        public void  AddPoint(double x,double y)
        {
            Coordinates.Add(new Point2D(x,y,0));

            if (Document != null) Created();
        }
        //添加点
        public void AddPoint(Point2D pt)
        {
            Coordinates.Add(pt);
            if (Document != null) Created();
        }
        //插入点
        public void Insert(int i, Point2D pt)
        {
            // An index past the end appends through AddPoint; otherwise List.Insert shifts the
            // later points up by one.
            if (i > Count - 1) AddPoint(pt);
            else Coordinates.Insert(i, pt);
            if (Document != null) Created();
        }
        /// <summary>
        /// 屏幕显示UI
        /// </summary>
        public override void DrawShow()
        {
            // Fewer than two points draw nothing, including the wide outline.
            if (Count < 2) return;

            // GL_LINE_LOOP adds the last-to-first edge for closed polylines; GL_LINE_STRIP leaves
            // it open.
            if (isClosed) VGL.glBegin(VGL.GL_LINE_LOOP);
            else VGL.glBegin(VGL.GL_LINE_STRIP);

            for (int i = 0; i < Count; i++)
            {
                VGL.glVertex2d(this[i].X, this[i].Y);
            } 
            VGL.glEnd();

            //当宽度不大于1时;
            if (nWidth <= 1) return;

            // LE holds the cross line from the previous vertex. L0 keeps the one from vertex 0 so
            // a closed outline can be finished at the last vertex.
            Line2D L0 = default(Line2D);
            Line2D LE = default(Line2D);

            // Each wide segment is filled as a quadrilateral between the cross lines
            // RLibrary.TurnAngle returns at its two end vertices. Vertex i's line is computed once
            // and reused as the start of the next quad.
            for (int i = 0; i < Count; i++)
            {
                if (i == 0)
                {
                    if (isClosed && Count > 2)
                    {
                        // Closed with three or more points: vertex 0 sits between the last point
                        // and point 1.
                        LE = RLibrary.TurnAngle(this[Count - 1], this[0], this[1], nWidth);
                        L0 = LE;
                    }
                    else LE = RLibrary.TurnAngle(this[1], this[0], this[1], nWidth).Reverse();
                     
                }
                else
                {
                    Line2D nLine;
                    // At an open end the single neighbour is passed as both previous and next
                    // point, mirroring the reversed start-line call at vertex 0.
                    if (i == Count - 1)
                    {
                        // For a closed outline, an extra quad joins the last vertex's cross line
                        // to L0, filling the closing segment.
                        if (isClosed && Count>2){

                            nLine = RLibrary.TurnAngle(this[Count - 2], this[Count - 1], this[0], nWidth); 
                            VGL.glBegin(VGL.GL_POLYGON); 
                            VGL.glVertex2d(L0.X1, L0.Y1);
                            VGL.glVertex2d(nLine.X1, nLine.Y1);
                            VGL.glVertex2d(nLine.X2, nLine.Y2);
                            VGL.glVertex2d(L0.X2, L0.Y2);
                            VGL.glEnd();
                        }
                        else nLine = RLibrary.TurnAngle(this[Count-2], this[Count - 1], this[Count - 2], nWidth); 
                    }
                    else nLine = RLibrary.TurnAngle(this[i - 1], this[i], this[i + 1], nWidth);

                    // Quad for segment i-1 to i, from the previous cross line to this one; LE then
                    // advances to this vertex.
                    VGL.glBegin(VGL.GL_POLYGON); 
                    VGL.glVertex2d(LE.X1, LE.Y1);
                    VGL.glVertex2d(nLine.X1, nLine.Y1);
                    VGL.glVertex2d(nLine.X2, nLine.Y2);
                    VGL.glVertex2d(LE.X2, LE.Y2);
                    VGL.glEnd(); 
                    LE = nLine;
                }
            }
        }

        //移动点;
        public override void Move( double x, double y, double z)
        {
            // Shifts each point by x and y; z is not applied. Each write goes through the indexer
            // setter, which itself may call Created().
            for (int i = 0; i < Count; i++)
            {
                Point2D p3 = this[i]; 
                p3.X += x;
                p3.Y += y;
                this[i] = p3;
            }
            if (Document != null) Created();
        }
        public override string ToString()
        {
            // Yields the points joined by ↓, then the width, the closed flag and the base Data()
            // text, comma-separated.
            string TEXT = "{0},{1},{2},{3}";

            var S = Coordinates.Select(p => p.ToString()).ToArray();
            string t = string.Join("↓", S);
            return string.Format(TEXT, t, this.Width, isClosed.ToString(), Data());
        }

        /// <summary>
        /// 以XML节点形式实例化
        /// </summary>
        /// <param name="Node">标准类型的XML文档节点</param>
        public Polyline(XmlNode Node)
        {
            Coordinates = new List<Point2D>();
            // CoorS holds a flat list of numbers read as x,y pairs, as in the params double
            // constructor.
            double[] dpp  = ZAN.StrToArr<double>(ZAN.AttrVal<string>(Node, "CoorS"));
            for (int i=0;i<dpp.Length;i+=2)
            {
                double x =dpp[i];
                double y = dpp[i + 1];
                Coordinates.Add(new Point2D(x,y,0));
            }
            // Width goes through its property, while Closed is written straight to the field,
            // skipping its setter.
            this.Width = ZAN.AttrVal<double>(Node, "Width");
            isClosed = ZAN.AttrVal<bool>(Node, "Closed");

            this.Layer = ZAN.AttrVal<string>(Node, "Layer");
            this.Color = ZAN.AttrVal<string>(Node, "Color");
        }

        /// <summary>
        /// 计算包裹盒
        /// </summary>
        /// <returns></returns>
        public override Box2D DBox()
        {
            // Four passes over the points give the axis-aligned bounds. Min on an empty list
            // throws InvalidOperationException.
            double xmin = Coordinates.Min(P => P.X);
            double ymin = Coordinates.Min(P => P.Y);
            double xmax = Coordinates.Max(P => P.X);
            double ymax = Coordinates.Max(P => P.Y);
            return new Box2D(xmin, ymin, xmax, ymax);
        }

        /// <summary>
        /// 判断对象是否被包裹盒选择的依据
        /// 选择框选择供
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override bool Select(Box2D e)
        {
            // There are Count - 1 segments, plus the closing one when closed. For 3 closed points
            // these are (0,1), (1,2) and (2,0); the last is reached because this[3] reads point 0.
            if (Count < 2) return false;
            int nCount = Count - 1;
            if (isClosed) nCount += 1;
            for (int i = 0; i < nCount; i++)
            {
                if (e.Intersection(new Line2D(this[i], this[i + 1]))) return true;
            }
            return false;
        }
        /// <summary>
        /// Like Select, but a vertex lying in the box also counts as a hit.
        /// </summary>
        public override bool LBoxSelect(Box2D e)
        {
            if (Count < 2) return false;
            int nCount = Count - 1;
            if (isClosed) nCount += 1;
            for (int i = 0; i < nCount; i++)
            {
                if (e.Intersection(new Line2D(this[i], this[i + 1]))) return true;
                if (e.Intersection(this[i])) return true;
            }
            return false;
        }


        /// <summary>
        /// 端点捕捉
        /// </summary>
        /// <param name="e">搜索方框</param>
        /// <param name="p"></param>
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // Vertices take priority: any vertex in the box is returned as an end catch before
            // midpoints are tried.
            if (Count < 2) return null;
            for (int i = 0; i < Count; i++)
            {
                if (e.Intersection(this[i])) return new CatchEndPoint(this[i]);
            }

            int nCount = Count - 1;
            if (isClosed) nCount += 1;

            for (int i = 0; i < nCount; i++)
            {
                // Midpoint of segment i, including the closing segment when closed. For example,
                // (0,0)-(10,4) gives (5,2).
                double x = (this[i].X + this[i + 1].X) / 2;
                double y = (this[i].Y + this[i + 1].Y) / 2;

                if (e.Intersection(new Point2D(x,y,0))) return new CatchMidpoint(x, y);
            }

            return null;
        }
        /// <summary>
        /// 距离最近捕捉
        /// </summary>
        /// <param name="e"></param>
        /// <returns></returns>
        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {

            // Returns the point Line2D.RecentlyPt computes from p on the first segment that
            // crosses the box. With fewer than two points, nCount is at most 0 and the result is
            // null.
            int nCount = Count - 1;
            if (isClosed) nCount += 1;

            for (int i = 0; i < nCount; i++)
            {
                Line2D l = new Line2D(this[i], this[i + 1]);
                if (e.Intersection(l))
                {
                    Point2D nP = l.RecentlyPt(p);
                    return new CatchLatelyPoint(nP);
                }
            }
            return null;
        }
        /// <summary>
        /// 查询交点捕捉对象
        /// </summary>
        /// <param name="e"></param>
        /// <param name="es"></param>
        public override void FindInterCatch(Box2D e, List<Line2D> es)
        {
            // Only the first segment crossing the box is added to es; the segments after it are
            // not checked.
            if (Count < 2) return;
            int nCount = Count - 1;
            if (isClosed) nCount += 1;
            for (int i = 0; i < nCount; i++)
            {
                Line2D L = new Line2D(this[i], this[i + 1]);
                if ( e.Intersection(L))
                {
                    es.Add(L);
                    return;
                }
            }
        }

        /// <summary>
        /// 实体转2进制内存
        /// </summary>
        /// <param name="BytS"></param>
        public override void  GetBytes(List<Byte> BytS,Dictionary<string, int> LayerS,Dictionary<Color3ub, int> ColorS)
        {
            // Record layout: a type byte 2, then an Int32 payload length, then the payload. For 3
            // points the payload is the base bytes plus 1 closed byte, 8 width bytes, 4 count
            // bytes and 3 encoded points.
            BytS.Add(2);

            // The payload is built in its own list so its size is known before it is written after
            // the length.
            List<Byte> LB = new List<byte>();
            base.GetBytes(LB, LayerS, ColorS);

            LB.Add(isClosed?((byte)1):((byte)0));
            LB.AddRange(BitConverter.GetBytes(this.Width));
            LB.AddRange(BitConverter.GetBytes(this.Count));
            for (int i = 0; i < Count; i++)
            {
                LB.AddRange(Coordinates[i].Bytes);
            }
            BytS.AddRange(BitConverter.GetBytes(LB.Count));
            BytS.AddRange(LB);
        }
        public Polyline(byte[] BytS, ref int st, List<string> LayerS,List<Color3ub> ColorS)
        {
            Coordinates = new List<Point2D>();

            // Expects st at an Int32 layer index, then an Int32 color index, then the closed byte,
            // 8-byte width, Int32 point count and points, in the order GetBytes adds them. On
            // return, st is just past the last point.
            int nLayer = BitConverter.ToInt32(BytS, st); st += 4;
            int nColor = BitConverter.ToInt32(BytS, st); st += 4;
            // The indices look up the lists passed in; an index outside them throws
            // ArgumentOutOfRangeException.
            Layer = LayerS[nLayer];
            Color = ColorS[nColor];
            byte ISC= BytS[st]; isClosed =(ISC==0?false:true); st += 1;
            // Width is set on the field, so the property's Created() call is skipped.
            nWidth = BitConverter.ToDouble (BytS, st); st += 8;
            int nCoo = BitConverter.ToInt32(BytS, st); st += 4;
            for (int i = 0; i < nCoo; i++)
            {
                Coordinates.Add(new Point2D(BytS, ref st));
            }
        }
        /// <summary>
        /// 判断点是否在多段线围成的区域内
        /// </summary>
        /// <param name="Pt"></param>
        /// <returns></returns>
        public override bool isAbove(Point2D Pt)
        {
            // Even-odd test: counts the edges crossed by a horizontal segment running right from
            // Pt. The loop runs to Count, and this[Count] reads point 0, so the last-to-first edge
            // is tested whether or not Closed is set.
            int num = 0;
            for (int i = 0; i < Count; i++)
            {
                Point2D pt1 = this[i]; Point2D pt2 = this[i + 1];
                if (Pt.Y >= Math.Min(pt1.Y, pt2.Y) && Pt.Y <= Math.Max(pt1.Y, pt2.Y))
                {
                    double XX = Math.Max(pt1.X, pt2.X);
                    if (Pt.X < XX)
                    {
                        // The test segment ends 50 units past the edge's rightmost X so that it
                        // reaches across the edge.
                        Line2D LL = new Line2D(Pt, new Point2D(XX + 50, Pt.Y, 0));
                        Line2D SM = new Line2D(pt1, pt2);
                        if (LL.Intersect(SM) > 0) num++;
                    }
                }
            }
            // Square (0,0),(10,0),(10,10),(0,10) with Pt (5,5): only edge (10,0)-(10,10) passes
            // both checks and is crossed, so num is 1 and the result is true.
            if (num == 0) return false;
            if (num % 2 == 0) return false;
            return true;
        }

        /// <summary>
        /// 求偏移点
        /// </summary>
        /// <param name="u"></param>
        /// <returns></returns>
        public Point2D[] Offset(double u)
        {

            //求偏移点;
            Point2D[] pt = new Point2D[Count];

            // Offset copy of every segment, including the closing one, since Line(Count - 1)
            // returns it.
            Line2D[] LLS = new Line2D[Count];
            for (int i = 0; i < Count; i++)
            {
                LLS[i] = Line(i).Offset(u);
            }
            // Corner i is where the two offset segments meeting there intersect. The exception is
            // when Line2D.Intersect returns 1 for the original neighbouring segments; then the
            // offset segment's start point is used.
            for (int i = 0; i < Count - 1; i++)
            {
                // The open start takes the first offset segment's own start point.
                if (i == 0) pt[0] = LLS[0].StartPoint;
                else
                {
                    Line2D SI = Line(i);
                    if (SI.Intersect(Line(i - 1)) == 1) pt[i] = LLS[i].StartPoint;
                    else pt[i] = LLS[i].IntersectPt(LLS[i - 1]);
                }
                // The final point is the end of the offset of the last open segment.
                if (i == Count - 2) pt[Count - 1] = LLS[Count - 2].EndPoint;
            }

            if (isClosed) {
                
                // Line(Count) is the closing segment, because Line clamps any index of Count - 1
                // or more to it.
                Line2D LI = Line(Count);

                // For closed outlines, both end points are recomputed as corners with the closing
                // segment's offset.
                if (LI.Intersect(Line(0)) != 1) pt[0] = LLS[0].IntersectPt(LLS[Count - 1]);

                if (Line(Count).Intersect(Line(Count - 2)) != 1) pt[Count - 1] = LLS[Count - 1].IntersectPt(LLS[Count - 2]);
              }
            return pt;
        }

        #region 夹点操作
        /// <summary>
        /// One grip per vertex; the grip's ID is the vertex index that MovePinch writes to.
        /// </summary>
        public override void GetPinch(List<Pinch> Pinchs)
        {
            //添加夹点;
            for (int i = 0; i < Count; i++)
            {
                Pinchs.Add(new Pinch(this[i], i, MovePinch));
            }
        }
        //夹点移动 for循环里面用这个方法，不要用VAL P这个对象，因点实际是存储在this[p.Id]里面     
        void  MovePinch(Pinch p)
        {
            // Snaps the dragged grip to a neighbour's X or Y when within Document.ALIGNMENT. The
            // next neighbour is checked after the previous one, so it wins when both are close. If
            // ALIGNMENT were 0.5 and the previous X were 10, a drag to 10.3 lands on 10.
            double X = p.X; double Y = p.Y;

            // Neighbours come through the clamping indexer, so vertex 0 compares with the last
            // point and the last vertex with point 0.
            if (Math.Abs(this[p.ID - 1].X - X) < Document.ALIGNMENT) X = this[p.ID - 1].X;
            if (Math.Abs(this[p.ID - 1].Y - Y) < Document.ALIGNMENT) Y = this[p.ID - 1].Y;

            if (Math.Abs(this[p.ID + 1].X - X) < Document.ALIGNMENT) X = this[p.ID + 1].X;
            if (Math.Abs(this[p.ID + 1].Y - Y) < Document.ALIGNMENT) Y = this[p.ID + 1].Y;
            this[p.ID] = new Point2D(X, Y, 0);

            if (Document != null) Created();
        }
        #endregion

        public override Entity Copy()
        {
            // The points go into a new array, so the copy gets its own list; Color, Closed and
            // Width are then copied over.
            Point2D[] PS= Coordinates.Select(p => p).ToArray();
            Polyline PL = new Polyline(PS);
            PL.Color = Color;
            PL.Closed = Closed;
            PL.Width = Width;
            return PL;
        }

        //LISP输出;(x 中心的x坐标,y 中心的y坐标);layer;
        public override string LispText(double x, double y, string layer)
        {
            // Fewer than two points produce an empty string.
            if (Count < 2) return "";
            // Text1 is a format string: {0} is the color, {1} the point count, {2} the point list
            // and {3} the closed and layer text.
            string Text1 = RLispHeader.Head_PLineC + RLispHeader.Tail_PLineC;
            string mL = "(list {0} {1} {2}) ";
            string PTextC = "";
            if (Closed) PTextC =RLispHeader.Tail_PLineClosed;

            if (Layer != null && Layer != "") PTextC += RLispHeader.Head_Layer + Layer.Ltxt() + RLispHeader.Tail_Layer;
            string ColorText = ZAN.LispColor(Color);

            string Text3 = "";
            // Each point becomes "(list x y width) " shifted by the given centre. Point (1,2) with
            // centre (10,0) and width 0.5 gives (list 11 2 0.5).
            foreach (Point2D pt in Coordinates) Text3 += string.Format(mL, (pt.X + x).ToString(), (pt.Y + y).ToString(), nWidth.ToString());
            return string.Format(Text1, ColorText, Count.ToString(), Text3, PTextC);
        }

    }
}

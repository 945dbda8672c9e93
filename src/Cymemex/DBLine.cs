/*
 * A straight segment entity between two 3D points. It draws itself and answers box selection and
 * snap queries through a 2D Line2D built on demand from its two ends. It exposes its ends as grips
 * and writes or reads its binary record and a LISP command. Changes made through the point
 * setters, Move or a grip rebuild the display through Created only while the line belongs to a
 * drawing (Document set). Drawing, picking, Move and LISP output use only X and Y.
 */
using System;
using System.Collections.Generic;
using OpenGLV;

namespace Cymemex
{
    /// <summary>
    /// 直线类
    /// </summary>
    public class DBLine : Entity
    {
        private Point3D startPoint;     // 起点坐标
        private Point3D endPoint;       // 终点坐标

        /// <summary>
        /// 直线构造函数
        /// </summary>
        public DBLine(Point3D sp, Point3D ep)
        {
            startPoint = sp;
            endPoint = ep;
            // New lines start white; the byte constructor instead takes the colour from the file's
            // colour list.
            Color = Color3ub.White;
        }

        /// <summary>
        /// 直线起点
        /// </summary>
        public Point3D StartPoint
        {
            get { return startPoint; }
            set
            {
                // An equal value returns early, so reassigning the same point does not call
                // Created again.
                if (startPoint == value) return;
                startPoint = value;
                // Created runs only for a line that belongs to a drawing; a detached line just
                // keeps the new value.
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 直线终点
        /// </summary>
        public Point3D EndPoint
        {
            get { return endPoint; }
            set
            {
                if (endPoint == value) return;
                endPoint = value;
                if (Document != null) Created();
            }
        }

        /// <summary>
        /// 二维线段
        /// </summary>
        private Line2D Line
        {
            // Built fresh on every read, so each use reflects the current end points.
            get { return new Line2D(startPoint, endPoint); }
        }

        /// <summary>
        /// 显示表达式
        /// </summary>
        public override void DrawShow()
        {
            // Draws immediately in 2D without Z, in whatever colour is current; Drawing.DPaint
            // sets it for the rubber-band entity before calling this.
            ZAN.DrawLine(startPoint.X, startPoint.Y, endPoint.X, endPoint.Y);
        }

        /// <summary>
        /// 移动
        /// </summary>
        public override void Move(double x, double y, double z)
        {
            // Both ends shift by the same X and Y offset and z is not applied. Example:
            // (0,0)-(10,0) moved by (5,2) becomes (5,2)-(15,2).
            startPoint.X += x; startPoint.Y += y;
            endPoint.X += x; endPoint.Y += y;
            // The fields are changed directly rather than through the setters, so the rebuild is
            // requested once, here.
            if (Document != null) Created();
        }

        /// <summary>
        /// XY投影尺寸
        /// </summary>
        public override Box2D DBox()
        {
            return Line.Box;
        }

        /// <summary>
        /// Pick test: true when the segment passes through the box. Drawing uses it for
        /// single-click picks and double-click editing.
        /// </summary>
        public override bool Select(Box2D e)
        {
            return e.Intersection(Line);
        }

        /// <summary>
        /// Box-select test: true when the segment crosses the box or its start point lies inside
        /// it.
        /// </summary>
        public override bool LBoxSelect(Box2D e)
        {
            return e.Intersection(Line) || e.Intersection(startPoint);
        }

        /// <summary>
        /// 端点捕捉, 其次中点
        /// </summary>
        public override CatchPt FindEndCatch(Box2D e, Point2D p)
        {
            // The order sets priority: start point, then end point, then midpoint; p is not used.
            // Example: for (0,0)-(10,0) with a box around (5,0), both ends miss and a midpoint
            // catch at (5,0) is returned.
            if (e.Intersection(startPoint)) return new CatchEndPoint(startPoint);
            if (e.Intersection(endPoint)) return new CatchEndPoint(endPoint);
            Point2D m = Line.MidPoint;
            if (e.Intersection(m)) return new CatchMidpoint(m.X, m.Y);
            return null;
        }

        /// <summary>
        /// 距离最近捕捉
        /// </summary>
        public override CatchPt FindLatelyCatch(Box2D e, Point2D p)
        {
            // Returns the point of the segment nearest to p, but only if the segment passes
            // through the box.
            if (!e.Intersection(Line)) return null;
            return new CatchLatelyPoint(Line.RecentlyPt(p));
        }

        /// <summary>
        /// 查询交点捕捉对象
        /// </summary>
        public override void FindInterCatch(Box2D e, List<Line2D> es)
        {
            // Supplies the segment to Drawing.FindPoint, which intersects every pair of collected
            // segments.
            if (e.Intersection(Line)) es.Add(Line);
        }

        /// <summary>
        /// 夹点
        /// </summary>
        public override void GetPinch(List<Pinch> Pinchs)
        {
            // IDs 0 and 1 tell MovePinch which end a grip moves; both grips call back into this
            // line.
            Pinchs.Add(new Pinch(startPoint, 0, MovePinch));
            Pinchs.Add(new Pinch(endPoint, 1, MovePinch));
        }

        private void MovePinch(Pinch p)
        {
            // Goes through the property setters, so a moved grip triggers Created when the line is
            // in a drawing.
            if (p.ID == 0) StartPoint = p.Point;
            else EndPoint = p.Point;
        }

        /// <summary>
        /// 获取字节数组
        /// </summary>
        public override void GetBytes(List<byte> BytS, Dictionary<string, int> LayerS, Dictionary<Color3ub, int> ColorS)
        {
            // Type marker 1, matched by case 1 in Drawing.ReadFile.
            BytS.Add(1); // 直线标记

            // The body is gathered separately so its byte length can be written before it; a
            // reader can then skip the record by that length.
            List<byte> T = new List<byte>();

            // The base part goes first; the byte constructor expects the body to start with two
            // Int32 indices, for layer and colour.
            base.GetBytes(T, LayerS, ColorS);

            T.AddRange(startPoint.Bytes);
            T.AddRange(endPoint.Bytes);

            // Length prefix: an Int32 count of body bytes in BitConverter's byte order, followed
            // by the body itself.
            BytS.AddRange(BitConverter.GetBytes(T.Count));
            BytS.AddRange(T);
        }

        /// <summary>
        /// 从字节数组中构造DBLine对象
        /// </summary>
        public DBLine(byte[] BytS, ref int st, List<string> LayerS, List<Color3ub> ColorS)
        {
            // st points just past the type marker and length, which Drawing.ReadFile has already
            // consumed; each Int32 read advances it by 4.
            int L = BitConverter.ToInt32(BytS, st); st += 4;
            int C = BitConverter.ToInt32(BytS, st); st += 4;

            // The indices select from the lists read in the file header; an index outside them
            // throws.
            Layer = LayerS[L];
            Color = ColorS[C];

            // Point3D's byte constructor advances st past each point, so the two reads must stay
            // in this order.
            startPoint = new Point3D(BytS, ref st);
            endPoint = new Point3D(BytS, ref st);
        }

        /// <summary>
        /// 输出LISP文本
        /// </summary>
        public override string LispText(double x, double y, string layer)
        {
            // {0} to {3} are the offset end coordinates, {4} the colour text and {5} the optional
            // layer clause.
            String n = "(command \"_linea\" \"_non\" (list {0} {1}) \"_non\" (list {2} {3}) {4}{5})";
            String s = "";
            // The layer clause is added only for a non-empty layer name.
            if (Layer != null && Layer != "")
            {
                s = " \"_la\" \"" + Layer.Ltxt() + "\"";
            }
            String c = ZAN.LispColor(Color);
            // Coordinates are shifted by (x, y) before formatting; the text uses this line's own
            // Layer, not the layer argument.
            return string.Format(n, (startPoint.X + x).ToString(), (startPoint.Y + y).ToString(),
                (endPoint.X + x).ToString(), (endPoint.Y + y).ToString(), c, s);
        }
    }
}

/*
 * Provides an interactive move command for a drawing document, plus snap-point markers drawn with
 * OpenGL immediate-mode calls. MoveTool runs a small state machine in CF, driven by mouse and
 * typed input. Left clicks box-select entities. A right click with a selection arms the move. Two
 * left clicks, or one click and a typed distance, then give the offset that MoveEntity applies to
 * the selection. Apart from CF, all tool state lives on the shared Doc, whose DrawEntity serves as
 * either the rubber-band rectangle or the direction line. CatchPt holds a named point, and its
 * subclasses override Draw to outline markers scaled by z.
 */
using System;
using OpenGLV;

namespace Cymemex
{
    public class MoveTool : ToolBase
    {
        /// <summary>
        /// Step of the move: 0 while selecting, 1 after a right click waiting for the base point, 2
        /// while the direction line waits for a second point or a typed distance.
        /// </summary>
        int CF;

        /// <summary>
        /// Drops any pending pick and rubber-band shape so the tool starts in selection mode with
        /// the default prompt.
        /// </summary>
        public override void Initialization()
        {
            Doc.SeleEntity = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = "移动/拖拽";
        }

        public override void LMouseDown(int x, int y)
        {
            // While a move is armed, every left click is consumed here and never reaches the
            // selection code below.
            if (CF > 0)
            {
                if (CF == 1)
                {
                    // The base point comes from FindPoint, not the raw mouse; the zero-length line
                    // starting there becomes the direction line that MouseMove stretches.
                    Point2D p = Doc.FindPoint();
                    Doc.CoomString = "指定第二点";
                    Doc.DrawEntity = new DBLine(p, p);
                    Doc.SangPoint = new CatchPt(p, "");
                    CF = 2;
                }
                else
                {
                    // The offset is the second found point minus the line start; for example,
                    // start (2,3) and second point (7,1) move the selection by (5,-2).
                    if (Doc.DrawEntity is DBLine)
                    {
                        DBLine l = (DBLine)Doc.DrawEntity;
                        Point2D O = l.StartPoint;
                        Point2D P = Doc.FindPoint() - O;
                        MoveEntity(P.X, P.Y);
                    }
                    // Whether or not a move happened, the tool returns to selection mode.
                    Doc.DrawEntity = null;
                    Doc.SeleEntity = null;
                    CF = 0;
                    Doc.CursorV = 1;
                    Doc.CoomString = "移动/拖拽";
                }
                return;
            }
            if (Doc.DrawEntity == null)
            {
                // With no rubber band open, a click first tries selection with a default Box2D;
                // only when that reports nothing does a rectangle start at the mouse point.
                bool sel = Doc.BoxSeleObject(new Box2D());
                if (!sel)
                {
                    Doc.DrawEntity =
                        new Rectangular(Doc.MousePoint, Doc.MousePoint);
                }
            }
            else
            {
                // Second click of a box selection: the rectangle's box, stretched by MouseMove,
                // does the selecting, then the band is dropped.
                Box2D box = Doc.DrawEntity.DBox();
                Doc.BoxSeleObject(box);
                Doc.DrawEntity = null;
            }
        }

        public override void RMouseDown(int x, int y)
        {
            // A right click cancels an armed move without moving anything.
            if (CF > 0)
            {
                Doc.CursorV = 1;
                Doc.CoomString = "移动/拖拽";
                Doc.DrawEntity = null;
                Doc.SeleEntity = null;
                CF = 0;
                return;
            }
            // With nothing selected, a right click leaves the tool by clearing Doc.Tool and
            // repainting.
            if (Doc.Selections.Count == 0)
            {
                Doc.Tool = null;
                Doc.DPaint();
                return;
            }
            Doc.CursorV = 2;
            Doc.CoomString = "指定移动方向";
            CF = 1;
        }

        public override void MouseMove(int x, int y)
        {
            // Only the end point follows the mouse, so the start stays anchored for both shapes.
            if (Doc.DrawEntity is Rectangular)
                (Doc.DrawEntity as Rectangular).EndPoint = Doc.MousePoint;
            if (Doc.DrawEntity is DBLine)
                (Doc.DrawEntity as DBLine).EndPoint = Doc.MousePoint;
            // The return value of FindPoint is not used here.
            if (CF > 0)
                Doc.FindPoint();
            Doc.DPaint();
        }

        public override void InputEvent(String e)
        {
            // Typed input counts only while the direction line exists, that is, after the base
            // point was picked.
            if(Doc.DrawEntity is DBLine)
            {
                // The sign of the input is dropped; the direction comes from the line's dominant
                // axis instead.
                double o = Math.Abs(ZAN.CDbl(e));
                DBLine a = (DBLine)Doc.DrawEntity;
                Point3D A = a.EndPoint - a.StartPoint; 
                // A line from (0,0) to (-8,3) with input 5 has 8 > 3 and a negative X, so the move
                // is (-5,0); equal magnitudes or a zero-length line fall to the Y branch.
                if (Math.Abs(A.X) > Math.Abs(A.Y))
                {
                    if (A.X < 0)
                        o *= -1;
                    MoveEntity(o, 0);
                }
                else
                {
                    if (A.Y < 0)
                        o *= -1;
                    MoveEntity(0, o);
                }
                Doc.DrawEntity = null;
                Doc.SeleEntity = null;
                CF = 0;
                Doc.CursorV = 1;
                Doc.CoomString = "移动/拖拽";
                Doc.DPaint();
            }
        }

        /// <summary>
        /// Shifts each selected entity by (x, y, 0), then records one Recovery entry for the whole
        /// selection holding the negated offset, so a move by (10,-3) stores (-10,3).
        /// </summary>
        void MoveEntity(double x,double y)
        {
            for (int n = 0; n < Doc.Selections.Count; ++n)
            {
                Doc.Selections[n].Move(x, y, 0);
            }
            Doc.Record_L_Add(new Recovery(Doc,
                Doc.Selections,
                new Point2D(-x, -y),
                Recovery.DBObjectMethod.Move));
        }
    }

    /// <summary>
    /// A named 2D point; the base Draw draws nothing, so only subclasses show a marker.
    /// </summary>
    public class CatchPt
    {
        public double X;
        public double Y;
        public String Name;

        /// <summary>
        /// Builds a new Point2D on each read, so a held value does not follow later moves.
        /// </summary>
        public Point2D Point
        {
            get
            {
                return new Point2D(X, Y);
            }
        }

        public virtual void Draw(double z)
        {
            
        }

        public CatchPt(double nx, double ny, String n)
        {
            X = nx;
            Y = ny;
            Name = n;
        }
        public CatchPt(Point2D pt, String n)
        {
            X = pt.X;
            Y = pt.Y;
            Name = n;
        }
        public CatchPt()
        {
        }

        public void Move(Point2D p)
        {
            X += p.X; Y += p.Y;
        }
    }



    /// <summary>
    /// Two concentric squares with half-widths 5z and 4z; z = 2 draws 20- and 16-unit squares as a
    /// doubled outline.
    /// </summary>
    public class CatchEndPoint : CatchPt
    {
        public CatchEndPoint(Point2D pt) : base(pt, "端点") { }

        public override void Draw(double z)
        {
            double H = 5 * z;
            OpenGLV.VGL.glColor3ub(255, 127, 0);
            OpenGLV.VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X - H, Y - H);
            VGL.glVertex2d(X - H, Y + H);
            VGL.glVertex2d(X + H, Y + H);
            VGL.glVertex2d(X + H, Y - H);
            VGL.glEnd();
            H = 4 * z;
            OpenGLV.VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X - H, Y - H);
            VGL.glVertex2d(X - H, Y + H);
            VGL.glVertex2d(X + H, Y + H);
            VGL.glVertex2d(X + H, Y - H);
            VGL.glEnd();
        }
    }
    /// <summary>
    /// Two triangles meet at the point like an hourglass; a second pair with half-size 4z, whose
    /// tips are pulled in by z, doubles each outline.
    /// </summary>
    public class CatchLatelyPoint : CatchPt
    {
        public CatchLatelyPoint(Point2D pt) : base(pt, "最近点") { }

        public override void Draw(double z)
        {
            double H = 5 * z;
            OpenGLV.VGL.glColor3ub(255, 127, 0);
            OpenGLV.VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X, Y);
            VGL.glVertex2d(X - H, Y + H);
            VGL.glVertex2d(X + H, Y + H);
            VGL.glEnd();
            VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X, Y);
            VGL.glVertex2d(X - H, Y - H);
            VGL.glVertex2d(X + H, Y - H);
            VGL.glEnd();
            H = 4 * z;
            VGL.glColor3ub(255, 127, 0);
            VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X, Y + z);
            VGL.glVertex2d(X - H, Y + H);
            VGL.glVertex2d(X + H, Y + H);
            VGL.glEnd();
            VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X, Y - z);
            VGL.glVertex2d(X - H, Y - H);
            VGL.glVertex2d(X + H, Y - H);
            VGL.glEnd();
        }
    }
    /// <summary>
    /// Two nested triangles with the apex above the point, half-widths 5z and 4z.
    /// </summary>
    public class CatchMidpoint : CatchPt
    {
        public CatchMidpoint(double x, double y) : base(x, y, "中点") { }

        public override void Draw(double z)
        {
            double H = 5 * z;
            OpenGLV.VGL.glColor3ub(255, 127, 0);
            OpenGLV.VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X - H, Y - H);
            VGL.glVertex2d(X, Y + H);
            VGL.glVertex2d(X + H, Y - H);
            VGL.glEnd();
            H = 4 * z;
            OpenGLV.VGL.glBegin(VGL.GL_LINE_LOOP);
            VGL.glVertex2d(X - H, Y - H);
            VGL.glVertex2d(X, Y + H);
            VGL.glVertex2d(X + H, Y - H);
            VGL.glEnd();
        }
    }
    /// <summary>
    /// Four strokes in two pairs, offset by H - G = 0.5z, draw a thickened X across the point.
    /// </summary>
    public class CatchIntersection : CatchPt
    {
        public CatchIntersection(Point2D pt) : base(pt, "交点") { }

        public override void Draw(double z)
        {
            double H = 6 * z;
            double G = 5.5 * z;
            VGL.glColor3ub(255, 127, 0);
            VGL.glBegin(VGL.GL_LINE_STRIP);
            VGL.glVertex2d(X - H, Y - G);
            VGL.glVertex2d(X + G, Y + H);
            VGL.glEnd();
            VGL.glBegin(VGL.GL_LINE_STRIP);
            VGL.glVertex2d(X - G, Y - H);
            VGL.glVertex2d(X + H, Y + G);
            VGL.glEnd();
            VGL.glBegin(VGL.GL_LINE_STRIP);
            VGL.glVertex2d(X - H, Y + G);
            VGL.glVertex2d(X + G, Y - H);
            VGL.glEnd();
            VGL.glBegin(VGL.GL_LINE_STRIP);
            VGL.glVertex2d(X - G, Y + H);
            VGL.glVertex2d(X + H, Y - G);
            VGL.glEnd();
        }
    }
    /// <summary>
    /// The first strip outlines a z-thick L along the left and bottom of a 12z square; the second
    /// outlines a z-thick corner in the lower-left quadrant whose outer corner is the point.
    /// </summary>
    public class CatchVertical : CatchPt
    {
        public CatchVertical(Point2D pt) : base(pt, "垂足") { }

        public override void Draw(double z)
        {
            double H = 6 * z;
            double G = 5 * z;
            VGL.glColor3ub(255, 127, 0);
            VGL.glBegin(VGL.GL_LINE_STRIP);
            VGL.glVertex2d(X - H, Y + H);
            VGL.glVertex2d(X - H, Y - H);
            VGL.glVertex2d(X + H, Y - H);
            VGL.glVertex2d(X + H, Y - G);
            VGL.glVertex2d(X - G, Y - G);
            VGL.glVertex2d(X - G, Y + H);
            VGL.glEnd();
            VGL.glBegin(VGL.GL_LINE_STRIP);
            VGL.glVertex2d(X - H, Y);
            VGL.glVertex2d(X, Y);
            VGL.glVertex2d(X, Y - H);
            VGL.glVertex2d(X - z, Y - H);
            VGL.glVertex2d(X - z, Y - z);
            VGL.glVertex2d(X - H, Y - z);
            VGL.glEnd();
        }
    }
}

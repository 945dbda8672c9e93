/*
 * Static drawing and utility helpers for the program. The drawing methods set the colour with
 * glColor3ub and then emit immediate-mode OpenGL primitives through OpenGLV.VGL, so they need a
 * current GL context and must not be called between another glBegin/glEnd pair. Wide polylines are
 * built from a one-pixel outline plus quads, using the cross-section that RLibrary.TurnAngle
 * returns at each vertex. Filled areas come from GL_POLYGON, from a scanline band fill, or from
 * triangles returned by a native Fill library. The Get* readers share a ref offset that each one
 * advances, so they must be called in the same order the fields were written; the remaining
 * helpers handle XML, keys, sorting, compression, rounding and Lisp text.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Text;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using System.Security;
using System.Runtime.InteropServices;
using System.Drawing;
using System.Windows.Forms;
using System.Drawing.Text;

namespace Cymemex
{
    /// <summary>
    /// Declared static so the string, XmlNode and Color3ub helpers below can be extension methods.
    /// </summary>
    public static class ZAN
    {
        /// <summary>
        /// KeyCodeToChar calls this with map type 2, which translates a virtual-key code to its
        /// unshifted character and returns 0 when the key has none.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int MapVirtualKey(uint uCode, uint uMapType);

        /// <summary>
        /// isKeyDown treats any nonzero result as pressed, and that includes the low-order "pressed
        /// since the last call" bit.
        /// </summary>
        [DllImport("User32.dll")]
        private static extern int GetAsyncKeyState(uint Key);
        #region 库宏定义及调用声明
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool PostMessage(IntPtr hWnd, uint Msg, int wParam, int lParam);
        [DllImport("user32.dll")]
        public static extern int SetForegroundWindow(IntPtr hWnd);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern bool SendMessage(IntPtr hWnd, int Msg, IntPtr wParam, string lParam);
        [DllImport("user32.dll", SetLastError = true)]
        public static extern int PostThreadMessage(int idThread, int msg, IntPtr wParam, string lParam);
        [DllImport("user32.dll")]
        //通过窗口类名与窗口标题匹配C的窗口句柄  
        public static extern IntPtr FindWindow(string lpClassName, string lpWindowName);
        [DllImport("user32.dll")]
        public static extern int OpenIcon(IntPtr hWnd);
        [DllImport("user32.dll")]
        public static extern bool IsIconic(IntPtr hWnd);

        /// <summary>
        /// The same native Fill entry point is built for 32-bit and 64-bit processes.
        /// DrawFillPolyline reads f back as a triangle count and reads the returned pointer as
        /// pairs of doubles.
        /// </summary>
        [DllImport("poly2triX32.dll", EntryPoint = "Fill")]
        public static extern IntPtr Fill32(Point2D[] v, int len, ref int f);
        [DllImport("poly2triX64.dll", EntryPoint = "Fill")]
        public static extern IntPtr Fill64(Point2D[] v, int len, ref int f);
        #endregion

        #region 各种图形函数
        /// <summary>
        /// Emits one GL_LINES segment in whatever colour is current.
        /// </summary>
        public static void DrawLine(double x1, double y1, double x2, double y2)
        {
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINES);
            OpenGLV.VGL.glVertex2d(x1, y1);
            OpenGLV.VGL.glVertex2d(x2, y2);
            OpenGLV.VGL.glEnd();
        }
        /// <summary>
        /// t is the glLineStipple repeat factor and f is the 16-bit on/off pattern. Dashing applies
        /// only when both are positive, and stippling is switched off again so that later lines are
        /// drawn solid.
        /// </summary>
        public static void DrawLine(Color3ub Color, double x1, double y1, double x2, double y2, int t = 0, ushort f = 0)
        {
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            if (t > 0 && f > 0)
            {
                OpenGLV.VGL.glLineStipple(t, f);
                OpenGLV.VGL.glEnable(OpenGLV.VGL.GL_LINE_STIPPLE);
                DrawLine(x1, y1, x2, y2);
                OpenGLV.VGL.glDisable(OpenGLV.VGL.GL_LINE_STIPPLE);
            }
            else
            {
                DrawLine(x1, y1, x2, y2);
            }
        }

        public static void DrawLine(Color3ub Color, Point2D sp,Point2D ep, int t = 0, ushort f = 0)
        {
            DrawLine(Color, sp.X, sp.Y, ep.X, ep.Y, t, f);
        }

        /// <summary>
        /// ps holds interleaved x,y values, so four values are the minimum (two points); c closes
        /// the shape back to the first point. A hairline outline is always drawn first. When w is
        /// above 1, a quad is filled between the cross-sections TurnAngle returns at consecutive
        /// vertices, which turns the path into a band of width w.
        /// </summary>
        private static void DrawLineS(double[] ps, double w,bool c)
        {
            if (ps.Length < 4) return;
            if (c)
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_LOOP);
            else
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_STRIP);
            for (var i = 0; i < ps.Length; i += 2)
            {
                OpenGLV.VGL.glVertex2d(ps[i], ps[i + 1]);
            }
            OpenGLV.VGL.glEnd();
            // A width of 1 or less gets only the hairline above.
            if (w <= 1) return;
            // D holds the cross-section at the previous vertex, which is where the next quad
            // starts. B keeps the first vertex's cross-section so the closing segment of a loop
            // can end on it.
            Line2D B = new Line2D();Line2D D = new Line2D();
            for (var i = 0; i < ps.Length; i += 2)
            {
                Line2D A;
                if (i == 0)
                {
                    // In a closed shape with at least three points, the last point acts as the
                    // predecessor of the first. Otherwise the open start passes the next point as
                    // both neighbours, and the result is reversed because that neighbour lies
                    // ahead of the vertex rather than behind it.
                    if (c && ps.Length > 4)
                    {
                        D = RLibrary.TurnAngle(new Point2D(ps[ps.Length - 2], ps[ps.Length - 1]), new Point2D(ps[0], ps[1]), new Point2D(ps[2], ps[3]), w);
                        B = D;
                    }
                    else
                    {
                        D = RLibrary.TurnAngle(new Point2D(ps[2], ps[3]), new Point2D(ps[0], ps[1]), new Point2D(ps[2], ps[3]), w).Reverse();
                    }
                }
                else
                {
                    A = new Line2D();
                    // At the last vertex of a closed shape, the wrap-around to the first point is
                    // used and an extra quad from B to A fills the closing segment. At an open
                    // end, the previous point is passed as both neighbours.
                    if (i == (ps.Length - 2))
                    {
                        if (c && ps.Length > 4)
                        {
                            A = RLibrary.TurnAngle(new Point2D(ps[ps.Length - 4], ps[ps.Length - 3]), new Point2D(ps[ps.Length - 2], ps[ps.Length - 1]), new Point2D(ps[0], ps[1]), w);
                            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_POLYGON);
                            OpenGLV.VGL.glVertex2d(B.X1, B.Y1);
                            OpenGLV.VGL.glVertex2d(A.X1, A.Y1);
                            OpenGLV.VGL.glVertex2d(A.X2, A.Y2);
                            OpenGLV.VGL.glVertex2d(B.X2, B.Y2);
                            OpenGLV.VGL.glEnd();
                        }
                        else
                        {
                            A = RLibrary.TurnAngle(new Point2D(ps[ps.Length - 4], ps[ps.Length - 3]), new Point2D(ps[ps.Length - 2], ps[ps.Length - 1]), new Point2D(ps[ps.Length - 4], ps[ps.Length - 3]), w);
                        }
                    }
                    else
                    {
                        // Interior vertex: its real predecessor and successor give the joint.
                        A = RLibrary.TurnAngle(new Point2D(ps[i - 2], ps[i - 1]), new Point2D(ps[i], ps[i + 1]), new Point2D(ps[i + 2], ps[i + 3]), w);
                    }
                    // Each quad joins the previous cross-section to the current one. With three
                    // open points, for example, i=2 and i=4 give two quads, one per segment. D
                    // then becomes A so the next quad starts where this one ended.
                    OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_POLYGON);
                    OpenGLV.VGL.glVertex2d(D.X1, D.Y1);
                    OpenGLV.VGL.glVertex2d(A.X1, A.Y1);
                    OpenGLV.VGL.glVertex2d(A.X2, A.Y2);
                    OpenGLV.VGL.glVertex2d(D.X2, D.Y2);
                    OpenGLV.VGL.glEnd();
                    D = A;
                }
            }
        }
        /// <summary>
        /// Same algorithm as the interleaved-array overload, but takes Point2D values; two points
        /// are the minimum.
        /// </summary>
        private static void DrawLineS(Point2D[] ps, double w, bool c)
        {
            if (ps.Length < 2) return;
            if (c)
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_LOOP);
            else
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_STRIP);
            for (var i = 0; i < ps.Length; i++)
            {
                OpenGLV.VGL.glVertex2d(ps[i].X, ps[i].Y);
            }
            OpenGLV.VGL.glEnd();

            if (w <= 1) return;
            Line2D B = new Line2D(); Line2D D = new Line2D();
            for (var i = 0; i < ps.Length; i++)
            {
                Line2D A;
                if (i == 0)
                {
                    if (c && ps.Length > 2)
                    {
                        D = RLibrary.TurnAngle(ps[ps.Length - 1], ps[0], ps[1], w);
                        B = D;
                    }
                    else
                    {
                        D = RLibrary.TurnAngle(ps[1], ps[0], ps[1], w).Reverse();
                    }
                }
                else
                {
                    A = new Line2D();
                    if (i == (ps.Length - 1))
                    {
                        if (c && ps.Length > 2)
                        {
                            A = RLibrary.TurnAngle(ps[ps.Length - 2], ps[ps.Length - 1], ps[0], w);
                            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_POLYGON);
                            OpenGLV.VGL.glVertex2d(B.X1, B.Y1);
                            OpenGLV.VGL.glVertex2d(A.X1, A.Y1);
                            OpenGLV.VGL.glVertex2d(A.X2, A.Y2);
                            OpenGLV.VGL.glVertex2d(B.X2, B.Y2);
                            OpenGLV.VGL.glEnd();
                        }
                        else
                        {
                            A = RLibrary.TurnAngle(ps[ps.Length - 2], ps[ps.Length - 1], ps[ps.Length - 2], w);
                        }
                    }
                    else
                    {
                        A = RLibrary.TurnAngle(ps[i - 1], ps[i], ps[i + 1], w);
                    }
                    OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_POLYGON);
                    OpenGLV.VGL.glVertex2d(D.X1, D.Y1);
                    OpenGLV.VGL.glVertex2d(A.X1, A.Y1);
                    OpenGLV.VGL.glVertex2d(A.X2, A.Y2);
                    OpenGLV.VGL.glVertex2d(D.X2, D.Y2);
                    OpenGLV.VGL.glEnd();
                    D = A;
                }
            }
        }
        /// <summary>
        /// List version of the same band construction. A closed list of n points (n &gt; 2)
        /// produces n quads, and an open list produces n-1.
        /// </summary>
        private static void DrawLineS(List<Point2D> ps, double w, bool c)
        {
            if (ps.Count < 2) return;
            if (c)
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_LOOP);
            else
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_STRIP);
            for (var i = 0; i < ps.Count; i++)
            {
                OpenGLV.VGL.glVertex2d(ps[i].X, ps[i].Y);
            }
            OpenGLV.VGL.glEnd();
            if (w <= 1) return;
            Line2D B = new Line2D(); Line2D D = new Line2D();
            for (var i = 0; i < ps.Count; i++)
            {
                Line2D A;
                if (i == 0)
                {
                    if (c && ps.Count > 2)
                    {
                        D = RLibrary.TurnAngle(ps[ps.Count - 1], ps[0], ps[1], w);
                        B = D;
                    }
                    else
                    {
                        D = RLibrary.TurnAngle(ps[1], ps[0], ps[1], w).Reverse();
                    }
                }
                else
                {
                    A = new Line2D();
                    if (i == (ps.Count - 1))
                    {
                        if (c && ps.Count > 2)
                        {
                            A = RLibrary.TurnAngle(ps[ps.Count - 2], ps[ps.Count - 1], ps[0], w);
                            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_POLYGON);
                            OpenGLV.VGL.glVertex2d(B.X1, B.Y1);
                            OpenGLV.VGL.glVertex2d(A.X1, A.Y1);
                            OpenGLV.VGL.glVertex2d(A.X2, A.Y2);
                            OpenGLV.VGL.glVertex2d(B.X2, B.Y2);
                            OpenGLV.VGL.glEnd();
                        }
                        else
                        {
                            A = RLibrary.TurnAngle(ps[ps.Count - 2], ps[ps.Count - 1], ps[ps.Count - 2], w);
                        }
                    }
                    else
                    {
                        A = RLibrary.TurnAngle(ps[i - 1], ps[i], ps[i + 1], w);
                    }
                    OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_POLYGON);
                    OpenGLV.VGL.glVertex2d(D.X1, D.Y1);
                    OpenGLV.VGL.glVertex2d(A.X1, A.Y1);
                    OpenGLV.VGL.glVertex2d(A.X2, A.Y2);
                    OpenGLV.VGL.glVertex2d(D.X2, D.Y2);
                    OpenGLV.VGL.glEnd();
                    D = A;
                }
            }
        }

        /// <summary>
        /// Public entry points: each checks that there are two points, sets the colour, and
        /// forwards. The default w of 0 draws only the hairline.
        /// </summary>
        public static void DrawLineS(Color3ub Color, double[] ps, double w = 0.0, bool c = false)
        {
            if (ps.Length < 4) return;
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            DrawLineS(ps, w, c);
        }
        public static void DrawLineS(Color3ub Color, Point2D[] ps, double w = 0.0, bool c = false)
        {
            if (ps.Length < 2) return;
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            DrawLineS(ps, w, c);
        }
        public static void DrawLineS(Color3ub Color, List<Point2D> ps, double w = 0.0, bool c = false)
        {
            if (ps.Count < 2) return;
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            DrawLineS(ps, w, c);
        }
        /// <summary>
        /// Relies on GL line width instead of quads, so no joints are computed. The width is reset
        /// to 1.0 afterwards, not to its previous value.
        /// </summary>
        public static void DrawWidthLineS(Color3ub Color, List<Point2D> ps, float w = 1.0f, bool c = false)
        {
            if (ps.Count < 2) return;
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            OpenGLV.VGL.glLineWidth(w);
            if (c)
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_LOOP);
            else
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_STRIP);
            for (var i = 0; i < ps.Count; i++)
            {
                OpenGLV.VGL.glVertex2d(ps[i].X, ps[i].Y);
            }
            OpenGLV.VGL.glEnd();
            OpenGLV.VGL.glLineWidth(1.0f);
        }
        /// <summary>
        /// Segment count scales with radius: below 50 it is always 30, otherwise R/2.5 (R=100 gives
        /// 40 steps of 9°). Looping to i == cir repeats the start vertex.
        /// </summary>
        public static void DrawWidthArc(Color3ub Color, Point2D pt, double R,float w = 1.0f)
        {
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            int cir = R < 50 ? 30 : (int)(R / 2.5);
            double cpt = Math.PI * 2.0 / cir;
            OpenGLV.VGL.glLineWidth(w);
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_LOOP);
            for (var i = 0; i <= cir; i++)
            {
                OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(cpt * i), pt.Y + R * Math.Sin(cpt * i));
            }
            OpenGLV.VGL.glEnd();
            OpenGLV.VGL.glLineWidth(1.0f);
        }

        /// <summary>
        /// Emits the outline as one GL_POLYGON, which OpenGL defines only for convex,
        /// non-self-intersecting outlines.
        /// </summary>
        public static void DrawFillLineS(Color3ub Color, List<Point2D> ps)
        {
            if (ps.Count < 2) return;
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_POLYGON);
            for (var i = 0; i < ps.Count; i++)
            {
                OpenGLV.VGL.glVertex2d(ps[i].X, ps[i].Y);
            }
            OpenGLV.VGL.glEnd();
        }
        /// <summary>
        /// Scanline fill for outlines that need not be convex. Every distinct vertex Y, sorted
        /// ascending, becomes a level, and LineSToPS gives the sorted X crossings at each level.
        /// Each pair of neighbouring levels is then filled with quads between their crossings.
        /// </summary>
        public static void DrawFillLineS2(Color3ub Color, List<Point2D> ps)
        {
            if (ps.Count < 2) return;
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            var YS = (from p in ps select p.Y).Distinct().OrderBy(p => p).ToList();
            List<double[]> LY = new List<double[]>();
            for (var i = 0; i < YS.Count; i++)
            {
                LY.Add(ZAN.LineSToPS(ps, YS[i]));
            }
            if (LY.Count < 2) return;
            for (var i = 0; i < LY.Count - 1; i++)
            {
                // A level without usable crossings leaves the band on either side of it unfilled.
                if (LY[i] == null || LY[i + 1] == null) continue;
                OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_QUADS);
                double[] tp = LY[i];
                double[] bp = LY[i + 1];
                double y = YS[i];
                double y2 = YS[i + 1];
                // When one level has exactly two crossings, a single quad spans that pair and the
                // outermost crossings of the other level.
                if (tp.Length == 2)
                {
                    OpenGLV.VGL.glVertex2d(tp[0], y);
                    OpenGLV.VGL.glVertex2d(bp[0], y2);
                    OpenGLV.VGL.glVertex2d(bp.Last(), y2);
                    OpenGLV.VGL.glVertex2d(tp[1], y);
                }
                else if (bp.Length == 2)
                {
                    OpenGLV.VGL.glVertex2d(tp[0], y);
                    OpenGLV.VGL.glVertex2d(bp[0], y2);
                    OpenGLV.VGL.glVertex2d(bp[1], y2);
                    OpenGLV.VGL.glVertex2d(tp.Last(), y);
                }
                else
                {
                    // Pairs are matched from the right. Indices are clamped to 1, so a level with
                    // fewer pairs reuses its leftmost pair. For example, with 4 top and 6 bottom
                    // crossings, the quads pair (2,3)/(4,5), then (0,1)/(2,3), then (0,1)/(0,1),
                    // and the loop stops when both indices reach 1.
                    var ti = tp.Length - 1;
                    var bi = bp.Length - 1;
                    while (ti > 0 && bi > 0)
                    {
                        OpenGLV.VGL.glVertex2d(tp[ti - 1], y);
                        OpenGLV.VGL.glVertex2d(bp[bi - 1], y2);
                        OpenGLV.VGL.glVertex2d(bp[bi], y2);
                        OpenGLV.VGL.glVertex2d(tp[ti], y);
                        if (ti == 1 && bi == 1) break;
                        ti -= 2; bi -= 2;
                        if (ti < 1) ti = 1;
                        if (bi < 1) bi = 1;
                    }
                }
                OpenGLV.VGL.glEnd();
            }
        }
        /// <summary>
        /// Treats ps as closed, including the edge from the last point back to the first. It
        /// collects the X where each edge that Line2D.isLevel accepts meets height Y. The result is
        /// sorted ascending, or null when there are no crossings. With an odd count above 2, one
        /// duplicate end value is dropped, such as a vertex reported by both of its edges. If
        /// neither end is duplicated, null is returned.
        /// </summary>
        public static double[] LineSToPS(List<Point2D> ps, double Y)
        {
            List<double> ls = new List<double>();
            for (var i = 0; i < ps.Count; i++)
            {
                Point2D sp = ps[i];
                Point2D ep = i < (ps.Count - 1) ? ps[i + 1] : ps[0];
                Line2D ln = new Line2D(sp, ep);
                if (ln.isLevel(Y)) ls.Add(ln.LevelPoint(Y));
            }
            int len = ls.Count;
            if (len == 0) return null;
            ls = (from v in ls orderby v ascending select v).ToList();
            if (len > 2 && (len % 2 == 1))
            {
                if (ls[0] == ls[1]) ls.RemoveAt(0);
                else if (ls[len - 1] == ls[len - 2]) ls.RemoveAt(len - 1);
                else
                    return null;
            }
            return ls.ToArray();
        }
        /// <summary>
        /// Alignment 1 centres the text and 2 right-aligns it; 0 or anything above 2 draws from pt.
        /// The start point is moved back along angle A (radians) by the full or half width, so a
        /// width of 10 at A=0 with Alignment 1 starts 5 units left of pt. SHX.DrawText's result is
        /// returned.
        /// </summary>
        public static double DrawString(Color3ub Color, string txt, Point2D pt, double H, double A = 0.0, int Alignment = 0, double fz = 1.0)
        {
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            if (Alignment == 0||Alignment>2)
                return SHX.DrawText(txt, pt, null, H, fz, A);
            else
            {
                var twidth = SHX.GetWidth(txt, H, fz);
                if (Alignment == 1) twidth /= 2.0;
                var oldx = pt.X - Math.Cos(A) * twidth;
                var oldy = pt.Y - Math.Sin(A) * twidth;
                return SHX.DrawText(txt, new Point2D(oldx, oldy),null, H, fz, A);
            }
        }
        
        /// <summary>
        /// Full circle drawn as a line strip of cir+1 vertices, where the last vertex repeats the
        /// first.
        /// </summary>
        public static void DrawArc(Color3ub Color,Point2D pt, double R)
        {
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            int cir = R < 50 ? 30 : (int)(R / 2.5);
            double cpt = Math.PI * 2.0 / cir;
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_STRIP);
            for (var i = 0; i <= cir; i++)
            {
                OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(cpt * i), pt.Y + R * Math.Sin(cpt * i));
            }
            OpenGLV.VGL.glEnd();
        }
        /// <summary>
        /// Draws from angle sA through a sweep of A radians, in steps of cpt. The last, partial
        /// step lands exactly on sA+A. For R=10 (12° steps) and A=30°, vertices fall at 0°, 12°,
        /// 24° and 30°. A sweep of zero or less emits only the start vertex.
        /// </summary>
        public static void DrawArc(Color3ub Color, Point2D pt, double R, double sA, double A)
        {
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            int cir = R < 50 ? 30 : (int)(R / 2.5);
            double cpt = Math.PI * 2.0 / cir;
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_LINE_STRIP);
            OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(sA), pt.Y + R * Math.Sin(sA));
            sA += cpt;
            while (A > cpt)
            {
                OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(sA), pt.Y + R * Math.Sin(sA));
                sA += cpt;
                A -= cpt;
            }
            if (A > 0.0)
            {
                sA = sA - cpt + A;
                OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(sA), pt.Y + R * Math.Sin(sA));
            }
            OpenGLV.VGL.glEnd();
        }
        /// <summary>
        /// Fills a band of width W inward from radius R, then draws the outline arc. If the inner
        /// radius R-W is at least 1, a quad strip joins the outer and inner points. Otherwise
        /// triangles run from the rim to the centre. A W of 0 or less gives only the outline.
        /// </summary>
        public static void DrawArc(Color3ub Color, Point2D pt, double R, double sA, double A, double W)
        {
            // Both fill loops change sA and A, so the original values are saved for the outline
            // arc at the end.
            double sA0 = sA, A0 = A;
            if (W > 0.0)
            {
                OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
                int cir = R < 50 ? 30 : (int)(R / 2.5);
                double cpt = Math.PI * 2.0 / cir;
                double IR = R - W;
                if (IR >= 1.0)
                {
                    OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_QUAD_STRIP);
                    OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(sA), pt.Y + R * Math.Sin(sA));
                    OpenGLV.VGL.glVertex2d(pt.X + IR * Math.Cos(sA), pt.Y + IR * Math.Sin(sA));
                    sA += cpt;
                    while (A > cpt)
                    {
                        OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(sA), pt.Y + R * Math.Sin(sA));
                        OpenGLV.VGL.glVertex2d(pt.X + IR * Math.Cos(sA), pt.Y + IR * Math.Sin(sA));
                        sA += cpt;
                        A -= cpt;
                    }
                    if (A > 0.0)
                    {
                        sA = sA - cpt + A;
                        OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(sA), pt.Y + R * Math.Sin(sA));
                        OpenGLV.VGL.glVertex2d(pt.X + IR * Math.Cos(sA), pt.Y + IR * Math.Sin(sA));
                    }
                }
                else
                {
                    OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_TRIANGLE_FAN);
                    double oriX = pt.X + R * Math.Cos(sA);
                    double oriY = pt.Y + R * Math.Sin(sA);
                    sA += cpt;
                    while (A > cpt)
                    {
                        double nxtX = pt.X + R * Math.Cos(sA);
                        double nxtY = pt.Y + R * Math.Sin(sA);
                        OpenGLV.VGL.glVertex2d(oriX, oriY);
                        OpenGLV.VGL.glVertex2d(nxtX, nxtY);
                        OpenGLV.VGL.glVertex2d(pt.X, pt.Y);
                        oriX = nxtX; oriY = nxtY;
                        sA += cpt;
                        A -= cpt;
                    }
                    if (A > 0.0)
                    {
                        sA = sA - cpt + A;
                        OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(sA), pt.Y + R * Math.Sin(sA));
                        OpenGLV.VGL.glVertex2d(oriX, oriY);
                        OpenGLV.VGL.glVertex2d(pt.X, pt.Y);
                    }
                }
                OpenGLV.VGL.glEnd();
            }
            DrawArc(Color, pt, R, sA0, A0);
        }
        /// <summary>
        /// Filled disc: a triangle fan over the rim points only, with the same segment rule as the
        /// circle.
        /// </summary>
        public static void DrawCake(Color3ub Color, Point2D pt, double R)
        {
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            int cir = R < 50 ? 30 : (int)(R / 2.5);
            double cpt = Math.PI * 2.0 / cir;
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_TRIANGLE_FAN);
            for (var i = 0; i <= cir; i++)
            {
                OpenGLV.VGL.glVertex2d(pt.X + R * Math.Cos(cpt * i), pt.Y + R * Math.Sin(cpt * i));
            }
            OpenGLV.VGL.glEnd();
        }
        /// <summary>
        /// Splits on commas and converts each entry with the type's TypeConverter using invariant
        /// culture. Empty or blank entries become default(T), so "1,,3" as int gives {1,0,3]. A
        /// null string gives a one-element array holding default(T), and an entry the converter
        /// cannot parse throws.
        /// </summary>
        public static T[] StrToArr<T>(string v)
        {
            if (v == null) return new T[] { default(T) };
            string[] sa = v.Split(new char[] { ',' });
            if (sa.Length == 0) return null;
            Func<string, T> F = (V) =>
            {
                if (V.Trim() == "") return default(T);
                return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(V);
            };
            return sa.Select(c => F(c)).ToArray();
        }
    #endregion

        #region XML操作封装
        /// <summary>
        /// Escapes XML special characters through SecurityElement.Escape. Null and empty input both
        /// give "".
        /// </summary>
        public static string Xtxt(this string C)
        {
            if (C == null || C == "") return "";
            return SecurityElement.Escape(C);
        }
        /// <summary>
        /// LISP 字符串内容: 转义反斜杠与双引号
        /// </summary>
        public static string Ltxt(this string C)
        {
            // Backslashes are doubled before quotes are escaped; in the other order, the
            // backslashes added for quotes would be doubled too. a"b becomes a\"b, and a null
            // string throws.
            return C.Replace("\\", "\\\\").Replace("\"", "\\\"");
        }
        /// <summary>
        /// A missing node, a missing attribute or a blank value gives default(T). Any other value
        /// is converted in invariant culture, so "1.5" reads as 1.5 whatever the locale.
        /// </summary>
        public static T AttrVal<T>(this XmlNode Node,string N)
        {
            if (Node == null) return default(T);
            var attr = Node.Attributes[N];
            if (attr == null) return default(T);
            var V = attr.Value;
            if (V.Trim() == "") return default(T);
            return (T)TypeDescriptor.GetConverter(typeof(T)).ConvertFromInvariantString(V);
        }
        /// <summary>
        /// Parses with the current culture; unparsable or null input gives 0.
        /// </summary>
        public static double CDbl(string N)
        {
            double iVal = 0;
            double.TryParse(N, out iVal);
            return iVal;
        }
        #endregion

        #region 图片对象为空时默认图片资源，赋值时必需强制转为 byte[]

        /// <summary>
        /// Builds a new 128-byte array on every read, so a caller can change its copy without
        /// touching later reads.
        /// </summary>
        public static byte[] Image1
        {
            get
            {
                return new byte[] {
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204,
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204,
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204,
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204,
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204,
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204,
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204,
51,51,51,51,204,204,204,204,51,51,51,51,204,204,204,204
    };
            }
        }
        #endregion


        #region Arx文件读取处理
        /// <summary>
        /// Reads an Int32 byte length and then that many bytes as UTF-16 little-endian text, moving
        /// n past both. A length of 0 or less gives "" and moves n only past the length.
        /// </summary>
        public static string GetString(byte[] b, ref int n)
        {
            int L = GetInt32(b, ref n);
            if (L > 0)
            {
                String V = Encoding.Unicode.GetString(b, n, L);
                n += L;
                return V;
            }
            return "";
        }
        /// <summary>
        /// Copies three bytes into the Color3ub constructor and advances n by 3.
        /// </summary>
        public static Color3ub GetColor3ub(byte[] b, ref int n)
        {
            byte[] c = new byte[3];
            Array.Copy(b, n, c, 0, 3);
            n += 3;
            return new Color3ub(c);
        }
        /// <summary>
        /// BitConverter uses the machine's byte order. These readers assume the data was written
        /// with the same order.
        /// </summary>
        public static Double GetDouble(byte[] b, ref int n)
        {
            double V = BitConverter.ToDouble(b, n);
            n += 8;
            return V;
        }
        public static Int32 GetInt32(byte[] b, ref int n)
        {
            int V = BitConverter.ToInt32(b, n);
            n += 4;
            return V;
        }
        /// <summary>
        /// Consumes a single byte; any nonzero value reads as true.
        /// </summary>
        public static Boolean GetBool(byte[] b, ref int n)
        {
            bool V = BitConverter.ToBoolean(b, n);
            n += 1;
            return V;
        }
        /// <summary>
        /// Reads an Int32 count and then count x,y double pairs. A count of 2, for example,
        /// consumes 4+32 bytes. A count of zero or less gives an empty list.
        /// </summary>
        public static List<Point2D> GetPoint2DS(byte[] b, ref int n)
        {
            List<Point2D> PS = new List<Point2D>();
            int L = GetInt32(b, ref n);
            if (L > 0)
            {
                for (var i = 0; i < L; i++)
                {
                    var x = GetDouble(b, ref n);
                    var y = GetDouble(b, ref n);
                    PS.Add(new Point2D(x, y));
                }
            }
            return PS;
        }
        /// <summary>
        /// Writes an Int32 byte count followed by the UTF-8 bytes. For an empty string only the
        /// count 0 is written.
        /// </summary>
        public static void WriteString(FileStream f, string txt)
        {
            Byte[] b = Encoding.UTF8.GetBytes(txt);
            int l = b.Length;
            f.Write(BitConverter.GetBytes(l), 0, 4);
            if (l > 0) f.Write(b, 0, l);
        }
        #endregion


        #region 键盘按键相关操作
        /// <summary>
        /// Gives the key's printable character when it has one. It falls back to the Keys enum name
        /// (for example "Space") for whitespace, CR, LF, or a value equal to what F1 maps to.
        /// </summary>
        public static string KeyCodeToStr(Keys k)
        {
            char a = KeyCodeToChar(k);
            string ks = a.ToString();
            if (System.Char.IsWhiteSpace(a) || string.IsNullOrEmpty(ks) || a == '\r' || a == '\n' || a == KeyCodeToChar(Keys.F1))
                return k.ToString();
            else
                return ks;
        }

        private static char KeyCodeToChar(Keys k)
        {
            // Keys without a translation come back as '\0'.
            int i = MapVirtualKey((uint)k, 2);
            return Convert.ToChar(i);
        }

        public static bool isKeyDown(uint Key)
        {
            return GetAsyncKeyState(Key) == 0 ? false : true;
        }
        #endregion


        #region 简单的数组排序函数
        /// <summary>
        /// Insertion sort in place. F returns negative, zero or positive like Compare. An item
        /// moves left only while F reports it smaller, so equal items keep their order. [3,1,2]
        /// becomes [1,3,2] and then [1,2,3].
        /// </summary>
        public static void OrderBy<U>(List<U> Ls, Func<U, U, int> F)
        {
            U keyitem;
            for (var i = 1; i < Ls.Count; i++)
            {
                keyitem = Ls[i];
                var ri = i - 1;
                while (ri >= 0)
                {
                    if (F(keyitem, Ls[ri]) >= 0)
                        break;
                    Ls[ri + 1] = Ls[ri];
                    ri--;
                }
                Ls[ri + 1] = keyitem;
            }
        }
        #endregion

        #region 字段名称排序
        /// <summary>
        /// Natural ordering for names. Null counts as empty, and an empty name sorts first. At the
        /// first difference a digit sorts before a non-digit, and digit runs are compared as
        /// numbers, so "a2" comes before "a10". Other characters compare by code, which is
        /// case-sensitive. When one name is a prefix of the other, the shorter comes first.
        /// </summary>
        public static int CompareName(string A, string B)
        {
            if (A == null) A = "";
            if (B == null) B = "";
            if (A == B) return 0;
            if (A == "") return -1;
            if (B == "") return 1;
            int LenA = A.Length;
            int LenB = B.Length;
            int MinLen = LenA < LenB ? LenA : LenB;
            for (var i = 0; i < MinLen; i++)
            {
                char ca = A[i];
                char cb = B[i];
                // The range '0' up to but not including ':' is exactly '0' to '9'; the checks on
                // 47 and 58 below test the same range.
                bool isn_a = ca >= '0' && ca < ':';
                bool isn_b = cb >= '0' && cb < ':';
                if (isn_a && !isn_b) return -1;
                if (!isn_a && isn_b) return 1;
                if (isn_a && isn_b)
                {
                    int LeA = 1, LeB = 1;
                    for (var j = i + 1; j < LenA; j++)
                    {
                        if (A[j] > 47 && A[j] < 58)
                            LeA++;
                        else
                            break;
                    }
                    for (var j = i + 1; j < LenB; j++)
                    {
                        if (B[j] > 47 && B[j] < 58)
                            LeB++;
                        else
                            break;
                    }
                    string NumA = A.Substring(i, LeA);
                    string NumB = B.Substring(i, LeB);
                    int numa = 0, numb = 0;
                    // A digit run too long for int fails TryParse and counts as 0.
                    int.TryParse(NumA, out numa);
                    int.TryParse(NumB, out numb);
                    if (numa < numb) return -1;
                    if (numa > numb) return 1;
                    else { i += (LeA - 1); }
                }
                else
                {
                    if (ca < cb) return -1;
                    if (ca > cb) return 1;
                }
            }
            if (LenA < LenB) return -1;
            if (LenA > LenB) return 1;
            return 0;
        }
        #endregion

        #region 处理非字符串输出
        /// <summary>
        /// Parses v and returns its root element, or null on any parse error. Setting XmlResolver
        /// to null stops external resources from being resolved.
        /// </summary>
        public static XmlNode XmlNode(string v)
        {
            try
            {
                XmlDocument doc = new XmlDocument();
                doc.XmlResolver = null;
                doc.LoadXml(v);
                if (!doc.HasChildNodes) return null;
                return doc.DocumentElement;
            }
            catch { return null; }
        }
        #endregion

        #region 数据压缩解压缩
        /// <summary>
        /// Compresses the UTF-8 bytes of v with GZip. The GZipStream has to be disposed before
        /// ToArray, because disposing writes the final block and trailer.
        /// </summary>
        public static byte[] Narrow(string v)
        {
            byte[] by = Encoding.UTF8.GetBytes(v);
            byte[] rev = new byte[0];
            using (MemoryStream ms = new MemoryStream(by, 0, by.Length))
            {
                using (MemoryStream compressedms = new MemoryStream())
                {
                    using (System.IO.Compression.GZipStream Compressionzip = new System.IO.Compression.GZipStream(compressedms, System.IO.Compression.CompressionMode.Compress))
                    {
                        ms.CopyTo(Compressionzip);
                    }
                    rev = compressedms.ToArray();
                }
            }
            return rev;
        }
        /// <summary>
        /// Inverse of the string overload: decompresses GZip data and decodes it as UTF-8. Data
        /// that is not valid GZip makes the stream throw.
        /// </summary>
        public static string Narrow(byte[] by)
        {
            string r = "";
            using (MemoryStream ms = new MemoryStream(by, 0, by.Length))
            {
                using (System.IO.Compression.GZipStream zip = new System.IO.Compression.GZipStream(ms, System.IO.Compression.CompressionMode.Decompress))
                {
                    using (MemoryStream output = new MemoryStream())
                    {
                        zip.CopyTo(output);
                        byte[] byt = output.ToArray();
                        r = Encoding.UTF8.GetString(byt, 0, byt.Length);
                    }
                }
            }
            return r;
        }
        #endregion

        #region 舍入处理
        /// <summary>
        /// Rounds v to a multiple of rv, moving away from zero when the remainder is at least f of
        /// a step. For rv=5: 17 gives 15, 18 gives 20, and -18 gives -20 because C# remainders take
        /// the sign of v. An rv of 0 throws.
        /// </summary>
        public static int Round(int v, int rv, float f = 0.5f)
        {
            int mod = v % rv;
            int rev = v - mod;
            if (mod != 0 && Math.Abs((float)mod / rv) >= f)
            {
                if (mod < 0) rev -= rv;
                else rev += rv;
            }
            return rev;
        }
        /// <summary>
        /// Same rule for doubles: 12.7 with rv=5 has remainder 2.7 (0.54 of a step), so it gives
        /// 10+5=15.
        /// </summary>
        public static int Round(double v, int rv, float f = 0.5f)
        {
            double mod = v % rv;
            return (int)(v - mod) + (mod != 0 && Math.Abs(mod / rv) >= f ? (mod < 0 ? -rv : rv) : 0);
        }
        #endregion

        #region 构建补偿器函数壳体
        /// <summary>
        /// Finds the first text made of N, then "(función", then one or more characters that are
        /// not parentheses, then ")". N goes into the pattern unescaped, so regex characters in it
        /// keep their meaning. With dl set, that first match is also removed from v. The match is
        /// returned, or "" when there is none.
        /// </summary>
        public static string GouJinan(string N, ref string v, bool dl = false)
        {
            if (v == null || v == "") return "";
            string pn = string.Format(@"{0}\(función[^\(\)]+\)", N);
            if (Regex.IsMatch(v, pn))
            {
                var mh = Regex.Match(v, pn);
                if (dl)
                {
                    Regex rl = new Regex(pn);
                    v = rl.Replace(v, "", 1);
                }
                return mh.Value;
            }
            else
                return "";
        }
        #endregion

        #region 分解线条为多线
        /// <summary>
        /// Consumes LS until it is empty, chaining segments into polylines. Each chain starts from
        /// the first remaining segment. It grows backward from that segment's start point, then
        /// forward from its end point, taking any segment whose start or end gives a Point2D
        /// '&amp;' value below 2. A segment matched by its end point is walked in reverse.
        /// </summary>
        public static List<Polyline> LineToPolyline(List<DBLine> LS)
        {
            List<Polyline> R = new List<Polyline>();
            while (LS.Count > 0)
            {
                DBLine L = LS[0];
                LS.RemoveAt(0);
                Polyline PL = new Polyline(new Point2D[] { L.StartPoint, L.EndPoint });
                Point2D pt = L.StartPoint;
                while (true)
                {
                    var tL = LS.FirstOrDefault(m => (m.StartPoint & pt) < 2);
                    if (tL == null)
                    {
                        tL = LS.FirstOrDefault(m => (m.EndPoint & pt) < 2);
                        if (tL == null)
                            break;
                        pt = tL.StartPoint;
                        PL.Insert(0, pt);
                        LS.Remove(tL);
                        continue;
                    }
                    pt = tL.EndPoint;
                    PL.Insert(0, pt);
                    LS.Remove(tL);
                }
                pt = L.EndPoint;
                while (true)
                {
                    var tL = LS.FirstOrDefault(m => (m.StartPoint & pt) < 2);
                    if (tL == null)
                    {
                        tL = LS.FirstOrDefault(m => (m.EndPoint & pt) < 2);
                        if (tL == null)
                            break;
                        pt = tL.StartPoint;
                        PL.AddPoint(pt);
                        LS.Remove(tL);
                        continue;
                    }
                    pt = tL.EndPoint;
                    PL.AddPoint(pt);
                    LS.Remove(tL);
                }
                R.Add(PL);
            }
            return R;
        }
        #endregion

        #region 中文替换
        /// <summary>
        /// Replaces 'A', 'B', 'C' and 'D' with the code points U+0082 to U+0085; every other
        /// character is unchanged.
        /// </summary>
        public static string CR(string s)
        {
            string tc = s;
            tc = tc.Replace('A', '\u0082');
            tc = tc.Replace('B', '\u0083');
            tc = tc.Replace('C', '\u0084');
            tc = tc.Replace('D', '\u0085');
            return tc;
        }
        #endregion

        #region Lisp用的颜色系统
        /// <summary>
        /// White (255,255,255) becomes the Lisp symbol nil; any other colour is passed as its
        /// packed RGB integer.
        /// </summary>
        public static string LispColor(this Color3ub C)
        {
            if (C.R == 255 && C.G == 255 && C.B == 255) return "nil";
            return "(quad:Colorview " + ColorTo16(C).ToString() + ")";
        }

        /// <summary>
        /// Pads each component to two hex digits and parses the joined string, which equals
        /// R*65536+G*256+B. (255,128,0) gives "ff8000", which is 16744448.
        /// </summary>
        public static int ColorTo16(Color3ub C)
        {
            string cr = Convert.ToString(C.R, 16);
            string cg = Convert.ToString(C.G, 16);
            string cb = Convert.ToString(C.B, 16);
            if (cr.Length == 1) cr = "0" + cr;
            if (cg.Length == 1) cg = "0" + cg;
            if (cb.Length == 1) cb = "0" + cb;
            return Convert.ToInt32(cr + cg + cb, 16);
        }
        #endregion


        #region 区域类函数
        /// <summary>
        /// The native Fill triangulates the outline and reports a triangle count. Each triangle is
        /// three vertices, and each vertex is two doubles (16 bytes) read from the returned buffer.
        /// Two triangles, for example, mean six vertices and 96 bytes.
        /// </summary>
        public static void DrawFillPolyline(Color3ub Color, List<Point2D> ps)
        {
            if (ps.Count < 2) return;
            int count = 0;
            var p = IntPtr.Zero;
            // An IntPtr.Size of 8 means a 64-bit process, which can load only the 64-bit DLL; the
            // reverse holds for 32-bit.
            if (IntPtr.Size == 8)
                p = Fill64(ps.ToArray(), ps.Count, ref count);
            else
                p = Fill32(ps.ToArray(), ps.Count, ref count);
            if(count == 0)return;
            count *= 3;
            int size = 8;
            OpenGLV.VGL.glColor3ub(Color.R, Color.G, Color.B);
            OpenGLV.VGL.glBegin(OpenGLV.VGL.GL_TRIANGLES);
            for (var i = 0; i < count; i++)
            {
                // Each pass copies one vertex's x and y from unmanaged memory and then moves the
                // pointer 16 bytes to the next vertex.
                byte[] b = new byte[size * 2];
                Marshal.Copy(p, b, 0, size * 2);
                double a = BitConverter.ToDouble(b, 0);
                double i2 = BitConverter.ToDouble(b, size);
                OpenGLV.VGL.glVertex2d(a, i2);
                p += size * 2;
            }
            OpenGLV.VGL.glEnd();
        }
        #endregion
    }
}

/*
 * A WinForms control that holds a drawing's entities and renders them through an OpenGL context
 * tied to its window handle. Pixels map to drawing coordinates through Origin (the drawing point
 * at the bottom-left pixel) and MouseZoom (drawing units per pixel). Mouse input goes to the
 * current tool when one is set; otherwise the control itself handles click and box selection and
 * grip dragging, snapping through FindPoint. Display lists exist only while the context does, so
 * entities added earlier get theirs in OnHandleCreated. Tools and undo records share Selections,
 * Pinchs and the view, and call ResetPinch and DPaint to refresh them.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;
using OpenGLV;

namespace Cymemex
{
    /// <summary>
    /// 图纸文档及其 OpenGL 画布
    /// </summary>
    public partial class Drawing : UserControl
    {
        public List<Entity> Entities = new List<Entity>();     // 图纸实体
        public List<Entity> Selections = new List<Entity>();   // 选择集
        public List<Pinch> Pinchs = new List<Pinch>();         // 夹点
        public Entity DrawEntity;                              // 工具的橡皮筋实体
        public Entity SeleEntity;
        public CatchPt SangPoint;                              // 当前捕捉
        public SelectionPoint SelectionPoint;                  // 取点的前一点
        public volatile bool ENDCOMM;                          // 命令进行中

        /// <summary>
        /// Larger values zoom out; ZoomAll keeps it at least 1e-6.
        /// </summary>
        public double MouseZoom = 1;                           // 每像素图纸单位
        public Point2D MousePoint;                             // 鼠标的图纸坐标
        /// <summary>
        /// Together with MouseZoom this defines the view; see ToPoint and GetFromPoint.
        /// </summary>
        Point2D Origin;                                        // 画布左下角的图纸坐标

        OpenGLContext Context;
        ToolBase tool;
        Pinch TakenPinch;                                      // 拖拽中的夹点
        /// <summary>
        /// Undo stack; Undo pops from the end.
        /// </summary>
        List<Recovery> Records = new List<Recovery>();

        public Drawing()
        {
            // Opaque and AllPaintingInWmPaint stop WinForms from painting the background, so
            // OpenGL owns every pixel; Selectable lets the control take focus for Esc.
            SetStyle(ControlStyles.Opaque | ControlStyles.UserPaint | ControlStyles.AllPaintingInWmPaint | ControlStyles.Selectable, true);
        }

        /// <summary>
        /// 提示文本改变
        /// </summary>
        public event EventHandler CoomStringChanged;

        string coomString = "";
        public string CoomString
        {
            get { return coomString; }
            set
            {
                coomString = value;
                // Raised on every assignment, even when the text is unchanged.
                if (CoomStringChanged != null) CoomStringChanged(this, EventArgs.Empty);
            }
        }

        int cursorV = 1;
        /// <summary>
        /// 光标: 1 箭头, 2 十字
        /// </summary>
        public int CursorV
        {
            get { return cursorV; }
            // Only 2 gives a cross; any other value shows the arrow, and the change appears at the
            // next DPaint.
            set { cursorV = value; }
        }

        /// <summary>
        /// 当前工具
        /// </summary>
        public ToolBase Tool
        {
            get { return tool; }
            set
            {
                // A new tool gets this drawing as Doc before Initialization, so it can use the
                // drawing during setup; rubber-band and snap state are left as they are.
                tool = value;
                if (tool != null)
                {
                    tool.Doc = this;
                    tool.Initialization();
                    return;
                }
                // Clearing the tool resets all per-command state shown on the canvas.
                DrawEntity = null;
                SangPoint = null;
                SelectionPoint = null;
                CoomString = "";
                ENDCOMM = false;
            }
        }

        /// <summary>
        /// 夹点对齐距离
        /// </summary>
        public double ALIGNMENT
        {
            // Five pixels expressed in drawing units, so the distance stays constant on screen.
            // Example: at MouseZoom 0.5 it is 2.5 units.
            get { return 5 * MouseZoom; }
        }

        #region 实体
        public void Add(Entity e)
        {
            // Document is set before Created, so the entity treats itself as part of this drawing
            // from the first build.
            e.Document = this;
            Entities.Add(e);
            // Without a context there is no display list yet; OnHandleCreated allocates it later.
            if (Context == null) return;
            // glGenLists works on the current context, so this control's context is made current
            // first.
            Context.MakeCurrent();
            e.DrawID = VGL.glGenLists(1);
            e.Created();
        }

        public void Remove(Entity e)
        {
            // The entity also leaves the selection, and grips are rebuilt so none belong to it.
            Entities.Remove(e);
            Selections.Remove(e);
            e.isSelected = false;
            ResetPinch();
            if (Context != null) VGL.glDeleteLists(e.DrawID, 1);
            // A detached entity no longer calls Created when it changes.
            e.Document = null;
        }

        /// <summary>
        /// 按选择集重建夹点
        /// </summary>
        public void ResetPinch()
        {
            // Rebuilt from scratch, so the grips follow the selection order and the entities'
            // current positions.
            Pinchs.Clear();
            foreach (Entity s in Selections) s.GetPinch(Pinchs);
        }
        #endregion

        #region 视图
        protected override void OnHandleCreated(EventArgs e)
        {
            base.OnHandleCreated(e);
            // The context needs a window handle, so creation waits for this event; entities added
            // earlier get their display lists here.
            Context = new OpenGLContext(Handle);
            Context.MakeCurrent();
            foreach (Entity en in Entities)
            {
                en.DrawID = VGL.glGenLists(1);
                en.Created();
            }
        }

        protected override void OnHandleDestroyed(EventArgs e)
        {
            // Display lists go with the context; DrawIDs are allocated again if a new handle is
            // created.
            if (Context != null) Context.Dispose();
            Context = null;
            base.OnHandleDestroyed(e);
        }

        /// <summary>
        /// 像素到图纸坐标
        /// </summary>
        Point2D ToPoint(int x, int y)
        {
            // Pixel y counts down from the top while drawing Y goes up, so y is flipped against
            // the client height. Example: Origin (0,0), MouseZoom 2, height 100, pixel (10,30)
            // maps to (20,140).
            return new Point2D(Origin.X + x * MouseZoom, Origin.Y + (ClientSize.Height - y) * MouseZoom);
        }

        /// <summary>
        /// 图纸坐标到像素
        /// </summary>
        public System.Drawing.Point GetFromPoint(double x, double y)
        {
            // Inverse of ToPoint, truncated toward zero to whole pixels; in the same view (20,140)
            // maps back to (10,30).
            return new System.Drawing.Point((int)((x - Origin.X) / MouseZoom), (int)(ClientSize.Height - (y - Origin.Y) / MouseZoom));
        }

        /// <summary>
        /// 缩放到全部实体
        /// </summary>
        public void ZoomAll()
        {
            // Nothing to fit, or a zero-sized client area would divide by zero.
            if (Entities.Count == 0 || ClientSize.Width == 0 || ClientSize.Height == 0) return;
            Box2D[] bs = Entities.Select(en => en.DBox()).ToArray();
            // Union of all entity boxes.
            Box2D b = new Box2D(bs.Min(m => m.X1), bs.Min(m => m.Y1), bs.Max(m => m.X2), bs.Max(m => m.Y2));
            // The tighter axis wins, with a 10% margin; the 1e-6 floor keeps the zoom positive
            // when every entity collapses to one point. Example: a 200x100 box in a 100x100 client
            // gives max(2,1)*1.1 = 2.2.
            MouseZoom = Math.Max(Math.Max(b.Width / ClientSize.Width, b.Height / ClientSize.Height) * 1.1, 1e-6);
            // Centres the box. In the example, centre (100,50) minus (100,100)*1.1 gives Origin
            // (-10,-60), showing -10..210 by -60..160.
            Origin = b.Center - new Point2D(ClientSize.Width, ClientSize.Height) * (MouseZoom / 2);
            DPaint();
        }

        protected override void OnMouseWheel(MouseEventArgs e)
        {
            // The drawing point under the cursor is taken before zooming.
            MousePoint = ToPoint(e.X, e.Y);
            // 0.8 and 1.25 are reciprocal, so one step in and one step out restore the zoom.
            MouseZoom *= e.Delta > 0 ? 0.8 : 1.25;
            // Solves ToPoint for Origin, so the same drawing point stays under the cursor after
            // the zoom.
            Origin = MousePoint - new Point2D(e.X, ClientSize.Height - e.Y) * MouseZoom;
            DPaint();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            DPaint();
        }

        protected override void OnResize(EventArgs e)
        {
            base.OnResize(e);
            DPaint();
        }

        /// <summary>
        /// 绘制画布
        /// </summary>
        public void DPaint()
        {
            // Nothing is drawn before the handle exists.
            if (Context == null) return;
            Cursor = cursorV == 2 ? Cursors.Cross : Cursors.Arrow;
            Context.MakeCurrent();
            VGL.glViewport(0, 0, ClientSize.Width, ClientSize.Height);
            VGL.glMatrixMode(VGL.GL_PROJECTION);
            VGL.glLoadIdentity();
            // Orthographic view in drawing units covering exactly the client area at MouseZoom,
            // with Y up.
            VGL.glOrtho(Origin.X, Origin.X + ClientSize.Width * MouseZoom, Origin.Y, Origin.Y + ClientSize.Height * MouseZoom, -1, 1);
            VGL.glMatrixMode(VGL.GL_MODELVIEW);
            VGL.glLoadIdentity();
            VGL.glClearColor(0, 0, 0, 1);
            VGL.glClear(VGL.GL_COLOR_BUFFER_BIT);
            // Entities are drawn first; rubber band, helper line, grips and snap marker follow on
            // top, in that order.
            foreach (Entity e in Entities) e.Draw();
            // Each field is read once into a local, so the null check and the use see the same
            // object.
            Entity de = DrawEntity;
            if (de != null)
            {
                VGL.glColor3ub(de.Color.R, de.Color.G, de.Color.B);
                de.DrawShow();
            }
            SelectionPoint sp = SelectionPoint;
            // Helper line from the previous picked point to the mouse.
            if (sp != null) ZAN.DrawLine(Color3ub.White, sp.pt, MousePoint);
            // Grip squares are 6 pixels wide at any zoom.
            double h = 3 * MouseZoom;
            foreach (Pinch p in Pinchs)
            {
                ZAN.DrawLineS(p == TakenPinch ? Color3ub.Red : Color3ub.Blue,
                    new double[] { p.X - h, p.Y - h, p.X - h, p.Y + h, p.X + h, p.Y + h, p.X + h, p.Y - h }, 0, true);
            }
            CatchPt c = SangPoint;
            if (c != null) c.Draw(MouseZoom);
            // Double buffering: nothing appears until the swap.
            Context.SwapBuffers();
        }
        #endregion

        #region 选择与捕捉
        /// <summary>
        /// 拾取框: 鼠标周围五个像素
        /// </summary>
        Box2D PickBox()
        {
            // A half-width of 5 pixels in drawing units, so the box is 10 pixels across.
            double h = 5 * MouseZoom;
            return new Box2D(MousePoint.X - h, MousePoint.Y - h, MousePoint.X + h, MousePoint.Y + h);
        }

        /// <summary>
        /// 选择实体: 空框为鼠标点选, 否则框选
        /// </summary>
        public bool BoxSeleObject(Box2D box, Type[] types = null, Func<Entity, bool> fun = null)
        {
            // A zero-sized box means a click: the pick box and the line-crossing test are used,
            // and the loop stops at the first entity hit.
            bool pick = box.Width == 0 && box.Height == 0;
            if (pick) box = PickBox();
            bool taken = false;
            foreach (Entity e in Entities)
            {
                if (!(pick ? e.Select(box) : e.LBoxSelect(box))) continue;
                // taken reports a hit even when the entity is filtered out or already selected, so
                // clicking it does not start a box selection.
                taken = true;
                // Null or empty types and a null fun accept everything; an already selected entity
                // is not added twice.
                if ((types == null || types.Length == 0 || types.Contains(e.GetType())) && (fun == null || fun(e)) && !e.isSelected)
                {
                    e.isSelected = true;
                    Selections.Add(e);
                    // New grips are appended without a full ResetPinch.
                    e.GetPinch(Pinchs);
                }
                if (pick) break;
            }
            return taken;
        }

        /// <summary>
        /// 捕捉鼠标附近的点
        /// </summary>
        public Point2D FindPoint()
        {
            Box2D box = PickBox();
            Point2D m = MousePoint;
            CatchPt best = null;
            double bd = double.MaxValue;
            // Keeps the candidate with the smallest c.Point & m among those inside the pick box;
            // null candidates are skipped.
            Action<CatchPt> keep = c =>
            {
                if (c == null || !box.Intersection(c.Point)) return;
                double d = c.Point & m;
                if (d < bd) { bd = d; best = c; }
            };
            List<Line2D> ls = new List<Line2D>();
            foreach (Entity e in Entities)
            {
                keep(e.FindEndCatch(box, m));
                // Segments near the mouse are gathered for pairwise intersection below.
                e.FindInterCatch(box, ls);
            }
            for (int i = 0; i < ls.Count; i++)
                for (int j = i + 1; j < ls.Count; j++)
                    if (ls[i].Intersect(ls[j]) == 2) keep(new CatchIntersection(ls[i].IntersectPt(ls[j])));
            Point2D? bp = null;
            // Base point for perpendicular snaps: the start of a rubber-band line, otherwise the
            // previous picked point.
            if (DrawEntity is DBLine) bp = (DrawEntity as DBLine).StartPoint;
            else if (SelectionPoint != null) bp = SelectionPoint.pt;
            if (bp != null)
            {
                Point2D b = bp.Value;
                foreach (Line2D l in ls)
                    keep(new CatchVertical(l.IntersectPt(new Line2D(b, b + new Point2D(l.A, l.B)))));
            }
            // Nearest-point snaps are tried only when nothing else was found, so ends, midpoints
            // and intersections take priority.
            if (best == null)
                foreach (Entity e in Entities) keep(e.FindLatelyCatch(box, m));
            SangPoint = best;
            // With no snap, the raw mouse point is returned and the snap marker is cleared.
            return best == null ? m : best.Point;
        }
        #endregion

        #region 鼠标与键盘
        protected override void OnMouseDown(MouseEventArgs e)
        {
            // Takes focus so that Esc reaches ProcessCmdKey.
            Focus();
            MousePoint = ToPoint(e.X, e.Y);
            // A tool gets left and right presses in pixel coordinates, with MousePoint already
            // updated.
            if (Tool != null)
            {
                if (e.Button == MouseButtons.Left) Tool.LMouseDown(e.X, e.Y);
                else if (e.Button == MouseButtons.Right) Tool.RMouseDown(e.X, e.Y);
                return;
            }
            if (e.Button != MouseButtons.Left) return;
            // Second click of a grip drag: the grip goes to the snapped point and its owner
            // applies the move.
            if (TakenPinch != null)
            {
                TakenPinch.Point = FindPoint();
                TakenPinch.Move(TakenPinch);
                TakenPinch = null;
                SangPoint = null;
                // Grips are rebuilt so they show the entities' new positions.
                ResetPinch();
            }
            else if ((TakenPinch = Pinchs.FirstOrDefault(p => PickBox().Intersection(p.Point))) == null)
            {
                // No grip under the mouse. A first click picks an entity, or on empty space starts
                // a selection rectangle; the next click selects by that rectangle.
                if (DrawEntity == null)
                {
                    if (!BoxSeleObject(new Box2D())) DrawEntity = new Rectangular(MousePoint, MousePoint);
                }
                else
                {
                    // Second click: box-select with the rectangle's extent, then drop the rubber
                    // band.
                    BoxSeleObject(DrawEntity.DBox());
                    DrawEntity = null;
                }
            }
            DPaint();
        }

        protected override void OnMouseMove(MouseEventArgs e)
        {
            MousePoint = ToPoint(e.X, e.Y);
            if (Tool != null)
            {
                Tool.MouseMove(e.X, e.Y);
                return;
            }
            // The selection rectangle's far corner follows the mouse.
            if (DrawEntity is Rectangular) (DrawEntity as Rectangular).EndPoint = MousePoint;
            // During a grip drag only the snap marker updates; the grip moves on the next click.
            if (TakenPinch != null) FindPoint();
            DPaint();
        }

        protected override void OnMouseDoubleClick(MouseEventArgs e)
        {
            MousePoint = ToPoint(e.X, e.Y);
            if (Tool != null) return;
            Box2D box = PickBox();
            // Only the first entity hit is asked for an editor; if it offers none, nothing
            // happens.
            Entity en = Entities.FirstOrDefault(m => m.Select(box));
            TextBox tb = en == null ? null : en.GetTextBox();
            if (tb == null) return;
            DrawEntity = null;
            // The editor removes itself when it loses focus.
            tb.Leave += (s, a) => { Controls.Remove(tb); DPaint(); };
            Controls.Add(tb);
            tb.Focus();
        }

        protected override bool ProcessCmdKey(ref Message msg, Keys keyData)
        {
            // Only Escape is handled here; every other key keeps default processing.
            if (keyData != Keys.Escape) return base.ProcessCmdKey(ref msg, keyData);
            Escape();
            return true;
        }

        /// <summary>
        /// Esc: 结束工具, 清除选择集与夹点
        /// </summary>
        public void Escape()
        {
            // Setting Tool to null also clears the rubber band, snap and prompt through the Tool
            // setter.
            Tool = null;
            foreach (Entity e in Selections) e.isSelected = false;
            Selections.Clear();
            Pinchs.Clear();
            TakenPinch = null;
            DPaint();
        }
        #endregion

        #region 撤销
        public void Record_L_Add(Recovery r)
        {
            // Grips are rebuilt right after recording, so they match the entities' current
            // positions.
            Records.Add(r);
            ResetPinch();
        }

        /// <summary>
        /// 撤销最近的记录
        /// </summary>
        public void Undo()
        {
            if (Records.Count == 0) return;
            Recovery r = Records.Last();
            // The record is removed before Undo runs, so it is never replayed.
            Records.Remove(r);
            r.Undo();
        }
        #endregion
    }
}

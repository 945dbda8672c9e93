/*
 * Tests interactive editing on a live MainForm. Clicks and mouse events sent through Ui select
 * entities, drag Pinchs and run MoveTool, and in these tests the click coordinates match drawing
 * coordinates directly. Other tests run SelectionSets and SelectionPoint on a worker thread while
 * this thread pumps messages and clicks. The rest read pixels with Ui.Lit, check that closing the
 * form leaves no GLX context current, exercise the scan fill and wide arcs in ZAN, and check
 * ZAN.KeyCodeToStr.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Runtime.InteropServices;
using System.Threading;
using System.Windows.Forms;
using Cymemex;
using Xunit;

public class DrawingTests
{
    /// <summary>
    /// Pumps the message loop up to 500 times with a 10 ms sleep (about 5 s) until c holds, then
    /// asserts it. This keeps the UI responsive while a worker thread reaches its waiting point.
    /// </summary>
    static void WaitFor(Func<bool> c)
    {
        for (int i = 0; i < 500 && !c(); i++) { Application.DoEvents(); Thread.Sleep(10); }
        Assert.True(c());
    }

    [Fact]
    public void ClickAndWindowSelection()
    {
        using (MainForm f = Ui.Show())
        {
            Drawing d = f.Doc;
            Circle c = new Circle(new Point2D(100, 100), 20);
            DBLine l = new DBLine(new Point3D(200, 200, 0), new Point3D(250, 250, 0));
            d.Add(c); d.Add(l);

            // Clicking on the rim selects the circle, marks it selected and gives five Pinchs.
            Ui.Click(d, 120, 100);
            Assert.Equal(new Entity[] { c }, d.Selections);
            Assert.True(c.isSelected);
            Assert.Equal(5, d.Pinchs.Count);

            // Two clicks in empty space span a window from 400,400 to 190,190. It encloses the
            // line (200..250) but not the circle (80..120), and the line is added to the existing
            // selection.
            Ui.Click(d, 400, 400);
            Ui.Click(d, 190, 190);
            Assert.Equal(new Entity[] { c, l }, d.Selections);
        }
    }

    [Fact]
    public void MoveByTwoPickedPointsSnapsToEnds()
    {
        using (MainForm f = Ui.Show())
        {
            Drawing d = f.Doc;
            DBLine l = new DBLine(new Point3D(100, 100, 0), new Point3D(200, 100, 0));
            d.Add(l); d.Add(new Circle(new Point2D(300, 300), 30));
            d.Tool = new MoveTool();
            // The line is picked at its middle and the right-click ends the selection. The base
            // point 102,98 and target 297,303 then resolve to the line start 100,100 and the
            // circle centre 300,300, so the line moves by exactly 200,200.
            Ui.Click(d, 150, 100);
            Ui.Click(d, 0, 0, MouseButtons.Right);
            Ui.Click(d, 102, 98);
            Ui.Click(d, 297, 303);
            Assert.True((Point2D)l.StartPoint == new Point2D(300, 300));
            Assert.True((Point2D)l.EndPoint == new Point2D(400, 300));
        }
    }

    [Fact]
    public void MoveByTypedDistanceAndUndo()
    {
        using (MainForm f = Ui.Show())
        {
            Drawing d = f.Doc;
            Polyline p = new Polyline(10, 10, 60, 10, 60, 40);
            d.Add(p);
            d.Tool = new MoveTool();
            Ui.Click(d, 30, 10);
            Ui.Click(d, 0, 0, MouseButtons.Right);
            Ui.Click(d, 200, 200);
            // The cursor at 200,150 lies straight down from the base 200,200. Typing 25 moves
            // every vertex by 0,-25, and the Pinchs move with them.
            Ui.Send(d, "OnMouseMove", 200, 150, MouseButtons.None, 0);
            d.Tool.InputEvent("25");
            Assert.True(p[0] == new Point2D(10, -15));
            Assert.Equal(new[] { p[0], p[1], p[2] }, d.Pinchs.Select(q => q.Point));

            // Undo restores every vertex and places the Pinchs back on them.
            d.Undo();
            Assert.True(p[0] == new Point2D(10, 10));
            Assert.True(p[2] == new Point2D(60, 40));
            Assert.Equal(new[] { p[0], p[1], p[2] }, d.Pinchs.Select(q => q.Point));
        }
    }

    [Fact]
    public void GripDragChangesRadiusAndLinesUpAVertex()
    {
        using (MainForm f = Ui.Show())
        {
            Drawing d = f.Doc;
            Circle c = new Circle(new Point2D(100, 100), 20);
            Polyline p = new Polyline(300, 100, 400, 100, 400, 200);
            d.Add(c); d.Add(p);

            // The first click selects the circle at its top. The click on the Pinch at 120,100
            // picks it up and the click at 140,100 drops it, giving a radius of 40, the distance
            // from 100,100.
            Ui.Click(d, 100, 120);
            Ui.Click(d, 120, 100);
            Ui.Click(d, 140, 100);
            Assert.Equal(40, c.Radius);

            // The polyline is selected at 350,100 and its vertex at 400,200 is dragged to 403,250.
            // The result is 400,250, so the X lines up with the previous vertex 400,100.
            Ui.Click(d, 350, 100);
            Ui.Click(d, 400, 200);
            Ui.Click(d, 403, 250);
            Assert.True(p[2] == new Point2D(400, 250));
        }
    }

    [Fact]
    public void TextIsEditedThroughItsBox()
    {
        Ui.Font("ABXY");
        using (MainForm f = Ui.Show())
        {
            Drawing d = f.Doc;
            DBText t = new DBText("AB", new Point2D(100, 100), 26, 0);
            d.Add(t);
            // A double-click inside the text opens exactly one TextBox holding "AB". Moving focus
            // to the command line stores the edited text and removes the box.
            Ui.Send(d, "OnMouseDoubleClick", 100, 110, MouseButtons.Left, 2);
            TextBox box = d.Controls.OfType<TextBox>().Single();
            Assert.Equal("AB", box.Text);

            box.Text = "XY";
            f.CommandLine.Focus();
            Application.DoEvents();
            Assert.Equal("XY", t.TextString);
            Assert.Empty(d.Controls.OfType<TextBox>());
        }
    }

    [Fact]
    public void SelectOnScreenKeepsTheFilteredTypesWhileItsThreadWaits()
    {
        using (MainForm f = Ui.Show())
        {
            Drawing d = f.Doc;
            Circle c = new Circle(new Point2D(100, 100), 20);
            d.Add(c); d.Add(new DBLine(new Point3D(50, 50, 0), new Point3D(150, 50, 0)));
            // The set accepts only circles, and SelectOnScreen runs on a worker thread while this
            // thread clicks. The test waits for ENDCOMM before clicking. The window from 10,10 to
            // 200,200 covers both the circle and the line, but only the circle is kept, and the
            // right-click lets the worker finish.
            SelectionSets s = new SelectionSets(d) { TypeS = new[] { typeof(Circle) } };
            Thread t = new Thread(() => s.SelectOnScreen());
            t.Start();
            WaitFor(() => d.ENDCOMM);

            Ui.Click(d, 10, 10);
            Ui.Click(d, 200, 200);
            Ui.Click(d, 0, 0, MouseButtons.Right);
            Assert.True(t.Join(5000));
            Assert.Equal(1, s.Count);
            Assert.Same(c, s[0]);
        }
    }

    [Fact]
    public void SelectionPointTakesTheSnappedPointWhileItsThreadWaits()
    {
        using (MainForm f = Ui.Show())
        {
            Drawing d = f.Doc;
            d.Add(new DBLine(new Point3D(50, 50, 0), new Point3D(150, 50, 0)));
            // The test waits for ENDCOMM and for the prompt text before clicking. The click at
            // 148,53 must come back as the line end 150,50, and the tool is cleared once the
            // worker returns.
            SelectionPoint sp = new SelectionPoint(d);
            Thread t = new Thread(() => sp.Selection());
            t.Start();
            WaitFor(() => d.ENDCOMM);
            WaitFor(() => f.Prompt.Text == "指定点");

            Ui.Click(d, 148, 53);
            Assert.True(t.Join(5000));
            Assert.True(sp.isSele);
            Assert.True(sp.pt == new Point2D(150, 50));
            Assert.Null(d.Tool);
        }
    }

    [Fact]
    public void PointIsDrawnAroundItsPlace()
    {
        using (MainForm f = Ui.Show())
        {
            // The DBPoint at 300,200 (third argument 20) lights the pixel at 320,200, and the
            // circle lights 120,100 on its rim. With Visible false neither pixel is lit.
            DBPoint p = new DBPoint(300, 200, 20) { Color = Color3ub.White };
            Circle c = new Circle(new Point2D(100, 100), 20) { Color = Color3ub.White };
            f.Doc.Add(p); f.Doc.Add(c);
            Assert.True(Ui.Lit(f.Doc, 320, 200));
            Assert.True(Ui.Lit(f.Doc, 120, 100));
            Assert.False(Ui.Lit(f.Doc, 20, 0));
            p.Visible = false; c.Visible = false;
            Assert.False(Ui.Lit(f.Doc, 320, 200));
            Assert.False(Ui.Lit(f.Doc, 120, 100));
        }
    }

    [Fact]
    public void ClosingTheWindowLetsGoOfItsContext()
    {
        // Showing the form makes a GLX context current on this thread. After Close and Dispose
        // none may remain current.
        MainForm f = Ui.Show();
        Assert.NotEqual(IntPtr.Zero, glXGetCurrentContext());
        f.Close();
        f.Dispose();
        Assert.Equal(IntPtr.Zero, glXGetCurrentContext());
    }

    [DllImport("libGL.so.1")] static extern IntPtr glXGetCurrentContext();

    [Fact]
    public void FillAndWideArcStayWithinTheirShape()
    {
        // u is a U shape: the 60 by 60 square from 100 to 160, with a notch from x 120 to 140
        // between y 120 and 160. On row 140 the arms at 110 and 150 fill and the notch at 130
        // stays empty.
        List<Point2D> u = new List<Point2D> { new Point2D(100, 100), new Point2D(160, 100), new Point2D(160, 160), new Point2D(140, 160),
            new Point2D(140, 120), new Point2D(120, 120), new Point2D(120, 160), new Point2D(100, 160) };
        using (MainForm f = Ui.Show())
        {
            Action fill = () => ZAN.DrawFillLineS2(Color3ub.White, u);
            Assert.True(Ui.Lit(f.Doc, 110, 140, fill));
            Assert.False(Ui.Lit(f.Doc, 130, 140, fill));
            Assert.True(Ui.Lit(f.Doc, 150, 140, fill));

            u.Insert(6, new Point2D(120, 140));     // a row of five crossings: that band is left out
            Assert.Null(ZAN.LineSToPS(u, 140));
            // Rows outside the left-out band still fill, such as 130,110 below the notch.
            Assert.True(Ui.Lit(f.Doc, 130, 110, fill));

            // The arc has radius 50, runs from 0 to π/2 and is 10 wide. The point 135,135 is about
            // 49.5 from the centre and lies inside the band. The point 97,150 is about 50 away but
            // past π/2, so it stays dark.
            Action arc = () => ZAN.DrawArc(Color3ub.White, new Point2D(100, 100), 50, 0, Math.PI / 2, 10);
            Assert.True(Ui.Lit(f.Doc, 135, 135, arc));
            Assert.False(Ui.Lit(f.Doc, 97, 150, arc));
        }
    }

    [Fact]
    public void KeyCodeToStrGivesLettersAndNamesEnter()
    {
        // A letter key gives its letter, and Enter gives its Keys name.
        Assert.Equal("A", ZAN.KeyCodeToStr(Keys.A));
        Assert.Equal(Keys.Enter.ToString(), ZAN.KeyCodeToStr(Keys.Enter));
    }
}

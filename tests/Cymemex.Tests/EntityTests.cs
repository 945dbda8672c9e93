/*
 * Checks entity geometry without a window: polyline offsets, point-inside tests and copies,
 * Arc.FindLatelyCatch limited by the arc's sweep and by the given box, the Arc's text round trip,
 * and the circle inside test.
 */
using System;
using System.Linq;
using Cymemex;
using Xunit;

public class EntityTests
{
    [Fact]
    public void PolylineOffsetOpenAndClosed()
    {
        Polyline open = new Polyline(0, 0, 10, 0, 10, 10);
        // Offset(1) shifts to the left of the direction of travel. (0,0)-(10,0)-(10,10) becomes
        // (0,1),(9,1),(9,10), with the corner moved in diagonally. The closed square shrinks by 1
        // on every side. A vertex between collinear segments only shifts by 1.
        Assert.Equal(new[] { "0 1", "9 1", "9 10" }, open.Offset(1).Select(p => p.ToString()));

        Polyline sq = new Polyline(0, 0, 10, 0, 10, 10, 0, 10) { Closed = true };
        Assert.Equal(new[] { "1 1", "9 1", "9 9", "1 9" }, sq.Offset(1).Select(p => p.ToString()));

        Polyline straight = new Polyline(0, 0, 5, 0, 10, 0, 10, 5);
        Assert.Equal("5 1", straight.Offset(1)[1].ToString());
    }

    [Fact]
    public void PolylineInsideAndCopy()
    {
        Polyline sq = new Polyline(0, 0, 10, 0, 10, 10, 0, 10) { Closed = true, Width = 2, Color = Color3ub.Red };
        Assert.True(sq.isAbove(new Point2D(5, 5)));
        Assert.False(sq.isAbove(new Point2D(15, 5)));
        Assert.False(sq.isAbove(new Point2D(-5, 5)));

        // The copy keeps Closed, Width and Color, and moving it by 1,0 leaves the original's
        // vertex at 0,0.
        Polyline c = (Polyline)sq.Copy();
        c.Move(1, 0, 0);
        Assert.True(c.Closed && c.Width == 2 && c.Color == Color3ub.Red);
        Assert.True(c[0] == new Point2D(1, 0));
        Assert.True(sq[0] == new Point2D(0, 0));
    }

    [Fact]
    public void ArcNearestPointOnlyWithinItsAngles()
    {
        Arc a = new Arc(ZAN.XmlNode("<Arc center=\"0,0\" radius=\"10\" startAngle=\"0\" endAngle=\"1.5707963267949\"/>"));
        Box2D all = new Box2D(-20, -20, 20, 20);
        // The point (5,5) lies at 45°, inside the 0..π/2 sweep, and the catch point's X is 10·cos
        // 45° = √50. The point (-5,-1) lies outside the sweep. The box 0..1 does not reach the
        // arc.
        CatchPt c = a.FindLatelyCatch(all, new Point2D(5, 5));
        Assert.Equal(Math.Sqrt(50), c.X, 9);
        Assert.Null(a.FindLatelyCatch(all, new Point2D(-5, -1)));
        Assert.Null(a.FindLatelyCatch(new Box2D(0, 0, 1, 1), new Point2D(5, 5)));

        // This arc runs from 3π/2 to π/2 and so wraps through 0. The point (5,0) at angle 0 is
        // caught; the point (-5,0) at π is not.
        Arc w = new Arc(ZAN.XmlNode("<Arc center=\"0,0\" radius=\"10\" startAngle=\"4.71238898038469\" endAngle=\"1.5707963267949\"/>"));
        Assert.NotNull(w.FindLatelyCatch(all, new Point2D(5, 0)));
        Assert.Null(w.FindLatelyCatch(all, new Point2D(-5, 0)));
    }

    [Fact]
    public void ArcTextGivesTheArcBack()
    {
        Arc a = new Arc(ZAN.XmlNode("<Arc center=\"1.5,2\" radius=\"3\" startAngle=\"0.5\" endAngle=\"2\" layer=\"L&amp;1\" color=\"1,2,3\"/>"));
        // ToString yields XML that the Arc constructor reads back, keeping the & in the layer name
        // and the colour.
        Arc b = new Arc(ZAN.XmlNode(a.ToString()));
        Assert.True(b.Center == a.Center);
        Assert.Equal(new[] { 3, 0.5, 2 }, new[] { b.Radius, b.StartAngle, b.EndAngle });
        Assert.Equal("L&1", b.Layer);
        Assert.True(b.Color == new Color3ub(1, 2, 3));
    }

    [Fact]
    public void CircleInside()
    {
        Circle c = new Circle(new Point2D(10, 10), 5);
        // (13,14) is exactly 5 from the centre and counts as inside. (14,14) is about 5.66 away.
        Assert.True(c.isAbove(new Point2D(13, 14)));
        Assert.False(c.isAbove(new Point2D(14, 14)));
    }
}

using System;
using System.Collections.Generic;
using System.Linq;
using Cymemex;
using Xunit;

public class GeometryTests
{
    [Fact]
    public void IntersectTellsApartNoneCollinearAndCrossing()
    {
        Line2D a = new Line2D(0, 0, 10, 0);
        Assert.Equal(0, RLibrary.Intersect(a, new Line2D(0, 1, 10, 1)));
        Assert.Equal(0, RLibrary.Intersect(a, new Line2D(11, 0, 20, 0)));
        Assert.Equal(1, RLibrary.Intersect(a, new Line2D(5, 0, 20, 0)));
        Assert.Equal(1, RLibrary.Intersect(a, new Line2D(10, 0, 20, 0)));
        Assert.Equal(2, RLibrary.Intersect(a, new Line2D(5, -5, 5, 5)));
        Assert.Equal(2, RLibrary.Intersect(a, new Line2D(10, 0, 10, 5)));
        Assert.Equal(0, RLibrary.Intersect(a, new Line2D(5, 1, 5, 5)));
    }

    [Fact]
    public void TurnAngleMitresACornerAndSquaresAReversal()
    {
        Line2D m = RLibrary.TurnAngle(new Point2D(0, 0), new Point2D(10, 0), new Point2D(10, 10), 2);
        Assert.Equal(9, m.X1, 9); Assert.Equal(1, m.Y1, 9);
        Assert.Equal(11, m.X2, 9); Assert.Equal(-1, m.Y2, 9);

        Line2D r = RLibrary.TurnAngle(new Point2D(0, 0), new Point2D(10, 0), new Point2D(0, 0), 2);
        Assert.Equal(10, r.X1, 9); Assert.Equal(1, r.Y1, 9);
        Assert.Equal(10, r.X2, 9); Assert.Equal(-1, r.Y2, 9);
    }

    [Fact]
    public void AngleStaysInOneTurn()
    {
        Assert.Equal(0, RLibrary.Angle(new Line2D(0, 0, 5, 0)));
        Assert.Equal(Math.PI, RLibrary.Angle(new Line2D(0, 0, -5, 0)), 9);
        Assert.Equal(1.5 * Math.PI, RLibrary.Angle(new Line2D(0, 0, 0, -5)), 9);
        Assert.Equal(1.75 * Math.PI, RLibrary.Angle(new Line2D(0, 0, 5, -5)), 9);
    }

    [Fact]
    public void OrderBySortsAlongASlantedLine()
    {
        List<Point2D> ps = new List<Point2D> { new Point2D(2, 2), new Point2D(1, 1), new Point2D(8, 8), new Point2D(5, 5) };
        new Line2D(0, 0, 10, 10).OrderBy(ps);
        Assert.Equal(new[] { 1.0, 2, 5, 8 }, ps.Select(p => p.X));
    }
}

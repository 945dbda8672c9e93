/*
 * Pins down the 2D helpers: RLibrary.Intersect's results 0, 1 and 2, TurnAngle corners, angles
 * kept in one turn, and Line2D.OrderBy. Also covers Point2D and Point3D parsing, byte encoding and
 * operators, Line2D offsets, extensions, rotation, side tests, parallel checks, distance, level
 * crossings, and Box2D hits against boxes, lines and points.
 */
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
        // Intersect gives 0 for parallel lines, for collinear segments that do not touch and for
        // segments that do not reach each other. It gives 1 for collinear overlap, even when only
        // an endpoint is shared. It gives 2 for a crossing, including one at an endpoint.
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
        // With width 2, the corner at (10,0) gets the mitre from (9,1) to (11,-1), one unit to
        // each side. When the path reverses at (10,0), the result is square to the first segment:
        // (10,1) to (10,-1).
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
        // Angles fall in [0, 2π): pointing down gives 1.5π, and down-right gives 1.75π.
        Assert.Equal(0, RLibrary.Angle(new Line2D(0, 0, 5, 0)));
        Assert.Equal(Math.PI, RLibrary.Angle(new Line2D(0, 0, -5, 0)), 9);
        Assert.Equal(1.5 * Math.PI, RLibrary.Angle(new Line2D(0, 0, 0, -5)), 9);
        Assert.Equal(1.75 * Math.PI, RLibrary.Angle(new Line2D(0, 0, 5, -5)), 9);
    }

    [Fact]
    public void OrderBySortsAlongASlantedLine()
    {
        List<Point2D> ps = new List<Point2D> { new Point2D(2, 2), new Point2D(1, 1), new Point2D(8, 8), new Point2D(5, 5) };
        // OrderBy sorts the list in place by position along the line from its start.
        new Line2D(0, 0, 10, 10).OrderBy(ps);
        Assert.Equal(new[] { 1.0, 2, 5, 8 }, ps.Select(p => p.X));
    }

    [Fact]
    public void PointsFromAndToTextAndBytesAndTheirOperators()
    {
        // A Point2D converts to and from "x,y" text. Bytes holds two doubles, so reading it back
        // advances st to 16.
        Point2D p = "1.5,2";
        Assert.Equal("1.5,2", (string)p);
        int st = 0;
        Assert.True(new Point2D(p.Bytes, ref st) == p);
        Assert.Equal(16, st);
        Point2D q = new Point2D(4.5, 6);
        Assert.True(q - p == new Point2D(3, 4));
        Assert.True(p + q == new Point2D(6, 8));
        Assert.True(p * 2 / 4 == new Point2D(0.75, 1));
        // With q - p = (3,4), p & q gives 25, which is 3²+4², and p | q gives 5.
        Assert.Equal(25, p & q);
        Assert.Equal(5, p | q);
        // The points compare by X, and at equal X 1.5 the larger Y (3 against 2) is greater.
        Assert.True(p < q && q > p && new Point2D(1.5, 3) > p);
        // A third argument rounds to that many decimals, so 1.236 becomes 1.24.
        Assert.True(new Point2D(1.236, 2, 2) == new Point2D(1.24, 2));

        Point3D a = "1,2,3";
        Assert.Equal("1,2,3", a.ToString());
        st = 0;
        Assert.True(new Point3D(a.Bytes, ref st) == a);
        Assert.True(a - new Point3D(1, 1, 1) + new Point3D(0, 0, 1) == new Point3D(0, 1, 3));
        Assert.True((Point2D)a == new Point2D(1, 2));
        // A string with too few parts gives the origin.
        Assert.True(new Point3D("1,2") == new Point3D(0, 0, 0));
        // A different Point3D with the same coordinates is found by List.Contains.
        Assert.Contains(new Point3D(1, 2, 3), new List<Point3D> { a });
    }

    [Fact]
    public void LineOffsetsExtensionsAndRotation()
    {
        Line2D l = new Line2D(0, 0, 10, 0);
        Line2D[] two = l.Offset2L(4);
        Assert.True(two[0].StartPoint == new Point2D(0, 2) && two[1].EndPoint == new Point2D(10, -2));
        Assert.True(l.Offset(3).StartPoint == new Point2D(0, 3));
        Assert.True(l.YanSpt(2) == new Point2D(-2, 0));
        Assert.True(l.YanEpt(2) == new Point2D(12, 0));
        // Rotation by π/2 about the origin takes the end (10,0) to (0,10). Position returns 1 for
        // a point left of the line and -1 for one to the right.
        Line2D r = l.Rotation(new Point2D(0, 0), Math.PI / 2);
        Assert.Equal(0, r.X2, 9); Assert.Equal(10, r.Y2, 9);
        Assert.Equal(1, l.Position(new Point2D(5, 1)));
        Assert.Equal(-1, l.Position(new Point2D(5, -1)));
        // RecentlyPt clamps to the segment: (15,3) maps to the end (10,0).
        Assert.True(l.RecentlyPt(new Point2D(15, 3)) == new Point2D(10, 0));
        Assert.True(l.IntersectPt(new Line2D(4, -1, 4, 1)) == new Point2D(4, 0));
    }

    [Fact]
    public void LineParallelDistanceAndNearness()
    {
        Line2D l = new Line2D(0, 0, 10, 0);
        // With tolerance 0.1, a rise of 0.01 over 5 counts as parallel and a rise of 1 over 5 does
        // not. With no tolerance, two vertical lines and two 1/2 slopes match.
        Assert.True(l.Parallel(new Line2D(0, 3, 5, 3.01), 0.1));
        Assert.False(l.Parallel(new Line2D(0, 3, 5, 4), 0.1));
        Assert.True(l.Parallel(new Line2D(0, 3, 5, 3)));
        Assert.True(new Line2D(0, 0, 0, 10).Parallel(new Line2D(5, 0, 5, 3)));
        Assert.True(new Line2D(0, 0, 2, 1).Parallel(new Line2D(0, 1, 4, 3)));
        Assert.False(l.Parallel(new Line2D(0, 0, 10, 1)));
        // The distance to (20,3) is 3 even though that point lies beyond the end. Intersect(point,
        // 2) accepts (11,1), 1 past the end, and rejects (5,3).
        Assert.Equal(3, l & new Point2D(20, 3), 9);
        Assert.True(l.Intersect(new Point2D(5, 1), 2));
        Assert.True(l.Intersect(new Point2D(11, 1), 2));
        Assert.False(l.Intersect(new Point2D(5, 3), 2));
    }

    [Fact]
    public void LevelCrossingsOfALine()
    {
        Line2D l = new Line2D(0, 0, 10, 10);
        // isLevel(y) says whether the row at y crosses the segment, and a horizontal segment lying
        // on that row does not count. LevelPoint gives the crossing X: 4 on the diagonal, 3 on the
        // vertical line.
        Assert.True(l.isLevel(5));
        Assert.False(l.isLevel(11));
        Assert.False(new Line2D(0, 5, 10, 5).isLevel(5));
        Assert.Equal(4, l.LevelPoint(4), 9);
        Assert.Equal(3, new Line2D(3, 0, 3, 9).LevelPoint(4));
    }

    [Fact]
    public void BoxAgainstBoxLineAndPoint()
    {
        Box2D b = new Box2D(0, 0, 10, 10);
        // Box2D.Intersection is true for overlapping boxes and for a line crossing an edge. It is
        // false for a line lying wholly inside. A point on an edge counts. Adding a point shifts
        // the box, moving its centre from 5,5 to 6,7.
        Assert.True(b.Intersection(new Box2D(5, 5, 20, 20)));
        Assert.False(b.Intersection(new Box2D(11, 0, 20, 20)));
        Assert.True(b.Intersection(new Line2D(-5, 5, 5, 5)));
        Assert.False(b.Intersection(new Line2D(2, 2, 8, 8)));
        Assert.True(b.Intersection(new Point2D(10, 0)));
        Assert.False(b.Intersection(new Point2D(10.1, 0)));
        Assert.True((b + new Point2D(1, 2)).Center == new Point2D(6, 7));
    }
}

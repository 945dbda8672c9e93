/*
 * Runs the scan-line fill steps on a triangle peaking at (10,10): filling the new-edge buckets,
 * advancing and resorting the active edges, and dropping edges once the row reaches their ymax.
 */
using System.Collections.Generic;
using System.Linq;
using Cymemex;
using Xunit;

public class ScanLineTests
{
    [Fact]
    public void EdgeTableActiveOrderAndRemoval()
    {
        List<Point2D> py = new List<Point2D> { new Point2D(0, 0), new Point2D(10, 10), new Point2D(20, 0) };
        List<List<EDGE>> net = Enumerable.Range(0, 11).Select(i => new List<EDGE>()).ToList();
        // Both edges land in bucket 0, the lowest row, at x 20 and 0 with dx -1 and 1 per row and
        // ymax 10. All other buckets stay empty.
        ScanLine.InitScanLineNewEdgeTable(net, py, 0, 10);
        Assert.Equal(new[] { 20.0, 0 }, net[0].Select(e => e.xi));
        Assert.Equal(new[] { -1.0, 1 }, net[0].Select(e => e.dx));
        Assert.All(net[0], e => Assert.Equal(10, e.ymax));
        Assert.All(net.Skip(1), l => Assert.Empty(l));

        List<EDGE> aet = new List<EDGE>(net[0]);
        // One step adds dx to each xi and orders by x: 0+1 and 20-1 give 1 and 19.
        ScanLine.UpdateAndResortAet(aet);
        Assert.Equal(new[] { 1.0, 19 }, aet.Select(e => e.xi));

        // At row 9 both edges stay; at row 10, their ymax, both are removed.
        ScanLine.RemoveNonActiveEdgeFromAet(aet, 9);
        Assert.Equal(2, aet.Count);
        ScanLine.RemoveNonActiveEdgeFromAet(aet, 10);
        Assert.Empty(aet);
    }
}

/*
 * Builds and maintains the edge tables for scan-line polygon filling. InitScanLineNewEdgeTable
 * sorts each non-horizontal polygon edge into a bucket for its lower y. Per scan line,
 * RemoveNonActiveEdgeFromAet drops finished edges and UpdateAndResortAet advances each remaining
 * edge and reorders the list by x.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace Cymemex
{
    public static class ScanLine
    {

        /// <summary>
        /// Orders edges by current x intersection ascending; equal xi gives 0.
        /// </summary>
        public static int EdgeXiComparator(EDGE e1, EDGE e2) 
        {
            if (e1.xi < e2.xi) 
            {
                return -1;
            }
            if (e1.xi > e2.xi) 
            {
                return 1;
            }
            return 0;
        }

        public static void UpdateAndResortAet (List<EDGE> aet) 
        {
            for (int i = 0; i < aet.Count; i++) 
            {
                // The result is written back into the list, so the edge each call returns replaces
                // the stored one.
                aet[i] = aet[i].UpdateAetEdgeInfo();
            }
            ZAN.OrderBy<EDGE> (aet, new Func<EDGE, EDGE, int> (EdgeXiComparator));
        }
        
        public static void RemoveNonActiveEdgeFromAet (List<EDGE> aet, int y)
        {
            // Removes every edge whose ymax equals the given scan line y.
            aet.RemoveAll (delegate (EDGE edg) { return edg.ymax == y; });
        }

        /// <summary>
        /// slNet needs one bucket per y, indexed by y minus ymin. An empty polygon leaves it
        /// unchanged.
        /// </summary>
        public static void InitScanLineNewEdgeTable (List<List<EDGE>> slNet, List<Point2D> py, int ymin, int ymax) 
        {
            {
                EDGE edge;
                for (int i = 0; i < py.Count; i++) 
                {
                    Point2D pt = py[i];
                    Point2D next = py[(i + 1) % py.Count];
                    Point2D prev = py[(i - 1 + py.Count) % py.Count];
                    Point2D afterNext = py[(i + 2) % py.Count];
                    // Horizontal edges are skipped, which also avoids dividing by zero for dx.
                    if (next.Y != pt.Y) 
                    {
                        edge = new EDGE ();
                        // dx is the x step per unit of y, e.g. pt (0,0) to next (4,2) gives 2.
                        edge.dx = (next.X - pt.X) / (next.Y - pt.Y);
                        if (next.Y > pt.Y) 
                        {
                            edge.xi = pt.X;
                            // When the outline keeps rising past next, ymax stops one line short,
                            // so the shared vertex is counted only by the following edge.
                            if (afterNext.Y >= next.Y) 
                            {
                                edge.ymax = (int)next.Y - 1;
                            }
                            else 
                            {
                                edge.ymax = (int)next.Y;
                            }
                            slNet[(int)pt.Y - ymin].Insert(0, edge);
                        }
                        else 
                        {
                            edge.xi = next.X;
                            if (prev.Y >= pt.Y) 
                            {
                                edge.ymax = (int)pt.Y - 1;
                            }
                            else 
                            {
                                edge.ymax = (int)pt.Y;
                            }
                            slNet[(int)next.Y - ymin].Insert(0, edge);
                        }
                    }
                }
            }
        }
    }
}

using System;
using System.Collections.Generic;
using System.Runtime.CompilerServices;
using System.Windows.Forms;

namespace Cymemex
{
    public static class Class1
    {

        [MethodImpl(MethodImplOptions.NoInlining)]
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

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void UpdateAndResortAet (List<EDGE> aet) 
        {
            for (int a = 0; a < aet.Count; a++) 
            {
                aet[a] = aet[a].UpdateAetEdgeInfo();
            }
            ZAN.OrderBy<EDGE> (aet, new Func<EDGE, EDGE, int> (EdgeXiComparator));
        }
        
        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void RemoveNonActiveEdgeFromAet (List<EDGE> aet, int y)
        {
            aet.RemoveAll (delegate (EDGE edg) { return edg.ymax == y; });
        }

        [MethodImpl(MethodImplOptions.NoInlining)]
        public static void InitScanLineNewEdgeTable (List<List<EDGE>> slNet, List<Point2D> py, int ymin, int ymax) 
        {
            {
                EDGE a;
                for (int b = 0; b < py.Count; b++) 
                {
                    Point2D c = py[b];
                    Point2D d = py[(b + 1) % py.Count];
                    Point2D e = py[(b - 1 + py.Count) % py.Count];
                    Point2D f = py[(b + 2) % py.Count];
                    if (d.Y != c.Y) 
                    {
                        a = new EDGE ();
                        a.dx = (d.X - c.X) / (d.Y - c.Y);
                        if (d.Y > c.Y) 
                        {
                            a.xi = c.X;
                            if (f.Y >= d.Y) 
                            {
                                a.ymax = (int)d.Y - 1;
                            }
                            else 
                            {
                                a.ymax = (int)d.Y;
                            }
                            slNet[(int)c.Y - ymin].Insert(0, a);
                        }
                        else 
                        {
                            a.xi = d.X;
                            if (e.Y >= c.Y) 
                            {
                                a.ymax = (int)c.Y - 1;
                            }
                            else 
                            {
                                a.ymax = (int)c.Y;
                            }
                            slNet[(int)d.Y - ymin].Insert(0, a);
                        }
                    }
                }
            }
        }
    }
}

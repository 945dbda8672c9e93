/*
 * A scan-line edge holding its current x, the change in x per scan line and its top y; stepping
 * returns an advanced copy.
 */
namespace Cymemex
{
    /// <summary>
    /// 扫描线边
    /// </summary>
    public struct EDGE
    {
        public double xi;
        public double dx;
        public int ymax;

        /// <summary>
        /// 移到下一条扫描线
        /// </summary>
        public EDGE UpdateAetEdgeInfo()
        {
            // Works on a copy, so callers must keep the result. Example: xi 2 with dx 0.5 gives
            // 2.5.
            EDGE e = this;
            e.xi += dx;
            return e;
        }
    }
}

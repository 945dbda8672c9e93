/*
 * Maps integer ids to the fixed strings used when reading DXF data, with one fallback string for
 * every id not listed.
 */
namespace Cymemex
{
    /// <summary>
    /// DXF 读取用的字符串表
    /// </summary>
    public static class DXFStrings
    {
        public static string Get(int id)
        {
            switch (id)
            {
                case 2358: return "gb2312";
                case 2374: return "ENTITIES";
                case 2394: return "LAYER";
                case 2408: return "*";
                case 2414: return "2";
                case 2438: return "ENDSEC";
                case 2454: return "0";
                case 2460: return ",";
                case 2492: return "8";
                // These five ids share the same result.
                case 2428:
                case 2466:
                case 2522:
                case 2548:
                case 2558: return "420";
                // Any other id, including negative ones, returns "62".
                default: return "62";
            }
        }
    }
}

/*
 * Format fragments for LISP polyline output; the placeholders run on from Head_PLineC into
 * Tail_PLineC, so only the joined pair forms one format string.
 */
namespace Cymemex
{
    /// <summary>
    /// LISP 输出片段
    /// {0} 颜色, {1} 点数, {2} 点串, {3} 闭合与图层
    /// </summary>
    public static class RLispHeader
    {
        public const string Head_PLineC = "(AAD_PL {0} {1} ";
        public const string Tail_PLineC = "{2}{3})\r\n";
        public const string Tail_PLineClosed = " T";
        public const string Head_Layer = " (CONVERTTUHAO \"";
        public const string Tail_Layer = "\")";
    }
}

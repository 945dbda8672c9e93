/*
 * Joint kinds for steel reinforcing bars, numbered 0 to 4 in order.
 */
namespace Cymemex
{
    /// <summary>
    /// 钢筋接头类型
    /// </summary>
    public enum SteelJointType
    {
        搭接 = 0,
        单焊,
        双焊,
        对焊,
        套筒
    }
}

/*
 * Base class for interactive tools. Every hook does nothing by default; Drawing sets Doc before
 * calling Initialization and then forwards mouse events in pixel coordinates.
 */
namespace Cymemex
{
    /// <summary>
    /// 图纸交互工具基类
    /// </summary>
    public class ToolBase
    {
        public Drawing Doc;

        public virtual void Initialization() { }

        public virtual void LMouseDown(int x, int y) { }

        public virtual void RMouseDown(int x, int y) { }

        public virtual void MouseMove(int x, int y) { }

        public virtual void InputEvent(string e) { }
    }
}

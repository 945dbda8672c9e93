/*
 * Asks the user for one point. Selection installs a ToolSelePoint, shows the prompt, optionally
 * seeds Doc.SangPoint from an earlier SelectionPoint, then loops while Doc.ENDCOMM is true. A left
 * click stores the found point and sets isSele; a right click only removes the tool.
 */
using System.Windows.Forms;

namespace Cymemex
{
    public class SelectionPoint
    {
        private Drawing Doc;
        public Point2D pt;
        public bool isSele;
        public string Text;
        SelectionPoint SP;
        public SelectionPoint(Drawing d,SelectionPoint sp =null,string s ="指定点")
        {
            Doc =d;
            Text = s;
            SP = sp;
        }
      public void Selection()
      {
          Doc.Tool = new ToolSelePoint(this);
          Doc.CoomString = Text;
          Doc.SelectionPoint = SP;
          if (SP!=null)
          {
              Doc.SangPoint = new CatchPt(SP.pt, "");
          }
          Doc.ENDCOMM = true;
          while (Doc.ENDCOMM)
          {
          }
      }
    }

    public class ToolSelePoint : ToolBase
    {
        SelectionPoint pt;
        public ToolSelePoint(SelectionPoint p)
        {
            pt = p;
        }
        public override void LMouseDown(int x, int y)
        {
            // The stored point is whatever Doc.FindPoint returns, not the raw x and y.
            pt.pt = Doc.FindPoint();
            pt.isSele =true;
            Doc.Tool = null;
            Doc.DPaint();
        }

        public override void RMouseDown(int x, int y)
        {
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            Doc.DPaint();
        }
    }
}

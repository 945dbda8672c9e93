/*
 * Lets a command gather entities on screen. SelectOnScreen installs a Selection_TooLBoxSelect
 * tool, then loops while Doc.ENDCOMM is true, blocking the caller until that flag is cleared. The
 * tool's clicks add to Doc.Selections, and after every click Filter trims that list by TypeS and
 * FUN. Count and the indexer read Doc.Selections directly, so the set holds no entities of its
 * own.
 */
using System;
using System.Linq;

namespace Cymemex
{
    //交互选择集
    public class SelectionSets
    {
        private Drawing Doc;
        /// <summary>
        /// 构造选择集
        /// </summary>
        /// <param name="d">操作对象</param>
        public SelectionSets (Drawing d)
        {
            Doc =d;
        }

        /// <summary>
        /// 在屏幕上选择多个对象
        /// </summary>
        public void  SelectOnScreen(string txt="选择对象")
        {
            Doc.Tool = new Selection_TooLBoxSelect(this, txt);
            Doc.ENDCOMM = true;
            while (Doc.ENDCOMM)
            {
            }
        }
        //选择集中对象的数量;
        public int Count
        {
            get
            {
                return Doc.Selections.Count;
            }
        }
        //按序性取出选择集中的对象;
        public Entity this[int i]
        {
            get
            {
                return Doc.Selections[i];
            }
        }

        public  System.Type[] TypeS;
        public System.Func<Entity, bool> FUN;
        /// <summary>
        /// 选择集过滤
        /// </summary>
        public void Filter()
        {
            if (Count > 0)
            {
                if((TypeS!=null && TypeS.Length>0) || FUN!=null)
                for (int i = Count - 1; i >= 0; i--)
                {
                    if (TypeS != null)
                    {
                        Type tp = this[i].GetType();
                        if (!TypeS.Contains(tp))
                        {
                            this[i].isSelected = false;
                            Doc.Selections.RemoveAt(i);
                            continue;
                        }
                    }
                    if (FUN != null)
                    {
                        if (!FUN(this[i]))
                        {
                            this[i].isSelected = false;
                            Doc.Selections.RemoveAt(i);
                            continue;
                        }
                    }
                }
            }
            // Grips are cleared and the view repainted even when nothing was removed.
            Doc.Pinchs.Clear();
            Doc.DPaint();
        }
    }

    /// <summary>
    /// 选择框序列
    /// </summary>
    public class Selection_TooLBoxSelect : ToolBase
    {
        string TEXT;
        SelectionSets SelectionSets;
        public Selection_TooLBoxSelect(SelectionSets sel, string txt)
        {
            SelectionSets = sel;
            TEXT = txt;
        }
        public override void Initialization()
        {
            Doc.SeleEntity = null;
            Doc.DrawEntity = null;
            Doc.CursorV = 1;
            Doc.CoomString = TEXT;
        }
        public override void LMouseDown(int x, int y)
        {
            // First click: try a selection with a default Box2D, and if that reports nothing,
            // start a rubber-band Rectangular anchored at the mouse point. Second click: select by
            // that rectangle's bounds, then drop it.
            if (Doc.DrawEntity == null)
            {
                bool nn = Doc.BoxSeleObject(new Box2D(), null, null);
                if (!nn)
                    Doc.DrawEntity = new Rectangular(Doc.MousePoint, Doc.MousePoint);
            }
            else
            {
                Box2D BOX = Doc.DrawEntity.DBox();
                Doc.BoxSeleObject(BOX,null,null);
                Doc.DrawEntity = null;
            }
            SelectionSets.Filter();
        }

        public override void RMouseDown(int x, int y)
        {
            Doc.Tool = null;
            Doc.DPaint();
        }
        public override void MouseMove(int x, int y)
        {
            // While a rectangle is active, its far corner follows the mouse.
            if (Doc.DrawEntity != null)
            {
                (Doc.DrawEntity as Rectangular).EndPoint = Doc.MousePoint;
            }
            Doc.DPaint();
        }
    }
}

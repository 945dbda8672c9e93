/*
 * An undo entry that stores a set of entities and an offset; Undo moves them by that offset, then
 * refreshes grips and repaints the owning drawing.
 */
using System.Collections.Generic;

namespace Cymemex
{
    /// <summary>
    /// 撤销记录
    /// </summary>
    public class Recovery
    {
        public enum DBObjectMethod { Move }

        Drawing Doc;
        List<Entity> Entities;
        Point2D Offset;
        DBObjectMethod Method;

        public Recovery(Drawing d, List<Entity> es, Point2D p, DBObjectMethod m)
        {
            Doc = d;
            // Copied, so later changes to the caller's list do not change what is undone.
            Entities = new List<Entity>(es);
            Offset = p;
            Method = m;
        }

        /// <summary>
        /// 撤销
        /// </summary>
        public void Undo()
        {
            if (Method == DBObjectMethod.Move)
                foreach (Entity e in Entities) e.Move(Offset.X, Offset.Y, 0);
            Doc.ResetPinch();
            Doc.DPaint();
        }
    }
}

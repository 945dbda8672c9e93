/*
 * Holds one text entity: its insertion point, an angle in radians, its height, a width scale and
 * the string. It can be read from an XML node or a binary block, and written back through
 * ToString, GetBytes and LispText. Each property setter ignores a value equal to the current one,
 * and otherwise calls Created when the entity belongs to a Document. DrawShow fills the stroke
 * list PenS, the run length Leng and the bounds Box; until DrawShow has run, hit testing fails and
 * GetLine returns an empty line. Editing goes through the position pinch and an in-place TextBox.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using System.Xml;
using System.Windows;
using System.Windows.Forms;

namespace Cymemex
{
    public class DBText : Entity
    {
        private Point2D cPosition;
        private double cOblique;
        private double cHeight;
        private double cScaleFactor;
        private string cTextString;

        public Point2D Position
        {
            get { return cPosition; }
            set
            {
                if (cPosition == value) return;
                cPosition = value;
                if (Document != null) Created();
            }
        }
        public double Oblique
        {
            get { return cOblique; }
            set
            {
                if (cOblique == value) return;
                cOblique = value;
                if (Document != null) Created();
            }
        }
        public double Height
        {
            get { return cHeight; }
            set
            {
                if (cHeight == value) return;
                cHeight = value;
                if (Document != null) Created();
            }
        }
        public double ScaleFactor
        {
            get
            {
                // A stored zero reads as 1, so drawing never uses a zero scale. ToString and
                // GetBytes still write the raw field, so a zero is saved and loaded as zero.
                if (cScaleFactor == 0) return 1;
                return cScaleFactor;
            }
            set
            {
                if (cScaleFactor == value) return;
                cScaleFactor = value;
                if (Document != null) Created();
            }
        }
        public string TextString
        {
            get { return cTextString; }
            set
            {
                if (cTextString == value) return;
                cTextString = value;
                if (Document != null) Created();
            }
        }



        /// <summary>
        /// Sets the fields directly, so Created is not called here; Z gives a scale of 1 when
        /// omitted.
        /// </summary>
        public DBText(String txt, Point2D inPt, double H, double A, double Z = 1.0)
        {
            cTextString = txt;
            cPosition = inPt;
            cHeight = H;
            cOblique = A;
            cScaleFactor = Z;
        }

        /// <summary>
        /// Each array is a flat run of x,y values for one stroke, with consecutive pairs joined by
        /// segments; an array of 6 values gives 2 segments.
        /// </summary>
        List<double[]> PenS;
        Box2D Box;
        public double Leng;
        public override void DrawShow()
        {
            PenS = new List<double[]>();
            Leng = 0;
            // Leng is the text's run length as returned by SHX.DrawText, which also fills PenS
            // with the strokes.
            Leng += SHX.DrawText(cTextString, cPosition, PenS, cHeight, ScaleFactor, cOblique);
            // The box from SHX.GetBox is shifted by the insertion point before it is stored.
            Box = SHX.GetBox(cPosition, Leng, cHeight, cOblique) + cPosition;
        }

        public Line2D GetLine()
        {
            // Leng is zero before the first DrawShow, and this gives a default empty line.
            if (Leng == 0) return new Line2D();
            if (cOblique == 0) return new Line2D(cPosition, new Point2D(cPosition.X + Leng, cPosition.Y, 0));
            // Here the angle rotates the baseline: Leng 10 and an angle of π/2 give an end point
            // near (0,10) relative to Position.
            Point2D L = new Point2D(Leng * Math.Cos(cOblique), Leng * Math.Sin(cOblique), 0);

            return new Line2D(cPosition, cPosition + L);

        }

        public override void Move(double x, double y, double z)
        {
            // The z offset is ignored; PenS and Box stay as they were until DrawShow runs again.
            cPosition.X += x;
            cPosition.Y += y;
            if (Document != null) Created();
        }


        public override string ToString()
        {
            string n = "<Text  Txt={0} Position={1} Height={2} Oblique={3} ScaleFactor={4} {5}/>";
            return String.Format(n, cTextString.Xtxt(), cPosition.ToString(), cHeight, cOblique, cScaleFactor, Data());
        }

        public DBText(XmlNode Node)
        {
            // Position is assigned from the attribute's string, which relies on a conversion from
            // string to Point2D.
            cPosition = Node.AttrVal<String>("Position");
            cTextString = Node.AttrVal<String>("Txt");
            cHeight = Node.AttrVal<Double>("Height");
            cOblique = Node.AttrVal<Double>("Oblique");
            cScaleFactor = Node.AttrVal<Double>("ScaleFactor");
            Layer = Node.AttrVal<String>("Layer");
            Color = Node.AttrVal<String>("Color");
            
        }

        public override Box2D DBox() { return Box; }

        public override bool Select(Box2D e)
        {

            // Returns false until DrawShow has built the strokes.
            if (PenS == null) return false;
            if (PenS.Count == 0) return false;
            for (int i = 0; i < PenS.Count; i++)
            {
                double[] Pn = PenS[i];
                // j stops at Length-4, so each segment joins point (j, j+1) to (j+2, j+3).
                for (int j = 0; j < Pn.Length - 3; j += 2)
                {
                    if (e.Intersection(new Line2D(Pn[j], Pn[j + 1], Pn[j + 2], Pn[j + 3]))) return true;
                }
            }
            return false;
        }

        public override bool LBoxSelect(Box2D e)
        {
            if (PenS == null) return false;
            if (PenS.Count == 0) return false;
            for (int i = 0; i < PenS.Count; i++)
            {
                double[] Pn = PenS[i];
                for (int j = 0; j < Pn.Length - 3; j += 2)
                {
                    if (e.Intersection(new Line2D(Pn[j], Pn[j + 1], Pn[j + 2], Pn[j + 3]))) return true;
                    // Also tests each segment's start point, so a stroke lying wholly inside e can
                    // match; the last point of each stroke is never tested on its own.
                    if (e.Intersection(new Point2D(Pn[j], Pn[j + 1], 0))) return true;
                }
            }
            return false;
        }


        public override void GetBytes(List<byte> BytS, Dictionary<string, int> LayerS, Dictionary<Color3ub, int> ColorS)
        {
            // Writes type tag 3, then a 4-byte length, then the payload L2, so a reader can skip
            // the block.
            BytS.Add(3); //Type

            List<byte> L2 = new List<byte>();
            base.GetBytes(L2, LayerS, ColorS);

            L2.AddRange(cPosition.Bytes);
            L2.AddRange(BitConverter.GetBytes(cHeight));
            L2.AddRange(BitConverter.GetBytes(cOblique));
            L2.AddRange(BitConverter.GetBytes(cScaleFactor));

            // Null or whitespace text is written with length 0, so it reads back as an empty
            // string.
            if (String.IsNullOrWhiteSpace(cTextString))
            {
                L2.AddRange(BitConverter.GetBytes(0));
            }
            else
            {
                byte[] SS = System.Text.Encoding.UTF8.GetBytes(cTextString);
                L2.AddRange(BitConverter.GetBytes(SS.Length));
                L2.AddRange(SS);
            }
            // The length prefix counts only L2 and leaves out the tag byte.
            BytS.AddRange(BitConverter.GetBytes(L2.Count));
            BytS.AddRange(L2);
        }

        /// <summary>
        /// st must point just past the tag and the length. The layer and colour indices come first,
        /// then the fields in the order GetBytes writes them, and st ends just past the text.
        /// </summary>
        public DBText(byte[] BytS, ref int st, List<string> LayerS, List<Color3ub> ColorS)
        {
            int Ln = BitConverter.ToInt32(BytS, st);
            st += 4;
            int Cr = BitConverter.ToInt32(BytS, st);
            st += 4;
            // The indices look up the layer and colour tables passed in, which must match those
            // used when writing.
            Layer = LayerS[Ln];
            Color = ColorS[Cr];

            cPosition = new Point2D(BytS, ref st);
            cHeight = BitConverter.ToDouble(BytS, st);
            st += 8;
            cOblique = BitConverter.ToDouble(BytS, st);
            st += 8;
            cScaleFactor = BitConverter.ToDouble(BytS, st);
            st += 8;

            int Len = BitConverter.ToInt32(BytS, st);
            st += 4;
            if (Len == 0)
            {
                cTextString = "";
            }
            else
            {
                cTextString = System.Text.Encoding.UTF8.GetString(BytS, st, Len);
            }
            st += Len;
        }
        public override void GetPinch(List<Pinch> Pinchs)
        {
            // The one pinch handle sits at the insertion point, and dragging it calls MovePinch.
            Pinchs.Add(new Pinch(cPosition, 0, MovePinch, null));
        }

        private void MovePinch(Pinch p)
        {
            cPosition = p.Point;
            if (Document != null) Created();
        }

        public override TextBox GetTextBox()
        {
            if (Document == null) return null;
            Box2D BB = DBox();
            // Centres the box vertically, then lifts it by half the text height; the left edge
            // gives x.
            double Yi = (BB.Y1 + BB.Y2 + cHeight) * 0.5;
            double Xi = BB.X1;



            // Converts the text height to screen units; a height of 10 at MouseZoom 0.5 gives 20,
            // and 13 for the first argument.
            double H2 = (this.cHeight) / Document.MouseZoom;
            TextBox TTB = ThisTextBox((int)(H2 / 1.5), cTextString, (int)H2, Document.GetFromPoint(Xi, Yi));
            TTB.Leave += new System.EventHandler(textBox_Leave);
            return TTB;
        }





        private void textBox_Leave(object sender, EventArgs e)
        {
            String S = ((TextBox)sender).Text;
            // Blank input leaves the old text unchanged.
            if (S.Trim() == "") return;
            if (S != cTextString)
            {
                cTextString = S;
                if (Document != null) Created();
            }
        }



        public override string LispText(double x, double y, string layer)
        {
            // Empty text, blank text and a height of zero or less produce no command.
            if (cTextString == null || cTextString.Trim() == "" || cHeight <= 0) return "";
            // A CLAYER command, if any, comes first, and the colour command comes before the TEXT
            // command.
            string fmt = "(command \"TEXT\" {0} {5} \"{1}\" \"{2},{3}\" {4} {6})";
            string N = "";
            if ((this.Layer != null) && (this.Layer != "")) N = "(command \"CLAYER\" \"" + this.Layer.Ltxt() + "\")";
            string CO = Color.LispColor();

            // x and y offset the insertion point, and the angle is turned into degrees, so π/6 is
            // written as 30.
            return String.Format(fmt, N, cTextString.Ltxt(), (cPosition.X + x).ToString(), (cPosition.Y + y).ToString(), cHeight.ToString(), CO, (cOblique * 180 / Math.PI).ToString());
        }



    }
}

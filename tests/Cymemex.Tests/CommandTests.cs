/*
 * Drives a shown MainForm through typed commands (OPEN, SAVE, LISP, e, move, Escape, U) and checks
 * the Drawing in m.Doc afterwards. Input comes from three sources: DXF files written by
 * DxfTests.Write, XML written by hand, and entities added in code. Ui.Show, Ui.Click and Ui.Send
 * stand in for a user at the window. The Bytes helper encodes entity lists so that a drawing
 * before and after a save/open round trip can be compared byte for byte.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using Cymemex;
using Xunit;

public class CommandTests
{
    /// <summary>
    /// Encodes the entities in order through GetBytes into one buffer. Each call starts from fresh
    /// layer and colour maps, with the empty layer name preset to 0, so two calls on matching
    /// entities start from the same state and can be compared.
    /// </summary>
    static byte[] Bytes(IEnumerable<Entity> es)
    {
        List<byte> b = new List<byte>();
        Dictionary<string, int> l = new Dictionary<string, int> { { "", 0 } };
        Dictionary<Color3ub, int> c = new Dictionary<Color3ub, int>();
        foreach (Entity e in es) e.GetBytes(b, l, c);
        return b.ToArray();
    }

    [Fact]
    public void OpenDxfMakesEachTypeWithLayerAndColours()
    {
        // The LAYER table gives Bars colour index 3. The LINE has 62=256, so its colour must come
        // from its layer, Bars. The CIRCLE has index 5, and the ARC has a true colour in group
        // 420. The LWPOLYLINE is closed (70=1) with width 43=2. A TEXT and a POINT follow.
        string f = DxfTests.Write(
            "0", "SECTION", "2", "TABLES", "0", "TABLE", "2", "LAYER",
            "0", "LAYER", "2", "Bars", "62", "3",
            "0", "ENDTAB", "0", "ENDSEC",
            "0", "SECTION", "2", "ENTITIES",
            "0", "LINE", "8", "Bars", "62", "256", "10", "0", "20", "0", "11", "40", "21", "0",
            "0", "CIRCLE", "8", "0", "62", "5", "10", "10", "20", "20", "40", "5",
            "0", "ARC", "8", "0", "420", "16744448", "10", "0", "20", "0", "40", "10", "50", "90", "51", "180",
            "0", "LWPOLYLINE", "8", "Bars", "70", "1", "43", "2", "10", "0", "20", "0", "10", "30", "20", "0", "10", "30", "20", "30",
            "0", "TEXT", "8", "0", "10", "5", "20", "6", "40", "2.5", "50", "90", "1", "C12",
            "0", "POINT", "8", "0", "10", "1", "20", "1",
            "0", "ENDSEC", "0", "EOF");
        using (MainForm m = Ui.Show())
        {
            m.Run("OPEN " + f);
            List<Entity> es = m.Doc.Entities;
            // Only five entities come back: the POINT written last is not among them.
            Assert.Equal(new[] { typeof(DBLine), typeof(Circle), typeof(Arc), typeof(Polyline), typeof(DBText) }, es.Select(e => e.GetType()));
            Assert.Equal("Bars", es[0].Layer);
            Assert.True(es[0].Color == new Color3ub(0, 255, 0));
            Assert.True(es[1].Color == new Color3ub(0, 0, 255));
            // Group 420 holds 16744448, which is 0xFF8000 and splits into 255,128,0.
            Assert.True(es[2].Color == new Color3ub(255, 128, 0));
            Arc a = (Arc)es[2];
            // The DXF angles 90 and 180 are degrees; the Arc holds them as π/2 and π radians.
            Assert.Equal(Math.PI / 2, a.StartAngle, 9);
            Assert.Equal(Math.PI, a.EndAngle, 9);
            Polyline p = (Polyline)es[3];
            Assert.True(p.Closed);
            Assert.Equal(2, p.Width);
            Assert.True(p[2] == new Point2D(30, 30));
            DBText t = (DBText)es[4];
            Assert.Equal("C12", t.TextString);
            Assert.Equal(2.5, t.Height);
            // The TEXT's group 50 value of 90 ends up in Oblique as π/2.
            Assert.Equal(Math.PI / 2, t.Oblique, 9);
        }
    }

    [Fact]
    public void OpenDxfReadsPointDecimalsWhateverTheCulture()
    {
        string f = DxfTests.Write("0", "SECTION", "2", "ENTITIES",
            "0", "ARC", "8", "0", "10", "1.5", "20", "2.5", "40", "0.5", "50", "0", "51", "90",
            "0", "LWPOLYLINE", "8", "0", "10", "0.5", "20", "0", "10", "3.5", "20", "0",
            "0", "ENDSEC", "0", "EOF");
        // de-DE uses a comma as the decimal mark, so this checks that "1.5" in the file is still
        // read as 1.5. The old culture is put back in finally so that later tests on this thread
        // are unaffected.
        System.Globalization.CultureInfo c = System.Threading.Thread.CurrentThread.CurrentCulture;
        System.Threading.Thread.CurrentThread.CurrentCulture = new System.Globalization.CultureInfo("de-DE");
        try
        {
            using (MainForm m = Ui.Show())
            {
                m.Run("OPEN " + f);
                Arc a = (Arc)m.Doc.Entities[0];
                Assert.True(a.Center == new Point2D(1.5, 2.5));
                Assert.Equal(0.5, a.Radius);
                Assert.True(((Polyline)m.Doc.Entities[1])[1] == new Point2D(3.5, 0));
            }
        }
        finally { System.Threading.Thread.CurrentThread.CurrentCulture = c; }
    }

    [Fact]
    public void SaveThenOpenGivesEveryTypeBack()
    {
        // before is taken before the DBPoint is added. After SAVE and OPEN the count is five and
        // the bytes match, so the point must not come back while the other five entities survive
        // unchanged, including the Arc's layer.
        string f = Path.GetTempFileName();
        using (MainForm m = Ui.Show())
        {
            Drawing d = m.Doc;
            d.Add(new DBLine(new Point3D(1, 2, 0), new Point3D(3, 4, 0)) { Layer = "L1", Color = Color3ub.Red });
            d.Add(new Polyline(0, 0, 10, 0, 10, 10) { Closed = true, Width = 3, Layer = "L2" });
            d.Add(new DBText("A1", new Point2D(5, 5), 3, 0.5) { Layer = "L1", Color = Color3ub.Yellow });
            d.Add(new Circle(new Point2D(7, 8), 9));
            d.Add(new Arc(ZAN.XmlNode("<Arc center=\"1,1\" radius=\"4\" startAngle=\"0.5\" endAngle=\"2\" layer=\"L3\" color=\"1,2,3\"/>")));
            byte[] before = Bytes(d.Entities);
            d.Add(new DBPoint(1, 1, 2));

            // The assertions below read d, the Drawing captured before the commands, so OPEN is
            // expected to reload into that same object.
            m.Run("SAVE " + f);
            m.Run("OPEN " + f);

            Assert.Equal(5, d.Entities.Count);
            Assert.Equal(before, Bytes(d.Entities));
            Assert.Equal("L3", d.Entities[4].Layer);
        }
    }

    [Fact]
    public void OpenXmlReadsItsNodes()
    {
        // The file gets an .xml extension. Arc uses lower-case attribute names while Circle, Text
        // and Polyline use capitalised ones, and all four must load with their layers.
        string f = Path.GetTempFileName() + ".xml";
        File.WriteAllText(f, "<Drawing>" +
            "<Arc center=\"1,2\" radius=\"3\" startAngle=\"0\" endAngle=\"1\" layer=\"A\" color=\"255,0,0\"/>" +
            "<Circle Center=\"4,5\" Radius=\"6\" Layer=\"B\" Color=\"0,255,0\"/>" +
            "<Text Txt=\"AB\" Position=\"7,8\" Height=\"2\" Oblique=\"0\" ScaleFactor=\"1\" Layer=\"C\" Color=\"0,0,255\"/>" +
            "<Polyline CoorS=\"0,0,5,0,5,5\" Width=\"1\" Closed=\"true\" Layer=\"D\" Color=\"9,9,9\"/>" +
            "</Drawing>");
        using (MainForm m = Ui.Show())
        {
            m.Run("OPEN " + f);
            List<Entity> es = m.Doc.Entities;
            Assert.Equal(new[] { typeof(Arc), typeof(Circle), typeof(DBText), typeof(Polyline) }, es.Select(e => e.GetType()));
            Assert.Equal(new[] { "A", "B", "C", "D" }, es.Select(e => e.Layer));
            Assert.Equal(6, ((Circle)es[1]).Radius);
            Assert.True(((DBText)es[2]).Position == new Point2D(7, 8));
            Assert.True(((Polyline)es[3]).Closed);
        }
    }

    [Fact]
    public void LispWritesALineAnEntity()
    {
        string f = Path.GetTempFileName();
        using (MainForm m = Ui.Show())
        {
            m.Doc.Add(new DBLine(new Point3D(1, 2, 0), new Point3D(3, 4, 0)) { Layer = "W" });
            m.Doc.Add(new Circle(new Point2D(5, 6), 7));
            m.Doc.Add(new Polyline(0, 0, 10, 0) { Closed = true });
            m.Doc.Add(new Arc(ZAN.XmlNode("<Arc center=\"1,1\" radius=\"4\" startAngle=\"0\" endAngle=\"1\" layer=\"B&quot;1\" color=\"255,255,255\"/>")));
            m.Doc.Add(new DBText("a\"b", new Point2D(5, 6), 2, Math.PI / 2) { Layer = "T\"", Color = Color3ub.Red });
            // LISP writes one line per entity in the order they were added. Double quotes in layer
            // names and text are written as \". The Arc's layer comes from the XML entity &quot;.
            // The text's angle of π/2 appears as 90.
            m.Run("LISP " + f);
            string[] ls = File.ReadAllLines(f);
            Assert.Equal(5, ls.Length);
            Assert.Equal("(command \"_linea\" \"_non\" (list 1 2) \"_non\" (list 3 4) nil \"_la\" \"W\")", ls[0]);
            Assert.Equal("(AAD_XR 5 6 \"7\" nil \"\")", ls[1]);
            Assert.Equal("(AAD_PL nil 2 (list 0 0 0) (list 10 0 0)  T)", ls[2]);
            Assert.Equal("(command \"_arcaa\" \"_non\" (list 1 1) 4 nil \"_l\" nil \"_a\" 0 1 \"_la\" \"B\\\"1\")", ls[3]);
            Assert.Equal("(command \"TEXT\" (command \"CLAYER\" \"T\\\"\") (quad:Colorview 16711680) \"a\\\"b\" \"5,6\" 2 90)", ls[4]);
        }
    }

    [Fact]
    public void EraseDeletesTheSelectionAndUnknownWordsAreSaid()
    {
        using (MainForm m = Ui.Show())
        {
            Circle c = new Circle(new Point2D(100, 100), 20);
            DBLine l = new DBLine(new Point3D(200, 200, 0), new Point3D(250, 250, 0));
            m.Doc.Add(c); m.Doc.Add(l);
            // The click at 120,100 is on the circle's rim (centre 100,100, radius 20), so only the
            // circle is selected.
            Ui.Click(m.Doc, 120, 100);
            // The one-letter command e removes the selected circle. Afterwards the selection and
            // Pinchs are empty and the circle's Document is null.
            m.Run("e");
            Assert.Equal(new Entity[] { l }, m.Doc.Entities);
            Assert.Empty(m.Doc.Selections);
            Assert.Empty(m.Doc.Pinchs);
            Assert.Null(c.Document);

            // An unknown word does not throw, and the word shows up in CoomString.
            m.Run("FOO 1");
            Assert.Contains("FOO", m.Doc.CoomString);
        }
    }

    [Fact]
    public void CommandLineGivesMoveATypedDistance()
    {
        using (MainForm m = Ui.Show())
        {
            Circle c = new Circle(new Point2D(100, 100), 20);
            m.Doc.Add(c);
            // The sequence is: pick the circle on its rim, right-click to end the selection, pick
            // the base 300,300, then move the cursor to 250,310. Typing 30 leaves the centre at
            // 70,100, a shift of 30 along -X, even though the cursor offset is (-50,10).
            m.Run("move");
            Assert.IsType<MoveTool>(m.Doc.Tool);
            Ui.Click(m.Doc, 120, 100);
            Ui.Click(m.Doc, 0, 0, MouseButtons.Right);
            Ui.Click(m.Doc, 300, 300);
            Ui.Send(m.Doc, "OnMouseMove", 250, 310, MouseButtons.None, 0);
            m.Run("30");
            Assert.True(c.Center == new Point2D(70, 100));

            // Escape is delivered by invoking the protected Control.OnKeyDown on the command line
            // through reflection. It must clear the tool, the selection and Pinchs.
            typeof(Control).GetMethod("OnKeyDown", BindingFlags.NonPublic | BindingFlags.Instance)
                .Invoke(m.CommandLine, new object[] { new KeyEventArgs(Keys.Escape) });
            Assert.Null(m.Doc.Tool);
            Assert.Empty(m.Doc.Selections);
            Assert.Empty(m.Doc.Pinchs);
            // U still undoes the completed move after Escape, putting the centre back at 100,100.
            m.Run("U");
            Assert.True(c.Center == new Point2D(100, 100));
        }
    }

    [Fact]
    public void FileErrorsAreSaidAndKeepTheDrawing()
    {
        using (MainForm m = Ui.Show())
        {
            Circle c = new Circle(new Point2D(100, 100), 20);
            m.Doc.Add(c);
            // none is a random path under the temp folder that does not exist, and the SAVE target
            // lies inside it as a directory. Each failing command must keep the circle as the only
            // entity and mention the path in CoomString.
            string none = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
            foreach (string line in new[] { "OPEN " + none + ".cym", "OPEN " + none + ".dxf", "SAVE " + Path.Combine(none, "a.cym") })
            {
                m.Run(line);
                Assert.Equal(new Entity[] { c }, m.Doc.Entities);
                Assert.Contains(none, m.Doc.CoomString);
            }
        }
    }
}

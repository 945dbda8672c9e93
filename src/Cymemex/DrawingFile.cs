/*
 * Loads a drawing from DXF, XML or the program's own binary format, saves that binary format, and
 * writes a LISP command file. Each reader builds a separate entity list without touching the
 * control; Open swaps it in through Remove and Add, so display lists and document links stay
 * consistent. The binary format is a header of layer names and colours followed by typed,
 * length-prefixed entity records, whose layer and colour indices point into the header lists.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;

namespace Cymemex
{
    /// <summary>
    /// 图纸文件: 打开 DXF / XML / 图纸文件, 保存, 输出 LISP
    /// </summary>
    public partial class Drawing
    {
        /// <summary>
        /// 打开文件, 替换图纸内容并缩放到全部
        /// </summary>
        public void Open(string file)
        {
            // A missing file fails before anything changes.
            if (!File.Exists(file)) throw new FileNotFoundException("找不到文件: " + file, file);
            // The extension is compared in lower case; anything other than .dxf or .xml is read as
            // the binary format.
            string ext = Path.GetExtension(file).ToLower();
            List<Entity> es = ext == ".dxf" ? ReadDXF(file) : ext == ".xml" ? ReadXML(file) : ReadFile(file);
            // Reading happens first, so a reader that throws leaves the current drawing intact;
            // ToList copies the list because Remove changes Entities.
            foreach (Entity e in Entities.ToList()) Remove(e);
            // Undo records refer to the old entities, so they are dropped.
            Records.Clear();
            foreach (Entity e in es) Add(e);
            ZoomAll();
        }

        static List<Entity> ReadDXF(string file)
        {
            List<Entity> es = new List<Entity>();
            foreach (Dictionary<string, string> d in DXF.Load(file))
            {
                // Missing or unparsable values read as 0; the invariant culture keeps '.' as the
                // decimal point.
                Func<string, double> V = k => d.ContainsKey(k) && double.TryParse(d[k], NumberStyles.Float, CultureInfo.InvariantCulture, out double v) ? v : 0;
                Entity e;
                switch (d["0"])
                {
                    case "LINE":
                        e = new DBLine(new Point3D(V("10"), V("20"), 0), new Point3D(V("11"), V("21"), 0));
                        break;
                    case "CIRCLE":
                        e = new Circle(new Point2D(V("10"), V("20")), V("40"));
                        break;
                    case "ARC":
                        // The arc is built through its XML constructor. Angles go from degrees to
                        // radians (90 becomes about 1.5708) and are formatted invariantly, so the
                        // XML parses the same in any culture.
                        e = new Arc(ZAN.XmlNode(string.Format(CultureInfo.InvariantCulture, "<Arc center=\"{0},{1}\" radius=\"{2}\" startAngle=\"{3}\" endAngle=\"{4}\"/>",
                            V("10"), V("20"), V("40"), V("50") * Math.PI / 180, V("51") * Math.PI / 180)));
                        break;
                    case "LWPOLYLINE":
                        // These entries hold lists of values split by ZAN.StrToArr; x and y are
                        // paired by index.
                        double[] xs = ZAN.StrToArr<double>(d["10"]), ys = ZAN.StrToArr<double>(d["20"]);
                        e = new Polyline(xs.Select((x, i) => new Point2D(x, ys[i])).ToArray())
                        {
                            // The lowest flag bit decides closure. Example: flags 129 gives 129 &
                            // 1 = 1, closed.
                            Closed = ((int)V("70") & 1) == 1,
                            Width = V("43")
                        };
                        break;
                    case "TEXT":
                        e = new DBText(d.ContainsKey("1") ? d["1"] : "", new Point2D(V("10"), V("20")), V("40"), V("50") * Math.PI / 180);
                        break;
                    default:
                        // Other entity types are skipped; continue moves on to the next record.
                        continue;
                }
                // Colour comes from DXF.FindColor; the layer is set only when the record names
                // one.
                e.Color = DXF.FindColor(d);
                if (d.ContainsKey("8")) e.Layer = d["8"];
                es.Add(e);
            }
            return es;
        }

        static List<Entity> ReadXML(string file)
        {
            XmlDocument doc = new XmlDocument();
            // With no resolver, external DTDs and entities referenced by the file are not fetched.
            doc.XmlResolver = null;
            doc.Load(file);
            List<Entity> es = new List<Entity>();
            // Only direct children of the root element with these four names become entities; the
            // rest are ignored.
            foreach (XmlNode n in doc.DocumentElement.ChildNodes)
            {
                switch (n.Name)
                {
                    case "Arc": es.Add(new Arc(n)); break;
                    case "Circle": es.Add(new Circle(n)); break;
                    case "Text": es.Add(new DBText(n)); break;
                    case "Polyline": es.Add(new Polyline(n)); break;
                }
            }
            return es;
        }

        static List<Entity> ReadFile(string file)
        {
            byte[] b = File.ReadAllBytes(file);
            int n = 0;
            List<string> layers = new List<string>();
            // Header: a layer count and that many strings, then a colour count and the colours.
            // List positions are the indices that entity records refer to; a count of zero or less
            // reads none.
            for (int i = ZAN.GetInt32(b, ref n); i > 0; i--) layers.Add(ZAN.GetString(b, ref n));
            List<Color3ub> colors = new List<Color3ub>();
            for (int i = ZAN.GetInt32(b, ref n); i > 0; i--) colors.Add(ZAN.GetColor3ub(b, ref n));
            List<Entity> es = new List<Entity>();
            while (n < b.Length)
            {
                // Each record is one type byte, an Int32 body length, then the body.
                byte type = b[n++];
                int len = ZAN.GetInt32(b, ref n);
                // The constructor gets a copy of the offset, so the next record is found by the
                // stored length alone, whatever the constructor reads; unknown types are skipped
                // the same way.
                int st = n;
                switch (type)
                {
                    case 1: es.Add(new DBLine(b, ref st, layers, colors)); break;
                    case 2: es.Add(new Polyline(b, ref st, layers, colors)); break;
                    case 3: es.Add(new DBText(b, ref st, layers, colors)); break;
                    case 4: es.Add(new Circle(b, ref st, layers, colors)); break;
                    case 5: es.Add(new Arc(b, ref st, layers, colors)); break;
                }
                n += len;
            }
            return es;
        }

        /// <summary>
        /// 保存图纸文件: 图层, 颜色, 各实体的字节
        /// </summary>
        public void Save(string file)
        {
            // Layer index 0 is reserved for the empty name; the entities' GetBytes calls add
            // further layers and colours as they meet them.
            Dictionary<string, int> layers = new Dictionary<string, int> { { "", 0 } };
            Dictionary<Color3ub, int> colors = new Dictionary<Color3ub, int>();
            List<byte> body = new List<byte>();
            foreach (Entity e in Entities)
            {
                // Only entities whose type overrides GetBytes are written; the others are left out
                // of the file.
                if (e.GetType().GetMethod("GetBytes").DeclaringType != typeof(Entity)) e.GetBytes(body, layers, colors);
            }
            // The header is written after the body is built, because building the body fills the
            // two dictionaries.
            List<byte> b = new List<byte>(BitConverter.GetBytes(layers.Count));
            // Sorted by index, so each name's position in the file equals the index used in the
            // records.
            foreach (string l in layers.OrderBy(p => p.Value).Select(p => p.Key))
            {
                // Names are UTF-16 with a byte-length prefix. Example: "A1" gives length 4, then 4
                // bytes.
                byte[] s = Encoding.Unicode.GetBytes(l);
                b.AddRange(BitConverter.GetBytes(s.Length));
                b.AddRange(s);
            }
            b.AddRange(BitConverter.GetBytes(colors.Count));
            foreach (Color3ub c in colors.OrderBy(p => p.Value).Select(p => p.Key)) b.AddRange(c.Bytes);
            b.AddRange(body);
            File.WriteAllBytes(file, b.ToArray());
        }

        /// <summary>
        /// 输出 LISP 文件, 每个实体一行
        /// </summary>
        public void Lisp(string file)
        {
            // Each entity's text uses no offset and its own layer; trailing whitespace is trimmed
            // and empty results are dropped.
            File.WriteAllLines(file, Entities.Select(e => e.LispText(0, 0, e.Layer).TrimEnd()).Where(s => s != ""));
        }
    }
}

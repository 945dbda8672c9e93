/*
 * Exercises the static ZAN helpers through fixed inputs and the exact results they must give: text
 * and XML parsing, a compact string encoding, step rounding, natural name ordering, extracting a
 * named bracketed span, joining lines into polylines, cutting a polygon at a level, and reading or
 * writing binary fields. The reader test shares one byte array and one offset across its calls, so
 * their order must match the byte layout.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using Cymemex;
using Xunit;

public class ZanTests
{
    [Fact]
    public void TextAndXmlHelpers()
    {
        // An empty field parses as 0, a null string gives a single 0, and unparsable text gives 0
        // rather than throwing.
        Assert.Equal(new[] { 1.5, 0, 3 }, ZAN.StrToArr<double>("1.5,,3"));
        Assert.Equal(new[] { 0 }, ZAN.StrToArr<int>(null));
        Assert.Equal("a&lt;b&amp;", "a<b&".Xtxt());
        Assert.Equal("", ((string)null).Xtxt());
        Assert.Equal(2.5, ZAN.CDbl("2.5"));
        Assert.Equal(0, ZAN.CDbl("x"));

        XmlNode n = ZAN.XmlNode("<e a=\"7\" b=\" \"/>");
        Assert.Equal(7, n.AttrVal<int>("a"));
        // A blank attribute yields the type's default, a missing string attribute yields null, and
        // malformed XML returns a null node.
        Assert.Equal(0, n.AttrVal<int>("b"));
        Assert.Null(n.AttrVal<string>("c"));
        Assert.Null(ZAN.XmlNode("<e"));
    }

    [Fact]
    public void NarrowRoundsTrip()
    {
        string s = string.Concat(Enumerable.Repeat("钢筋 rebar ", 50));
        byte[] b = ZAN.Narrow(s);
        // The repeated mixed text must encode to fewer bytes than UTF-8 and still decode back
        // exactly.
        Assert.True(b.Length < Encoding.UTF8.GetByteCount(s));
        Assert.Equal(s, ZAN.Narrow(b));
    }

    [Fact]
    public void RoundToAStep()
    {
        Assert.Equal(120, ZAN.Round(117, 10));
        Assert.Equal(110, ZAN.Round(114, 10));
        Assert.Equal(-120, ZAN.Round(-117, 10));
        // With the 0.8 threshold, a remainder of 7 is below 8, so 117 rounds down to 110; with the
        // default threshold, 117.9 rounds up to 120.
        Assert.Equal(110, ZAN.Round(117, 10, 0.8f));
        Assert.Equal(120, ZAN.Round(117.9, 10));
    }

    [Fact]
    public void NamesAndListsOrder()
    {
        // Digit runs compare as numbers, so A2 sorts before A10; digits sort before letters, an
        // empty name sorts first, and a prefix sorts before its extension.
        Assert.True(ZAN.CompareName("A2", "A10") < 0);
        Assert.True(ZAN.CompareName("B1", "A10") > 0);
        Assert.True(ZAN.CompareName("2", "A") < 0);
        Assert.True(ZAN.CompareName("", "A") < 0);
        Assert.True(ZAN.CompareName("A1", "A1B") < 0);

        List<string> l = new List<string> { "K10", "K2", "K1", "J5" };
        ZAN.OrderBy(l, ZAN.CompareName);
        Assert.Equal(new[] { "J5", "K1", "K2", "K10" }, l);
    }

    [Fact]
    public void GouJinanFindsAndTakesOutTheShell()
    {
        string v = "xF(función a,b)y";
        Assert.Equal("F(función a,b)", ZAN.GouJinan("F", ref v));
        Assert.Equal("xF(función a,b)y", v);
        // The span is returned with its brackets; passing true also removes it from the string,
        // and an absent name returns an empty string.
        Assert.Equal("F(función a,b)", ZAN.GouJinan("F", ref v, true));
        Assert.Equal("xy", v);
        Assert.Equal("", ZAN.GouJinan("G", ref v));
    }

    [Fact]
    public void CRWritesGradeSigns()
    {
        Assert.Equal("2\u008212+\u0085", ZAN.CR("2A12+D"));
    }

    [Fact]
    public void LineToPolylineJoinsTouchingLines()
    {
        List<DBLine> ls = new List<DBLine>
        {
            new DBLine(new Point3D(10, 0, 0), new Point3D(10, 10, 0)),
            new DBLine(new Point3D(50, 50, 0), new Point3D(60, 50, 0)),
            new DBLine(new Point3D(0, 0, 0), new Point3D(10.5, 0, 0)),
            new DBLine(new Point3D(0, 10, 0), new Point3D(10, 10, 0)),
        };
        List<Polyline> ps = ZAN.LineToPolyline(ls);
        Assert.Equal(2, ps.Count);
        // The 0.5 gap between 10.5 0 and 10 0 still joins, and the shared vertex comes out as 10
        // 0; the separate line stays a two-point polyline.
        Assert.Equal(new[] { "0 0", "10 0", "10 10", "0 10" }, ps[0].Coordinates.Select(p => p.ToString()));
        Assert.Equal(2, ps[1].Count);
    }

    [Fact]
    public void LineSToPSCutsAPolygonAtALevel()
    {
        List<Point2D> sq = new List<Point2D> { new Point2D(0, 0), new Point2D(10, 0), new Point2D(10, 10), new Point2D(0, 10) };
        // A level inside the square gives the two crossing coordinates; a level outside it gives
        // null.
        Assert.Equal(new[] { 0.0, 10 }, ZAN.LineSToPS(sq, 5));
        Assert.Null(ZAN.LineSToPS(sq, 20));
    }

    [Fact]
    public void ReadersAndWriteString()
    {
        List<byte> b = new List<byte>();
        b.AddRange(BitConverter.GetBytes(4));
        b.AddRange(Encoding.Unicode.GetBytes("钢筋"));
        b.AddRange(new byte[] { 1, 2, 3, 1 });
        b.AddRange(BitConverter.GetBytes(2.5));
        b.AddRange(BitConverter.GetBytes(1));
        b.AddRange(new Point2D(3, 4).Bytes);
        // A zero count at the end reads back as an empty string, which leaves the offset exactly
        // at the end of the array.
        b.AddRange(BitConverter.GetBytes(0));
        byte[] a = b.ToArray();
        int n = 0;
        Assert.Equal("钢筋", ZAN.GetString(a, ref n));
        Assert.True(ZAN.GetColor3ub(a, ref n) == new Color3ub(1, 2, 3));
        Assert.True(ZAN.GetBool(a, ref n));
        Assert.Equal(2.5, ZAN.GetDouble(a, ref n));
        Assert.True(ZAN.GetPoint2DS(a, ref n).Single() == new Point2D(3, 4));
        Assert.Equal("", ZAN.GetString(a, ref n));
        Assert.Equal(a.Length, n);

        string f = Path.GetTempFileName();
        using (FileStream fs = File.Create(f)) { ZAN.WriteString(fs, "钢"); ZAN.WriteString(fs, ""); }
        // The writer emits a four-byte little-endian length and then UTF-8 bytes, whereas
        // GetString above reads UTF-16 text.
        Assert.Equal(new byte[] { 3, 0, 0, 0, 0xE9, 0x92, 0xA2, 0, 0, 0, 0 }, File.ReadAllBytes(f));
    }
}

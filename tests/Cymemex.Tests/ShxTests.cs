/*
 * The static constructor writes two SHX files, Uni.shx with the K and Q shapes and Big.shx with
 * two GBK codes sharing one glyph, into a temp Fonts folder and loads them under zh-CN. The tests
 * then check advances and stroke points from SHX.DrawText, scaling and rotation, GetWidth, GetBox,
 * Chr decoding, drawing onto a Bitmap with GDIDrawText, and DBText selection by its strokes.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Threading;
using Cymemex;
using Xunit;

public class ShxTests
{
    // 'K': pen down, up 20 by an offset, up 6 by a direction code, pen up, on to the advance 13.
    static readonly byte[] K = { 0x01, 0x08, 0, 20, 0x64, 0x02, 0x08, 13, 0xE6, 0x00 };
    // 'Q': a subshape (two-byte number), scale 2, pen down, on 5 (10), scale back, a half circle
    // by bulge to 20, a half circle by octants to 30, pen up: each curve dips to y -5.
    static readonly byte[] Q = { 0x07, 0x00, 0x41, 0x04, 2, 0x01, 0x08, 5, 0, 0x03, 2, 0x0C, 10, 0, 127, 0x0A, 5, 0x44, 0x02, 0x00 };

    /// <summary>
    /// Runs a under zh-CN and restores the previous culture even if a throws.
    /// </summary>
    static void WithChinese(Action a)
    {
        CultureInfo c = Thread.CurrentThread.CurrentCulture;
        Thread.CurrentThread.CurrentCulture = new CultureInfo("zh-CN");
        try { a(); } finally { Thread.CurrentThread.CurrentCulture = c; }
    }

    static ShxTests()
    {
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, "Fonts"));
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "Fonts", "Uni.shx"))))
        {
            // Uni.shx layout: an 81-byte blank header, then for each glyph its character code,
            // byte count and shape bytes.
            w.Write(new byte[81]);
            w.Write((ushort)'K'); w.Write((short)K.Length); w.Write(K);
            w.Write((ushort)'Q'); w.Write((short)Q.Length); w.Write(Q);
        }
        // Big.shx: record size at 25, record count at 27, records from 35 (the first is skipped),
        // each glyph a name ending in 0 and then its shape bytes.
        byte[] shape = { (byte)'g', 0, 0x01, 0x08, 10, 10, 0x02, 0x00 };
        int[] codes = { 0xE060, 0xC0C9 };   // 郹 郎 in GBK
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "Fonts", "Big.shx"))))
        {
            w.Write(new byte[25]);
            // Big.shx header: record size 8 and a count of codes+1. Padding brings the records to
            // offset 35, with a blank first record, so shape data starts at 35 + 8·3 = 59.
            w.Write((short)8); w.Write((short)(codes.Length + 1)); w.Write(new byte[6]);
            w.Write(new byte[8]);
            int at = 35 + 8 * (codes.Length + 1);
            foreach (int c in codes)
            {
                // Each record holds the code as 16 bits (unchecked, because 0xE060 exceeds short),
                // the length and a 32-bit offset. Both codes get the same shape, written one after
                // the other.
                w.Write(unchecked((short)c)); w.Write((short)shape.Length); w.Write(at);
                at += shape.Length;
            }
            foreach (int c in codes) w.Write(shape);
        }
        // OpenFontFile gets the folder that holds Fonts.
        WithChinese(() => SHX.OpenFontFile(dir));
    }

    [Fact]
    public void DrawTextGivesWidthAndStrokesAndTurns()
    {
        List<double[]> pens = new List<double[]>();
        // At height 26 K advances 13 from 100,50, and its strokes come back as a single x,y list.
        Assert.Equal(13, SHX.DrawText("K", new Point2D(100, 50), pens, 26, 1, 0), 9);
        Assert.Equal(new double[] { 100, 50, 100, 70, 100, 76 }, pens[0]);

        pens.Clear();
        // Doubling the height to 52 doubles the advance to 26. Turning by π/2 takes the last
        // point, (0,52) from the origin, to (-52,0).
        Assert.Equal(26, SHX.DrawText("K", new Point2D(0, 0), pens, 52, 1, Math.PI / 2), 9);
        Assert.Equal(-52, pens[0][4], 9);
        Assert.Equal(0, pens[0][5], 9);
    }

    [Fact]
    public void CodesWithArgumentsScaleAndDrawArcsInEachParser()
    {
        List<double[]> pens = new List<double[]>();
        // Q gives a single stroke that ends at x 30 and dips to y -5. GetWidth and GDIDrawText
        // agree on 30.
        Assert.Equal(30, SHX.DrawText("Q", new Point2D(0, 0), pens, 26, 1, 0), 6);
        double[] s = pens.Single();
        Assert.Equal(30, s[s.Length - 2], 6);
        Assert.Equal(-5, Enumerable.Range(0, s.Length / 2).Min(i => s[2 * i + 1]), 6);
        Assert.Equal(30, SHX.GetWidth("Q", 26, 1), 6);
        using (Bitmap bm = new Bitmap(40, 60))
        using (Graphics g = Graphics.FromImage(bm))
            Assert.Equal(30, SHX.GDIDrawText(g, Color.Red, "Q", new PointF(5, 40), 26, 1, 0), 6);
    }

    [Fact]
    public void WidthsOfUniBigMissingAndEmptyText()
    {
        // Width factor 2 doubles K's 13 to 26. The big-font character gives 66 at height 90. A
        // leading "?" adds nothing to K's advance. Empty text returns 2·66 at height 90.
        Assert.Equal(26, SHX.GetWidth("K", 26, 2), 9);
        Assert.Equal(66 * 90 / 90.0, SHX.GetWidth("郎", 90, 1), 9);
        Assert.Equal(SHX.DrawText("K", new Point2D(), null, 26, 1, 0), SHX.DrawText("?K", new Point2D(), null, 26, 1, 0));
        Assert.Equal(2 * 66.0, SHX.DrawText("", new Point2D(), null, 90, 1, 0), 9);
    }

    [Fact]
    public void GetBoxTurnsWithTheText()
    {
        // A 10 by 5 box turned by π/2 spans x -5..0 and y 0..10.
        Box2D b = SHX.GetBox(new Point2D(), 10, 5, Math.PI / 2);
        Assert.Equal(-5, b.X1, 9); Assert.Equal(0, b.Y1, 9);
        Assert.Equal(0, b.X2, 9); Assert.Equal(10, b.Y2, 9);
    }

    [Fact]
    public void ChrDecodesTheCulturesCodePage()
    {
        WithChinese(() =>
        {
            // Under zh-CN, 0xE060 gives the character written into Big.shx, and 65 gives 'A'.
            Assert.Equal('郹', SHX.Chr(0xE060));
            Assert.Equal('A', SHX.Chr(65));
        });
    }

    [Fact]
    public void GdiDrawTextDrawsOnABitmap()
    {
        using (Bitmap bm = new Bitmap(40, 60))
        using (Graphics g = Graphics.FromImage(bm))
        {
            // The vertical stroke of K turns 5,30 red, while 20,30 keeps the new bitmap's zero
            // alpha.
            Assert.Equal(13, SHX.GDIDrawText(g, Color.Red, "K", new PointF(5, 40), 26, 1, 0), 9);
            Assert.Equal(Color.Red.ToArgb(), bm.GetPixel(5, 30).ToArgb());
            Assert.Equal(0, bm.GetPixel(20, 30).A);
        }
    }

    [Fact]
    public void TextIsSelectedByItsStrokes()
    {
        DBText t = new DBText("K", new Point2D(100, 100), 26, 0);
        // After DrawShow, Select hits a box across the stroke at x 100 but not the box from 105 to
        // 109. LBoxSelect accepts a box around the whole text.
        t.DrawShow();
        Assert.True(t.Select(new Box2D(98, 110, 102, 112)));
        Assert.False(t.Select(new Box2D(105, 110, 109, 112)));
        Assert.True(t.LBoxSelect(new Box2D(90, 90, 120, 130)));
    }
}

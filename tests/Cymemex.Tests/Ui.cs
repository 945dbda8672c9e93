using System.IO;
using System.Reflection;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using Cymemex;

/// <summary>
/// Drives the program's window as a user would: mouse events go to the Drawing's own handlers.
/// </summary>
static class Ui
{
    /// <summary>
    /// The rendering is read back straight from the GL buffer, so the test sees what was actually
    /// drawn, not what the code meant to draw.
    /// </summary>
    [DllImport("libGL.so.1")] static extern void glReadBuffer(uint mode);
    [DllImport("libGL.so.1")] static extern void glReadPixels(int x, int y, int w, int h, uint format, uint type, byte[] data);

    /// <summary>
    /// Whether the shown canvas, with what draw adds to it, has a lit pixel within a pixel of (x, y),
    /// counted from its bottom left.
    /// </summary>
    public static bool Lit(Drawing d, int x, int y, System.Action draw = null)
    {
        // Paint first so the back buffer holds the current canvas before draw adds to it.
        d.DPaint();
        if (draw != null) draw();
        // A 3×3 block around (x, y), 3 bytes per pixel: 27 bytes.
        byte[] rgb = new byte[3 * 3 * 3];
        glReadBuffer(0x0405);                       // GL_BACK: Mesa keeps it after the swap
        glReadPixels(x - 1, y - 1, 3, 3, 0x1907, 0x1401, rgb);  // GL_RGB, GL_UNSIGNED_BYTE
        foreach (byte b in rgb) if (b != 0) return true;
        return false;
    }

    public static MainForm Show()
    {
        MainForm f = new MainForm();
        f.Show();
        // Lets the form handle its show and paint messages before a test uses it.
        Application.DoEvents();
        return f;
    }

    public static void Send(Drawing d, string handler, double x, double y, MouseButtons b = MouseButtons.Left, int clicks = 1)
    {
        // Turns drawing coordinates into the control's pixel position, which is what the handlers
        // receive.
        System.Drawing.Point p = d.GetFromPoint(x, y);
        // The handlers are non-public instance methods, so they can only be reached by reflection.
        typeof(Drawing).GetMethod(handler, BindingFlags.NonPublic | BindingFlags.Instance)
            .Invoke(d, new object[] { new MouseEventArgs(b, clicks, p.X, p.Y, 0) });
    }

    public static void Click(Drawing d, double x, double y, MouseButtons b = MouseButtons.Left)
    {
        // Move there first with no button and no clicks, so the press arrives where the pointer
        // already is.
        Send(d, "OnMouseMove", x, y, MouseButtons.None, 0);
        Send(d, "OnMouseDown", x, y, b);
    }

    /// <summary>
    /// A tiny Uni.shx: every glyph is an arch 16 wide and 20 high, advancing 20.
    /// </summary>
    public static string Font(string chars)
    {
        // Each call gets its own folder, because OpenFontFile takes a folder and looks for
        // Fonts/Uni.shx inside it.
        string dir = Path.Combine(Path.GetTempPath(), Path.GetRandomFileName());
        Directory.CreateDirectory(Path.Combine(dir, "Fonts"));
        using (BinaryWriter w = new BinaryWriter(File.Create(Path.Combine(dir, "Fonts", "Uni.shx"))))
        {
            w.Write(new byte[81]);
            byte[] arch = { 0x01, 0x08, 0, 20, 0x08, 16, 0, 0x08, 0, 0xEC, 0x02, 0x08, 4, 0, 0x00 };
            foreach (char c in chars)
            {
                // Each record is the character code, the glyph's byte count, then its bytes.
                w.Write((ushort)c);
                w.Write((short)arch.Length);
                w.Write(arch);
            }
        }
        SHX.OpenFontFile(dir);
        return dir;
    }
}

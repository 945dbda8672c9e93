/*
 * Raw Win32 bindings for fixed-function OpenGL drawing, display lists and WGL context handling,
 * plus the device-context and buffer-swap calls and the pixel-format structure they need. The
 * declarations are thin P/Invoke entries with no checks of their own. The OpenGL calls act on
 * whichever rendering context is current on the calling thread, so callers such as Drawing make
 * their context current first.
 */
using System;
using System.Runtime.InteropServices;

namespace OpenGLV
{
    /// <summary>
    /// OpenGL 函数绑定 (opengl32.dll)
    /// </summary>
    public static class VGL
    {
        /// <summary>
        /// Library name shared by every OpenGL import.
        /// </summary>
        const string GL = "opengl32.dll";

        /// <summary>
        /// Values follow the OpenGL headers and are passed straight to the native calls.
        /// </summary>
        public const uint GL_LINES = 0x0001;
        public const uint GL_LINE_LOOP = 0x0002;
        public const uint GL_LINE_STRIP = 0x0003;
        public const uint GL_TRIANGLES = 0x0004;
        public const uint GL_TRIANGLE_FAN = 0x0006;
        public const uint GL_QUADS = 0x0007;
        public const uint GL_QUAD_STRIP = 0x0008;
        public const uint GL_POLYGON = 0x0009;
        public const uint GL_LINE_STIPPLE = 0x0B24;
        public const uint GL_POLYGON_STIPPLE = 0x0B42;
        public const uint GL_COMPILE = 0x1300;
        public const uint GL_MODELVIEW = 0x1700;
        public const uint GL_PROJECTION = 0x1701;
        public const uint GL_COLOR_BUFFER_BIT = 0x4000;

        [DllImport(GL)] public static extern void glBegin(uint mode);
        [DllImport(GL)] public static extern void glEnd();
        [DllImport(GL)] public static extern void glVertex2d(double x, double y);
        [DllImport(GL)] public static extern void glColor3ub(byte red, byte green, byte blue);
        [DllImport(GL)] public static extern void glLineStipple(int factor, ushort pattern);
        [DllImport(GL)] public static extern void glLineWidth(float width);
        [DllImport(GL)] public static extern void glEnable(uint cap);
        [DllImport(GL)] public static extern void glDisable(uint cap);
        [DllImport(GL)] public static extern void glPolygonStipple(byte[] mask);
        [DllImport(GL)] public static extern void glCallList(uint list);
        [DllImport(GL)] public static extern void glNewList(uint list, uint mode);
        [DllImport(GL)] public static extern void glEndList();
        /// <summary>
        /// Returns the first of range consecutive list names; Drawing stores it as an entity's
        /// DrawID.
        /// </summary>
        [DllImport(GL)] public static extern uint glGenLists(int range);
        [DllImport(GL)] public static extern void glDeleteLists(uint list, int range);
        [DllImport(GL)] public static extern void glViewport(int x, int y, int width, int height);
        [DllImport(GL)] public static extern void glMatrixMode(uint mode);
        [DllImport(GL)] public static extern void glLoadIdentity();
        [DllImport(GL)] public static extern void glOrtho(double left, double right, double bottom, double top, double zNear, double zFar);
        [DllImport(GL)] public static extern void glClearColor(float red, float green, float blue, float alpha);
        [DllImport(GL)] public static extern void glClear(uint mask);

        /// <summary>
        /// Context creation, activation and deletion; a context is current per thread.
        /// </summary>
        [DllImport(GL)] public static extern IntPtr wglCreateContext(IntPtr hdc);
        [DllImport(GL)] public static extern int wglMakeCurrent(IntPtr hdc, IntPtr hglrc);
        [DllImport(GL)] public static extern int wglDeleteContext(IntPtr hglrc);
        [DllImport(GL)] public static extern int wglDescribePixelFormat(IntPtr hdc, int iPixelFormat, uint nBytes, [In, Out] PixelFormatDescriptor ppfd);
        /// <summary>
        /// Pixel format choice and setting live in gdi32; a window's pixel format is set once,
        /// before a context is created for it.
        /// </summary>
        [DllImport("gdi32.dll")] public static extern int ChoosePixelFormat(IntPtr hdc, [In, Out] PixelFormatDescriptor ppfd);
        [DllImport("gdi32.dll")] public static extern int SetPixelFormat(IntPtr hdc, int iPixelFormat, [In, Out] PixelFormatDescriptor ppfd);

        [DllImport("kernel32.dll")] static extern IntPtr LoadLibrary(string lpFileName);

        /// <summary>
        /// 载入 OpenGL 库
        /// </summary>
        public static IntPtr LoadOpenGL()
        {
            // Returns the module handle, or IntPtr.Zero if the library cannot be loaded.
            return LoadLibrary(GL);
        }
    }

    /// <summary>
    /// 窗口设备函数
    /// </summary>
    public static class Windows
    {
        /// <summary>
        /// Each GetDC is paired with a ReleaseDC on the same window.
        /// </summary>
        [DllImport("user32.dll")] public static extern IntPtr GetDC(IntPtr hWnd);
        [DllImport("user32.dll")] public static extern int ReleaseDC(IntPtr hWnd, IntPtr hDC);
        /// <summary>
        /// Presents the back buffer of a double-buffered pixel format.
        /// </summary>
        [DllImport("gdi32.dll")] public static extern int SwapBuffers(IntPtr hdc);
    }

    /// <summary>
    /// 像素格式描述 (PIXELFORMATDESCRIPTOR)
    /// </summary>
    [StructLayout(LayoutKind.Sequential)]
    public class PixelFormatDescriptor
    {
        /// <summary>
        /// Flags combine with |, for example double buffering, drawing to a window and OpenGL
        /// support together.
        /// </summary>
        [Flags]
        public enum FLAGS : uint
        {
            PFD_DOUBLEBUFFER = 0x00000001,
            PFD_STEREO = 0x00000002,
            PFD_DRAW_TO_WINDOW = 0x00000004,
            PFD_DRAW_TO_BITMAP = 0x00000008,
            PFD_SUPPORT_GDI = 0x00000010,
            PFD_SUPPORT_OPENGL = 0x00000020
        }

        public enum PIXEL_TYPE : byte
        {
            RGBA = 0,
            COLORINDEX = 1
        }

        /// <summary>
        /// Fields marshal in declaration order and must match the native structure exactly;
        /// reordering or retyping them breaks the native calls.
        /// </summary>
        public ushort Size;
        public ushort Version;
        public FLAGS Flags;
        public PIXEL_TYPE PixelType;
        public byte ColorBits;
        public byte RedBits, RedShift, GreenBits, GreenShift, BlueBits, BlueShift;
        public byte AlphaBits, AlphaShift;
        public byte AccumBits, AccumRedBits, AccumGreenBits, AccumBlueBits, AccumAlphaBits;
        public byte DepthBits;
        public byte StencilBits;
        public byte AuxBuffers;
        public byte LayerType;
        public byte Reserved;
        public uint LayerMask;
        public uint VisibleMask;
        public uint DamageMask;

        public PixelFormatDescriptor()
        {
            // Size is taken from the marshalled layout, so it stays correct as long as the fields
            // match.
            Size = (ushort)Marshal.SizeOf(typeof(PixelFormatDescriptor));
            Version = 1;
            // Default request is 24 colour bits and 16 depth bits; flags, pixel type and the rest
            // stay zero until a caller sets them.
            ColorBits = 24;
            DepthBits = 16;
        }
    }
}

/*
 * Wraps a WGL rendering context for one window handle. The constructor loads OpenGL, takes the
 * window's device context, sets a double-buffered RGBA pixel format and creates the context. Call
 * MakeCurrent before drawing, SwapBuffers to show the back buffer, and Dispose to delete the
 * context and release the device context.
 */
using System;
using System.Windows.Forms;

namespace OpenGLV
{
    public class OpenGLContext : IDisposable
    {
        IntPtr fdc; //glsWin32DeviceContext
        IntPtr frc; //OpenGlRenderingContext
        IntPtr hwnd; //WinHandle
        PixelFormatDescriptor pfd;

        public OpenGLContext(IntPtr handle)
        {
            hwnd = handle;
            VGL.LoadOpenGL();
            fdc = Windows.GetDC(hwnd);
            pfd = new PixelFormatDescriptor();
            pfd.Flags = PixelFormatDescriptor.FLAGS.PFD_DRAW_TO_WINDOW | PixelFormatDescriptor.FLAGS.PFD_SUPPORT_OPENGL | PixelFormatDescriptor.FLAGS.PFD_DOUBLEBUFFER;
            pfd.PixelType = PixelFormatDescriptor.PIXEL_TYPE.RGBA;
            int i = VGL.ChoosePixelFormat(fdc, pfd);
            VGL.SetPixelFormat(fdc, i, pfd);
            VGL.wglDescribePixelFormat(fdc, i, (uint)pfd.Size, pfd);
            frc = VGL.wglCreateContext(fdc);
        }

        public void MakeCurrent()
        {
            VGL.wglMakeCurrent(fdc, frc);
        }


        public void SwapBuffers()
        {
            Windows.SwapBuffers(fdc);
        }



        public void Dispose()
        {
            // The context is deleted before the device context it was created on is released.
            VGL.wglDeleteContext(frc);
            Windows.ReleaseDC(hwnd, fdc);
        }

    }
}

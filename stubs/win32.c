/*
 * Stand-in for the Windows functions Cymemex calls (user32.dll, gdi32.dll,
 * kernel32.dll and the wgl* entries of opengl32.dll), for Mono on Linux.
 * It does their work through X11 and GLX: a "device context" is the X window
 * of a Windows Forms control (under Mono a control's Handle is its X window)
 * with the visual of that window; the rendering context is a GLX context.
 * Cymemex.exe.config (the dllmap beside it) sends the DllImports here.
 */
#include <X11/Xlib.h>
#include <X11/keysym.h>
#include <X11/Xutil.h>
#include <GL/glx.h>
#include <dlfcn.h>
#include <stdlib.h>
#include <string.h>

typedef struct {
    Window win;
    XVisualInfo *vi;
    int doublebuffer;
} DC;

/* PIXELFORMATDESCRIPTOR, as Cymemex lays it out */
typedef struct {
    unsigned short nSize, nVersion;
    unsigned int dwFlags;
    unsigned char iPixelType, cColorBits;
    unsigned char rest[13];
    unsigned char cDepthBits;
} PFD;

static Display *dpy;

static Display *display(void)
{
    if (!dpy) dpy = XOpenDisplay(NULL);
    return dpy;
}

/* user32: the device context of a window */
void *GetDC(Window hwnd)
{
    XWindowAttributes wa;
    XVisualInfo tpl;
    int n;
    DC *dc;
    if (!display() || !XGetWindowAttributes(dpy, hwnd, &wa)) return NULL;
    tpl.visualid = XVisualIDFromVisual(wa.visual);
    dc = calloc(1, sizeof(DC));
    dc->win = hwnd;
    dc->vi = XGetVisualInfo(dpy, VisualIDMask, &tpl, &n);
    if (dc->vi) glXGetConfig(dpy, dc->vi, GLX_DOUBLEBUFFER, &dc->doublebuffer);
    return dc;
}

/* gdi32: the window's own visual is the only pixel format it can take */
int ChoosePixelFormat(DC *dc, PFD *pfd)
{
    int gl = 0;
    if (!dc || !dc->vi) return 0;
    glXGetConfig(dpy, dc->vi, GLX_USE_GL, &gl);
    return gl ? 1 : 0;
}

int SetPixelFormat(DC *dc, int format, PFD *pfd)
{
    return dc && format == 1;
}

int wglDescribePixelFormat(DC *dc, int format, unsigned int bytes, PFD *pfd)
{
    int v;
    if (!dc || !dc->vi || format != 1) return 0;
    pfd->dwFlags = 0x04 | 0x20 | (dc->doublebuffer ? 0x01 : 0);
    pfd->iPixelType = 0;
    glXGetConfig(dpy, dc->vi, GLX_BUFFER_SIZE, &v);
    pfd->cColorBits = (unsigned char)v;
    glXGetConfig(dpy, dc->vi, GLX_DEPTH_SIZE, &v);
    pfd->cDepthBits = (unsigned char)v;
    return 1;
}

/* opengl32: a GLX context for the window's visual */
GLXContext wglCreateContext(DC *dc)
{
    if (!dc || !dc->vi) return NULL;
    return glXCreateContext(dpy, dc->vi, NULL, True);
}

int wglMakeCurrent(DC *dc, GLXContext rc)
{
    if (!dc) return glXMakeCurrent(display(), None, NULL);
    return glXMakeCurrent(dpy, dc->win, rc);
}

/* opengl32: a current context is first made not current, as WGL does */
int wglDeleteContext(GLXContext rc)
{
    if (!rc || !dpy) return 0;
    if (glXGetCurrentContext() == rc) glXMakeCurrent(dpy, None, NULL);
    glXDestroyContext(dpy, rc);
    return 1;
}

/* user32: frees what GetDC took */
int ReleaseDC(Window hwnd, DC *dc)
{
    if (!dc) return 0;
    if (dc->vi) XFree(dc->vi);
    free(dc);
    return 1;
}

/* gdi32 */
int SwapBuffers(DC *dc)
{
    if (!dc) return 0;
    if (dc->doublebuffer) glXSwapBuffers(dpy, dc->win);
    else glFlush();
    return 1;
}

/* kernel32: opengl32.dll is Mesa's libGL */
void *LoadLibrary(const char *name)
{
    if (strstr(name, "opengl32")) name = "libGL.so.1";
    return dlopen(name, RTLD_NOW | RTLD_GLOBAL);
}

/* user32: MapVirtualKey with MAPVK_VK_TO_CHAR (2) */
unsigned int MapVirtualKey(unsigned int code, unsigned int type)
{
    static const char oem[] = ";=,-./`";      /* VK_OEM_1 (0xBA) .. VK_OEM_3 (0xC0) */
    static const char oem2[] = "[\\]'";       /* VK_OEM_4 (0xDB) .. VK_OEM_7 (0xDE) */
    static const char num[] = "*+ -./";       /* VK_MULTIPLY (0x6A) .. VK_DIVIDE (0x6F) */
    code &= 0xFFFF;
    if (type != 2) return 0;
    if ((code >= '0' && code <= '9') || (code >= 'A' && code <= 'Z')) return code;
    if (code == 0x08 || code == 0x09 || code == 0x0D || code == 0x1B || code == 0x20) return code;
    if (code >= 0x60 && code <= 0x69) return '0' + code - 0x60;
    if (code >= 0x6A && code <= 0x6F && code != 0x6C) return num[code - 0x6A];
    if (code >= 0xBA && code <= 0xC0) return oem[code - 0xBA];
    if (code >= 0xDB && code <= 0xDE) return oem2[code - 0xDB];
    return 0;
}

/* user32: a key's state in the X server's keymap */
short GetAsyncKeyState(unsigned int vk)
{
    char keys[32];
    KeySym ks;
    KeyCode kc;
    switch (vk) {
    case 0x08: ks = XK_BackSpace; break;
    case 0x09: ks = XK_Tab; break;
    case 0x0D: ks = XK_Return; break;
    case 0x10: case 0xA0: ks = XK_Shift_L; break;
    case 0xA1: ks = XK_Shift_R; break;
    case 0x11: case 0xA2: ks = XK_Control_L; break;
    case 0xA3: ks = XK_Control_R; break;
    case 0x12: case 0xA4: ks = XK_Alt_L; break;
    case 0x1B: ks = XK_Escape; break;
    case 0x20: ks = XK_space; break;
    case 0x2E: ks = XK_Delete; break;
    default:
        if ((vk >= '0' && vk <= '9') || (vk >= 'A' && vk <= 'Z')) ks = XStringToKeysym((char[]){ (char)vk, 0 });
        else if (vk >= 0x70 && vk <= 0x7B) ks = XK_F1 + vk - 0x70;
        else return 0;
    }
    if (!display()) return 0;
    kc = XKeysymToKeycode(dpy, ks);
    if (!kc) return 0;
    XQueryKeymap(dpy, keys);
    return (keys[kc / 8] & (1 << (kc % 8))) ? (short)0x8000 : 0;
}

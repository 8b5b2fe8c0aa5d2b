/*
 * Stand-in for the Win32 functions (user32.dll, gdi32.dll, kernel32.dll) that the program's
 * DllImport lines declare (MainFrm.cs, Util.cs, Utils/USBEject.cs) and that Mono on Linux does not provide.
 * Agent.exe.config maps those dll names here with <dllmap>; the build compiles this file with gcc.
 * The program's windows are X windows here: SendMessage does the caption drag (WM_NCLBUTTONDOWN);
 * the other window calls find none and do nothing.
 */
#include <dlfcn.h>
#include <errno.h>
#include <stddef.h>
#include <stdint.h>
#include <unistd.h>

/* user32 */

#define WM_NCLBUTTONDOWN 0xA1
#define HTCAPTION 2
#define BUTTON1_MASK (1 << 8)

typedef unsigned long XID;

/* The caption drag: the top-level X window of hWnd follows the pointer until the left button is up
 * (libX11 is loaded here, so the build needs no X headers). */
static void DragWindow(XID window)
{
    void *x11 = dlopen("libX11.so.6", RTLD_NOW);
    void *(*openDisplay)(const char *);
    int (*queryTree)(void *, XID, XID *, XID *, XID **, unsigned int *);
    int (*queryPointer)(void *, XID, XID *, XID *, int *, int *, int *, int *, unsigned int *);
    int (*getGeometry)(void *, XID, XID *, int *, int *, unsigned int *, unsigned int *, unsigned int *, unsigned int *);
    int (*moveWindow)(void *, XID, int, int);
    int (*xfree)(void *), (*flush)(void *), (*closeDisplay)(void *);
    void *display;
    XID root = 0, parent = 1, child, *children;
    unsigned int count, width, height, border, depth, mask;
    int startX, startY, x, y, localX, localY, winX, winY;

    if (x11 == NULL)
        return;
    openDisplay = dlsym(x11, "XOpenDisplay");
    queryTree = dlsym(x11, "XQueryTree");
    queryPointer = dlsym(x11, "XQueryPointer");
    getGeometry = dlsym(x11, "XGetGeometry");
    moveWindow = dlsym(x11, "XMoveWindow");
    xfree = dlsym(x11, "XFree");
    flush = dlsym(x11, "XFlush");
    closeDisplay = dlsym(x11, "XCloseDisplay");
    display = openDisplay(NULL);
    if (display == NULL)
        return;
    while (queryTree(display, window, &root, &parent, &children, &count))
    {
        if (children != NULL)
            xfree(children);
        if (parent == root)
            break;
        window = parent;
    }
    if (parent != root)
    {
        closeDisplay(display);
        return;
    }
    getGeometry(display, window, &root, &winX, &winY, &width, &height, &border, &depth);
    queryPointer(display, root, &root, &child, &startX, &startY, &x, &y, &mask);
    while ((mask & BUTTON1_MASK) && queryPointer(display, root, &root, &child, &x, &y, &localX, &localY, &mask))
    {
        moveWindow(display, window, winX + x - startX, winY + y - startY);
        flush(display);
        usleep(10000);
    }
    closeDisplay(display);
}

int SendMessage(void *hWnd, int32_t msg, int32_t wParam, int32_t lParam)
{
    if (msg == WM_NCLBUTTONDOWN && wParam == HTCAPTION)
        DragWindow((XID)hWnd);
    return 0;
}

int ReleaseCapture(void)
{
    return 1;
}

void *GetForegroundWindow(void)
{
    return NULL;
}

int GetWindowText(void *hWnd, char *text, int count)
{
    if (text != NULL && count > 0)
        text[0] = '\0';
    return 0;
}

void *GetWindowThreadProcessId(void *hWnd, uint32_t *processId)
{
    if (processId != NULL)
        *processId = 0;
    return NULL;
}

void *FindWindowEx(void *hWnd, void *childAfter, const char *className, void *windowTitle)
{
    return NULL;
}

/* kernel32 */

void *LoadLibrary(const char *fileName)
{
    return dlopen(fileName, RTLD_NOW);
}

/* There are no Windows volumes (\\.\X:) here, so USBEject opens none: INVALID_HANDLE_VALUE, ERROR_FILE_NOT_FOUND. */
void *CreateFile(const uint16_t *fileName, uint32_t access, uint32_t share, void *security, uint32_t creation, uint32_t flags, void *tmpl)
{
    errno = ENOENT;
    return (void *)(intptr_t)-1;
}

/* gdi32 */

static uint32_t ReadBE32(const unsigned char *p)
{
    return ((uint32_t)p[0] << 24) | ((uint32_t)p[1] << 16) | ((uint32_t)p[2] << 8) | p[3];
}

/* A TrueType/OpenType font or collection: the handle of the added fonts and their count, or NULL. */
void *AddFontMemResourceEx(const void *pbFont, uint32_t cbFont, void *pdv, uint32_t *pcFonts)
{
    static uintptr_t lastHandle = 0;
    const unsigned char *data = pbFont;
    uint32_t tag, count = 1;

    if (data == NULL || pdv != NULL || pcFonts == NULL || cbFont < 12)
        return NULL;

    tag = ReadBE32(data);
    if (tag == 0x74746366) /* 'ttcf' */
    {
        count = ReadBE32(data + 8);
        if (count == 0 || 12 + (uint64_t)count * 4 > cbFont)
            return NULL;
    }
    else if (tag == 0x00010000 || tag == 0x4F54544F || tag == 0x74727565) /* 1.0, 'OTTO', 'true' */
    {
        if (12 + 16 * (uint64_t)((data[4] << 8) | data[5]) > cbFont)
            return NULL;
    }
    else
    {
        return NULL;
    }

    *pcFonts = count;
    return (void *)__atomic_add_fetch(&lastHandle, 1, __ATOMIC_SEQ_CST);
}

/* Stand-in for the phone's coredll: CeRunAppAtEvent and the window functions TaskFacade uses.
   A window handle is the X id of a top-level window on this X display ($DISPLAY); the
   functions list, raise, hide and close the real windows of the programs running beside it.
   CeRunAppAtEvent has nothing to hook here: it records each call in events.txt of the
   device folder and reports success. Strings are UTF-8 (the callers' default marshalling). */
#include <string.h>
#include <unistd.h>
#include <X11/Xlibint.h>
#include <X11/Xatom.h>
#include <X11/extensions/XResproto.h>
#include "device.h"

typedef int (*WNDENUMPROC)(uintptr_t hwnd, intptr_t lParam);
typedef struct { int left, top, right, bottom; } RECT;

static Display *dpy;
static int (*previous)(Display *, XErrorEvent *);

/* Windows come and go: errors for vanished windows are ignored while a call runs. */
static int ignore(Display *d, XErrorEvent *e) { return 0; }

static Display *begin(void)
{
    if (!dpy)
        dpy = XOpenDisplay(NULL);
    if (dpy)
        previous = XSetErrorHandler(ignore);
    return dpy;
}

static long end(long result)
{
    XSync(dpy, False);
    XSetErrorHandler(previous);
    return result;
}

/* Reads a property of 32-bit items into values; returns the number read. */
static int property(Window w, const char *name, Atom type, long *values, int max)
{
    Atom actual;
    int format, i;
    unsigned long count, after;
    unsigned char *data = NULL;
    if (XGetWindowProperty(dpy, w, XInternAtom(dpy, name, False), 0, max, False, type, &actual, &format, &count, &after, &data) != Success || !data)
        return 0;
    for (i = 0; i < (int)count && format == 32; i++)
        values[i] = ((long *)data)[i];
    XFree(data);
    return format == 32 ? (int)count : 0;
}

static int has_atom(Window w, const char *name, const char *atom)
{
    long atoms[32];
    int i, n = property(w, name, XA_ATOM, atoms, 32);
    for (i = 0; i < n; i++)
        if ((Atom)atoms[i] == XInternAtom(dpy, atom, False))
            return 1;
    return 0;
}

int CeRunAppAtEvent(const char *appName, int whichEvent)
{
    FILE *f = device_open("events.txt", "a");
    if (!f)
        return 0;
    fprintf(f, "CeRunAppAtEvent app=%s event=%d\n", appName ? appName : "(null)", whichEvent);
    fclose(f);
    return 1;
}

/* Under a window manager a top-level window is the manager's frame; the program's window is
   the frame's child that the manager keeps a WM_STATE on. */
static Window client_of(Window w)
{
    Window root, parent, *children = NULL, client = w;
    unsigned int i, n = 0;
    long state[2];
    if (property(w, "WM_STATE", AnyPropertyType, state, 2) || !XQueryTree(dpy, w, &root, &parent, &children, &n))
        return w;
    for (i = 0; i < n && client == w; i++)
        if (property(children[i], "WM_STATE", AnyPropertyType, state, 2))
            client = children[i];
    if (children)
        XFree(children);
    return client;
}

/* Top-level windows from the front to the back, as Windows enumerates them. */
int EnumWindows(WNDENUMPROC proc, intptr_t lParam)
{
    Window root, parent, *children = NULL, *copy;
    unsigned int i, n = 0;
    if (!begin())
        return 0;
    XQueryTree(dpy, DefaultRootWindow(dpy), &root, &parent, &children, &n);
    copy = malloc((n + 1) * sizeof(Window));
    for (i = 0; i < n; i++)
        copy[i] = client_of(children[i]);
    end(0);
    if (children)
        XFree(children);
    for (i = n; i > 0 && proc(copy[i - 1], lParam); i--)
        ;
    free(copy);
    return 1;
}

int GetWindowText(uintptr_t hwnd, char *text, int max)
{
    Atom actual;
    int format;
    unsigned long count = 0, after;
    unsigned char *data = NULL;
    char *name = NULL;
    if (max <= 0 || !begin())
        return 0;
    text[0] = 0;
    if (XGetWindowProperty(dpy, hwnd, XInternAtom(dpy, "_NET_WM_NAME", False), 0, 1024, False, XInternAtom(dpy, "UTF8_STRING", False), &actual, &format, &count, &after, &data) == Success && data && count)
        snprintf(text, max, "%s", (char *)data);
    else if (XFetchName(dpy, hwnd, &name) && name)
        snprintf(text, max, "%s", name);
    if (data)
        XFree(data);
    if (name)
        XFree(name);
    return end(strlen(text));
}

/* The owner comes from _NET_WM_PID, or else from the server (X-Resource extension, for
   programs that do not set it, such as Mono's Windows Forms). */
static unsigned long client_pid(Window w)
{
    int opcode, event, error;
    unsigned long pid = 0, i, n;
    xXResQueryClientIdsReq *req;
    xXResQueryClientIdsReply rep;
    xXResClientIdSpec *spec;
    CARD32 *data;
    long value;
    if (property(w, "_NET_WM_PID", XA_CARDINAL, &value, 1))
        return (unsigned long)value;
    if (!XQueryExtension(dpy, XRES_NAME, &opcode, &event, &error))
        return 0;
    LockDisplay(dpy);
    GetReqExtra(XResQueryClientIds, sz_xXResClientIdSpec, req);
    req->reqType = opcode;
    req->XResReqType = X_XResQueryClientIds;
    req->numSpecs = 1;
    spec = (xXResClientIdSpec *)(req + 1);
    spec->client = w;
    spec->mask = X_XResLocalClientPIDMask;
    if (_XReply(dpy, (xReply *)&rep, 0, xFalse))
    {
        n = rep.length;
        data = malloc(n * 4 + 4);
        _XRead(dpy, (char *)data, n * 4);
        /* Each value: client, mask, length in bytes, then the value itself. */
        for (i = 0; i + 3 <= n; i += 3 + data[i + 2] / 4)
            if ((data[i + 1] & X_XResLocalClientPIDMask) && data[i + 2] == 4 && i + 3 < n)
                pid = data[i + 3];
        free(data);
    }
    UnlockDisplay(dpy);
    SyncHandle();
    return pid;
}

unsigned int GetWindowThreadProcessId(uintptr_t hwnd, unsigned int *processId)
{
    unsigned int pid;
    if (!begin())
        return 0;
    pid = (unsigned int)client_pid(hwnd);
    if (processId)
        *processId = pid;
    /* A process's main thread has the process's id. */
    return end(pid);
}

/* As on the phone, a process id stands for the process's module. A Mono program's module is
   the assembly that mono runs. */
int GetModuleFileName(uintptr_t hModule, char *name, int max)
{
    char path[64], cmd[4096], *arg, *file = NULL;
    int len, pid = hModule ? (int)hModule : getpid();
    FILE *f;
    if (max <= 0)
        return 0;
    name[0] = 0;
    snprintf(path, sizeof path, "/proc/%d/cmdline", pid);
    if (!(f = fopen(path, "r")))
        return 0;
    len = fread(cmd, 1, sizeof cmd - 1, f);
    fclose(f);
    cmd[len] = 0;
    arg = strrchr(cmd, '/') ? strrchr(cmd, '/') + 1 : cmd;
    for (arg = strncmp(arg, "mono", 4) ? NULL : cmd + strlen(cmd) + 1; arg && arg < cmd + len; arg += strlen(arg) + 1)
        if (arg[0] != '-' && strlen(arg) > 4 && !strcmp(arg + strlen(arg) - 4, ".exe"))
        {
            file = arg;
            break;
        }
    if (!file)
    {
        snprintf(path, sizeof path, "/proc/%d/exe", pid);
        len = readlink(path, cmd, sizeof cmd - 1);
        cmd[len > 0 ? len : 0] = 0;
        file = cmd;
    }
    else if (file[0] != '/')
    {
        char cwd[4096];
        snprintf(path, sizeof path, "/proc/%d/cwd", pid);
        len = readlink(path, cwd, sizeof cwd - 1);
        cwd[len > 0 ? len : 0] = 0;
        return snprintf(name, max, "%s/%s", cwd, file) < max ? (int)strlen(name) : 0;
    }
    snprintf(name, max, "%s", file);
    return (int)strlen(name);
}

int IsWindowVisible(uintptr_t hwnd)
{
    XWindowAttributes a;
    if (!begin())
        return 0;
    return end(XGetWindowAttributes(dpy, hwnd, &a) && a.map_state == IsViewable);
}

int GetWindowRect(uintptr_t hwnd, RECT *rect)
{
    XWindowAttributes a;
    Window child;
    int ok;
    if (!begin())
        return 0;
    ok = XGetWindowAttributes(dpy, hwnd, &a) && XTranslateCoordinates(dpy, hwnd, a.root, 0, 0, &rect->left, &rect->top, &child);
    rect->right = rect->left + a.width;
    rect->bottom = rect->top + a.height;
    return end(ok);
}

/* GWL_STYLE from the window's state and its Motif decoration hints; GWL_EXSTYLE from the
   window type and state hints. */
int GetWindowLong(uintptr_t hwnd, int index)
{
    static const long decorations[] = { 2, 0x00800000, 4, 0x00040000, 8, 0x00C00000, 16, 0x00080000, 32, 0x00020000, 64, 0x00010000 };
    XWindowAttributes a;
    long hints[5], style = 0;
    int i;
    if (!begin())
        return 0;
    if (index == -16 && XGetWindowAttributes(dpy, hwnd, &a))
    {
        style = a.map_state == IsViewable ? 0x10000000 : 0;
        if (a.override_redirect)
            style |= 0x80000000;
        else if (property(hwnd, "_MOTIF_WM_HINTS", AnyPropertyType, hints, 5) >= 3 && (hints[0] & 2))
        {
            long d = (hints[2] & 1) ? ~hints[2] : hints[2];
            for (i = 0; i < 12; i += 2)
                if (d & decorations[i])
                    style |= decorations[i + 1];
        }
        else
            style |= 0x00CF0000;
    }
    else if (index == -20)
    {
        if (has_atom(hwnd, "_NET_WM_STATE", "_NET_WM_STATE_ABOVE"))
            style |= 0x00000008;
        if (has_atom(hwnd, "_NET_WM_WINDOW_TYPE", "_NET_WM_WINDOW_TYPE_DIALOG"))
            style |= 0x00000001;
        if (has_atom(hwnd, "_NET_WM_WINDOW_TYPE", "_NET_WM_WINDOW_TYPE_UTILITY") || has_atom(hwnd, "_NET_WM_WINDOW_TYPE", "_NET_WM_WINDOW_TYPE_TOOLBAR"))
            style |= 0x00000080;
    }
    return end((int)style);
}

/* SW_HIDE (0) unmaps the window; every other command maps it. Returns whether it was visible. */
int ShowWindow(uintptr_t hwnd, int cmd)
{
    XWindowAttributes a;
    int was;
    if (!begin())
        return 0;
    was = XGetWindowAttributes(dpy, hwnd, &a) && a.map_state == IsViewable;
    if (cmd == 0)
        XUnmapWindow(dpy, hwnd);
    else
        XMapWindow(dpy, hwnd);
    return end(was);
}

/* Raises the window, or asks the window manager to activate it (_NET_ACTIVE_WINDOW). With no
   window manager the keyboard is left to follow the pointer: taking the focus here would keep it
   from the other programs' windows. */
int SetForegroundWindow(uintptr_t hwnd)
{
    XEvent e;
    if (!begin())
        return 0;
    XRaiseWindow(dpy, hwnd);
    memset(&e, 0, sizeof e);
    e.xclient.type = ClientMessage;
    e.xclient.window = hwnd;
    e.xclient.message_type = XInternAtom(dpy, "_NET_ACTIVE_WINDOW", False);
    e.xclient.format = 32;
    e.xclient.data.l[0] = 2;
    XSendEvent(dpy, DefaultRootWindow(dpy), False, SubstructureRedirectMask | SubstructureNotifyMask, &e);
    return end(1);
}

/* Only WM_CLOSE (0x10) is delivered: as the window manager's close request (WM_DELETE_WINDOW). */
int PostMessage(uintptr_t hwnd, unsigned int msg, uintptr_t wParam, intptr_t lParam)
{
    XEvent e;
    if (msg != 0x10 || !begin())
        return 0;
    memset(&e, 0, sizeof e);
    e.xclient.type = ClientMessage;
    e.xclient.window = hwnd;
    e.xclient.message_type = XInternAtom(dpy, "WM_PROTOCOLS", False);
    e.xclient.format = 32;
    e.xclient.data.l[0] = XInternAtom(dpy, "WM_DELETE_WINDOW", False);
    e.xclient.data.l[1] = CurrentTime;
    return end(XSendEvent(dpy, hwnd, False, NoEventMask, &e) != 0);
}

/* The X parent; none for a top-level window. (A Mono form's Handle is the client window inside
   its top-level window, so this answers the form's top-level window.) */
uintptr_t GetParent(uintptr_t hwnd)
{
    Window root = 0, parent = 0, *children = NULL;
    unsigned int n;
    if (!begin())
        return 0;
    XQueryTree(dpy, hwnd, &root, &parent, &children, &n);
    if (children)
        XFree(children);
    return (uintptr_t)end(parent == root ? 0 : (long)parent);
}

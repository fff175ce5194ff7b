/*
 * Starts VVM.exe under mono in the tests' device folder and drives it from outside through Xlib.
 * Send opens its own display connection, polls the whole window tree for a window with the given
 * name, waits briefly, and then hands a prepared event to the callback that Press or Close
 * supplies. That callback fills in the key fields or the close-message fields and sends the event.
 * Exits waits for the process to end, and Dispose kills it if it is still running, so a test that
 * fails midway does not leave the program behind.
 */
using System;
using System.Diagnostics;
using System.Runtime.InteropServices;
using System.Threading;
using Xunit;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// VVM.exe run as its own process on the tests' display and device folder, so that
    /// Program.Main runs whole. Its windows are found by their X names (Mono names a control's
    /// window after its text) and get keys (Mono hands them to the focused control) or a close.
    /// </summary>
    public sealed class VvmProcess : IDisposable
    {
        /// <summary>
        /// These are X keysyms, not Windows key codes. Press turns each one into the display's
        /// keycode with XKeysymToKeycode before it sends anything.
        /// </summary>
        public const int Tab = 0xff09, Space = 0x20, Return = 0xff0d;
        public readonly Process Process;

        public VvmProcess()
        {
            // The assembly path is quoted so that a path containing spaces reaches mono as one
            // argument. With Device.Dir as the working directory, relative paths that the program
            // opens resolve inside the tests' device folder.
            ProcessStartInfo info = new ProcessStartInfo("mono", "\"" + typeof(global::VVM.CallListWide3).Assembly.Location + "\"");
            info.UseShellExecute = false;
            info.WorkingDirectory = Device.Dir;
            this.Process = Process.Start(info);
        }

        public bool Exits(int seconds)
        {
            // The seconds are turned into milliseconds for WaitForExit. A false result means the
            // process was still running when the time ran out.
            return this.Process.WaitForExit(seconds * 1000);
        }

        /// <summary>Waits for a window of that name (a button, a form), then types the keys.</summary>
        public void Press(string window, params int[] keysyms)
        {
            this.Send(window, (display, target, e) =>
            {
                foreach (int keysym in keysyms)
                {
                    // One event is reused for every key. For each keysym the keycode is set, then
                    // the event is sent as type 2 (KeyPress) and again as type 3 (KeyRelease).
                    // Pressing Tab, Space and Return therefore sends six events in that order.
                    e.KeyCode = XKeysymToKeycode(display, (IntPtr)keysym);
                    e.Type = 2;
                    XSendEvent(display, target, false, IntPtr.Zero, ref e);
                    e.Type = 3;
                    XSendEvent(display, target, false, IntPtr.Zero, ref e);
                }
            });
        }

        /// <summary>Closes the named top-level window as a window manager does (WM_DELETE_WINDOW).</summary>
        public void Close(string window)
        {
            this.Send(window, (display, target, e) =>
            {
                // Type 33 is a ClientMessage. With format 32, the first data long carries the
                // WM_DELETE_WINDOW atom inside a WM_PROTOCOLS message, the same form a window
                // manager's close request takes.
                e.Type = 33;
                e.MessageType = XInternAtom(display, "WM_PROTOCOLS", false);
                e.Format = 32;
                e.Data0 = XInternAtom(display, "WM_DELETE_WINDOW", false);
                XSendEvent(display, target, false, IntPtr.Zero, ref e);
            });
        }

        private delegate void Sender(IntPtr display, IntPtr target, XEvent e);

        private void Send(string window, Sender send)
        {
            IntPtr display = XOpenDisplay(null);
            try
            {
                IntPtr target = IntPtr.Zero;
                // Polls every 100 ms for at most 300 tries, which is about 30 seconds. It stops
                // early once a match is found or the process has exited, and the assert then fails
                // the test if nothing was found.
                for (int i = 0; i < 300 && target == IntPtr.Zero && !this.Process.HasExited; i++)
                {
                    Thread.Sleep(100);
                    target = Find(display, XDefaultRootWindow(display), window);
                }
                Assert.NotEqual(IntPtr.Zero, target);
                // Let the window's form take the focus first.
                Thread.Sleep(700);
                // Display, Window and SameScreen are shared by both kinds of event, and the
                // callback fills in the rest. XFlush pushes the queued events out before the
                // connection is closed.
                send(display, target, new XEvent { Display = display, Window = target, SameScreen = 1 });
                XFlush(display);
            }
            finally
            {
                XCloseDisplay(display);
            }
        }

        /// <summary>The newest window of that name (the program that connected last has the highest ids).</summary>
        private static IntPtr Find(IntPtr display, IntPtr window, string name)
        {
            IntPtr found = IntPtr.Zero, text, root, parent, children;
            int count;
            // A window matches only when its fetched name equals the given name exactly. The name
            // buffer is freed whether or not it matched.
            if (XFetchName(display, window, out text) != 0 && text != IntPtr.Zero)
            {
                if (Marshal.PtrToStringAnsi(text) == name)
                {
                    found = window;
                }
                XFree(text);
            }
            if (XQueryTree(display, window, out root, out parent, out children, out count) != 0 && children != IntPtr.Zero)
            {
                for (int i = 0; i < count; i++)
                {
                    // Children are searched recursively, and the largest id among the match so far
                    // and each child's match wins. A child with no match returns zero, which never
                    // beats a window already found. For example, matches with ids 0x1a00004 and
                    // 0x2c00007 give 0x2c00007.
                    IntPtr match = Find(display, Marshal.ReadIntPtr(children, i * IntPtr.Size), name);
                    if (match.ToInt64() > found.ToInt64())
                    {
                        found = match;
                    }
                }
                XFree(children);
            }
            return found;
        }

        public void Dispose()
        {
            // Kill is called only while the process still runs, because Kill on an exited process
            // throws. The Process object is disposed in both cases.
            if (!this.Process.HasExited)
            {
                this.Process.Kill();
            }
            this.Process.Dispose();
        }

        /// <summary>Xlib's XKeyEvent and XClientMessageEvent, the fields used (64-bit).</summary>
        [StructLayout(LayoutKind.Explicit, Size = 192)]
        private struct XEvent
        {
            [FieldOffset(0)] public int Type;
            [FieldOffset(24)] public IntPtr Display;
            [FieldOffset(32)] public IntPtr Window;
            [FieldOffset(40)] public IntPtr MessageType;
            [FieldOffset(48)] public int Format;
            [FieldOffset(56)] public IntPtr Data0;
            /// <summary>
            /// KeyCode and SameScreen sit at their XKeyEvent offsets. MessageType, Format and Data0
            /// share bytes with the key event's root, subwindow and time fields, and only one of
            /// the two sets is filled for each send.
            /// </summary>
            [FieldOffset(84)] public int KeyCode;
            [FieldOffset(88)] public int SameScreen;
        }

        [DllImport("libX11.so.6")] private static extern IntPtr XOpenDisplay(string name);
        [DllImport("libX11.so.6")] private static extern int XCloseDisplay(IntPtr display);
        [DllImport("libX11.so.6")] private static extern IntPtr XDefaultRootWindow(IntPtr display);
        [DllImport("libX11.so.6")] private static extern int XQueryTree(IntPtr display, IntPtr window, out IntPtr root, out IntPtr parent, out IntPtr children, out int count);
        [DllImport("libX11.so.6")] private static extern int XFetchName(IntPtr display, IntPtr window, out IntPtr name);
        [DllImport("libX11.so.6")] private static extern int XFree(IntPtr data);
        [DllImport("libX11.so.6")] private static extern int XKeysymToKeycode(IntPtr display, IntPtr keysym);
        [DllImport("libX11.so.6")] private static extern IntPtr XInternAtom(IntPtr display, string name, bool onlyIfExists);
        [DllImport("libX11.so.6")] private static extern int XSendEvent(IntPtr display, IntPtr window, bool propagate, IntPtr mask, ref XEvent e);
        [DllImport("libX11.so.6")] private static extern int XFlush(IntPtr display);
    }
}

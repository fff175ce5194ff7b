/*
 * Declares the coredll entry points, constants and structures that the Windows CE code calls
 * through P/Invoke, grouped in the nested CoreDll class. The methods are bare extern declarations
 * with no wrappers, so callers pass handles and buffers and check the results themselves.
 * RunningProcess uses GetWindowThreadProcessId, GetModuleFileName and GetWindowRect from it.
 */
using System;
using System.Runtime.InteropServices;
using System.Text;

namespace TaskFacade
{
    internal static class NativeMethods
    {
        /// <summary>
        /// The phone's coredll functions that TaskFacade calls.
        /// </summary>
        internal static class CoreDll
        {
            /// <summary>
            /// Values for the whichEvent argument of CeRunAppAtEvent.
            /// </summary>
            public const int NOTIFICATION_EVENT_NONE = 0;
            public const int NOTIFICATION_EVENT_WAKEUP = 11;

            /// <summary>
            /// Values for the cmdShow argument of ShowWindow.
            /// </summary>
            public const int SW_HIDE = 0;
            public const int SW_SHOW = 5;

            /// <summary>
            /// Sent through PostMessage, this message asks a window to close.
            /// </summary>
            public const uint WM_CLOSE = 0x0010;

            /// <summary>
            /// The negative indices choose whether GetWindowLong reads the style word or the
            /// extended style word.
            /// </summary>
            public enum GWL
            {
                STYLE = -16,
                EXSTYLE = -20
            }

            /// <summary>
            /// The bits combine with OR, so WS_VISIBLE | WS_CHILD is 0x50000000; the enum is uint
            /// because WS_POPUP uses the top bit.
            /// </summary>
            [Flags]
            public enum WindowStyles : uint
            {
                WS_OVERLAPPED = 0x00000000,
                WS_MAXIMIZEBOX = 0x00010000,
                WS_MINIMIZEBOX = 0x00020000,
                WS_THICKFRAME = 0x00040000,
                WS_SYSMENU = 0x00080000,
                WS_HSCROLL = 0x00100000,
                WS_VSCROLL = 0x00200000,
                WS_DLGFRAME = 0x00400000,
                WS_BORDER = 0x00800000,
                WS_MAXIMIZE = 0x01000000,
                WS_CLIPCHILDREN = 0x02000000,
                WS_CLIPSIBLINGS = 0x04000000,
                WS_DISABLED = 0x08000000,
                WS_VISIBLE = 0x10000000,
                WS_MINIMIZE = 0x20000000,
                WS_CHILD = 0x40000000,
                WS_POPUP = 0x80000000
            }

            /// <summary>
            /// These are uint because WS_EX_CAPTIONOKBTN takes the top bit.
            /// </summary>
            [Flags]
            public enum WindowExStyles : uint
            {
                WS_EX_DLGMODALFRAME = 0x00000001,
                WS_EX_NOPARENTNOTIFY = 0x00000004,
                WS_EX_TOPMOST = 0x00000008,
                WS_EX_ACCEPTFILES = 0x00000010,
                WS_EX_TRANSPARENT = 0x00000020,
                WS_EX_TOOLWINDOW = 0x00000080,
                WS_EX_WINDOWEDGE = 0x00000100,
                WS_EX_CLIENTEDGE = 0x00000200,
                WS_EX_CONTEXTHELP = 0x00000400,
                WS_EX_RIGHT = 0x00001000,
                WS_EX_RTLREADING = 0x00002000,
                WS_EX_LEFTSCROLLBAR = 0x00004000,
                WS_EX_CONTROLPARENT = 0x00010000,
                WS_EX_STATICEDGE = 0x00020000,
                WS_EX_APPWINDOW = 0x00040000,
                WS_EX_LAYERED = 0x00080000,
                WS_EX_NOINHERITLAYOUT = 0x00100000,
                WS_EX_LAYOUTRTL = 0x00400000,
                WS_EX_NOANIMATION = 0x04000000,
                WS_EX_NOACTIVATE = 0x08000000,
                WS_EX_INK = 0x10000000,
                WS_EX_ABOVESTARTUP = 0x20000000,
                WS_EX_NODRAG = 0x40000000,
                WS_EX_CAPTIONOKBTN = 0x80000000
            }

            /// <summary>
            /// The sequential layout keeps the native field order. Right and Bottom are edges
            /// rather than sizes, which is why RunningProcess builds its Rectangle with FromLTRB.
            /// </summary>
            [StructLayout(LayoutKind.Sequential)]
            public struct RECT
            {
                public int Left;
                public int Top;
                public int Right;
                public int Bottom;
            }

            /// <summary>
            /// The callback returns true to continue the enumeration and false to stop it.
            /// </summary>
            public delegate bool EnumWindowsProc(IntPtr hWnd, IntPtr lParam);

            [DllImport("coredll")]
            public static extern bool CeRunAppAtEvent(string appName, int whichEvent);

            [DllImport("coredll")]
            public static extern bool EnumWindows(EnumWindowsProc enumFunc, IntPtr lParam);

            [DllImport("coredll")]
            public static extern IntPtr GetParent(IntPtr hWnd);

            /// <summary>
            /// On the phone a process id also stands for the process's module.
            /// </summary>
            [DllImport("coredll")]
            public static extern int GetModuleFileName(IntPtr hModule, StringBuilder fileName, int size);

            /// <summary>
            /// The result is an int while the style enums are uint, so a style with the top bit set
            /// reads as negative until it is cast.
            /// </summary>
            [DllImport("coredll")]
            public static extern int GetWindowLong(IntPtr hWnd, GWL nIndex);

            [DllImport("coredll")]
            public static extern bool GetWindowRect(IntPtr hWnd, out RECT rect);

            /// <summary>
            /// maxCount is the buffer's capacity in characters, including the terminating null.
            /// </summary>
            [DllImport("coredll")]
            public static extern int GetWindowText(IntPtr hWnd, StringBuilder text, int maxCount);

            /// <summary>
            /// The return value is the thread id; the process id comes back through the out
            /// parameter.
            /// </summary>
            [DllImport("coredll")]
            public static extern uint GetWindowThreadProcessId(IntPtr hWnd, out uint processId);

            [DllImport("coredll")]
            public static extern bool IsWindowVisible(IntPtr hWnd);

            /// <summary>
            /// PostMessage queues the message and returns without waiting for the window to handle
            /// it.
            /// </summary>
            [DllImport("coredll")]
            public static extern bool PostMessage(IntPtr hWnd, uint msg, IntPtr wParam, IntPtr lParam);

            [DllImport("coredll")]
            public static extern bool SetForegroundWindow(IntPtr hWnd);

            [DllImport("coredll")]
            public static extern bool ShowWindow(IntPtr hWnd, int cmdShow);
        }
    }
}

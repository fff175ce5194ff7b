/*
 * Imports three Windows CE message-queue calls from coredll.dll, so managed code can run a
 * thread's message loop and post messages to another thread.
 */
using System;
using System.Runtime.InteropServices;

namespace VVM
{
    public static class MessagePump
    {
        /// <summary>
        /// Field order and sizes must match the native MSG layout, because it is marshalled by
        /// reference; the fields are private, so managed code only hands it from GetMessage to
        /// DispatchMessage.
        /// </summary>
        public struct Message
        {
            IntPtr hwnd;
            uint msg;
            int wParam;
            int lParam;
            uint time;
            Point pt;
        }
        public struct Point
        {
            int x;
            int y;
        }

        /// <summary>
        /// Blocks until a message arrives; in Win32 it returns zero for a quit message and -1 on
        /// error, which ends a typical loop.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int GetMessage(ref Message lpMsg, int hwnd, uint wFilterMin, uint wFilterMax);

        [DllImport("coredll.dll")]
        public static extern int DispatchMessage(ref Message lpMsg);

        /// <summary>
        /// Posts to a thread's queue by thread id and returns without waiting for the message to be
        /// handled.
        /// </summary>
        [DllImport("coredll.dll")]
        public static extern int PostThreadMessage(int thread, uint msg, uint wparam, uint lparam);
    }
}

/*
 * Opens or closes audio on the device named "BAG0:" by sending one of two control codes through
 * DeviceIoControl, declared by P/Invoke into coredll.dll. EnableBluetooth and DisableBluetooth
 * differ only in the code they pass. Both go through ControlAudio, which opens a handle, sends the
 * request and closes the handle. Each call stands alone and keeps no state.
 */
using System;
using System.Runtime.InteropServices;

namespace VVM
{
    class BluetoothController
    {
        public static bool EnableBluetooth()
        {
            return ControlAudio(BluetoothSystemCalls.IOCTL_AG_OPEN_AUDIO);
        }

        public static bool DisableBluetooth()
        {
            return ControlAudio(BluetoothSystemCalls.IOCTL_AG_CLOSE_AUDIO);
        }

        /// <summary>
        /// Returns true only when the device opened and DeviceIoControl returned true. An invalid
        /// handle, a false return or any exception all yield false, so callers cannot tell these
        /// cases apart.
        /// </summary>
        private static bool ControlAudio(int ioControlCode)
        {
            bool isSucceed = false;               
            try
            {
                // Access and share mode are zero, and no security attributes or template are
                // passed; the request that follows sends no buffers either way, so the control
                // code alone carries it.
                IntPtr hFile = BluetoothSystemCalls.CreateFile("BAG0:", 0, 0, IntPtr.Zero, 3, 0x00000000, IntPtr.Zero);
                // CreateFile answers INVALID_HANDLE_VALUE (-1) when the device cannot be opened.
                if (IntPtr.Zero == hFile || new IntPtr(-1) == hFile)
                {
                    return isSucceed;
                }

                int bytes = 0;

                if (!BluetoothSystemCalls.DeviceIoControl(hFile, ioControlCode, IntPtr.Zero, 0, IntPtr.Zero, 0, ref bytes, IntPtr.Zero))
                {
                    isSucceed = false;
                }
                else
                {
                    isSucceed = true;
                }
                BluetoothSystemCalls.CloseHandle(hFile);
            }
            catch
            {
            }
            return isSucceed;
        }
    }

    /// <summary>
    /// Holds the two control codes ControlAudio passes, plus the native declarations it calls.
    /// </summary>
    public class BluetoothSystemCalls
    {
        public const int IOCTL_AG_CLOSE_AUDIO = 0x00000002;
        public const int IOCTL_AG_OPEN_AUDIO = 0x00000001;

        [DllImport("coredll.dll")]
        public static extern bool DeviceIoControl(IntPtr hDevice, int dwIoControlCode, IntPtr lpInBuffer, int nInBufferSize, IntPtr lpOutBuffer, int nOutBufferSize, ref int lpBytesReturned, IntPtr lpOverlapped);

        [DllImport("coredll.dll", EntryPoint = "CreateFile", SetLastError = true)]
        public static extern IntPtr CreateFile(string lpFileName, uint dwDesiredAccess, uint dwShareMode, IntPtr lpSecurityAttributes, uint dwCreationDisposition, uint dwFlagsAndAttributes, IntPtr hTemplateFile);

        [DllImport("coredll.dll", SetLastError = true)]
        public static extern int CloseHandle(IntPtr hObject);
    }
}

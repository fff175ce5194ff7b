using System;
using System.Drawing;
using System.IO;
using System.Text;

namespace TaskFacade
{
    /// <summary>
    /// The program that owns one top-level window.
    /// </summary>
    public class RunningProcess
    {
        public RunningProcess(IntPtr mainWindowHandle)
        {
            uint processId;
            StringBuilder fullPath = new StringBuilder(1024);

            this.MainWindowHandle = mainWindowHandle;
            NativeMethods.CoreDll.GetWindowThreadProcessId(mainWindowHandle, out processId);
            this.ProcessId = processId;
            if (processId != 0)
            {
                NativeMethods.CoreDll.GetModuleFileName((IntPtr)processId, fullPath, fullPath.Capacity);
            }
            this.FullPath = fullPath.ToString();
            this.Name = Path.GetFileName(this.FullPath);
            this.RegistrationTime = DateTime.Now.Ticks;
        }

        /// <summary>
        /// The exe's file name, as Settings.HiddenProcesses stores it.
        /// </summary>
        public string Name { get; private set; }

        public string FullPath { get; private set; }

        public uint ProcessId { get; private set; }

        public IntPtr MainWindowHandle { get; private set; }

        /// <summary>
        /// When TaskFacade first saw the process, in DateTime ticks.
        /// </summary>
        public long RegistrationTime { get; private set; }

        public Slot Slot { get; set; }

        /// <summary>
        /// The window's bounds in screen coordinates.
        /// </summary>
        public Rectangle Bounds
        {
            get
            {
                NativeMethods.CoreDll.RECT rect;
                NativeMethods.CoreDll.GetWindowRect(this.MainWindowHandle, out rect);
                return Rectangle.FromLTRB(rect.Left, rect.Top, rect.Right, rect.Bottom);
            }
        }

        /// <summary>
        /// Whether the program is left out of the slots; kept in Settings.HiddenProcesses.
        /// </summary>
        public bool IsHiddenApp
        {
            get { return Program.Settings.HiddenProcesses.Contains(this.Name); }
            set
            {
                if (value && !this.IsHiddenApp)
                {
                    Program.Settings.HiddenProcesses.Add(this.Name);
                }
                else if (!value)
                {
                    Program.Settings.HiddenProcesses.Remove(this.Name);
                }
            }
        }
    }
}

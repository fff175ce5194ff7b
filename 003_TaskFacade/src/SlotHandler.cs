using System;
using System.Collections.Generic;
using System.Text;
using System.Windows.Forms;

namespace TaskFacade
{
    /// <summary>
    /// Keeps one slot per top-level window of the other programs on the display, in the order the
    /// windows appeared, and acts on the slots' close marks.
    /// </summary>
    public class SlotHandler
    {
        private List<Slot> slots = new List<Slot>();
        private List<IntPtr> hiddenWindows = new List<IntPtr>();

        public List<Slot> Slots
        {
            get { return this.slots; }
        }

        /// <summary>
        /// The slot of the topmost visible window of the other programs, or null; as of the last
        /// Update.
        /// </summary>
        public Slot FrontSlot { get; private set; }

        /// <summary>
        /// Enumerates the windows again. A window with a title gets a slot while it is visible or
        /// hidden by Hide, unless its program is hidden. TaskFacade's own windows (the main form
        /// and its modal dialogs) are left out. Returns whether the slots changed.
        /// </summary>
        public bool Update()
        {
            List<IntPtr> ownWindows = new List<IntPtr>();
            List<Slot> found = new List<Slot>();
            bool changed = false;

            // A form's Handle is the client window inside its top-level window.
            foreach (Form form in Application.OpenForms)
            {
                if (form == Program.MainForm || form.Modal)
                {
                    ownWindows.Add(NativeMethods.CoreDll.GetParent(form.Handle));
                }
            }

            this.FrontSlot = null;
            NativeMethods.CoreDll.EnumWindows(delegate (IntPtr hWnd, IntPtr lParam)
            {
                StringBuilder title = new StringBuilder(256);
                Slot slot = this.slots.Find(delegate (Slot s) { return s.Process.MainWindowHandle == hWnd; });
                bool visible = NativeMethods.CoreDll.IsWindowVisible(hWnd);
                NativeMethods.CoreDll.WindowStyles style = (NativeMethods.CoreDll.WindowStyles)NativeMethods.CoreDll.GetWindowLong(hWnd, NativeMethods.CoreDll.GWL.STYLE);
                bool popup = (style & (NativeMethods.CoreDll.WindowStyles.WS_POPUP | NativeMethods.CoreDll.WindowStyles.WS_BORDER)) == NativeMethods.CoreDll.WindowStyles.WS_POPUP;

                NativeMethods.CoreDll.GetWindowText(hWnd, title, title.Capacity);
                // Popups without a border are menus and tool tips.
                if (ownWindows.Contains(hWnd) || popup || title.Length == 0 || (!visible && !this.hiddenWindows.Contains(hWnd)))
                {
                    return true;
                }
                RunningProcess process = slot != null ? slot.Process : new RunningProcess(hWnd);
                if (process.IsHiddenApp)
                {
                    return true;
                }
                if (slot == null)
                {
                    slot = new Slot(process);
                    changed = true;
                }
                changed |= slot.Title != title.ToString();
                slot.Title = title.ToString();
                found.Add(slot);
                if (visible && this.FrontSlot == null)
                {
                    this.FrontSlot = slot;
                }
                return true;
            }, IntPtr.Zero);

            List<Slot> slots = this.slots.FindAll(found.Contains);
            changed |= slots.Count != this.slots.Count;
            foreach (Slot slot in found)
            {
                if (!slots.Contains(slot))
                {
                    slots.Add(slot);
                }
            }
            this.slots = slots;
            if (!slots.Contains(Slot.SelectedSlot))
            {
                Slot.SelectedSlot = null;
            }
            return changed;
        }

        /// <summary>
        /// Hides the slot's window; the slot stays.
        /// </summary>
        public void Hide(Slot slot)
        {
            NativeMethods.CoreDll.ShowWindow(slot.Process.MainWindowHandle, NativeMethods.CoreDll.SW_HIDE);
            this.hiddenWindows.Add(slot.Process.MainWindowHandle);
        }

        public void MarkOtherProcessesForClosing(Slot slot)
        {
            foreach (Slot other in this.slots)
            {
                if (other != slot)
                {
                    other.IsMarkedForClosing = true;
                }
            }
        }

        /// <summary>
        /// Asks every marked program but the given one (which may be null) to close.
        /// </summary>
        public void CloseMarkedProcesses(Slot except)
        {
            foreach (Slot slot in this.slots)
            {
                if (slot.IsMarkedForClosing && slot != except)
                {
                    NativeMethods.CoreDll.PostMessage(slot.Process.MainWindowHandle, NativeMethods.CoreDll.WM_CLOSE, IntPtr.Zero, IntPtr.Zero);
                }
            }
        }
    }
}

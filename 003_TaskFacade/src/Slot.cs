using System.Drawing;
using TaskFacade.Config;

namespace TaskFacade
{
    /// <summary>
    /// One tile on the main form: a window of another program.
    /// </summary>
    public class Slot
    {
        /// <summary>
        /// The tile the user tapped last, or null.
        /// </summary>
        public static Slot SelectedSlot;

        public static SlotHandler Handler;

        public Slot(RunningProcess process)
        {
            this.Process = process;
            process.Slot = this;
        }

        public RunningProcess Process { get; private set; }

        /// <summary>
        /// The window's title.
        /// </summary>
        public string Title { get; set; }

        /// <summary>
        /// A marked program is asked to close when TaskFacade activates another one, or exits.
        /// </summary>
        public bool IsMarkedForClosing { get; set; }

        /// <summary>
        /// Where the main form draws the tile, in its client coordinates.
        /// </summary>
        public Rectangle Bounds { get; set; }

        /// <summary>
        /// Closes the marked programs, zooms from the tile to the working area and brings the
        /// window to the front, over the main form.
        /// </summary>
        public void Activate()
        {
            Handler.CloseMarkedProcesses(this);
            Program.MainForm.Zoom(this, true);
            NativeMethods.CoreDll.ShowWindow(this.Process.MainWindowHandle, NativeMethods.CoreDll.SW_SHOW);
            NativeMethods.CoreDll.SetForegroundWindow(this.Process.MainWindowHandle);
            Program.MainForm.IsVisible = false;
        }

        /// <summary>
        /// Draws the tile at the given place: title and program name, and a cross when marked.
        /// </summary>
        public void Draw(Graphics graphics, Rectangle bounds, Theme theme, Font font)
        {
            bool selected = this == SelectedSlot;
            Brush text = theme.GetBrush(selected ? theme.SelectedTextColor : theme.TextColor);

            graphics.FillRectangle(theme.GetBrush(selected ? theme.SelectedSlotColor : theme.SlotColor), bounds);
            graphics.DrawString(this.Title, font, text, bounds.X + 4, bounds.Y + 3);
            graphics.DrawString(this.Process.Name, font, text, bounds.X + 4, bounds.Y + 3 + font.Height);
            if (this.IsMarkedForClosing)
            {
                int size = bounds.Height - 10;
                int x = bounds.Right - size - 5;
                int y = bounds.Y + 5;

                using (Pen pen = new Pen(theme.GetBrush(theme.MarkColor), 3))
                {
                    graphics.DrawLine(pen, x, y, x + size, y + size);
                    graphics.DrawLine(pen, x + size, y, x, y + size);
                }
            }
        }
    }
}

using System;
using System.Drawing;
using System.Windows.Forms;
using TaskFacade.Config;

namespace TaskFacade
{
    /// <summary>
    /// The switcher: one slot per window of the other programs, drawn with the current theme. A tap
    /// selects a slot, a double tap activates it; in the display modes without a menu bar a long
    /// press opens the menu.
    /// </summary>
    public class MainForm : Form
    {
        private IAnimator animator = new ZoomAnimator();
        private Timer detectionTimer = new Timer();
        private Timer longPressTimer = new Timer();
        private MenuHandler menuHandler = new MenuHandler();
        private Point pressPoint;
        private Slot lastTapSlot;
        private int lastTapTime;

        public MainForm()
        {
            Slot.Handler = new SlotHandler();
            Slot.SelectedSlot = null;
            this.IsVisible = true;
            this.Text = "TaskFacade";
            this.StartPosition = FormStartPosition.Manual;
            this.DoubleBuffered = true;
            this.detectionTimer.Interval = Settings.PROCESS_DETECTION_INTERVAL_MAX;
            this.detectionTimer.Tick += new EventHandler(this.DetectionTimer_Tick);
            this.longPressTimer.Tick += new EventHandler(this.LongPressTimer_Tick);
            Program.Settings.Changed += new EventHandler(this.Settings_Changed);
            this.ApplySettings();
        }

        /// <summary>
        /// Whether the switcher is uncovered: false once a program is activated over it, true again
        /// when one is hidden.
        /// </summary>
        public bool IsVisible { get; set; }

        public void Exit()
        {
            Slot.Handler.CloseMarkedProcesses(null);
            this.Close();
        }

        /// <summary>
        /// Hides the program in front (the topmost visible window of the other programs), if there
        /// is one: its window is hidden and zooms back into its slot.
        /// </summary>
        public void HideProcess()
        {
            Slot.Handler.Update();
            Slot slot = Slot.Handler.FrontSlot;

            if (slot != null)
            {
                Slot.Handler.Hide(slot);
                this.Zoom(slot, false);
                this.Invalidate();
            }
        }

        /// <summary>
        /// Redraws now, so that selection and close marks show at once.
        /// </summary>
        public new void Update()
        {
            this.Invalidate();
            base.Update();
        }

        /// <summary>
        /// Zooms the slot's picture up to the working area or back; no animation at an
        /// AnimationRate of 0.
        /// </summary>
        public void Zoom(Slot slot, bool activation)
        {
            if (Program.Settings.AnimationRate > 0)
            {
                using (Bitmap background = this.CreateBitmap(null), processBitmap = this.CreateBitmap(slot))
                {
                    if (activation)
                    {
                        this.animator.ProcessActivation(processBitmap, slot.Bounds, background);
                    }
                    else
                    {
                        this.animator.ProcessDeactivation(processBitmap, slot.Bounds, background);
                    }
                }
            }
            else if (!activation)
            {
                this.IsVisible = true;
            }
        }

        /// <summary>
        /// A picture of the slot, or of the whole client area when slot is null.
        /// </summary>
        private Bitmap CreateBitmap(Slot slot)
        {
            Size size = slot != null ? slot.Bounds.Size : this.ClientSize;
            Bitmap bitmap = new Bitmap(Math.Max(size.Width, 1), Math.Max(size.Height, 1));

            using (Graphics graphics = Graphics.FromImage(bitmap))
            {
                if (slot != null)
                {
                    slot.Draw(graphics, new Rectangle(Point.Empty, size), Program.Settings.Theme, this.Font);
                }
                else
                {
                    this.Draw(graphics);
                }
            }
            return bitmap;
        }

        /// <summary>
        /// Lays the slots out one below the other and draws them.
        /// </summary>
        private void Draw(Graphics graphics)
        {
            Theme theme = Program.Settings.Theme;
            int top = 2;

            graphics.FillRectangle(theme.GetBrush(theme.BackgroundColor), this.ClientRectangle);
            foreach (Slot slot in Slot.Handler.Slots)
            {
                slot.Bounds = new Rectangle(2, top, this.ClientSize.Width - 4, 2 * this.Font.Height + 6);
                slot.Draw(graphics, slot.Bounds, theme, this.Font);
                top = slot.Bounds.Bottom + 2;
            }
        }

        /// <summary>
        /// The menu bar modes use the main menu; the others the context menu. FullScreen covers
        /// the whole screen, the others the working area.
        /// </summary>
        private void ApplySettings()
        {
            DisplayMode mode = Program.Settings.DisplayMode;

            if (mode == DisplayMode.Taskbar || mode == DisplayMode.FullScreen)
            {
                this.menuHandler.SwitchToContextMenu();
            }
            else
            {
                this.menuHandler.SwitchToMainMenu();
            }
            this.Menu = this.menuHandler.MainMenu;
            this.Bounds = mode == DisplayMode.FullScreen ? Screen.PrimaryScreen.Bounds : Program.SystemParameters.WorkingArea;
        }

        private void DetectionTimer_Tick(object sender, EventArgs e)
        {
            if (Slot.Handler.Update())
            {
                this.Invalidate();
            }
        }

        private void LongPressTimer_Tick(object sender, EventArgs e)
        {
            this.longPressTimer.Stop();
            this.menuHandler.ShowContextMenu(this.pressPoint);
        }

        private void Settings_Changed(object sender, EventArgs e)
        {
            this.ApplySettings();
            Slot.Handler.Update();
            this.Invalidate();
        }

        protected override void OnLoad(EventArgs e)
        {
            base.OnLoad(e);
            Slot.Handler.Update();
            this.detectionTimer.Start();
        }

        protected override void OnPaint(PaintEventArgs e)
        {
            this.Draw(e.Graphics);
            base.OnPaint(e);
        }

        protected override void OnMouseDown(MouseEventArgs e)
        {
            base.OnMouseDown(e);
            Slot slot = Slot.Handler.Slots.Find(delegate (Slot s) { return s.Bounds.Contains(e.Location); });
            bool doubleTap = slot != null && slot == this.lastTapSlot && Environment.TickCount - this.lastTapTime <= Program.Settings.DoubleClickDelay;

            this.lastTapSlot = doubleTap ? null : slot;
            this.lastTapTime = Environment.TickCount;
            Slot.SelectedSlot = slot;
            this.Update();
            if (doubleTap && Program.Settings.EnableDoubleClick)
            {
                slot.Activate();
                this.Update();
            }
            else if (this.menuHandler.ContextMenu != null)
            {
                this.pressPoint = e.Location;
                this.longPressTimer.Interval = Program.Settings.LongPressDelay;
                this.longPressTimer.Start();
            }
        }

        protected override void OnMouseUp(MouseEventArgs e)
        {
            base.OnMouseUp(e);
            this.longPressTimer.Stop();
        }

        protected override void OnClosed(EventArgs e)
        {
            base.OnClosed(e);
            this.detectionTimer.Dispose();
            this.longPressTimer.Dispose();
            Program.Settings.Changed -= new EventHandler(this.Settings_Changed);
            this.Menu = null;
            this.menuHandler.Dispose();
        }
    }
}

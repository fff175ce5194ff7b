// Stand-in for Verizon.WindowsMobile.Notification.NotificationWithSoftKeys, the phone's notification
// bubble: a small top-most window at the top right of the screen with icon, caption, text and the
// two soft keys. It is shown while Visible is true and closes by itself after InitialDuration seconds.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Verizon.WindowsMobile.Notification
{
    public class NotificationWithSoftKeys
    {
        private readonly Form bubble = new Form();
        private readonly PictureBox picture = new PictureBox();
        private readonly Label caption = new Label();
        private readonly Label text = new Label();
        private readonly Button left = new Button();
        private readonly Button right = new Button();
        private readonly Timer timer = new Timer();
        private NotificationSoftKey leftSoftKey = new NotificationSoftKey(SoftKeyType.None, null);
        private NotificationSoftKey rightSoftKey = new NotificationSoftKey(SoftKeyType.None, null);

        public event EventHandler LeftSoftKeyClick;

        public NotificationWithSoftKeys()
        {
            this.picture.SetBounds(6, 6, 32, 32);
            this.picture.SizeMode = PictureBoxSizeMode.Zoom;
            this.caption.SetBounds(44, 6, 190, 20);
            this.caption.Font = new Font(FontFamily.GenericSansSerif, 9F, FontStyle.Bold);
            this.text.SetBounds(44, 28, 190, 64);
            this.left.SetBounds(6, 98, 110, 26);
            this.right.SetBounds(124, 98, 110, 26);
            this.left.Click += delegate
            {
                if (this.LeftSoftKeyClick != null)
                    this.LeftSoftKeyClick(this, EventArgs.Empty);
                Pressed(this.leftSoftKey);
            };
            this.right.Click += delegate { Pressed(this.rightSoftKey); };
            this.timer.Tick += delegate { this.Visible = false; };

            this.bubble.FormBorderStyle = FormBorderStyle.FixedToolWindow;
            this.bubble.TopMost = true;
            this.bubble.ShowInTaskbar = false;
            this.bubble.StartPosition = FormStartPosition.Manual;
            this.bubble.ClientSize = new Size(240, 130);
            this.bubble.BackColor = Color.LightYellow;
            this.bubble.Controls.AddRange(new Control[] { this.picture, this.caption, this.text, this.left, this.right });
            this.bubble.FormClosing += delegate(object sender, FormClosingEventArgs e)
            {
                // Closing the window only hides it; the notification can be shown again.
                if (e.CloseReason == CloseReason.UserClosing)
                {
                    e.Cancel = true;
                    this.Visible = false;
                }
            };
        }

        public Icon Icon { get; set; }

        public string Caption { get; set; }

        public string Text { get; set; }

        /// <summary>
        /// Seconds the bubble stays up; 0 keeps it until a key closes it.
        /// </summary>
        public int InitialDuration { get; set; }

        public NotificationSoftKey LeftSoftKey
        {
            get { return this.leftSoftKey; }
            set { this.leftSoftKey = value; }
        }

        public NotificationSoftKey RightSoftKey
        {
            get { return this.rightSoftKey; }
            set { this.rightSoftKey = value; }
        }

        public bool Visible
        {
            get { return this.bubble.Visible; }
            set
            {
                this.timer.Stop();
                if (!value)
                {
                    this.bubble.Hide();
                    return;
                }
                this.picture.Image = this.Icon == null ? null : this.Icon.ToBitmap();
                this.bubble.Text = this.Caption;
                this.caption.Text = this.Caption;
                this.text.Text = this.Text;
                ShowKey(this.left, this.leftSoftKey);
                ShowKey(this.right, this.rightSoftKey);
                Rectangle screen = Screen.PrimaryScreen.WorkingArea;
                this.bubble.Location = new Point(screen.Right - this.bubble.Width - 8, screen.Top + 8);
                this.bubble.Show();
                if (this.InitialDuration > 0)
                {
                    this.timer.Interval = this.InitialDuration * 1000;
                    this.timer.Start();
                }
            }
        }

        private static void ShowKey(Button button, NotificationSoftKey key)
        {
            button.Text = key == null ? "" : key.Title;
            button.Visible = key != null && key.Type != SoftKeyType.None;
        }

        private void Pressed(NotificationSoftKey key)
        {
            if (key != null && key.Type == SoftKeyType.Dismiss)
                this.Visible = false;
        }
    }
}

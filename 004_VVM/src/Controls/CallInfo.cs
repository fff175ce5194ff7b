using System;
using System.Drawing;
using System.Windows.Forms;
using Dalradex.WindowsMobile.Controls;

namespace VVM.Controls
{
    /// <summary>
    /// Info pane of the selected message: the contact photo (a tap raises PhotoClick), caller,
    /// time, download state, and a seek bar in whole seconds (a drag raises Scroll with the new
    /// position). CallInfoList and CallInfoWide lay the parts out.
    /// </summary>
    public class CallInfo : UserControl
    {
        protected PictureBox picPhoto = new PictureBox();
        protected Label lblCaller = new Label();
        protected Label lblTime = new Label();
        protected Label lblDuration = new Label();
        protected TrackBar trkProgress = new TrackBar();

        private double _duration;
        private double _progress;
        private string _status = string.Empty;

        public event EventHandler<EventArgs> PhotoClick;

        /// <summary>
        /// Hides ScrollableControl.Scroll: this one reports the seek bar, in seconds.
        /// </summary>
        public new event ValueChangedHandler Scroll;

        public CallInfo()
        {
            picPhoto.BackColor = Color.Gainsboro;
            picPhoto.BorderStyle = BorderStyle.FixedSingle;
            picPhoto.Click += new EventHandler(picPhoto_Click);
            lblCaller.Font = new Font(Font, FontStyle.Bold);
            trkProgress.AutoSize = false;
            trkProgress.TickStyle = TickStyle.None;
            trkProgress.Maximum = 1;
            trkProgress.Scroll += new EventHandler(trkProgress_Scroll);
            Controls.AddRange(new Control[] { picPhoto, lblCaller, lblTime, lblDuration, trkProgress });
        }

        /// <summary>
        /// A null item empties the pane.
        /// </summary>
        public void SetInfo(VoiceMailItem item)
        {
            if (item == null)
            {
                lblCaller.Text = lblTime.Text = string.Empty;
                _status = string.Empty;
                DurationTime = 0;
                return;
            }

            lblCaller.Text = item.DisplayText;
            lblTime.Text = item.Time.ToString("g");
            switch (item.DownloadStatus)
            {
                case MessageFileStatus.Downloading:
                    _status = "  Downloading...";
                    break;
                case MessageFileStatus.DownloadFailed:
                    _status = "  Download failed";
                    break;
                case MessageFileStatus.DownloadDiskFull:
                    _status = "  Storage full";
                    break;
                default:
                    _status = string.Empty;
                    break;
            }
            DurationTime = item.Duration;
        }

        /// <summary>
        /// Length of the message in seconds; sets the end of the seek bar.
        /// </summary>
        public double DurationTime
        {
            set
            {
                _duration = value;
                trkProgress.Maximum = Math.Max(1, (int)Math.Ceiling(value));
                ProgressValue = _progress;
            }
        }

        /// <summary>
        /// Playback position in seconds, kept within the seek bar.
        /// </summary>
        public double ProgressValue
        {
            set
            {
                _progress = value;
                trkProgress.Value = Math.Max(0, Math.Min(trkProgress.Maximum, (int)value));
                lblDuration.Text = Format(value) + " / " + Format(_duration) + _status;
            }
        }

        private static string Format(double seconds)
        {
            TimeSpan t = TimeSpan.FromSeconds(Math.Max(0, seconds));
            return string.Format("{0}:{1:00}", (int)t.TotalMinutes, t.Seconds);
        }

        private void picPhoto_Click(object sender, EventArgs e)
        {
            if (PhotoClick != null)
                PhotoClick(this, e);
        }

        private void trkProgress_Scroll(object sender, EventArgs e)
        {
            if (Scroll != null)
                Scroll(this, trkProgress.Value);
        }
    }
}

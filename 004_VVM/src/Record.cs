/*
 * Records into a single fixed file in the temp folder through the Recorder, with a half-second
 * timer that refreshes the elapsed time while it runs. The Record menu key toggles between
 * starting and StopRecording, and StopRecording sets _recorded. Done first stops any recording
 * still running, so the kept file is finished, and then hands the path to ComposeCollection.
 */
using System;
using System.IO;
using System.Windows.Forms;
using Microphone;

namespace VVM
{
    /// <summary>
    /// Records a voice message from the microphone. Record starts and stops; Done keeps the
    /// recording as ComposeCollection.recordedFile and closes with OK, or with Cancel when
    /// nothing was recorded. Recording again replaces the earlier one.
    /// </summary>
    public class Record : System.Windows.Forms.Form
    {
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuRecord;
        private System.Windows.Forms.MenuItem mnuDone;
        private System.Windows.Forms.Label lblState;
        private System.Windows.Forms.Timer tmrElapsed;

        private Recorder _recorder = new Recorder();
        /// <summary>
        /// Set by every stop and never cleared, so once anything has been recorded, Done keeps the
        /// file.
        /// </summary>
        private bool _recorded;
        /// <summary>
        /// The same path on every start and for every instance of this form, so recordedFile always
        /// holds this name.
        /// </summary>
        private string _path = Path.Combine(Path.GetTempPath(), "vvm-recording.wav");

        public Record()
        {
            InitializeComponent();
        }

        protected override void Dispose(bool disposing)
        {
            if (disposing && components != null)
                components.Dispose();
            base.Dispose(disposing);
        }

        private void InitializeComponent()
        {
            this.components = new System.ComponentModel.Container();
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuRecord = new System.Windows.Forms.MenuItem();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.lblState = new System.Windows.Forms.Label();
            this.tmrElapsed = new System.Windows.Forms.Timer(this.components);
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuRecord);
            this.mainMenu1.MenuItems.Add(this.mnuDone);
            this.mnuRecord.Text = "Record";
            this.mnuRecord.Click += new EventHandler(mnuRecord_Click);
            this.mnuDone.Text = "Done";
            this.mnuDone.Click += new EventHandler(mnuDone_Click);
            this.lblState.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblState.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblState.Text = "Choose Record and speak your message.";
            this.tmrElapsed.Interval = 500;
            this.tmrElapsed.Tick += new EventHandler(tmrElapsed_Tick);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblState);
            this.Menu = this.mainMenu1;
            this.Name = "Record";
            this.Text = "Visual VM";
            this.ResumeLayout(false);
        }

        private string Elapsed
        {
            get
            {
                TimeSpan t = TimeSpan.FromSeconds(_recorder.Seconds);
                // Worked example: 75 seconds shows as 1:15. Minutes are not capped at 59, so 3725
                // seconds shows as 62:05.
                return string.Format("{0}:{1:00}", (int)t.TotalMinutes, t.Seconds);
            }
        }

        private void mnuRecord_Click(object sender, EventArgs e)
        {
            if (_recorder.Recording)
            {
                StopRecording();
            }
            else
            {
                _recorder.Start(_path);
                // The timer only updates the label; StopRecording turns it off again.
                tmrElapsed.Enabled = true;
                mnuRecord.Text = "Stop";
                lblState.Text = "Recording 0:00";
            }
        }

        private void StopRecording()
        {
            _recorder.Stop();
            tmrElapsed.Enabled = false;
            _recorded = true;
            mnuRecord.Text = "Record";
            lblState.Text = "Recorded " + Elapsed;
        }

        private void tmrElapsed_Tick(object sender, EventArgs e)
        {
            lblState.Text = "Recording " + Elapsed;
        }

        private void mnuDone_Click(object sender, EventArgs e)
        {
            // Stopping first is what sets _recorded for a recording that is still running when
            // Done is chosen.
            if (_recorder.Recording)
                StopRecording();

            if (_recorded)
            {
                ComposeCollection.getCollection().recordedFile = _path;
                DialogResult = DialogResult.OK;
            }
            else
            {
                DialogResult = DialogResult.Cancel;
            }
            // DialogResult alone closes only a modal form; DialogHelper.ShowRecord shows it modeless.
            Close();
        }
    }
}

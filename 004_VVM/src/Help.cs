using System;
using System.Windows.Forms;

namespace VVM
{
    /// <summary>
    /// How to use the program. Shown modally; Done closes it.
    /// </summary>
    public class Help : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuDone;
        private System.Windows.Forms.Label lblHelp;

        public Help()
        {
            InitializeComponent();
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuDone = new System.Windows.Forms.MenuItem();
            this.lblHelp = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuDone);
            this.mnuDone.Text = "Done";
            this.mnuDone.Click += new EventHandler(mnuDone_Click);
            this.lblHelp.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblHelp.Padding = new System.Windows.Forms.Padding(6);
            this.lblHelp.Text =
                "Visual Voicemail lists your voice messages. Select one to see who called, when, and how long it is.\n\n" +
                "Play plays the selected message. Enter plays or pauses, Right skips 5 seconds ahead and Left 5 seconds back. " +
                "Drag the bar under the caller to move within the message.\n\n" +
                "Menu: call back, add or view the contact, reply, delete, save, forward, compose a new message, " +
                "choose the audio output and the sort order, and refresh the list.\n\n" +
                "Options: call voicemail, delete all messages, or log out.";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblHelp);
            this.Menu = this.mainMenu1;
            this.Name = "Help";
            this.Text = "Visual VM";
            this.ResumeLayout(false);
        }

        /// <summary>
        /// ControlBox is off, so Done is the only way to close this form.
        /// </summary>
        private void mnuDone_Click(object sender, EventArgs e)
        {
            Close();
        }
    }
}

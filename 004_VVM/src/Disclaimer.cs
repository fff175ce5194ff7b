/*
 * Shows the password policy text in an embedded browser on a dialog with Accept and Cancel menu
 * items. The HTML is loaded from the application resources when the form's Load event fires.
 * Accept records the acceptance through RegistryStore and then closes the dialog with an OK
 * result. Cancel sets no result and throws LoadCancelException instead, so the caller sees a
 * cancel only as that exception.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VVM
{
	public class Disclaimer : System.Windows.Forms.Form
	{
        private System.ComponentModel.IContainer components;
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuAccept;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.WebBrowser webDisclaimer;

        #region Dispose

        /// <summary>
        /// Clean up any resources being used.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                if (components != null)
                    components.Dispose();
            }
            base.Dispose(disposing);
        }

        #endregion

        #region Windows Form Designer generated code
        /// <summary>
        /// Required method for Designer support -
        /// the form editor may modify the contents of this method.
        /// </summary>
        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuAccept = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.webDisclaimer = new System.Windows.Forms.WebBrowser();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuAccept);
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            this.mnuAccept.Text = "Accept";
            this.mnuAccept.Click+=new EventHandler(mnuAccept_Click);
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click+=new EventHandler(mnuCancel_Click);
            this.webDisclaimer.Dock = System.Windows.Forms.DockStyle.Fill;
            this.webDisclaimer.Location = new System.Drawing.Point(0, 0);
            this.webDisclaimer.Name = "webDisclaimer";
            this.webDisclaimer.Size = new System.Drawing.Size(240, 268);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.AutoScroll = true;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.webDisclaimer);
            this.Menu = this.mainMenu1;
            this.Name = "Disclaimer";
            this.Text = "Visual VM";
            this.Load += new System.EventHandler(this.Disclaimer_Load);
            this.ResumeLayout(false);
            
        }
        #endregion

		public Disclaimer()
		{
			//
			// Required for Windows Form Designer support
			//
			InitializeComponent();
		}

        #region Menu Event Handlers
        private void mnuAccept_Click(object sender, EventArgs e)
        {
            // Acceptance is stored before DialogResult is set, so it is recorded by the time the
            // modal dialog closes.
            RegistryStore.SetPasswordPolicyAccepted();
            DialogResult = DialogResult.OK;
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            // No DialogResult is set here; the exception leaves the click handler and is the only
            // signal of a refusal.
            throw new Exceptions.LoadCancelException();
        }

        #endregion

        #region Event Handlers
        private void Disclaimer_Load(object sender, EventArgs e)
        {
            // The HTML comes from a resource string, so the policy text can change without
            // changing this form.
            webDisclaimer.DocumentText = VVM.Properties.Resources.MessagePasswordPolicy;
        }
        #endregion
	}
}

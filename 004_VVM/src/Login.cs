/*
 * Collects the voicemail PIN in a masked box that holds at most 15 characters. Each of the three
 * handlers only sets DialogResult; when the form is shown modally, that ends the dialog, and the
 * caller reads Pin afterwards.
 */
using System;
using System.Drawing;
using System.Windows.Forms;

namespace VVM
{
    /// <summary>
    /// Asks for the voicemail PIN. OK and Cancel are the two menu keys, and Enter in the PIN box
    /// counts as OK. Pin holds what was typed whichever key closed the form.
    /// </summary>
    public class Login : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuOK;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.Label lblPin;
        private System.Windows.Forms.TextBox txtPin;

        public Login()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Read straight from the box, untrimmed; it can be empty, because OK does not check for
        /// input.
        /// </summary>
        public string Pin
        {
            get { return txtPin.Text; }
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuOK = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.lblPin = new System.Windows.Forms.Label();
            this.txtPin = new System.Windows.Forms.TextBox();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuOK);
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            this.mnuOK.Text = "OK";
            this.mnuOK.Click += new EventHandler(mnuOK_Click);
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new EventHandler(mnuCancel_Click);
            this.lblPin.Location = new System.Drawing.Point(10, 20);
            this.lblPin.Size = new System.Drawing.Size(220, 20);
            this.lblPin.Text = "Enter your voicemail PIN:";
            this.txtPin.Location = new System.Drawing.Point(10, 44);
            this.txtPin.Size = new System.Drawing.Size(220, 21);
            this.txtPin.PasswordChar = '*';
            this.txtPin.MaxLength = 15;
            this.txtPin.KeyDown += new KeyEventHandler(txtPin_KeyDown);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblPin);
            this.Controls.Add(this.txtPin);
            this.Menu = this.mainMenu1;
            this.Name = "Login";
            this.Text = "Visual VM";
            this.ResumeLayout(false);
        }

        private void mnuOK_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.OK;
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }

        private void txtPin_KeyDown(object sender, KeyEventArgs e)
        {
            // Only Return closes the form; any other key goes on to the box as typing.
            if (e.KeyCode == Keys.Return)
                DialogResult = DialogResult.OK;
        }
    }
}

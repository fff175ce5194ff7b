/*
 * Builds a voice message for one or more recipients and hands it to VoiceMailController. It shares
 * its state through the ComposeCollection singleton: the compose type chosen elsewhere and the
 * recorded file path that the Record dialog leaves behind. Recipient rows are stacked in a panel,
 * and the Urgent and Private menu checks are read only when Send is pressed. Send checks its
 * input, calls either ForwardMessage or DepositMessage, and closes the form only if that call
 * returns without throwing.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;
using VVM.Controls;
using VVM.Properties;

namespace VVM
{
    /// <summary>
    /// A new voice message, or a forward of the selected one when ComposeCollection.ComposeType says
    /// so, to the numbers typed or picked in the recipient rows. A new message needs a recording;
    /// a forward may carry one before the message it passes on. Modeless; it closes once sent.
    /// </summary>
    public class Compose : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuSend;
        private System.Windows.Forms.MenuItem mnuMenu;
        private System.Windows.Forms.MenuItem mnuRecord;
        private System.Windows.Forms.MenuItem mnuAddRecipient;
        private System.Windows.Forms.MenuItem mnuUrgent;
        private System.Windows.Forms.MenuItem mnuPrivate;
        private System.Windows.Forms.MenuItem mnuSeparator;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.Label lblTitle;
        private System.Windows.Forms.Panel pnlRecipients;
        private System.Windows.Forms.Label lblRecording;

        private ComposeCollection cc = ComposeCollection.getCollection();
        /// <summary>
        /// This is fixed when the form is built; changing cc.ComposeType later has no effect on an
        /// open form.
        /// </summary>
        private bool forward;

        public Compose()
        {
            InitializeComponent();
            forward = cc.ComposeType == Resources.ComposeTypeForward;
            lblTitle.Text = forward ? "Forward the message to:" : "New voice message to:";
            lblRecording.Text = forward ? "You may record an introduction." : "Choose Record from the menu.";
            // The form opens with one empty recipient row; more come from Add Recipient.
            AddRecipient();
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuSend = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuRecord = new System.Windows.Forms.MenuItem();
            this.mnuAddRecipient = new System.Windows.Forms.MenuItem();
            this.mnuUrgent = new System.Windows.Forms.MenuItem();
            this.mnuPrivate = new System.Windows.Forms.MenuItem();
            this.mnuSeparator = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.lblTitle = new System.Windows.Forms.Label();
            this.pnlRecipients = new System.Windows.Forms.Panel();
            this.lblRecording = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuSend);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            this.mnuMenu.MenuItems.AddRange(new MenuItem[] { mnuRecord, mnuAddRecipient, mnuUrgent, mnuPrivate, mnuSeparator, mnuCancel });
            this.mnuSend.Text = "Send";
            this.mnuSend.Click += new EventHandler(mnuSend_Click);
            this.mnuMenu.Text = "Menu";
            this.mnuRecord.Text = "Record";
            this.mnuRecord.Click += new EventHandler(mnuRecord_Click);
            this.mnuAddRecipient.Text = "Add Recipient";
            this.mnuAddRecipient.Click += new EventHandler(mnuAddRecipient_Click);
            this.mnuUrgent.Text = "Urgent";
            this.mnuUrgent.Click += new EventHandler(mnuCheck_Click);
            this.mnuPrivate.Text = "Private";
            this.mnuPrivate.Click += new EventHandler(mnuCheck_Click);
            this.mnuSeparator.Text = "-";
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new EventHandler(mnuCancel_Click);
            this.lblTitle.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTitle.Height = 20;
            this.pnlRecipients.Dock = System.Windows.Forms.DockStyle.Top;
            this.pnlRecipients.AutoSize = true;
            this.lblRecording.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecording.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblRecording);
            this.Controls.Add(this.pnlRecipients);
            this.Controls.Add(this.lblTitle);
            this.Menu = this.mainMenu1;
            this.Name = "Compose";
            this.Text = "Visual VM";
            this.ResumeLayout(false);
        }

        private void AddRecipient()
        {
            RecipentRow row = new RecipentRow();
            row.Dock = DockStyle.Top;
            pnlRecipients.Controls.Add(row);
            // Docking stacks from the end of Controls, so the new row goes to the front to sit last.
            row.BringToFront();
        }

        private void mnuAddRecipient_Click(object sender, EventArgs e)
        {
            AddRecipient();
        }

        private void mnuCheck_Click(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            // Urgent and Private share this handler, and each click flips only the item that was
            // clicked.
            item.Checked = !item.Checked;
        }

        private void mnuRecord_Click(object sender, EventArgs e)
        {
            using (Record frm = new Record())
            {
                // The record dialog takes this form's caption.
                frm.Text = Text;
                frm.ShowDialog();
            }
            // The prompt changes only if recordedFile is non-empty once the dialog returns;
            // otherwise the earlier text stays.
            if (!string.IsNullOrEmpty(cc.recordedFile))
                lblRecording.Text = "Message recorded.";
        }

        private void mnuSend_Click(object sender, EventArgs e)
        {
            List<string> numbers = new List<string>();
            // Each panel control is cast to RecipentRow, which holds because AddRecipient is the
            // only code here that adds to the panel.
            foreach (RecipentRow row in pnlRecipients.Controls)
            {
                // Blank rows are skipped. For example, rows "5551234567", "" and "5559876543" give
                // two numbers.
                if (row.MDN.Length > 0)
                    numbers.Add(row.MDN);
            }
            if (numbers.Count == 0)
            {
                DialogHelper.ShowMessage("Enter a 10-digit number or pick a contact.");
                return;
            }
            // A forward can go without a recording, but a new message cannot.
            if (!forward && string.IsNullOrEmpty(cc.recordedFile))
            {
                DialogHelper.ShowMessage("Record a message first.");
                return;
            }

            // Two numbers become "5551234567,5559876543".
            string destination = string.Join(",", numbers.ToArray());
            // Each flag is sent as "y" when checked and as an empty string when not.
            string urgency = mnuUrgent.Checked ? "y" : "";
            string privacy = mnuPrivate.Checked ? "y" : "";
            try
            {
                Cursor.Current = Cursors.WaitCursor;
                // The using block disposes the controller even when the call throws.
                using (VoiceMailController ctrler = new VoiceMailController())
                {
                    if (forward)
                        ctrler.ForwardMessage(cc.MessageId, destination, cc.recordedFile, urgency, privacy);
                    else
                        ctrler.DepositMessage(destination, cc.recordedFile, urgency, privacy);
                }
                // Reached only when the controller call succeeded. After an exception the form
                // stays open with its rows and recording, so Send can be tried again.
                Close();
            }
            catch (Exception ex)
            {
                DialogHelper.ShowErrorMessage(ex.Message);
            }
            finally
            {
                // The wait cursor is reset on success, on failure and after the error message.
                Cursor.Current = Cursors.Default;
            }
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            // Cancel closes without sending and leaves the shared ComposeCollection fields as they
            // are.
            Close();
        }
    }
}

/*
 * Shows the recipients from ComposeCollection as formatted numbers and gets a recording through
 * the modal Record form. It sends the recording with VoiceMailController.DepositMessage. Urgent
 * and Private are check items that are passed as "y" or as empty. A failed send shows the error
 * and leaves the form open.
 */
using System;
using System.Collections.Generic;
using System.Windows.Forms;

namespace VVM
{
    /// <summary>
    /// Records a voice message, such as a reply, and sends it to the numbers in
    /// ComposeCollection. Modeless; it closes once sent, and the recipients are cleared on close
    /// so the next message starts empty.
    /// </summary>
    public class RecordMessage : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuSend;
        private System.Windows.Forms.MenuItem mnuMenu;
        private System.Windows.Forms.MenuItem mnuRecord;
        private System.Windows.Forms.MenuItem mnuUrgent;
        private System.Windows.Forms.MenuItem mnuPrivate;
        private System.Windows.Forms.MenuItem mnuSeparator;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.Label lblTo;
        private System.Windows.Forms.Label lblRecording;

        /// <summary>
        /// The shared collection that Record writes recordedFile into, so this form reads the
        /// recording from it after the dialog returns.
        /// </summary>
        private ComposeCollection cc = ComposeCollection.getCollection();

        public RecordMessage()
        {
            InitializeComponent();
            List<string> names = new List<string>();
            foreach (string number in cc)
                names.Add(Utils.FormatPhoneNumber(number));
            // Two numbers give "To: a, b" with each number formatted; an empty collection gives
            // only "To: ".
            lblTo.Text = "To: " + string.Join(", ", names.ToArray());
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuSend = new System.Windows.Forms.MenuItem();
            this.mnuMenu = new System.Windows.Forms.MenuItem();
            this.mnuRecord = new System.Windows.Forms.MenuItem();
            this.mnuUrgent = new System.Windows.Forms.MenuItem();
            this.mnuPrivate = new System.Windows.Forms.MenuItem();
            this.mnuSeparator = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.lblTo = new System.Windows.Forms.Label();
            this.lblRecording = new System.Windows.Forms.Label();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuSend);
            this.mainMenu1.MenuItems.Add(this.mnuMenu);
            this.mnuMenu.MenuItems.AddRange(new MenuItem[] { mnuRecord, mnuUrgent, mnuPrivate, mnuSeparator, mnuCancel });
            this.mnuSend.Text = "Send";
            this.mnuSend.Click += new EventHandler(mnuSend_Click);
            this.mnuMenu.Text = "Menu";
            this.mnuRecord.Text = "Record";
            this.mnuRecord.Click += new EventHandler(mnuRecord_Click);
            this.mnuUrgent.Text = "Urgent";
            this.mnuUrgent.Click += new EventHandler(mnuCheck_Click);
            this.mnuPrivate.Text = "Private";
            this.mnuPrivate.Click += new EventHandler(mnuCheck_Click);
            this.mnuSeparator.Text = "-";
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new EventHandler(mnuCancel_Click);
            this.lblTo.Dock = System.Windows.Forms.DockStyle.Top;
            this.lblTo.Height = 36;
            this.lblRecording.Dock = System.Windows.Forms.DockStyle.Fill;
            this.lblRecording.TextAlign = System.Drawing.ContentAlignment.MiddleCenter;
            this.lblRecording.Text = "Choose Record from the menu.";

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.Add(this.lblRecording);
            this.Controls.Add(this.lblTo);
            this.Menu = this.mainMenu1;
            this.Name = "RecordMessage";
            this.Text = "Visual VM";
            this.Closed += new EventHandler(RecordMessage_Closed);
            this.ResumeLayout(false);
        }

        private void mnuCheck_Click(object sender, EventArgs e)
        {
            MenuItem item = (MenuItem)sender;
            item.Checked = !item.Checked;
        }

        private void mnuRecord_Click(object sender, EventArgs e)
        {
            using (Record frm = new Record())
            {
                frm.Text = Text;
                frm.ShowDialog();
            }
            // A Cancel from Record leaves recordedFile as it was, so an earlier recording still
            // counts.
            if (!string.IsNullOrEmpty(cc.recordedFile))
                lblRecording.Text = "Message recorded.";
        }

        private void mnuSend_Click(object sender, EventArgs e)
        {
            if (string.IsNullOrEmpty(cc.recordedFile))
            {
                DialogHelper.ShowMessage("Record a message first.");
                return;
            }

            try
            {
                Cursor.Current = Cursors.WaitCursor;
                using (VoiceMailController ctrler = new VoiceMailController())
                {
                    // The recipients are joined with bare commas, so two numbers become "n1,n2";
                    // each flag is "y" when its item is checked and empty otherwise.
                    ctrler.DepositMessage(string.Join(",", cc.ToArray()), cc.recordedFile,
                        mnuUrgent.Checked ? "y" : "", mnuPrivate.Checked ? "y" : "");
                }
                // Reached only after DepositMessage returns; an exception skips it, so the form
                // stays open for another try.
                Close();
            }
            catch (Exception ex)
            {
                DialogHelper.ShowErrorMessage(ex.Message);
            }
            finally
            {
                // Restored whether the send succeeded or threw.
                Cursor.Current = Cursors.Default;
            }
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            Close();
        }

        private void RecordMessage_Closed(object sender, EventArgs e)
        {
            // Runs on every close, whether by Send or by Cancel.
            cc.Clear();
        }
    }
}

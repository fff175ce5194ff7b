// Stand-in for Microsoft.WindowsMobile.Forms.ChooseContactDialog: a dialog listing the contacts of
// contacts.txt in the device folder. With AllowNewContactSelection (and not HideNew) its first entry
// is "<New contact>", which ends the dialog with OK and no SelectedContact.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace Microsoft.WindowsMobile.Forms
{
    public class ChooseContactDialog : IDisposable
    {
        private Form form;

        public bool HideNew { get; set; }

        public bool AllowNewContactSelection { get; set; }

        public Form Owner { get; set; }

        public Contact SelectedContact { get; set; }

        public DialogResult ShowDialog()
        {
            List<Contact> contacts = Contact.LoadAll();
            ListBox list = new ListBox();
            Button ok = new Button();
            Button cancel = new Button();
            if (this.AllowNewContactSelection && !this.HideNew)
                contacts.Insert(0, null);
            foreach (Contact contact in contacts)
                list.Items.Add(contact == null ? "<New contact>" : contact.DisplayName);
            if (list.Items.Count > 0)
                list.SelectedIndex = 0;
            list.Dock = DockStyle.Fill;
            list.DoubleClick += delegate { this.form.DialogResult = DialogResult.OK; };
            ok.Text = "OK";
            ok.DialogResult = DialogResult.OK;
            ok.Dock = DockStyle.Left;
            cancel.Text = "Cancel";
            cancel.DialogResult = DialogResult.Cancel;
            cancel.Dock = DockStyle.Right;
            Panel keys = new Panel();
            keys.Dock = DockStyle.Bottom;
            keys.Height = ok.Height;
            keys.Controls.Add(ok);
            keys.Controls.Add(cancel);

            if (this.form != null)
                this.form.Dispose();
            this.form = new Form();
            this.form.Text = "Choose Contact";
            this.form.ClientSize = new Size(240, 260);
            this.form.AcceptButton = ok;
            this.form.CancelButton = cancel;
            this.form.Controls.Add(list);
            this.form.Controls.Add(keys);
            DialogResult result = this.form.ShowDialog(this.Owner);
            this.SelectedContact = result == DialogResult.OK && list.SelectedIndex >= 0 ? contacts[list.SelectedIndex] : null;
            return result;
        }

        public void Dispose()
        {
            if (this.form != null)
                this.form.Dispose();
        }
    }
}

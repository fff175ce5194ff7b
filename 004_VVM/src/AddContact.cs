/*
 * Creates or edits a Pocket Outlook contact. The constructor makes the name boxes read-only when a
 * contact is passed and leaves them editable when none is, and it lists the number fields to
 * choose from. mnuSave_Click maps the chosen field to a Contact property by reflection and writes
 * the number into it. It then either adds a new contact through an OutlookSession or calls Update
 * on the existing one.
 */
using System;
using System.Windows.Forms;
using Microsoft.WindowsMobile.PocketOutlook;

namespace VVM
{
    /// <summary>
    /// Stores a caller's number on a contact: the one chosen before, or, when none was, a new
    /// contact named here. The number goes into the field picked in the list. Save stores the
    /// contact, raises ContactChanged and closes with OK.
    /// </summary>
    public class AddContact : System.Windows.Forms.Form
    {
        private System.Windows.Forms.MainMenu mainMenu1;
        private System.Windows.Forms.MenuItem mnuSave;
        private System.Windows.Forms.MenuItem mnuCancel;
        private System.Windows.Forms.Label lblFirstName;
        private System.Windows.Forms.TextBox txtFirstName;
        private System.Windows.Forms.Label lblLastName;
        private System.Windows.Forms.TextBox txtLastName;
        private System.Windows.Forms.Label lblNumber;
        private System.Windows.Forms.TextBox txtNumber;
        private System.Windows.Forms.ComboBox cboNumberType;

        private Contact _contact;

        public event ContactChangedEventHandler ContactChanged;

        public AddContact(Contact contact, string number)
        {
            InitializeComponent();
            _contact = contact;
            txtNumber.Text = number;
            // The items stay PhoneNumberType values, so SelectedItem.ToString() later yields the
            // member name that is looked up as a property of Contact.
            foreach (PhoneNumberType type in Enum.GetValues(typeof(PhoneNumberType)))
            {
                if (type != PhoneNumberType.Unlisted)
                    cboNumberType.Items.Add(type);
            }
            // Mobile is preselected, so Save always has a field to write even if the user never
            // opens the list.
            cboNumberType.SelectedItem = PhoneNumberType.MobileTelephoneNumber;

            // An existing contact keeps its name; only the number is added.
            if (contact != null)
            {
                txtFirstName.Text = contact.FirstName;
                txtLastName.Text = contact.LastName;
                // Only the name boxes lock; the number box and the field list stay editable for
                // both new and existing contacts.
                txtFirstName.ReadOnly = txtLastName.ReadOnly = true;
            }
        }

        private void InitializeComponent()
        {
            this.mainMenu1 = new System.Windows.Forms.MainMenu();
            this.mnuSave = new System.Windows.Forms.MenuItem();
            this.mnuCancel = new System.Windows.Forms.MenuItem();
            this.lblFirstName = new System.Windows.Forms.Label();
            this.txtFirstName = new System.Windows.Forms.TextBox();
            this.lblLastName = new System.Windows.Forms.Label();
            this.txtLastName = new System.Windows.Forms.TextBox();
            this.lblNumber = new System.Windows.Forms.Label();
            this.txtNumber = new System.Windows.Forms.TextBox();
            this.cboNumberType = new System.Windows.Forms.ComboBox();
            this.SuspendLayout();

            this.mainMenu1.MenuItems.Add(this.mnuSave);
            this.mainMenu1.MenuItems.Add(this.mnuCancel);
            this.mnuSave.Text = "Save";
            this.mnuSave.Click += new EventHandler(mnuSave_Click);
            this.mnuCancel.Text = "Cancel";
            this.mnuCancel.Click += new EventHandler(mnuCancel_Click);
            this.lblFirstName.SetBounds(10, 10, 220, 18);
            this.lblFirstName.Text = "First name:";
            this.txtFirstName.SetBounds(10, 28, 220, 21);
            this.lblLastName.SetBounds(10, 56, 220, 18);
            this.lblLastName.Text = "Last name:";
            this.txtLastName.SetBounds(10, 74, 220, 21);
            this.lblNumber.SetBounds(10, 102, 220, 18);
            this.lblNumber.Text = "Number:";
            this.txtNumber.SetBounds(10, 120, 220, 21);
            this.cboNumberType.SetBounds(10, 148, 220, 21);
            this.cboNumberType.DropDownStyle = System.Windows.Forms.ComboBoxStyle.DropDownList;
            this.cboNumberType.FormattingEnabled = true;
            this.cboNumberType.Format += new ListControlConvertEventHandler(cboNumberType_Format);

            this.AutoScaleDimensions = new System.Drawing.SizeF(96F, 96F);
            this.AutoScaleMode = System.Windows.Forms.AutoScaleMode.Dpi;
            this.ClientSize = new System.Drawing.Size(240, 268);
            this.ControlBox = false;
            this.Controls.AddRange(new Control[] { lblFirstName, txtFirstName, lblLastName, txtLastName, lblNumber, txtNumber, cboNumberType });
            this.Menu = this.mainMenu1;
            this.Name = "AddContact";
            this.Text = "Add Contact";
            this.ResumeLayout(false);
        }

        private void mnuSave_Click(object sender, EventArgs e)
        {
            // PhoneNumberType names the Contact property of each number field.
            System.Reflection.PropertyInfo field = typeof(Contact).GetProperty(cboNumberType.SelectedItem.ToString());
            if (_contact == null)
            {
                // The name and number are set before Add, so the contact is stored with them in a
                // single add.
                _contact = new Contact();
                _contact.FirstName = txtFirstName.Text;
                _contact.LastName = txtLastName.Text;
                field.SetValue(_contact, txtNumber.Text, null);
                using (OutlookSession session = new OutlookSession())
                {
                    session.Contacts.Items.Add(_contact);
                }
            }
            else
            {
                // Writing the field on an existing contact replaces any number that field already
                // held.
                field.SetValue(_contact, txtNumber.Text, null);
                _contact.Update();
            }

            if (ContactChanged != null)
                ContactChanged(this, new ContactChangedEventArgs(_contact));
            // ContactChanged fires before DialogResult is set. Listeners therefore see the saved
            // contact before a ShowDialog caller gets OK back.
            DialogResult = DialogResult.OK;
        }

        /// <summary>
        /// Shows MobileTelephoneNumber as "Mobile" and HomeFaxNumber as "Home fax".
        /// </summary>
        private void cboNumberType_Format(object sender, ListControlConvertEventArgs e)
        {
            // The two replacements apply in order. For HomeFaxNumber the first finds nothing and
            // the second gives "Home fax". Only the shown text changes, not the item.
            e.Value = e.ListItem.ToString().Replace("TelephoneNumber", "").Replace("FaxNumber", " fax");
        }

        private void mnuCancel_Click(object sender, EventArgs e)
        {
            DialogResult = DialogResult.Cancel;
        }
    }
}

/*
 * Holds one recipient's phone number in a row control. The text box is filled from a contact
 * picker or cleared by the delete button, and MDN pulls a digit string out of whatever text the
 * box holds. stripnumber tries three patterns in turn and keeps only the first that matches.
 */
using System;
using System.Text;
using System.Windows.Forms;

using VVM.Properties;
using System.Text.RegularExpressions;

using Microsoft.WindowsMobile.Forms;
using Microsoft.WindowsMobile.PocketOutlook;
namespace VVM.Controls
{
    public partial class RecipentRow : UserControl 
    {
        public RecipentRow()
        {
            InitializeComponent();
        }



        /// <summary>
        /// Recomputed from the text box on every read; text that matches no pattern gives an empty
        /// string.
        /// </summary>
        public string MDN
        {
            get
            {
                return stripnumber(this.txtContact.Text);
            }

        }


        private string stripnumber(string inNum)
        {
            StringBuilder sb = new StringBuilder();

            Regex r1 = new Regex("\\([0-9]{3}\\) [0-9]{3}-[0-9]{4}");
            Regex r2 = new Regex("[0-9]{3}[-|.][0-9]{3}[-|.][0-9]{4}");
            // The last ten digits: a country code or prefix may stand before them.
            Regex r3 = new Regex("[0-9]{10}", RegexOptions.RightToLeft);

            // The digits are taken from the match, wherever in the text it stands.
            if (r1.IsMatch(inNum))
            {
                inNum = r1.Match(inNum).Value;
                // Example: "(555) 123-4567" gives "5551234567", since offsets 1, 6 and 10 skip the
                // parentheses, space and hyphen.
                sb.Append(inNum.Substring(1, 3)).Append(inNum.Substring(6, 3)).Append(inNum.Substring(10, 4));
            }
            else if (r2.IsMatch(inNum))
            {
                inNum = r2.Match(inNum).Value;
                // Separators sit at offsets 3 and 7; the class [-|.] also accepts '|' between
                // groups.
                sb.Append(inNum.Substring(0, 3)).Append(inNum.Substring(4, 3)).Append(inNum.Substring(8, 4));
            }
            else if (r3.IsMatch(inNum))
            {

                sb.Append(r3.Match(inNum).Value);
            }
            return sb.ToString();

        }

        private void btnContact_Click(object sender, EventArgs e)
        {
            Microsoft.WindowsMobile.PocketOutlook.Contact c;
            Microsoft.WindowsMobile.Forms.ChooseContactDialog chooseContact = new Microsoft.WindowsMobile.Forms.ChooseContactDialog();
             chooseContact.HideNew=true;

            chooseContact.ShowDialog();
            try{
                // Any exception here is reported as no contact selected, and the dialog is
                // disposed afterwards either way.
                c = chooseContact.SelectedContact;
                txtContact.Text = c.MobileTelephoneNumber.ToString().Trim();
            }
               catch
               {
               MessageBox.Show("No contact selected");
               }
            chooseContact.Dispose();
        }

        private void btnDelete_Click(object sender, EventArgs e)
        {
            txtContact.Text = ""; 
        }
    }
}

// Stand-in for Microsoft.WindowsMobile.PocketOutlook.Contact: a contact of the store contacts.txt in
// the device folder, one line per contact of "Name=value" fields separated by ";", e.g.
//   ItemId=1; FirstName=Ann; LastName=Lee; MobileTelephoneNumber=(555) 010-0101
// ShowDialog shows the contact's card.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class Contact
    {
        private const string Store = "contacts.txt";
        private readonly Dictionary<string, string> values = new Dictionary<string, string>();
        private ItemId itemId;

        public Contact()
        {
        }

        /// <summary>
        /// Loads the stored contact with this id.
        /// </summary>
        public Contact(ItemId id)
        {
            Contact stored = LoadAll().FirstOrDefault(c => c.itemId.Equals(id));
            if (stored == null)
                throw new ArgumentException("No contact has the id " + id + ".");
            this.itemId = id;
            foreach (KeyValuePair<string, string> pair in stored.values)
                this.values[pair.Key] = pair.Value;
        }

        public ItemId ItemId
        {
            get { return this.itemId; }
        }

        public string FileAs { get { return Get("FileAs"); } set { Set("FileAs", value); } }
        public string FirstName { get { return Get("FirstName"); } set { Set("FirstName", value); } }
        public string LastName { get { return Get("LastName"); } set { Set("LastName", value); } }
        public string BusinessTelephoneNumber { get { return Get("BusinessTelephoneNumber"); } set { Set("BusinessTelephoneNumber", value); } }
        public string RadioTelephoneNumber { get { return Get("RadioTelephoneNumber"); } set { Set("RadioTelephoneNumber", value); } }
        public string CarTelephoneNumber { get { return Get("CarTelephoneNumber"); } set { Set("CarTelephoneNumber", value); } }
        public string CompanyTelephoneNumber { get { return Get("CompanyTelephoneNumber"); } set { Set("CompanyTelephoneNumber", value); } }
        public string HomeTelephoneNumber { get { return Get("HomeTelephoneNumber"); } set { Set("HomeTelephoneNumber", value); } }
        public string MobileTelephoneNumber { get { return Get("MobileTelephoneNumber"); } set { Set("MobileTelephoneNumber", value); } }
        public string BusinessFaxNumber { get { return Get("BusinessFaxNumber"); } set { Set("BusinessFaxNumber", value); } }
        public string HomeFaxNumber { get { return Get("HomeFaxNumber"); } set { Set("HomeFaxNumber", value); } }

        /// <summary>
        /// The name shown in lists: FileAs, else first and last name, else the first number.
        /// </summary>
        internal string DisplayName
        {
            get
            {
                string name = this.FileAs.Length > 0 ? this.FileAs : (this.FirstName + " " + this.LastName).Trim();
                return name.Length > 0 ? name : this.values.Values.FirstOrDefault(v => v.Length > 0) ?? "";
            }
        }

        /// <summary>
        /// Saves the changes of a contact that is in the store.
        /// </summary>
        public void Update()
        {
            List<Contact> all = LoadAll();
            int index = this.itemId == null ? -1 : all.FindIndex(c => c.itemId.Equals(this.itemId));
            if (index < 0)
                throw new InvalidOperationException("The contact is not in the store; add it first.");
            all[index] = this;
            File.WriteAllLines(DeviceFolder.PathOf(Store), all.Select(c => c.ToLine()).ToArray());
        }

        /// <summary>
        /// The contact's card: name and numbers, closed with OK.
        /// </summary>
        public DialogResult ShowDialog()
        {
            using (Form card = new Form())
            {
                Label text = new Label();
                Button ok = new Button();
                text.Dock = DockStyle.Fill;
                text.Font = new Font(FontFamily.GenericSansSerif, 10F);
                text.Text = this.DisplayName + "\n\n" + string.Join("\n", this.values
                    .Where(v => v.Key.EndsWith("Number") && v.Value.Length > 0)
                    .Select(v => v.Key.Replace("TelephoneNumber", "").Replace("Number", "") + ": " + v.Value));
                ok.Text = "OK";
                ok.Dock = DockStyle.Bottom;
                ok.DialogResult = DialogResult.OK;
                card.Text = "Contact";
                card.ClientSize = new Size(240, 200);
                card.AcceptButton = ok;
                card.Controls.Add(text);
                card.Controls.Add(ok);
                return card.ShowDialog();
            }
        }

        private string Get(string name)
        {
            string value;
            return this.values.TryGetValue(name, out value) ? value : "";
        }

        /// <summary>
        /// Set rewrites the value so that each contact stays on one line of the store: null becomes
        /// "", each ";" becomes "," and each line break a space, and the result is trimmed. The
        /// library's Contact stores the text without these changes.
        /// </summary>
        private void Set(string name, string value)
        {
            this.values[name] = (value ?? "").Replace(";", ",").Replace("\n", " ").Trim();
        }

        private string ToLine()
        {
            return "ItemId=" + this.itemId + string.Concat(this.values.Where(v => v.Value.Length > 0).Select(v => "; " + v.Key + "=" + v.Value));
        }

        /// <summary>
        /// Every contact of the store, in file order.
        /// </summary>
        internal static List<Contact> LoadAll()
        {
            List<Contact> all = new List<Contact>();
            string path = DeviceFolder.PathOf(Store);
            if (!File.Exists(path))
                return all;
            foreach (string line in File.ReadAllLines(path))
            {
                Contact contact = new Contact();
                foreach (string field in line.Split(';'))
                {
                    int equals = field.IndexOf('=');
                    if (equals < 0)
                        continue;
                    string name = field.Substring(0, equals).Trim();
                    string value = field.Substring(equals + 1).Trim();
                    if (name == "ItemId")
                        contact.itemId = new ItemId(int.Parse(value));
                    else
                        contact.values[name] = value;
                }
                if (contact.itemId != null)
                    all.Add(contact);
            }
            return all;
        }

        /// <summary>
        /// Stores a new contact under the next free id.
        /// </summary>
        internal void Add()
        {
            this.itemId = new ItemId(LoadAll().Select(c => c.itemId.Value).DefaultIfEmpty(0).Max() + 1);
            DeviceFolder.Record(Store, ToLine());
        }
    }
}

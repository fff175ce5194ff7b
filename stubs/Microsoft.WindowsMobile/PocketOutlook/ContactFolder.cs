// Stand-in for Microsoft.WindowsMobile.PocketOutlook.ContactFolder and ContactCollection: the
// contacts of contacts.txt in the device folder, read when Items is asked for.
using System.Collections;
using System.Collections.Generic;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class ContactFolder
    {
        internal ContactFolder()
        {
        }

        public ContactCollection Items
        {
            get { return new ContactCollection(Contact.LoadAll()); }
        }
    }

    public class ContactCollection : IEnumerable<Contact>
    {
        private readonly List<Contact> contacts;

        internal ContactCollection(List<Contact> contacts)
        {
            this.contacts = contacts;
        }

        public int Count
        {
            get { return this.contacts.Count; }
        }

        /// <summary>
        /// Stores a new contact; it gets its ItemId here.
        /// </summary>
        public void Add(Contact contact)
        {
            contact.Add();
            this.contacts.Add(contact);
        }

        public IEnumerator<Contact> GetEnumerator()
        {
            return this.contacts.GetEnumerator();
        }

        IEnumerator IEnumerable.GetEnumerator()
        {
            return GetEnumerator();
        }
    }
}

// Stand-in for Microsoft.WindowsMobile.PocketOutlook.OutlookSession: the session over the phone's
// contacts, which live in contacts.txt of the device folder (see Contact.cs).
using System;

namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class OutlookSession : IDisposable
    {
        private readonly ContactFolder contacts = new ContactFolder();

        public ContactFolder Contacts
        {
            get { return this.contacts; }
        }

        /// <summary>
        /// The store is a file that every call opens and closes, so nothing stays open.
        /// </summary>
        public void Dispose()
        {
        }
    }
}

using System;
using Microsoft.WindowsMobile.PocketOutlook;

namespace VVM
{
    /// <summary>
    /// The contact that was added or changed.
    /// </summary>
    public class ContactChangedEventArgs : EventArgs
    {
        public ContactChangedEventArgs(Contact contact)
        {
            Contact = contact;
        }

        public Contact Contact { get; private set; }
    }
}

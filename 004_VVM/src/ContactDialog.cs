/*
 * Opens a contact's dialog on a new background thread, so ShowDialog returns at once without
 * waiting for the user to close it.
 */
using System.Threading;
using Microsoft.WindowsMobile.PocketOutlook;

namespace VVM
{
    public class ContactDialog
    {
        ItemId id;

        public ContactDialog(ItemId id)
	    {
            this.id = id;
	    }

        public void ShowDialog()
        {
            Thread thread = new Thread(new ThreadStart(DoWork));
            thread.Start();
        }
        /// <summary>
        /// A new OutlookSession is created before the contact is loaded, and disposed afterwards;
        /// any exception from loading or showing the contact is swallowed.
        /// </summary>
        void  DoWork()
        {
            OutlookSession session = new OutlookSession();
            try
            {
                Contact contact = new Contact(id);
                contact.ShowDialog();
            }
            catch { }
            session.Dispose();
        }
    }
}

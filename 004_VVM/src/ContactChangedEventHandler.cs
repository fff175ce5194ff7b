/*
 * Declares a callback taking an object and ContactChangedEventArgs for contact changes.
 */
using Microsoft.WindowsMobile.PocketOutlook;

namespace VVM
{
    public delegate void ContactChangedEventHandler(object o, ContactChangedEventArgs e);
}

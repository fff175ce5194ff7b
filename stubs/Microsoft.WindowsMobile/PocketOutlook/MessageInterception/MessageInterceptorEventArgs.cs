// Stand-in for Microsoft.WindowsMobile.PocketOutlook.MessageInterception: the message an
// interceptor delivers.
using System;

namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public delegate void MessageInterceptorEventHandler(object sender, MessageInterceptorEventArgs e);

    public class MessageInterceptorEventArgs : EventArgs
    {
        private readonly Message message;

        internal MessageInterceptorEventArgs(Message message)
        {
            this.message = message;
        }

        public Message Message
        {
            get { return this.message; }
        }
    }
}

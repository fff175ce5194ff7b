// Stand-in for Microsoft.WindowsMobile.PocketOutlook.Message and SmsMessage: a text message.
namespace Microsoft.WindowsMobile.PocketOutlook
{
    public class Message
    {
        public string Body { get; set; }
    }

    public class SmsMessage : Message
    {
        public SmsMessage()
        {
        }

        public SmsMessage(string to, string body)
        {
            this.To = to;
            this.Body = body;
        }

        /// <summary>
        /// To is a single address string in this stub, while the library's SmsMessage keeps its
        /// recipients as a collection.
        /// </summary>
        public string To { get; set; }
    }
}

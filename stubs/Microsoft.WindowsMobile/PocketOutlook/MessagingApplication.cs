// Stand-in for Microsoft.WindowsMobile.PocketOutlook.MessagingApplication: the phone's SMS compose
// screen. There is none here: the message is recorded in sms/outbox.txt of the device folder,
// one "to: body" line each.
namespace Microsoft.WindowsMobile.PocketOutlook
{
    public static class MessagingApplication
    {
        public static void DisplayComposeForm(SmsMessage message)
        {
            DeviceFolder.Record("sms/outbox.txt", message.To + ": " + message.Body);
        }
    }
}

// Stand-in for Verizon.WindowsMobile.Notification.NotificationSoftKey and SoftKeyType: a soft key of
// the notification bubble. Dismiss closes the bubble when pressed; None is not shown.
namespace Verizon.WindowsMobile.Notification
{
    public enum SoftKeyType
    {
        Dismiss,
        None
    }

    public class NotificationSoftKey
    {
        private readonly SoftKeyType type;
        private readonly string title;

        public NotificationSoftKey(SoftKeyType type, string title)
        {
            this.type = type;
            this.title = title ?? "";
        }

        internal SoftKeyType Type
        {
            get { return this.type; }
        }

        internal string Title
        {
            get { return this.title; }
        }
    }
}

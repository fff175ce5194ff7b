// Stand-in for Microsoft.WindowsMobile.PocketOutlook.MessageInterception.MessageCondition: which
// messages an interceptor takes. An SMS file of the device inbox has a body and no sender, so a
// Sender condition compares against "".
namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public enum MessageProperty
    {
        Body,
        Sender
    }

    public enum MessagePropertyComparisonType
    {
        StartsWith,
        Contains,
        Equal
    }

    public class MessageCondition
    {
        private readonly MessageProperty property;
        private readonly MessagePropertyComparisonType comparison;
        private readonly string value;

        public MessageCondition(MessageProperty property, MessagePropertyComparisonType comparison, string value)
        {
            this.property = property;
            this.comparison = comparison;
            this.value = value ?? "";
        }

        internal bool Matches(string body)
        {
            string text = this.property == MessageProperty.Body ? body : "";
            switch (this.comparison)
            {
                case MessagePropertyComparisonType.StartsWith:
                    return text.StartsWith(this.value, System.StringComparison.Ordinal);
                case MessagePropertyComparisonType.Contains:
                    return text.Contains(this.value);
                default:
                    return text == this.value;
            }
        }
    }
}

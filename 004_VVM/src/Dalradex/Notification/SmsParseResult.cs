namespace Dalradex.WindowsMobile.Notification
{
    /// <summary>
    /// What a new-voicemail notification SMS says, as SmsUtil.ParseMessage reads it.
    /// </summary>
    public class SmsParseResult
    {
        /// <summary>
        /// Messages the SMS names that the client has not seen yet.
        /// </summary>
        public int NewMessages;
    }
}

namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 110: the mailbox is in use.
    /// </summary>
    public sealed class MailBoxInUseException : VoiceMailException
    {
        internal MailBoxInUseException(VoiceMailError error) : base(error)
        {
        }
    }
}

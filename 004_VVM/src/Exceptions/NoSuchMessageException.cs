namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 111: the message is not in the mailbox.
    /// </summary>
    public sealed class NoSuchMessageException : VoiceMailException
    {
        internal NoSuchMessageException(VoiceMailError error) : base(error)
        {
        }
    }
}

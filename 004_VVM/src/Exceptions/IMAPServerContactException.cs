namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 102: the gateway could not reach the mail server.
    /// </summary>
    public sealed class IMAPServerContactException : VoiceMailException
    {
        internal IMAPServerContactException(VoiceMailError error) : base(error)
        {
        }
    }
}

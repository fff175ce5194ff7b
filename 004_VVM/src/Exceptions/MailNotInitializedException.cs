namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 202: the mailbox has not been set up yet.
    /// </summary>
    public sealed class MailNotInitializedException : VoiceMailException
    {
        internal MailNotInitializedException(VoiceMailError error) : base(error)
        {
        }
    }
}

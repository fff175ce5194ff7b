namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 112: the mailbox location is not valid.
    /// </summary>
    public sealed class InvalidVoiceMailLocationException : VoiceMailException
    {
        internal InvalidVoiceMailLocationException(VoiceMailError error) : base(error)
        {
        }
    }
}

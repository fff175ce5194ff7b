namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 106, or a PIN refused before sending it: the PIN is wrong.
    /// </summary>
    public sealed class InvalidLoginException : VoiceMailException
    {
        public InvalidLoginException() : base("The voicemail PIN is not valid.")
        {
        }

        internal InvalidLoginException(VoiceMailError error) : base(error)
        {
        }
    }
}

namespace VVM.Exceptions
{
    /// <summary>
    /// No PIN is stored and the radio is off, so there is no way to log in.
    /// </summary>
    public sealed class NoPinOrDataConnectionException : VoiceMailException
    {
        public NoPinOrDataConnectionException() : base("Visual Voicemail needs a data connection for the first login. Turn off flight mode and try again.")
        {
        }
    }
}

namespace VVM.Exceptions
{
    /// <summary>
    /// The service could not be reached.
    /// </summary>
    public sealed class DataConnectionException : VoiceMailException
    {
        public DataConnectionException() : base("Visual Voicemail cannot reach the voicemail service. Check the data connection and try again.")
        {
        }
    }
}

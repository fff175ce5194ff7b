namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 610, or no session yet: the request has to log in again.
    /// </summary>
    public sealed class SessionExpiredException : VoiceMailException
    {
        public SessionExpiredException() : base("The voicemail session has expired.")
        {
        }

        internal SessionExpiredException(VoiceMailError error) : base(error)
        {
        }
    }
}

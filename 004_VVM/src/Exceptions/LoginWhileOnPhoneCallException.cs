namespace VVM.Exceptions
{
    /// <summary>
    /// A login was attempted during a phone call, which holds the data connection.
    /// </summary>
    public sealed class LoginWhileOnPhoneCallException : VoiceMailException
    {
        public LoginWhileOnPhoneCallException() : base("Visual Voicemail cannot log in during a phone call. Try again when the call has ended.")
        {
        }
    }
}

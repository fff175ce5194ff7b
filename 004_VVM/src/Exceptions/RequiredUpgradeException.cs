namespace VVM.Exceptions
{
    /// <summary>
    /// The service asks for a newer version of the client before it is used again.
    /// </summary>
    public sealed class RequiredUpgradeException : VoiceMailException
    {
        public RequiredUpgradeException() : base("A newer version of Visual Voicemail is required.")
        {
        }
    }
}

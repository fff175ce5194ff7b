namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 608: the provisioning server could not be reached.
    /// </summary>
    public sealed class ProvisioningServerContactException : VoiceMailException
    {
        internal ProvisioningServerContactException(VoiceMailError error) : base(error)
        {
        }
    }
}

namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 402: the self-provisioning server could not be reached.
    /// </summary>
    public sealed class SelfProvisioningContactException : VoiceMailException
    {
        internal SelfProvisioningContactException(VoiceMailError error) : base(error)
        {
        }
    }
}

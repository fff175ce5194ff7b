namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 403: self-provisioning failed.
    /// </summary>
    public sealed class SelfProvisioningException : VoiceMailException
    {
        internal SelfProvisioningException(VoiceMailError error) : base(error)
        {
        }
    }
}

namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 201: the phone is not provisioned for visual voicemail. The error message holds
    /// the base URL the self-provisioning app starts from.
    /// </summary>
    public sealed class NonProvisionedPhoneException : VoiceMailException
    {
        internal NonProvisionedPhoneException(VoiceMailError error) : base(error)
        {
        }

        public string ProvisioningUrlBase
        {
            get { return Error.ErrorMessage; }
        }
    }
}

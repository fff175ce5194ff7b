namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 620: the audio could not be converted.
    /// </summary>
    public sealed class TranscodingException : VoiceMailException
    {
        internal TranscodingException(VoiceMailError error) : base(error)
        {
        }
    }
}

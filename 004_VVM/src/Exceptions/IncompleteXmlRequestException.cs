namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 601: the request lacks a field.
    /// </summary>
    public sealed class IncompleteXmlRequestException : VoiceMailException
    {
        internal IncompleteXmlRequestException(VoiceMailError error) : base(error)
        {
        }
    }
}

namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 600: the request was not well-formed XML.
    /// </summary>
    public sealed class XmlParseRequestException : VoiceMailException
    {
        internal XmlParseRequestException(VoiceMailError error) : base(error)
        {
        }
    }
}

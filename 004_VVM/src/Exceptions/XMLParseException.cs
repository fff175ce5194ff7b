namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 200: the gateway could not read its own data.
    /// </summary>
    public sealed class XMLParseException : VoiceMailException
    {
        internal XMLParseException(VoiceMailError error) : base(error)
        {
        }
    }
}

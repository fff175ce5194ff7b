namespace VVM.Exceptions
{
    /// <summary>
    /// Server error 603: the client version is not accepted.
    /// </summary>
    public sealed class InvalidVersionNumberException : VoiceMailException
    {
        internal InvalidVersionNumberException(VoiceMailError error) : base(error)
        {
        }
    }
}

namespace VVM
{
    /// <summary>
    /// The service's error reply in its XmlSerializer form:
    /// &lt;VoiceMailError&gt;&lt;ErrorCode&gt;106&lt;/ErrorCode&gt;&lt;ErrorMessage&gt;text&lt;/ErrorMessage&gt;&lt;/VoiceMailError&gt;.
    /// </summary>
    public class VoiceMailError
    {
        public int ErrorCode { get; set; }
        public string ErrorMessage { get; set; }
    }
}

using System.Xml;

namespace VVM
{
    /// <summary>
    /// Tells a good reply from an error reply: every good reply of the service is a VoiceMailList
    /// document, an error is a VoiceMailError document.
    /// </summary>
    public class XmlValidator
    {
        public bool Validate(XmlElement root)
        {
            return root != null && root.Name == "VoiceMailList";
        }
    }
}

using System.Collections.Generic;

namespace VVM
{
    /// <summary>
    /// The one message being composed, shared by the main form and the compose forms: the
    /// recipients' numbers (the list itself), what kind of message it is, the recorded audio and the
    /// message it answers or forwards. The compose forms clear the recipients when they are done.
    /// </summary>
    public class ComposeCollection : List<string>
    {
        private static ComposeCollection _collection;

        /// <summary>
        /// Resources.ComposeTypeReply, ComposeTypeForward or ComposeTypeCompose.
        /// </summary>
        public string ComposeType;
        /// <summary>
        /// Path of the recorded audio; empty until something is recorded.
        /// </summary>
        public string recordedFile;
        /// <summary>
        /// ID (as text) of the message replied to or forwarded.
        /// </summary>
        public string MessageId;

        private ComposeCollection()
        {
            ComposeType = string.Empty;
            recordedFile = string.Empty;
            MessageId = string.Empty;
        }

        public static ComposeCollection getCollection()
        {
            if (_collection == null)
                _collection = new ComposeCollection();
            return _collection;
        }
    }
}

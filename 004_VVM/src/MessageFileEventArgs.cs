using System;

namespace VVM
{
    /// <summary>
    /// A change in the download of one message's audio.
    /// </summary>
    public class MessageFileEventArgs : EventArgs
    {
        public MessageFileEventArgs(int id, MessageFileStatus status)
        {
            ID = id;
            Status = status;
        }

        public int ID { get; private set; }
        public MessageFileStatus Status { get; private set; }
    }
}

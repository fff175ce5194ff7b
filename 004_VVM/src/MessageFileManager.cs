using System;
using System.Collections.Generic;
using System.IO;
using System.Threading;
using System.Windows.Forms;

namespace VVM
{
    /// <summary>
    /// Downloads the audio of the listed messages into their FilePath, one after another on a
    /// background thread, and reports each step through MessageDownloadStatus on the owner form's
    /// thread. A newer list replaces what is still waiting from an older one.
    /// </summary>
    public class MessageFileManager : IDisposable
    {
        private Form _owner;
        private Queue<VoiceMailItem> _queue = new Queue<VoiceMailItem>();
        private bool _running;

        public event EventHandler<MessageFileEventArgs> MessageDownloadStatus;

        public MessageFileManager(Form owner)
        {
            _owner = owner;
        }

        public void GetFiles(VoiceMailCollection items)
        {
            lock (_queue)
            {
                _queue.Clear();
                foreach (VoiceMailItem item in items)
                {
                    _queue.Enqueue(item);
                }
                if (_running)
                    return;
                _running = true;
            }

            Thread worker = new Thread(new ThreadStart(DownloadQueue));
            worker.IsBackground = true;
            worker.Start();
        }

        private void DownloadQueue()
        {
            while (true)
            {
                VoiceMailItem item;
                lock (_queue)
                {
                    if (_queue.Count == 0)
                    {
                        _running = false;
                        return;
                    }
                    item = _queue.Dequeue();
                }

                // A file from an earlier download is kept.
                if (File.Exists(item.FilePath))
                {
                    OnStatus(item.ID, MessageFileStatus.Downloaded);
                }
                else
                {
                    OnStatus(item.ID, MessageFileStatus.Downloading);
                    OnStatus(item.ID, Download(item));
                }
            }
        }

        /// <summary>
        /// The audio is written beside its final name and renamed when complete, so FilePath only
        /// ever names a whole file.
        /// </summary>
        private static MessageFileStatus Download(VoiceMailItem item)
        {
            try
            {
                byte[] audio;
                using (VoiceMailService vms = new VoiceMailService())
                {
                    audio = vms.GetMessage(item.ID.ToString());
                }
                if (audio == null || audio.Length == 0)
                    return MessageFileStatus.DownloadFailed;

                Directory.CreateDirectory(Utils.AppFolderLoc);
                DeviceUtils.ReadDiskFreeSpace();
                if (DeviceUtils.Disk.Known && DeviceUtils.Disk.FreeBytes < (ulong)audio.Length)
                    return MessageFileStatus.DownloadDiskFull;

                string partFile = Path.ChangeExtension(item.FilePath, ".part");
                File.WriteAllBytes(partFile, audio);
                File.Move(partFile, item.FilePath);
                return MessageFileStatus.Downloaded;
            }
            catch (Exception ex)
            {
                Logger.WriteLine("download {0} failed: {1}", item.ID, ex.Message);
                return MessageFileStatus.DownloadFailed;
            }
        }

        private void OnStatus(int id, MessageFileStatus status)
        {
            EventHandler<MessageFileEventArgs> handler = MessageDownloadStatus;
            if (handler != null && _owner.IsHandleCreated && !_owner.IsDisposed)
            {
                _owner.BeginInvoke(handler, new object[] { this, new MessageFileEventArgs(id, status) });
            }
        }

        /// <summary>
        /// Drops the waiting downloads; the one under way finishes.
        /// </summary>
        public void Dispose()
        {
            lock (_queue)
            {
                _queue.Clear();
            }
        }

        public static void DeleteFile(VoiceMailItem item)
        {
            if (File.Exists(item.FilePath))
                File.Delete(item.FilePath);
        }

        /// <summary>
        /// Deletes every downloaded message, and any download cut short.
        /// </summary>
        public static void DeleteAllFiles()
        {
            if (!Directory.Exists(Utils.AppFolderLoc))
                return;

            foreach (string pattern in new string[] { "*.wav", "*.part" })
            {
                foreach (string file in Directory.GetFiles(Utils.AppFolderLoc, pattern))
                {
                    File.Delete(file);
                }
            }
        }
    }
}

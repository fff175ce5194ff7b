/*
 * Defines message kinds, and the download progress and failure states of a message's file.
 */
namespace VVM
{
    public enum VoiceMailType
    {
        Voice,
        Fax,
        DeliveryStatus,
        ReceiptDisposition,
        System,
        Unknown
    }

    public enum MessageFileStatus
    {
        DownloadPending,
        Downloading,
        Downloaded,
        DownloadFailed,
        DownloadDiskFull
    }
}

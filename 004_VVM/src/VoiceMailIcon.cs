/*
 * Seven icon states a voice mail entry can display.
 */
namespace VVM
{
    public enum VoiceMailIcon
    {
        Unopened,
        Opened,
        Playing,
        Urgent,
        Private,
        System,
        Expiring,
    }
}

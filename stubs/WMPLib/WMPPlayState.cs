// Stand-in for WMPLib.WMPPlayState: the play states that the callers read, with the player's numbers.
namespace WMPLib
{
    public enum WMPPlayState
    {
        wmppsUndefined = 0,
        wmppsStopped = 1,
        wmppsPaused = 2,
        wmppsPlaying = 3,
        wmppsMediaEnded = 8
    }

    public delegate void _WMPOCXEvents_PlayStateChangeEventHandler(int NewState);

    public delegate void _WMPOCXEvents_MediaErrorEventHandler(object pMediaObject);
}

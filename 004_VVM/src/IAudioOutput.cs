/*
 * Three audio routes, and a contract with an earpiece flag and calls to route and unroute audio.
 */
namespace VVM
{
    public enum AudioOutput
    {
        UseEarpiece,
        UseSpeaker,
        UseBluetooth
    }

    public interface IAudioOutput
    {
        bool UseEarpiece { get; set; }
        void Route();
        void Unroute();
    }
}

/*
 * Contract exposing a settable pause flag and a pause action.
 */
namespace VVM
{
    public interface IAudioBackground
    {
        bool PauseStatus { get; set; }
        void PerformPause();
    }
}

using VVM.Oem;

namespace VVM
{
    /// <summary>
    /// The app's audio route (earpiece or speaker) and its hold on other audio, through the
    /// phone's OEM implementations.
    /// </summary>
    public static class AudioOutputController
    {
        private static IAudioOutput _output = new SamsungAudioOutput();
        private static IAudioBackground _background = new HTCAudioBackground();

        /// <summary>
        /// Takes effect with the next Route.
        /// </summary>
        public static bool UseEarpiece
        {
            get { return _output.UseEarpiece; }
            set { _output.UseEarpiece = value; }
        }

        public static bool PauseStatus
        {
            get { return _background.PauseStatus; }
            set { _background.PauseStatus = value; }
        }

        public static void Route()
        {
            _output.Route();
        }

        /// <summary>
        /// Back to the speaker.
        /// </summary>
        public static void Unroute()
        {
            _output.Unroute();
        }

        public static void PerformPause()
        {
            _background.PerformPause();
        }
    }
}

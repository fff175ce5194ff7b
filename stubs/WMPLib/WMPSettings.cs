// Stand-in for WMPLib's player settings and media item: the values the callers set and read.
using System.Collections.Generic;

namespace WMPLib
{
    public class WMPSettings
    {
        private readonly Dictionary<string, bool> modes = new Dictionary<string, bool>();

        internal WMPSettings()
        {
            this.autoStart = true;
            this.volume = 50;
        }

        /// <summary>
        /// Whether setting URL starts playing at once.
        /// </summary>
        public bool autoStart { get; set; }

        /// <summary>
        /// No dialogs are shown here either way.
        /// </summary>
        public bool enableErrorDialogs { get; set; }

        /// <summary>
        /// Kept only: no sound is made here.
        /// </summary>
        public int volume { get; set; }

        /// <summary>
        /// "loop" makes playing start again at the end of the media.
        /// </summary>
        public void setMode(string modeName, bool value)
        {
            this.modes[modeName] = value;
        }

        internal bool Mode(string modeName)
        {
            bool value;
            return this.modes.TryGetValue(modeName, out value) && value;
        }
    }

    public class WMPMedia
    {
        private readonly double seconds;

        internal WMPMedia(double seconds)
        {
            this.seconds = seconds;
        }

        /// <summary>
        /// The length in seconds.
        /// </summary>
        public double duration
        {
            get { return this.seconds; }
        }
    }
}

// Stand-in for WMPLib.WindowsMediaPlayerClass, the phone's Windows Media Player. No sound is made:
// setting URL opens the WAV file there for its length (a missing or unreadable file raises
// MediaError), and while playing the position runs with the clock. A timer of the thread that
// calls play() notices the end of the media and raises PlayStateChange there.
using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using StandIns;

namespace WMPLib
{
    public class WindowsMediaPlayerClass
    {
        private readonly WMPSettings playerSettings = new WMPSettings();
        private readonly Timer endTimer = new Timer();
        private string url = "";
        private WaveClock clock;
        private WMPMedia media;
        private WMPPlayState state = WMPPlayState.wmppsUndefined;

        public event _WMPOCXEvents_PlayStateChangeEventHandler PlayStateChange;
        public event _WMPOCXEvents_MediaErrorEventHandler MediaError;

        public WindowsMediaPlayerClass()
        {
            this.endTimer.Interval = 100;
            this.endTimer.Tick += new EventHandler(this.endTimer_Tick);
        }

        public WMPSettings settings
        {
            get { return this.playerSettings; }
        }

        public string URL
        {
            get { return this.url; }
            set
            {
                this.endTimer.Stop();
                this.url = value ?? "";
                this.clock = null;
                this.media = null;
                SetState(this.url.Length == 0 ? WMPPlayState.wmppsUndefined : WMPPlayState.wmppsStopped);
                if (this.url.Length > 0 && Open() && this.playerSettings.autoStart)
                    play();
            }
        }

        /// <summary>
        /// The open media, null when none is open.
        /// </summary>
        public WMPMedia currentMedia
        {
            get { return this.media; }
        }

        public WMPMedia currentItem
        {
            get { return this.media; }
        }

        public double currentPosition
        {
            get { return this.clock == null ? 0 : this.clock.Position; }
            set
            {
                if (this.clock != null)
                    this.clock.Position = value;
            }
        }

        public WMPPlayState playState
        {
            get { return this.state; }
        }

        /// <summary>
        /// Opens the media again if it could not be opened before (it may have arrived since); when
        /// that fails too, play() fails as the player's call would.
        /// </summary>
        public void play()
        {
            if (this.clock == null && (this.url.Length == 0 || !Open()))
                throw new COMException("The media could not be opened: " + this.url, unchecked((int)0x80004005));
            this.clock.Run();
            this.endTimer.Start();
            SetState(WMPPlayState.wmppsPlaying);
        }

        public void pause()
        {
            if (this.state != WMPPlayState.wmppsPlaying)
                return;
            this.clock.Pause();
            this.endTimer.Stop();
            SetState(WMPPlayState.wmppsPaused);
        }

        public void stop()
        {
            if (this.clock == null)
                return;
            this.clock.Pause();
            this.clock.Position = 0;
            this.endTimer.Stop();
            SetState(WMPPlayState.wmppsStopped);
        }

        public void close()
        {
            stop();
            this.URL = "";
        }

        private bool Open()
        {
            try
            {
                this.clock = new WaveClock(this.url);
                this.media = new WMPMedia(this.clock.Duration);
                return true;
            }
            catch (Exception)
            {
                if (this.MediaError != null)
                    this.MediaError(this.url);
                return false;
            }
        }

        private void endTimer_Tick(object sender, EventArgs e)
        {
            if (this.clock.Position < this.clock.Duration)
                return;
            if (this.playerSettings.Mode("loop"))
            {
                this.clock.Position = 0;
                return;
            }
            this.endTimer.Stop();
            this.clock.Pause();
            this.clock.Position = 0;
            // The player reports the end, then stops.
            SetState(WMPPlayState.wmppsMediaEnded);
            SetState(WMPPlayState.wmppsStopped);
        }

        private void SetState(WMPPlayState newState)
        {
            if (newState == this.state)
                return;
            this.state = newState;
            if (this.PlayStateChange != null)
                this.PlayStateChange((int)newState);
        }
    }
}

using System;
using System.Runtime.InteropServices;
using System.Windows.Forms;
using WMPLib;
using System.Runtime.CompilerServices;

namespace VVM
{
	/// <summary>
	/// Wraps Windows Media Player and keeps its own PlayerState from WMP's play-state callbacks.
	/// While audio plays, a timer raises Tick and keeps the device from idling.
	/// </summary>
	public class WMPlayerController : IPlayerController, IDisposable
	{
		private PlayerState _state;
		private WindowsMediaPlayerClass _player;
		private Timer _timer;
		private readonly object _lock = new object();
		/// <summary>
		/// Counts timer ticks since the last idle-timer reset.
		/// </summary>
		private int _noIdleCount;
		/// <summary>
		/// Offset in seconds that the next Play resumes from. Zero means start from the beginning.
		/// Pause and SetPosition set it when not playing; Stop, media end and a new FilePath clear
		/// it.
		/// </summary>
		private double _startPosition;
		private double _duration;
		/// <summary>
		/// Set by WMP's media error, so Play stops waiting for a Playing state that will not come.
		/// </summary>
		private bool _mediaFailed;


		#region Events

		public event EventHandler<EventArgs> Played;
		public event EventHandler<EventArgs> Paused;
		public event EventHandler<EventArgs> Stopped;
		public event EventHandler<EventArgs> Finished;
		public event EventHandler<EventArgs> MediaError;
		public event EventHandler<EventArgs> Tick;

		#endregion

		public WMPlayerController()
		{
			_player = new WindowsMediaPlayerClass();
			_player.settings.autoStart = false;
			_player.PlayStateChange += new _WMPOCXEvents_PlayStateChangeEventHandler(_player_PlayStateChange);
			_player.MediaError += new _WMPOCXEvents_MediaErrorEventHandler(_player_MediaError);
			_timer = new Timer();
			_timer.Interval = 1000;
			_timer.Tick += new EventHandler(_timer_Tick);
		}

		#region pInvoke calls

		[DllImport("coredll.dll")]
		internal static extern void SystemIdleTimerReset();

		#endregion



		#region Event Handlers

		private void _player_MediaError(object pMediaObject)
		{
			_mediaFailed = true;
			if (MediaError != null)
				MediaError(this, new EventArgs());
		}

		private void _player_PlayStateChange(int NewState)
		{
			switch ((WMPPlayState)NewState)
			{
				// Polling stops and the resume offset is cleared so the next Play starts from the
				// beginning. The audio route is released before Finished is raised.
				case WMPPlayState.wmppsMediaEnded:
					_timer.Enabled = false;
					_startPosition = 0;
					_state = PlayerState.Stopped;

                    AudioOutputController.Unroute();

					if (Finished != null)
						Finished(this, new EventArgs());
					break;
				case WMPPlayState.wmppsPaused:
					_state = PlayerState.Paused;
					break;
				case WMPPlayState.wmppsPlaying:
					_state = PlayerState.Playing;
					break;
				case WMPPlayState.wmppsStopped:
					_state = PlayerState.Stopped;
					break;
				default:
					break;
			}
		}

		void _timer_Tick(object sender, EventArgs e)
		{
			_noIdleCount++;
			// Resets the system idle timer on every 21st tick, not every tick, so the device stays
			// awake during playback.
			if (_noIdleCount > 20)
			{
				SystemIdleTimerReset();
				_noIdleCount = 0;
			}

			if (Tick != null)
				Tick(this, new EventArgs());
		}

		#endregion

		#region Properties

		public string FilePath
		{
			get { return _player.URL; }
			set 
			{
				_player.URL = value;
				// A resume offset from the previous file must not carry over to the new one.
				_startPosition = 0;
			}
		}

		public double Duration
		{
			get { return _duration; }
		}

		public double SecondsPosition
		{
			get
			{
				return _player.currentPosition;
			}
		}

		public PlayerState State
		{
			get { return _state; }
		}

		#endregion

		#region Interface methods

		public void FastForward()
		{
			// Jumps 5 seconds but stops one second short of the end. With duration 30 and position
			// 27, the new position is 29. Ignored unless playing.
			if (_player.playState == WMPPlayState.wmppsPlaying)
				_player.currentPosition = _player.currentPosition < _player.currentMedia.duration - 5 ?
					_player.currentPosition + 5 : _player.currentMedia.duration - 1;
		}

		public void FastReverse()
		{
			// Jumps back 5 seconds, floored at 0. From 3 it goes to 0.
			if (_player.playState == WMPPlayState.wmppsPlaying)
				_player.currentPosition = _player.currentPosition > 5 ? _player.currentPosition - 5 : 0;
		}

		public void SetPosition(double position)
		{
			// When not playing, the position is only stored and applied by the next Play.
			if (_player.playState == WMPPlayState.wmppsPlaying)
				_player.currentPosition = position;
			else
				_startPosition = position;
		}

		public void Play()
		{
			try
			{

				// Make sure that we've been asked to pause (i.e. we only want to take back access 
				// when it has been given up for another service)
                AudioOutputController.PauseStatus = true;
                AudioOutputController.PerformPause();

				// We can only work with players that are stopped or paused
				if (_player.playState != WMPPlayState.wmppsStopped
					&& _player.playState != WMPPlayState.wmppsPaused)
					return;

				// Just before starting audio playback, route the audio to the correct location
				// as specified by the user's preferences for playback
				AudioOutputController.Route();

				// If we have come out playback that was interrupted, we need to ressume where
				// we left off
				if (_startPosition > 0)
				{
					// if we are in a stopped or paused state for WMP - force playback to 
					// occur
					if (_player.playState == WMPPlayState.wmppsStopped
						|| _player.playState == WMPPlayState.wmppsPaused)
					{
						_mediaFailed = false;
						_player.play();
						// The resume offset is applied only once WMP reports Playing. DoEvents
						// keeps messages pumping so the state change, or a media error, can arrive;
						// after an error (already raised as MediaError) nothing plays.
						while (_player.playState != WMPPlayState.wmppsPlaying)
						{
							if (_mediaFailed)
								return;
							Application.DoEvents();
						}

						_player.currentPosition = _startPosition;
					}
					else
						_player.play();
				}
				else
					_player.play();

				// Make sure to start the control timer
				_timer.Enabled = true;
				Application.DoEvents();

				if (Played != null)
					Played(this, new EventArgs());

				// Read after play() so Duration matches the item now playing. Until Play runs it
				// keeps the previous value.
				_duration = _player.currentItem.duration;

				if (Tick != null)
					Tick(this, new EventArgs());
			}
			catch (Exception)
			{
				if (MediaError != null)
					MediaError(this, new EventArgs());
			}
		}

		public void Pause()
		{
			if (_player.playState != WMPPlayState.wmppsPlaying)
				return;

			try
			{
				// Save the offset for ressuming playback
				_startPosition = _player.currentPosition;

				_player.pause();

				// We don't need to poll for changes now
				_timer.Enabled = false;

				if (Paused != null)
					Paused(this, new EventArgs());
				if (Tick != null)
					Tick(this, new EventArgs());
			}
			catch
			{
				if (MediaError != null)
					MediaError(this, new EventArgs());
			}
			finally
			{
				// The route is released even if pausing failed. A failure here is swallowed so
				// cleanup never throws out of Pause.
				try
				{
					AudioOutputController.Unroute();
				}
				catch { }
			}
		}

		public void Stop()
		{
			// Only a playing player is stopped. A paused player keeps its resume offset.
			if (_player.playState != WMPPlayState.wmppsPlaying)
				return;
			try
			{
				_startPosition = 0;
				_player.stop();

				// We don't need to poll for the state
				// anymore since it is stopped
				_timer.Enabled = false;

				if (Stopped != null)
					Stopped(this, new EventArgs());

			}
			catch
			{
				if (MediaError != null)
					MediaError(this, new EventArgs());
			}
			finally
			{
				try
				{
					AudioOutputController.Unroute();
				}
				catch { }
			}
		}

        public int Volume
        {
            get
            {
                return RegistryStore.GetVolume();
            }
        }

		public void Dispose()
		{
			_timer.Dispose();
			_player.close();
		}

		#endregion
	}
}

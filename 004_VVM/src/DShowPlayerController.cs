using System;
using System.Windows.Forms;
using QuartzTypeLib;

namespace VVM
{
	/// <summary>
	/// Plays through a DirectShow filter graph, built for each file when it is first played, and
	/// keeps its own PlayerState. The graph is polled rather than listened to: while audio plays, a
	/// timer raises Tick, keeps the device from idling and ends playback at the end of the media.
	/// </summary>
	public class DShowPlayerController : IPlayerController, IDisposable
	{
		private PlayerState _state;
		private FilgraphManagerClass _graph;
		private string _filePath;
		private Timer _timer;
		/// <summary>
		/// Counts timer ticks since the last idle-timer reset.
		/// </summary>
		private int _noIdleCount;
		/// <summary>
		/// Offset in seconds that the next Play starts from. Pause and SetPosition set it when not
		/// playing; Stop, media end and a new FilePath clear it.
		/// </summary>
		private double _startPosition;
		private double _duration;

		#region Events

		public event EventHandler<EventArgs> Played;
		public event EventHandler<EventArgs> Paused;
		public event EventHandler<EventArgs> Stopped;
		public event EventHandler<EventArgs> Finished;
		public event EventHandler<EventArgs> MediaError;
		public event EventHandler<EventArgs> Tick;

		#endregion

		public DShowPlayerController()
		{
			_timer = new Timer();
			_timer.Interval = 1000;
			_timer.Tick += new EventHandler(_timer_Tick);
		}

		#region Event Handlers

		void _timer_Tick(object sender, EventArgs e)
		{
			_noIdleCount++;
			// Every 21st tick, as WMPlayerController does.
			if (_noIdleCount > 20)
			{
				WMPlayerController.SystemIdleTimerReset();
				_noIdleCount = 0;
			}

			// The end of the media: stop, go back to the start and release the audio route before
			// Finished is raised.
			if (_graph.CurrentPosition >= _duration)
			{
				_timer.Enabled = false;
				_graph.Stop();
				_graph.CurrentPosition = 0;
				_startPosition = 0;
				_state = PlayerState.Stopped;

				AudioOutputController.Unroute();

				if (Finished != null)
					Finished(this, new EventArgs());
				return;
			}

			if (Tick != null)
				Tick(this, new EventArgs());
		}

		#endregion

		#region Properties

		public string FilePath
		{
			get { return _filePath; }
			set
			{
				// The old file's graph is dropped; the new one is built by the next Play.
				if (_graph != null)
					_graph.Stop();
				_timer.Enabled = false;
				_graph = null;
				_state = PlayerState.Stopped;
				_filePath = value;
				_startPosition = 0;
			}
		}

		public double Duration
		{
			get { return _duration; }
		}

		public double SecondsPosition
		{
			get { return _graph == null ? 0 : _graph.CurrentPosition; }
		}

		public PlayerState State
		{
			get { return _state; }
		}

		public int Volume
		{
			get { return RegistryStore.GetVolume(); }
		}

		#endregion

		#region Interface methods

		public void FastForward()
		{
			// Jumps 5 seconds but stops one second short of the end. Ignored unless playing.
			if (_state == PlayerState.Playing)
				_graph.CurrentPosition = _graph.CurrentPosition < _duration - 5 ?
					_graph.CurrentPosition + 5 : _duration - 1;
		}

		public void FastReverse()
		{
			// Jumps back 5 seconds, floored at 0.
			if (_state == PlayerState.Playing)
				_graph.CurrentPosition = _graph.CurrentPosition > 5 ? _graph.CurrentPosition - 5 : 0;
		}

		public void SetPosition(double position)
		{
			// When not playing, the position is only stored and applied by the next Play.
			if (_state == PlayerState.Playing)
				_graph.CurrentPosition = position;
			else
				_startPosition = position;
		}

		public void Play()
		{
			try
			{
				AudioOutputController.PauseStatus = true;
				AudioOutputController.PerformPause();

				if (_state == PlayerState.Playing)
					return;

				// A file that could not be rendered is tried again on the next Play.
				if (_graph == null)
				{
					FilgraphManagerClass graph = new FilgraphManagerClass();
					graph.RenderFile(_filePath);
					_graph = graph;
				}

				AudioOutputController.Route();

				_graph.CurrentPosition = _startPosition;
				_graph.Run();
				_state = PlayerState.Playing;
				_duration = _graph.Duration;

				_timer.Enabled = true;

				if (Played != null)
					Played(this, new EventArgs());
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
			if (_state != PlayerState.Playing)
				return;

			try
			{
				_startPosition = _graph.CurrentPosition;
				_graph.Pause();
				_timer.Enabled = false;
				_state = PlayerState.Paused;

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
				try
				{
					AudioOutputController.Unroute();
				}
				catch { }
			}
		}

		public void Stop()
		{
			// Only a playing graph is stopped. A paused one keeps its resume offset.
			if (_state != PlayerState.Playing)
				return;
			try
			{
				_startPosition = 0;
				_graph.Stop();
				_graph.CurrentPosition = 0;
				_timer.Enabled = false;
				_state = PlayerState.Stopped;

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

		public void Dispose()
		{
			_timer.Dispose();
			if (_graph != null)
				_graph.Stop();
		}

		#endregion
	}
}

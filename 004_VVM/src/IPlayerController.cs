/*
 * Defines three player states and a disposable player contract. Callers set a file path and read
 * its state, position, duration and volume; they drive it with play, pause, stop, seek and skip
 * commands. Implementers raise events when play starts, pauses, stops, finishes or fails, and on
 * each tick.
 */
using System;

namespace VVM
{
    public enum PlayerState
    {
        Stopped,
        Paused,
        Playing
    }

    /// <summary>
    /// Implementers hold disposable resources, so callers should call Dispose when done with the
    /// player.
    /// </summary>
    public interface IPlayerController : IDisposable
    {
        string FilePath
        {
            get;
            set;
        }
        PlayerState State
        {
            get;
        }
        double SecondsPosition
        {
            get;
        }
        double Duration
        {
            get;
        }
        int Volume
        {
            get;
        }
        void Play();
        void Pause();
        void Stop();
        void FastForward();
        void FastReverse();
        void SetPosition(double position);

        // Events
        event EventHandler<EventArgs> Played;
        event EventHandler<EventArgs> Paused;
        event EventHandler<EventArgs> Stopped;
        event EventHandler<EventArgs> Finished;
        event EventHandler<EventArgs> MediaError;
        event EventHandler<EventArgs> Tick;
    }
}

using System;

namespace VVM
{
    /// <summary>
    /// The audio route the user picked.
    /// </summary>
    public class AudioEventArgs : EventArgs
    {
        public AudioEventArgs(AudioOutput audioOutput)
        {
            AudioOutput = audioOutput;
        }

        public AudioOutput AudioOutput { get; private set; }
    }
}

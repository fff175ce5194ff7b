// Stand-in for the phone's microphone: there is no sound here, so a recording is a WAV of
// silence (8 kHz, 16-bit, mono) as long as the recording lasted.
using System;
using System.IO;
using System.Text;

namespace Microphone
{
    public class Recorder
    {
        private const int SampleRate = 8000;
        private string _path;
        private DateTime _started;
        private double _seconds;

        public bool Recording
        {
            get { return _path != null; }
        }

        /// <summary>
        /// Seconds recorded so far, or of the last recording once stopped.
        /// </summary>
        public double Seconds
        {
            get { return Recording ? (DateTime.Now - _started).TotalSeconds : _seconds; }
        }

        public void Start(string path)
        {
            _path = path;
            _started = DateTime.Now;
        }

        /// <summary>
        /// Ends the recording and writes its file.
        /// </summary>
        public void Stop()
        {
            if (_path == null)
                return;

            _seconds = Seconds;
            int length = (int)(_seconds * SampleRate) * 2;
            using (BinaryWriter w = new BinaryWriter(File.Create(_path)))
            {
                w.Write(Encoding.ASCII.GetBytes("RIFF"));
                w.Write(36 + length);
                w.Write(Encoding.ASCII.GetBytes("WAVEfmt "));
                w.Write(16);
                w.Write((short)1);
                w.Write((short)1);
                w.Write(SampleRate);
                w.Write(SampleRate * 2);
                w.Write((short)2);
                w.Write((short)16);
                w.Write(Encoding.ASCII.GetBytes("data"));
                w.Write(length);
                w.Write(new byte[length]);
            }
            _path = null;
        }
    }
}

// Stand-in helper, linked into the WMPLib and DirectShow stand-ins: this machine makes no sound, so a
// player keeps its position by the clock, bounded by the length of the WAV file it plays.
using System;
using System.Diagnostics;
using System.IO;
using System.Text;

namespace StandIns
{
    internal class WaveClock
    {
        private readonly Stopwatch watch = new Stopwatch();
        private readonly double duration;
        private double start;

        /// <summary>
        /// Reads the WAV file's length in seconds (data bytes / bytes per second); throws when the
        /// file is missing or is not a WAV file.
        /// </summary>
        public WaveClock(string path)
        {
            using (BinaryReader reader = new BinaryReader(File.OpenRead(path)))
            {
                string riff = Chunk(reader);
                reader.ReadInt32();
                if (riff != "RIFF" || Chunk(reader) != "WAVE")
                    throw new InvalidDataException(path + " is not a WAV file.");
                int bytesPerSecond = 0;
                while (true)
                {
                    string id = Chunk(reader);
                    long size = reader.ReadUInt32();
                    if (id == "data" && bytesPerSecond > 0)
                    {
                        this.duration = Math.Min(size, reader.BaseStream.Length - reader.BaseStream.Position) / (double)bytesPerSecond;
                        return;
                    }
                    if (id == "fmt ")
                    {
                        reader.ReadBytes(8);
                        bytesPerSecond = reader.ReadInt32();
                        size -= 12;
                    }
                    reader.BaseStream.Seek(size + (size & 1), SeekOrigin.Current);
                }
            }
        }

        public double Duration
        {
            get { return this.duration; }
        }

        public double Position
        {
            get { return Math.Min(this.start + this.watch.Elapsed.TotalSeconds, this.duration); }
            set
            {
                this.start = Math.Max(0, Math.Min(value, this.duration));
                if (this.watch.IsRunning)
                    this.watch.Restart();
                else
                    this.watch.Reset();
            }
        }

        public void Run()
        {
            this.watch.Start();
        }

        public void Pause()
        {
            this.start = this.Position;
            this.watch.Reset();
        }

        private static string Chunk(BinaryReader reader)
        {
            byte[] id = reader.ReadBytes(4);
            if (id.Length < 4)
                throw new EndOfStreamException();
            return Encoding.ASCII.GetString(id);
        }
    }
}

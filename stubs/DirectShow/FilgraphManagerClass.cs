// Stand-in for QuartzTypeLib.FilgraphManagerClass, the phone's DirectShow filter graph manager with
// the IMediaControl and IMediaPosition calls DShowPlayerController makes. No sound is made:
// RenderFile opens the WAV file for its length and the position runs with the clock while the
// graph runs, up to the end of the media.
using System.Runtime.InteropServices;
using StandIns;

namespace QuartzTypeLib
{
    public class FilgraphManagerClass
    {
        private WaveClock clock;

        /// <summary>
        /// Builds the graph for the file; throws when it is missing or not a WAV file.
        /// </summary>
        public void RenderFile(string strFilename)
        {
            this.clock = new WaveClock(strFilename);
        }

        public void Run()
        {
            Graph().Run();
        }

        public void Pause()
        {
            Graph().Pause();
        }

        /// <summary>
        /// Stops the stream where it is; seeking back is the caller's part.
        /// </summary>
        public void Stop()
        {
            Graph().Pause();
        }

        /// <summary>
        /// Seconds.
        /// </summary>
        public double Duration
        {
            get { return Graph().Duration; }
        }

        /// <summary>
        /// Seconds from the start.
        /// </summary>
        public double CurrentPosition
        {
            get { return Graph().Position; }
            set { Graph().Position = value; }
        }

        private WaveClock Graph()
        {
            if (this.clock == null)
                throw new COMException("No file has been rendered.", unchecked((int)0x80004005));
            return this.clock;
        }
    }
}

using System.Drawing;
using Microsoft.WindowsCE.Forms;

namespace TaskFacade
{
    /// <summary>
    /// What the program learns about the device at start.
    /// </summary>
    public class SystemParameters
    {
        public SystemParameters(string folder, WinCEPlatform platform, Rectangle workingArea)
        {
            this.Folder = folder;
            this.Platform = platform;
            this.WorkingArea = workingArea;
        }

        /// <summary>
        /// The program's folder, which holds settings.xml, log.txt and the themes.
        /// </summary>
        public string Folder { get; private set; }

        public WinCEPlatform Platform { get; private set; }

        /// <summary>
        /// The screen's working area, in screen coordinates.
        /// </summary>
        public Rectangle WorkingArea { get; private set; }
    }
}

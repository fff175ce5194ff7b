using System.Windows.Forms;
using System.Media;

namespace VVM.Oem
{
    /// <summary>
    /// Handles the Windows Media Player pause behavior for HTC devices.
    /// </summary>
    public class HTCAudioBackground : IAudioBackground
    {
        /// <summary>
        /// Starts false, so PauseStatus reads false until it is first set.
        /// </summary>
        private bool _pause;

        /// <summary>
        /// Gets or sets the pause status of the media player.
        /// </summary>
        public bool PauseStatus
        {
            get
            {
                return _pause;
            }

            set
            {
                // Each set writes a debug line, even when the value is unchanged.
                _pause = value;
                Utils.ShowDebug(
                    "Set Samsung background audio pause" + _pause);
            }
        }

        /// <summary>
        /// Performs the pause control.
        /// </summary>
        public void PerformPause()
        {
        }
    }
}

/*
 * Sends a private audio-routing message to the wave output device through waveOutMessage in
 * coredll.dll. Setting UseEarpiece only stores the flag. Route reads the flag to choose the
 * message parameters, and Unroute always sends the zero parameters whatever the flag holds.
 */
using System;
using System.Runtime.InteropServices;

namespace VVM.Oem
{
    public class SamsungAudioOutput : IAudioOutput
    {
        /// <summary>
        /// Defaults to earpiece routing. Changing it does not reroute by itself; Route must be
        /// called again.
        /// </summary>
        private bool useEarpiece = true;
        public bool UseEarpiece
        {
            get
            {
                return useEarpiece;
            }
            set
            {
                useEarpiece = value;
                Utils.ShowDebug(string.Format("Use Earpiece {0}", useEarpiece.ToString()));
            }
        }

        #region Constants

        static int WM_USER = 0x0400;
        static int WPDM_PRIVATE = WM_USER + 10;
        /// <summary>
        /// The message id works out to 0x0400 + 10 + 64 = 0x044A.
        /// </summary>
        static int WPDM_PRIVATE_VVM_AUDIO_ROUTING = WPDM_PRIVATE + 64;

        #endregion

        [DllImport("coredll.dll", EntryPoint = "waveOutMessage")]
        static extern int waveOutMessage(uint hwo, int msgId, int param1, int param2);

        #region IAudioOutput

        public void Route()
        {
            int result = 0;
            Exception exRouteAudio = null;

            if (useEarpiece)
            {
                Utils.ShowDebug("Route True Called");
                // Device handle 0, with both parameters set to 1 when the earpiece is wanted.
                result = waveOutMessage(0, WPDM_PRIVATE_VVM_AUDIO_ROUTING, 1, 1);
                if (result != 0)
                {
                    // A nonzero result becomes an exception object only to get its message, which
                    // is shown to the user; it is never thrown.
                    exRouteAudio = Marshal.GetExceptionForHR(result);
                }
            }
            else
            {
                Utils.ShowDebug("Route False Called");
                result = waveOutMessage(0, WPDM_PRIVATE_VVM_AUDIO_ROUTING, 0, 0);
                if (result != 0)
                {
                    exRouteAudio = Marshal.GetExceptionForHR(result);
                }
            }

            if (exRouteAudio != null)
            {
                DialogHelper.ShowErrorMessage(exRouteAudio.Message);
            }
        }

        public void Unroute()
        {
            Utils.ShowDebug("UnRoute Called");
            // Sends the same 0,0 parameters as Route's non-earpiece branch but ignores the result,
            // so a failure here shows nothing.
            waveOutMessage(0, WPDM_PRIVATE_VVM_AUDIO_ROUTING, 0, 0);
        }

        #endregion
    }
}

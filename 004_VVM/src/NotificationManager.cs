/*
 * Runs a Windows Media Player COM object and an LEDManager on a background thread that pumps Win32
 * messages, with static methods on NotificationManager to start that thread, store settings and
 * tear it down. Init builds the ThreadObject and its thread, then starts it; Dispose stops and
 * releases the player, then posts WM_QUIT to that thread. Settings sit in one static VMSettings
 * shared by the static methods.
 */
using System;
using System.Windows.Forms;
using System.Threading;
using System.Runtime.InteropServices;


namespace VVM
{
    public struct VMSettings
    {
        public int Options;
        public string Wave;
        public VMSettings(int _option, string _wave)
        {
            Options = _option;
            Wave = _wave;
        }
    }

    public class NotificationManager
    {
        #region Internal Constants
        // This constant is not defined in all environments,
        // so I defined it myself.
        public const int WM_QUIT = 0x0012;
        #endregion
        #region Private variables
        /// <summary>
        /// Options starts at -1 and Wave empty until SetVMSettings replaces them.
        /// </summary>
        private static VMSettings _vmSettings = new VMSettings(-1, "");
        private static ThreadObject _threadobj;
        private static Thread _playerThread;
        #endregion

        public NotificationManager()
        {
        }
        public static void Init()
        {
            if (_threadobj == null)
                _threadobj = new ThreadObject();
            if (_playerThread == null)
                _playerThread = new Thread(_threadobj.MyThread);
            _playerThread.Start();
        }
        public static void PerformVMSettings()
        {
            RegistryStore.GetVMSettings();
            uint options = (uint)_vmSettings.Options;
            uint prevVMOptions = options % 4;
        }

        public static void SetVMSettings(int _options, string _wave)
        {
            // _vmSettings is a field, not a local copy of the struct, so these writes persist.
            _vmSettings.Options = _options;
            _vmSettings.Wave = _wave;
        }

        public static void Dispose()
        {
            // Each step has its own try so that one that throws does not skip the ones after it.
            try
            {
                _threadobj._player.stop();
            }
            catch
            {
            }

            try
            {
                _threadobj._led = null;
            }
            catch
            {
            }

            try
            {
                _threadobj._player.close();
                // Drops the runtime wrapper's COM reference count to zero before the field is
                // cleared.
                System.Runtime.InteropServices.Marshal.FinalReleaseComObject(_threadobj._player);
                _threadobj._player = null;

            }
            catch
            {
            }

            MessagePump.PostThreadMessage(_playerThread.ManagedThreadId, WM_QUIT, 0, 0);
            GC.Collect();
        }
    }

    public class ThreadObject
    {
        public WMPLib.WindowsMediaPlayerClass _player;
        public LEDManager _led;

        public ThreadObject()
        {
        }

        public void MyThread()
        {
            // The player and LED manager are created here, on the pump thread, not on the thread
            // that called Init.
            _player = new WMPLib.WindowsMediaPlayerClass();
            _player.settings.autoStart = false;
            _player.settings.enableErrorDialogs = false;
            _player.settings.setMode("loop", false);
            _player.settings.volume = 100;

            _led = new LEDManager();

            // Handle messages on this thread from  
            // the main UI thread.
            MessagePump.Message msg = default(MessagePump.Message);
            // GetMessage returns 0 when it retrieves WM_QUIT, which ends this loop and the thread.
            while (MessagePump.GetMessage(ref msg, 0, 0, 0) != 0)
            {
                MessagePump.DispatchMessage(ref msg);
            }

        }

    }
}

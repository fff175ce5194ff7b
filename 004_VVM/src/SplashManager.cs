using System.Windows.Forms;

namespace VVM
{
    /// <summary>
    /// Shows the splash screen while the main form starts and loads its list.
    /// </summary>
    public static class SplashManager
    {
        private static Splash _splash;

        /// <summary>
        /// The owner is only named here; the splash stays on top by itself, since the owner is
        /// not yet shown.
        /// </summary>
        public static void Show(Form owner)
        {
            if (_splash != null)
                return;

            _splash = new Splash();
            _splash.Text = owner.Text;
            _splash.Show();
            // Paint it now: the caller goes on with work on this thread.
            Application.DoEvents();
        }

        public static void Hide()
        {
            if (_splash == null)
                return;

            _splash.Close();
            _splash.Dispose();
            _splash = null;
        }
    }
}

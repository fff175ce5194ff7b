using System.ComponentModel;
using System.Diagnostics;

namespace VVM
{
    public static class Shell
    {
        /// <summary>
        /// The phone's browser, which the shell opens web links with.
        /// </summary>
        private const string Browser = @"\Windows\iexplore.exe";

        /// <summary>
        /// Opens a URL in the browser, as the shell does for a tapped link; like the shell, it
        /// tells the user when nothing can open the target.
        /// </summary>
        public static void LaunchApp(string target)
        {
            try
            {
                Process.Start(Browser, "\"" + target + "\"");
            }
            catch (Win32Exception ex)
            {
                DialogHelper.ShowErrorMessage(string.Format("Cannot open {0}: {1}", target, ex.Message));
            }
        }
    }
}

using System.ComponentModel;
using System.Diagnostics;

namespace VVM
{
    public static class Shell
    {
        /// <summary>
        /// Opens a URL in the browser, or starts a program, as the shell does for a tapped link;
        /// like the shell, it tells the user when nothing can open the target.
        /// </summary>
        public static void LaunchApp(string target)
        {
            try
            {
                // Mono's shell execute never reaches the desktop's opener, so a link goes to it here.
                if (target.IndexOf("://") > 0)
                    Process.Start("xdg-open", target);
                else
                    Process.Start(target);
            }
            catch (Win32Exception ex)
            {
                DialogHelper.ShowErrorMessage(string.Format("Cannot open {0}: {1}", target, ex.Message));
            }
        }
    }
}

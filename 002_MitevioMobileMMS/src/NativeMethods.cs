/*
 * P/Invoke binding into MMSLite.dll that MMSUtil.Attach calls.
 */
using System.Security;
using System.Runtime.InteropServices;

namespace Mitevio.Mobile.MMS
{
    internal static class NativeMethods
    {
        /// <summary>
        /// Binds to export ordinal 3 rather than a function name.
        /// </summary>
        [DllImport("MMSLite.dll", EntryPoint = "#3", SetLastError = true)]
        public static extern int LaunchByCommand(string filePath, string subject, string body);
    }

}

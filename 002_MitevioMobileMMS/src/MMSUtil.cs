/*
 * Public wrapper that hands file path, subject and body to the native launch call and returns its
 * integer result unchanged.
 */
namespace Mitevio.Mobile.MMS
{
    public class MMSUtil {
        public static int Attach(string filePath, string subject, string body) {
            return NativeMethods.LaunchByCommand(filePath,subject,body);
        }
    }
}

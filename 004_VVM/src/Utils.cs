using System;
using System.Drawing;
using System.IO;
using System.Text.RegularExpressions;

namespace VVM
{
    public static class Utils
    {
        /// <summary>
        /// Background of the message list.
        /// </summary>
        public static readonly Color PrimaryColor = Color.White;
        /// <summary>
        /// Background of the form and the information pane.
        /// </summary>
        public static readonly Color ThirdColor = Color.FromArgb(226, 230, 236);

        /// <summary>
        /// The app's own files: the cached list, the downloaded audio, md5.txt and durations.txt.
        /// MyFiles in the user's personal folder.
        /// </summary>
        public static string AppFolderLoc
        {
            get { return Path.Combine(Environment.GetFolderPath(Environment.SpecialFolder.Personal), "MyFiles"); }
        }

        /// <summary>
        /// The last list reply, kept for starts without a data connection.
        /// </summary>
        public static string XmlList
        {
            get { return Path.Combine(AppFolderLoc, "VoiceMailList.xml"); }
        }

        /// <summary>
        /// A ten-digit number, with or without a leading 1 and formatting, as "(555) 010-0111";
        /// anything else unchanged.
        /// </summary>
        public static string FormatPhoneNumber(string number)
        {
            string digits = Regex.Replace(number, "[^0-9]", "");
            if (digits.Length == 11 && digits[0] == '1')
                digits = digits.Substring(1);
            if (digits.Length != 10)
                return number;
            return string.Format("({0}) {1}-{2}", digits.Substring(0, 3), digits.Substring(3, 3), digits.Substring(6));
        }

        /// <summary>
        /// Notes device-level steps (audio routing) in the log.
        /// </summary>
        public static void ShowDebug(string message)
        {
            Logger.WriteLine("debug: " + message);
        }
    }
}

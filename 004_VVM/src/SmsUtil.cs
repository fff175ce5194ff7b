using System;
using System.IO;
using System.Reflection;
using System.Text;
using Microsoft.WindowsMobile.PocketOutlook.MessageInterception;
using Dalradex.WindowsMobile.Notification;
using VVM.Exceptions;

namespace VVM
{
    /// <summary>
    /// The notification SMS of the voicemail service: "//VWM NEW-md5-md5…" names every message in
    /// the mailbox, "//VWM PWD" says the mailbox PIN was changed. The ids the client already knows
    /// are kept as "-md5-md5…" in md5.txt of the app folder, so each message is announced once.
    /// </summary>
    public static class SmsUtil
    {
        /// <summary>
        /// The argument the SMS interceptor starts the app with.
        /// </summary>
        public const string SmsCommandLineArg = "/sms";

        private const string NewMessagesCommand = "//VWM NEW";
        private const string PinChangedCommand = "//VWM PWD";

        /// <summary>
        /// The ids of the last notification SMS.
        /// </summary>
        private static StringBuilder _smsMD5 = new StringBuilder();
        /// <summary>
        /// The ids the client knows: of the list it showed last, or of the last SMS it noted.
        /// </summary>
        private static StringBuilder _vmMD5 = new StringBuilder();

        private static string MD5File
        {
            get { return Path.Combine(Utils.AppFolderLoc, "md5.txt"); }
        }

        /// <summary>
        /// Catches (and deletes) every SMS whose body starts with bodyPrefix, on the form's
        /// thread, and has such an SMS start the app with SmsCommandLineArg when it is not running.
        /// </summary>
        public static MessageInterceptor RegisterInterceptor(string appId, string bodyPrefix)
        {
            MessageInterceptor interceptor = new MessageInterceptor(InterceptionAction.NotifyAndDelete, true);
            interceptor.MessageCondition = new MessageCondition(MessageProperty.Body, MessagePropertyComparisonType.StartsWith, bodyPrefix);
            interceptor.EnableApplicationLauncher(appId, Assembly.GetExecutingAssembly().Location, SmsCommandLineArg);
            return interceptor;
        }

        public static void InitSMSMD5StringBuilder()
        {
            _smsMD5 = new StringBuilder();
        }

        public static void InitVMMD5StringBuilder()
        {
            _vmMD5 = new StringBuilder(File.Exists(MD5File) ? File.ReadAllText(MD5File).Trim() : "");
        }

        /// <summary>
        /// Counts the messages of a "//VWM NEW" SMS that the client does not know yet. A PIN-change
        /// SMS throws InvalidLoginException, any other text FormatException.
        /// </summary>
        public static SmsParseResult ParseMessage(string body)
        {
            body = body.Trim();
            if (body.StartsWith(PinChangedCommand))
                throw new InvalidLoginException();
            if (!body.StartsWith(NewMessagesCommand))
                throw new FormatException("Not a voicemail notification: " + body);

            SmsParseResult result = new SmsParseResult();
            string known = _vmMD5.ToString() + "-";
            _smsMD5 = new StringBuilder();
            foreach (string id in body.Substring(NewMessagesCommand.Length).Split(new char[] { '-' }, StringSplitOptions.RemoveEmptyEntries))
            {
                _smsMD5.Append("-" + id.Trim());
                if (known.IndexOf("-" + id.Trim() + "-") < 0)
                    result.NewMessages++;
            }
            return result;
        }

        /// <summary>
        /// True when the SMS names a message the client has not announced yet.
        /// </summary>
        public static bool JudgeNewSMSNotification(SmsParseResult result)
        {
            return result.NewMessages > 0;
        }

        /// <summary>
        /// Notes the messages of the last SMS as known.
        /// </summary>
        public static void WriteAllMD5IntoFile()
        {
            WriteAllMD5IntoFile(_smsMD5);
        }

        /// <summary>
        /// Notes the given "-md5-md5…" ids as the known ones.
        /// </summary>
        public static void WriteAllMD5IntoFile(StringBuilder md5IDs)
        {
            _vmMD5 = new StringBuilder(md5IDs.ToString());
            Directory.CreateDirectory(Utils.AppFolderLoc);
            File.WriteAllText(MD5File, _vmMD5.ToString());
        }
    }
}

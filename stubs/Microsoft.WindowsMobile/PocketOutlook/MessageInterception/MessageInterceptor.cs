// Stand-in for Microsoft.WindowsMobile.PocketOutlook.MessageInterception.MessageInterceptor.
// Incoming SMS are files in sms/inbox/ of the device folder, the whole text being the body (names
// starting with "." are skipped, so a writer can write one under such a name and rename it). A timer
// of the thread that created the interceptor (the form thread) takes, in name order, the first file
// whose body meets MessageCondition, consumes it and raises MessageReceived on that thread.
// NotifyAndDelete deletes the file; Notify moves it to sms/kept/, as the phone keeps such a message.
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;

namespace Microsoft.WindowsMobile.PocketOutlook.MessageInterception
{
    public enum InterceptionAction
    {
        Notify,
        NotifyAndDelete
    }

    public class MessageInterceptor : IDisposable
    {
        private readonly InterceptionAction action;
        private readonly Timer timer = new Timer();

        public event MessageInterceptorEventHandler MessageReceived;

        /// <summary>
        /// Messages always arrive on the creating thread, whatever useFormThread says.
        /// </summary>
        public MessageInterceptor(InterceptionAction action, bool useFormThread)
        {
            this.action = action;
            this.timer.Interval = 500;
            this.timer.Tick += new EventHandler(this.timer_Tick);
            this.timer.Start();
        }

        public MessageCondition MessageCondition { get; set; }

        /// <summary>
        /// Records the registration that would start the program for a matching SMS while it is not
        /// running, one "appId: filename arguments" line in sms/launchers.txt.
        /// </summary>
        public void EnableApplicationLauncher(string appId, string filename, string arguments)
        {
            DeviceFolder.Record("sms/launchers.txt", appId + ": " + filename + " " + arguments);
        }

        private void timer_Tick(object sender, EventArgs e)
        {
            string inbox = DeviceFolder.PathOf("sms/inbox");
            if (this.MessageReceived == null || !Directory.Exists(inbox))
                return;
            foreach (string file in Directory.GetFiles(inbox).OrderBy(f => f, StringComparer.Ordinal))
            {
                if (Path.GetFileName(file).StartsWith("."))
                    continue;
                string body = File.ReadAllText(file);
                if (this.MessageCondition != null && !this.MessageCondition.Matches(body))
                    continue;
                if (this.action == InterceptionAction.Notify)
                {
                    string kept = DeviceFolder.PathOf("sms/kept");
                    Directory.CreateDirectory(kept);
                    File.Move(file, Path.Combine(kept, Path.GetFileName(file) + "." + DateTime.Now.Ticks));
                }
                else
                    File.Delete(file);
                // One message per tick: the handler may show a dialog, whose loop runs this timer.
                this.MessageReceived(this, new MessageInterceptorEventArgs(new SmsMessage(null, body)));
                return;
            }
        }

        public void Dispose()
        {
            this.timer.Dispose();
        }
    }
}

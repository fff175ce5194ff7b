using System;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using Microsoft.Win32;
using VVM;
using Xunit;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// VVM's start as Program.Main runs it, against a gateway mailbox of two messages.
    /// </summary>
    [Collection("UI")]
    public class StartTests
    {
        [Fact]
        public void FirstStartLogsInListsTheMailboxAndDownloadsTheAudio()
        {
            using (GatewayHost host = new GatewayHost())
            {
                host.AddMessage(3, "5550100111");
                host.AddMessage(5, "5550100199");
                host.PrepareDevice();
                Registry.CurrentUser.DeleteSubKeyTree(@"Software\Dalradex\VVM", false);
                MessageFileManager.DeleteAllFiles();

                CallListWide3 form;
                using (SoftKeys keys = new SoftKeys().On("Disclaimer", "Accept").On("Login", "OK", GatewayHost.Pin))
                {
                    DurationCache.Load();
                    form = new CallListWide3(false);
                    // As Program.Main does, so that an exception in Load reaches the test.
                    ThreadExceptionEventHandler rethrow = (sender, e) => { throw e.Exception; };
                    Application.ThreadException += rethrow;
                    try
                    {
                        form.Show();
                    }
                    finally
                    {
                        Application.ThreadException -= rethrow;
                    }
                    Assert.Equal(new[] { "Disclaimer", "Login" }, keys.Answered);
                }

                Assert.Equal(new[] { "5550100111", "5550100199" }, form.vmItems.Select(i => i.CallerID).OrderBy(c => c));
                DateTime end = DateTime.Now.AddSeconds(10);
                while (!form.vmItems.All(i => i.CanPlay) && DateTime.Now < end)
                {
                    Application.DoEvents();
                }
                foreach (VoiceMailItem item in form.vmItems)
                {
                    Assert.Equal(File.ReadAllBytes(host.Box.Get(item.ID.ToString()).AudioPath), File.ReadAllBytes(item.FilePath));
                }
                Assert.Equal(GatewayHost.Pin, RegistryStore.GetPin());
                // Disposing the main form ends the process, as on the phone.
                form.Hide();
            }
        }
    }
}

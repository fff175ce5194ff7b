/*
 * Runs a whole first start in this process, with no saved settings or message files, the phone's
 * unread voicemail counts at five, and the disclaimer and login answered by FormSteps. It then
 * checks the listed callers, the downloaded audio, the stored PIN and the unread count.
 */
using System.IO;
using System.Linq;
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
                // The phone's unread voicemail counts, without a second line.
                Registry.CurrentUser.DeleteSubKeyTree(@"System\State\Messages\vmail", false);
                Registry.CurrentUser.CreateSubKey(@"System\State\Messages\vmail\Line1\Unread").SetValue("Count", 5);
                Registry.CurrentUser.CreateSubKey(@"System\State\Messages\vmail\Total\Unread").SetValue("Count", 5);

                CallListWide3 form;
                using (FormSteps keys = new FormSteps().On("Disclaimer", "Accept").On("Login", "OK", GatewayHost.Pin))
                {
                    form = MainScreen.Show();
                    // Both forms are answered, in this order, before Show returns.
                    Assert.Equal(new[] { "Disclaimer", "Login" }, keys.Answered);
                }

                Assert.Equal(new[] { "5550100111", "5550100199" }, form.vmItems.Select(i => i.CallerID).OrderBy(c => c));
                // Until waits for every item to be playable before the files are compared.
                MainScreen.Until(() => form.vmItems.All(i => i.CanPlay));
                foreach (VoiceMailItem item in form.vmItems)
                {
                    Assert.Equal(File.ReadAllBytes(host.Box.Get(item.ID.ToString()).AudioPath), File.ReadAllBytes(item.FilePath));
                }
                Assert.Equal(GatewayHost.Pin, RegistryStore.GetPin());
                // The total unread count, set to five above, is zero after the start.
                Assert.Equal(0, Registry.CurrentUser.OpenSubKey(@"System\State\Messages\vmail\Total\Unread").GetValue("Count"));
                MainScreen.Retire();
            }
        }
    }
}

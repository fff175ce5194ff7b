/*
 * Checks what VVM does while starting. Tests that end in Program.Main run VVM.exe through
 * VvmProcess, send keys to its windows, and then read what it left in the device folder or the
 * registry. The rest call Show here and check the form, the dialogs and the exceptions. Phone
 * gives the device an owner number and a gateway endpoint and removes the app folder. DeviceApp
 * writes a shell script under the device's Windows folder that runs when VVM launches that
 * program, and Dispose retires the main form and the host.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Threading;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using Microsoft.Win32;
using VoiceMailGateway;
using VVM;
using VVM.Exceptions;
using VVM.Properties;
using Xunit;
using static ClientApps.Tests.Support.MainScreen;
using Timer = System.Windows.Forms.Timer;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// VVM's start-up jobs. Those that end in Program.Main run VVM.exe as its own process (the
    /// disposed form kills its process); the others show the main form here as Main does.
    /// </summary>
    [Collection("UI")]
    public class StartupJobsTests : IDisposable
    {
        private readonly GatewayHost host = new GatewayHost();

        public void Dispose()
        {
            Retire();
            host.Dispose();
        }

        /// <summary>
        /// A phone with that number and no saved messages. The test owner name makes the owner
        /// email's digits the stored PIN, so no login is asked.
        /// </summary>
        private void Phone(string number)
        {
            host.PrepareDevice();
            // OwnerNotes carries the endpoint on this host's port, so the started app talks to
            // this test's gateway.
            File.WriteAllText(Path.Combine(Device.Dir, "state.txt"), "OwnerName=vvmtest\nOwnerEmail=" + GatewayHost.Pin +
                "\nOwnerPhoneNumber=" + number + "\nOwnerNotes=endpoint=http://localhost:" + host.Port + "/vvmapp/vvm.aspx\n");
            if (Directory.Exists(Utils.AppFolderLoc))
            {
                // Without the app folder there are no saved messages or durations left from an
                // earlier test.
                Directory.Delete(Utils.AppFolderLoc, true);
            }
        }

        /// <summary>A program of the phone's \Windows: a shell script running that command.</summary>
        private static void DeviceApp(string name, string record)
        {
            string path = Path.Combine(Device.Dir, "Windows", name);
            File.WriteAllText(path, "#!/bin/sh\n" + record + "\n");
            // WaitForExit makes sure the script is executable before VVM can launch it.
            System.Diagnostics.Process.Start("chmod", "+x " + path).WaitForExit();
        }

        [Fact]
        public void ASecondVvmExitsAtOnceWhileOneRuns()
        {
            Phone(GatewayHost.Number);
            using (VvmProcess first = new VvmProcess())
            {
                first.Press("Visual VM");
                using (VvmProcess second = new VvmProcess())
                {
                    // The second process must end within five seconds with exit code 0 while the
                    // first keeps running.
                    Assert.True(second.Exits(5));
                    Assert.Equal(0, second.Process.ExitCode);
                }
                Assert.False(first.Process.HasExited);
            }
        }

        [Fact]
        public void FirstStartTakesThePolicyAndAsksThePinAgainAfterAWrongOne()
        {
            host.AddMessage(2, "5550100111");
            host.PrepareDevice();
            Registry.CurrentUser.DeleteSubKeyTree(@"Software\Dalradex\VVM", false);
            using (new FormSteps().On("Disclaimer", "Cancel"))
            {
                // Cancelling the disclaimer ends the load with LoadCancelException and leaves the
                // policy not accepted.
                Assert.Throws<LoadCancelException>(() => Show());
            }
            // The process would end here; the cancelled disclaimer is left open.
            Application.OpenForms.OfType<Disclaimer>().ToList().ForEach(f => f.Dispose());
            Assert.False(RegistryStore.GetPasswordPolicyAccepted());

            // A wrong PIN and then the right one, used in that order.
            Queue<string> pins = new Queue<string>(new[] { "9999", GatewayHost.Pin });
            using (FormSteps keys = new FormSteps().On("Disclaimer", "Accept"))
            using (Dialogs dialogs = new Dialogs())
            using (Timer login = new Timer { Interval = 50 })
            {
                // Every 50 ms the timer looks for a visible Login form not yet answered and enters
                // the next PIN with its first menu item. FormSteps answers only the disclaimer, so
                // Answered lists just that.
                login.Tick += (sender, e) =>
                {
                    Login form = Application.OpenForms.OfType<Login>().FirstOrDefault(f => f.Visible && f.DialogResult == DialogResult.None);
                    if (form != null && pins.Count > 0)
                    {
                        form.Controls.OfType<TextBox>().First().Text = pins.Dequeue();
                        form.Menu.MenuItems[0].PerformClick();
                    }
                };
                login.Start();
                CallListWide3 main = Show();
                Assert.Equal(new[] { "Disclaimer" }, keys.Answered);
                // The wrong PIN brings one invalid-PIN message, and the login is asked again,
                // which uses up the queue.
                Assert.Equal(new[] { Resources.MessageInvalidPin }, dialogs.Texts);
                Assert.Empty(pins);
                Assert.Single(main.vmItems);
            }
            Assert.True(RegistryStore.GetPasswordPolicyAccepted());
            Assert.Equal(GatewayHost.Pin, RegistryStore.GetPin());
        }

        [Fact]
        public void NotProvisionedYesStoresTheUrlAndMinAndStartsSelfProvisioning()
        {
            Phone("(555) 010-0200");
            string registry = Path.Combine(Device.Dir, "home/.mono/registry/CurrentUser/software/dalradex/vvm/values.xml");
            // The script copies the registry values file when PIE starts, catching what VVM stored
            // before launching it.
            DeviceApp("PIE.exe", "cat " + registry + " > \"$DEVICE_DIR/pie.txt\"");
            using (VvmProcess vvm = new VvmProcess())
            {
                vvm.Press("Yes", VvmProcess.Tab, VvmProcess.Space);
                Assert.True(vvm.Exits(10));
            }
            // What PIE found in the registry when it started.
            string pie = Device.Read("pie.txt");
            Assert.Contains(">" + host.Gateway.ProvisioningUrl + "<", pie);
            // The number given with punctuation is stored as its ten digits, next to the
            // provisioning URL.
            Assert.Contains(">5550100200<", pie);

            // A MIN that is not ten digits is not stored and nothing is launched.
            Phone("010-0200");
            using (VvmProcess vvm = new VvmProcess())
            {
                vvm.Press("Yes", VvmProcess.Tab, VvmProcess.Space);
                // This time VVM shows a message that OK closes before the process exits.
                vvm.Press("OK", VvmProcess.Return);
                Assert.True(vvm.Exits(10));
            }
            Assert.False(File.Exists(Path.Combine(Device.Dir, "pie.txt")));
            Assert.DoesNotContain(">0100200<", File.ReadAllText(registry));
        }

        [Fact]
        public void AMandatoryNewerVersionOpensTheUpgradePageAndEnds()
        {
            host.Gateway.Version = "9.0.0";
            host.Gateway.Mandatory = true;
            host.Gateway.UpgradeUrl = "http://localhost:" + host.Port + "/upgrade?from=vvm#top";
            Phone(GatewayHost.Number);
            // The script appends its first argument, so the record shows the URL as passed, with
            // its query and fragment included.
            DeviceApp("iexplore.exe", "echo \"$1\" >> \"$DEVICE_DIR/browser.txt\"");
            using (VvmProcess vvm = new VvmProcess())
            {
                vvm.Press("OK", VvmProcess.Return);
                Assert.True(vvm.Exits(10));
            }
            Assert.Equal(host.Gateway.UpgradeUrl + "\n", Device.Read("browser.txt"));
        }

        [Fact]
        public void StartErrorsShowTheirMessageAndEnd()
        {
            Phone("");
            using (VvmProcess vvm = new VvmProcess())
            {
                vvm.Press("OK", VvmProcess.Return);
                Assert.True(vvm.Exits(10));
            }
            // In this process the same start throws NoNumberFromSimException carrying that
            // message.
            Assert.Equal(Resources.ExceptionNoNumberFromSim, Assert.Throws<NoNumberFromSimException>(() => Show()).Message);

            // A list that cannot be saved (a file where the app folder belongs) is an IO error.
            Phone(GatewayHost.Number);
            // A file at the app folder path makes saving the list fail; finally removes it so
            // later tests can create the folder.
            File.WriteAllText(Utils.AppFolderLoc, "");
            try
            {
                Assert.Throws<IOException>(() => Show());
            }
            finally
            {
                File.Delete(Utils.AppFolderLoc);
            }
        }

        [Fact]
        public void AFullMailboxWarnsAndTheStartGoesOn()
        {
            // The mailbox is created with 2 where the others use 40, and it gets two messages, so
            // the start warns it is full and still lists both.
            Mailbox.Create(host.Gateway.DataFolder, GatewayHost.Number, GatewayHost.Pin, 2);
            host.AddMessage(2, "5550100111");
            host.AddMessage(2, "5550100199");
            Phone(GatewayHost.Number);
            using (Dialogs dialogs = new Dialogs())
            {
                CallListWide3 main = Show();
                Assert.Equal(2, main.vmItems.Count);
                // The disk warning rests on this reading of the app folder's drive (here plenty free).
                DeviceUtils.ReadDiskFreeSpace();
                Assert.True(DeviceUtils.Disk.Known);
                List<string> expected = new List<string> { Resources.MessageMailboxFull };
                // 2097152 bytes is 2 MiB, and only below that is the second warning expected.
                if (DeviceUtils.Disk.FreeBytes < 2097152UL)
                {
                    expected.Add(Resources.MessageDiskBelowTwoMB);
                }
                Assert.Equal(expected, dialogs.Texts);
            }
        }

        [Fact]
        public void ADurationMeasuredWhilePlayingIsKeptForTheNextStart()
        {
            host.AddMessage(3, "5550100111");
            Phone(GatewayHost.Number);
            string volume = Path.Combine(Device.Dir, "home/.mono/registry/CurrentUser/controlpanel/volume");
            Directory.CreateDirectory(volume);
            File.WriteAllText(Path.Combine(volume, "values.xml"), "<values><value name=\"Volume\" type=\"int\">-1</value></values>");
            string audio = Path.Combine(Utils.AppFolderLoc, "1.wav");
            using (VvmProcess vvm = new VvmProcess())
            {
                // Waits up to 100 times 100 ms, ten seconds in all, for the first message's audio
                // to download before playing it.
                for (int i = 0; i < 100 && !File.Exists(audio); i++)
                {
                    Thread.Sleep(100);
                }
                vvm.Press("Visual VM", VvmProcess.Return);
                // After a second of playing, the form is closed and the process must exit within
                // ten seconds.
                Thread.Sleep(1000);
                vvm.Close("Visual VM");
                Assert.True(vvm.Exits(10));
            }
            // The file holds id=seconds, here message 1 at three seconds, and Load reads it back.
            Assert.Equal("1=3", File.ReadAllText(Path.Combine(Utils.AppFolderLoc, "durations.txt")).Trim());
            DurationCache.Load();
            Assert.Equal(3, DurationCache.GetItem(1, 0));
        }
    }
}

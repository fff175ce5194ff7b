using System;
using System.Drawing;
using System.Linq;
using System.Reflection;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using VVM;
using VVM.Exceptions;
using VVM.Properties;
using Xunit;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// VVM's jobs started by the phone: the SMS launch, notification SMS, calls, flight mode,
    /// Bluetooth, contacts and the screen's shape, each on the running main form.
    /// </summary>
    [Collection("UI")]
    public class DeviceEventJobsTests
    {
        private static string NewSms(RunningVvm vvm)
        {
            return "//VWM NEW" + string.Concat(vvm.Host.Box.Messages.Select(m => "-" + m.Md5Id));
        }

        [Fact]
        public void LaunchedBySmsTheFirstNotificationGetsItsBubble()
        {
            using (RunningVvm vvm = new RunningVvm(loadedBySms: true))
            {
                // The launching SMS names only the listed message: the general bubble, once.
                RunningVvm.Sms(NewSms(vvm));
                Assert.True(RunningVvm.Until(() => RunningVvm.Bubble != null));
                Assert.Equal(Resources.MessageGeneralSMS, RunningVvm.BubbleText);
                RunningVvm.Bubble.Hide();
                RunningVvm.Sms(NewSms(vvm));
                Assert.False(RunningVvm.Until(() => RunningVvm.Bubble != null, 1.5));
            }
        }

        [Fact]
        public void NewVoicemailSmsReloadsTheListInFrontAndKnownMessagesShowNothing()
        {
            using (RunningVvm vvm = new RunningVvm())
            {
                vvm.Host.AddMessage(4, "5550100122");
                Assert.True(RunningVvm.Until(() => vvm.Form.vmItems.Count == 2 && RunningVvm.Bubble != null));
                Assert.Equal(string.Format(Resources.MessageNewVoicemailSingular, 1), RunningVvm.BubbleText);
                Assert.DoesNotContain(RunningVvm.Bubble.Controls.OfType<Button>(), b => b.Visible && b.Text == Resources.BubbleView);

                RunningVvm.Bubble.Hide();
                RunningVvm.Sms(NewSms(vvm));
                Assert.False(RunningVvm.Until(() => RunningVvm.Bubble != null, 1.5));
            }
        }

        [Fact]
        public void NewVoicemailSmsInTheBackgroundOffersViewWhichReloads()
        {
            using (RunningVvm vvm = new RunningVvm())
            {
                vvm.Activate(false);
                vvm.Host.AddMessage(4, "5550100122");
                Assert.True(RunningVvm.Until(() => RunningVvm.Bubble != null));
                Assert.Single(vvm.Form.vmItems);

                Device.Tap(RunningVvm.Bubble.Controls.OfType<Button>().First(b => b.Text == Resources.BubbleView));
                vvm.Activate(true);
                Assert.Equal(2, vvm.Form.vmItems.Count);
            }
        }

        [Fact]
        public void CallsPausePlaybackAndAfterTheCallTheDirtyListReloads()
        {
            using (RunningVvm vvm = new RunningVvm())
            {
                MenuItem play = vvm.Item(Resources.MenuPlay);
                Func<string, bool> pausedBy = name =>
                {
                    Assert.True(RunningVvm.Until(() => vvm.Form.vmItems.First().CanPlay));
                    play.PerformClick();
                    Assert.True(RunningVvm.Until(() => play.Text == Resources.MenuPause, 3));
                    RunningVvm.State(name, true);
                    return RunningVvm.Until(() => play.Text == Resources.MenuPlay, 3);
                };
                Assert.True(pausedBy("PhoneIncomingCall"));
                RunningVvm.State("PhoneIncomingCall", false);
                Assert.True(pausedBy("PhoneCallTalking"));

                // During the call a new message gets only the bubble; the call's end reloads.
                vvm.Host.AddMessage(4, "5550100122");
                Assert.True(RunningVvm.Until(() => RunningVvm.Bubble != null));
                Assert.Equal(Resources.MessageNewVoicemailOnCall, RunningVvm.BubbleText);
                Assert.Single(vvm.Form.vmItems);
                RunningVvm.State("PhoneCallTalking", false);
                Assert.True(RunningVvm.Until(() => vvm.Form.vmItems.Count == 2));
            }
        }

        [Fact]
        public void PasswordChangedSmsDeletesThePinShowsWhyAndEndsTheProgram()
        {
            using (RunningVvm vvm = new RunningVvm())
            using (Dialogs dialogs = new Dialogs())
            {
                RunningVvm.Sms("//VWM PWD");
                // Program.Main ends the program on this exception.
                Assert.Throws<MailBoxPasswordUpdatedException>(() => RunningVvm.Until(() => false, 5));
                Assert.Equal(new[] { Resources.MessageInvalidLogin }, dialogs.Texts);
                Assert.Equal("", RegistryStore.GetPin());
            }
        }

        [Fact]
        public void WithTheRadioOffRefreshAndDeleteSayWhyAndTheRadioBackReloads()
        {
            using (RunningVvm vvm = new RunningVvm())
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, DialogResult.OK))
            {
                RunningVvm.State("PhoneRadioOff", true);
                vvm.Item(Resources.MenuRefresh).PerformClick();
                vvm.Item(Resources.MenuDelete).PerformClick();
                Assert.Equal(new[] { Resources.MessageNoDataConnectionToRefresh, Resources.MessageNoFlightModeDelete }, dialogs.Texts);
                // The program looks at the radio 5 seconds after it changed; the list stays.
                RunningVvm.Until(() => false, 6);
                Assert.False(vvm.Item(Resources.MenuRefresh).Enabled);
                Assert.Single(vvm.Form.vmItems);

                // No SMS reaches a phone with the radio off.
                vvm.Host.Gateway.InboxFolder = null;
                vvm.Host.AddMessage(4, "5550100122");
                RunningVvm.State("PhoneRadioOff", false);
                Assert.True(RunningVvm.Until(() => vvm.Form.vmItems.Count == 2, 15));
            }
        }

        [Fact]
        public void TheAudioMenuFollowsTheHandsFreeDevice()
        {
            using (RunningVvm vvm = new RunningVvm())
            {
                MenuItem bluetooth = vvm.Item(Resources.MenuBluetooth);
                Assert.False(bluetooth.Enabled);
                RunningVvm.State("BluetoothStateHandsFreeControl", true);
                RunningVvm.State("BluetoothStateHandsFreeAudio", true);
                Assert.True(RunningVvm.Until(() => bluetooth.Enabled));
                RunningVvm.State("BluetoothStateHandsFreeControl", false);
                RunningVvm.State("BluetoothStateHandsFreeAudio", false);
                Assert.True(RunningVvm.Until(() => !bluetooth.Enabled));
            }
        }

        [Fact]
        public void ActivationMatchesCallersToContactsAgain()
        {
            using (RunningVvm vvm = new RunningVvm("5550100199"))
            {
                Assert.Null(vvm.Form.vmItems.First().Contact);
                vvm.Activate(false);
                System.IO.File.WriteAllText(System.IO.Path.Combine(Device.Dir, "contacts.txt"), "ItemId=3; FirstName=Cy; LastName=Dale; BusinessTelephoneNumber=(555) 010-0199\n");
                vvm.Activate(true);
                Assert.Equal("Cy Dale", vvm.Form.vmItems.First().DisplayText);
            }
        }

        [Fact]
        public void TheListAndTheInfoPaneLayOutForEachScreenShape()
        {
            FieldInfo bounds = typeof(Screen).GetField("bounds", BindingFlags.NonPublic | BindingFlags.Instance);
            object screen = bounds.GetValue(Screen.PrimaryScreen);
            using (RunningVvm vvm = new RunningVvm())
            {
                Func<int, int, string, Control> turn = (width, height, name) =>
                {
                    // The phone turns: its screen changes shape and the full-screen form with it.
                    bounds.SetValue(Screen.PrimaryScreen, new Rectangle(0, 0, width, height));
                    vvm.Form.Size = new Size(width, height);
                    return vvm.Form.Controls.Find(name, true).Single();
                };
                try
                {
                    Assert.True(turn(480, 640, "ctlCallInfoList").Visible);
                    Assert.False(turn(480, 640, "pnlInfo").Visible);
                    Assert.Equal(480, turn(480, 640, "voiceMailList").Width);

                    Assert.True(turn(640, 480, "ctlCallInfoWide").Visible);
                    Assert.Equal(371, turn(640, 480, "pnlList").Width);

                    Assert.False(turn(480, 480, "ctlCallInfoList").Visible);
                    Assert.Equal(255, turn(480, 480, "pnlList").Width);
                    Assert.Equal(225, turn(480, 480, "pnlInfo").Width);
                }
                finally
                {
                    bounds.SetValue(Screen.PrimaryScreen, screen);
                }
            }
        }
    }
}

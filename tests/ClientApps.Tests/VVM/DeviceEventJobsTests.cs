/*
 * Drives the jobs VVM starts on phone events against a running main screen backed by a GatewayHost
 * mailbox. Each test calls Start, which delivers one message before the form opens. It then raises
 * an event through Sms, State or Activate, or by delivering more messages. Until polls for the
 * form's reaction, or with a short limit confirms that none comes. Dispose retires the main screen
 * before disposing the host, so the form is gone before the gateway's folder is deleted.
 */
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
using static ClientApps.Tests.Support.MainScreen;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// VVM's jobs started by the phone: the SMS launch, notification SMS, calls, flight mode,
    /// Bluetooth, contacts and the screen's shape, each on the running main form.
    /// </summary>
    [Collection("UI")]
    public class DeviceEventJobsTests : IDisposable
    {
        /// <summary>
        /// xUnit builds a new instance for every test, so each test gets its own gateway, port and
        /// data folder.
        /// </summary>
        private readonly GatewayHost host = new GatewayHost();

        public void Dispose()
        {
            Retire();
            host.Dispose();
        }

        /// <summary>The main screen on a mailbox of one message from that caller; later ones send their SMS.</summary>
        private CallListWide3 Start(string caller = "5550100111", bool loadedBySms = false)
        {
            // The 3-second message is delivered before the form opens, so the first list holds
            // exactly this one item.
            host.AddMessage(3, caller);
            host.Gateway.InboxFolder = System.IO.Path.Combine(Device.Dir, "sms", "inbox");
            return MainScreen.Start(host, loadedBySms);
        }

        private string NewSms()
        {
            // Builds the notification text from every message now in the box, for example two
            // messages with ids a and b give "//VWM NEW-a-b".
            return "//VWM NEW" + string.Concat(host.Box.Messages.Select(m => "-" + m.Md5Id));
        }

        [Fact]
        public void LaunchedBySmsTheFirstNotificationGetsItsBubble()
        {
            Start(loadedBySms: true);
            // The launching SMS names only the listed message: the general bubble, once.
            Sms(NewSms());
            Assert.True(Until(() => BubbleForm != null));
            Assert.Equal(Resources.MessageGeneralSMS, BubbleText);
            BubbleForm.Hide();
            // The same text again names no message the program has not seen, so no bubble appears
            // within 1.5 seconds.
            Sms(NewSms());
            Assert.False(Until(() => BubbleForm != null, 1.5));
        }

        [Fact]
        public void NewVoicemailSmsReloadsTheListInFrontAndKnownMessagesShowNothing()
        {
            CallListWide3 form = Start();
            host.AddMessage(4, "5550100122");
            // Both conditions are awaited together because the reload and the bubble arrive on
            // their own timing.
            Assert.True(Until(() => form.vmItems.Count == 2 && BubbleForm != null));
            Assert.Equal(string.Format(Resources.MessageNewVoicemailSingular, 1), BubbleText);
            // In the foreground the list already reloads, so the bubble offers no visible View
            // button.
            Assert.DoesNotContain(BubbleForm.Controls.OfType<Button>(), b => b.Visible && b.Text == Resources.BubbleView);

            BubbleForm.Hide();
            Sms(NewSms());
            // An SMS naming only messages already listed brings no bubble.
            Assert.False(Until(() => BubbleForm != null, 1.5));
        }

        [Fact]
        public void NewVoicemailSmsInTheBackgroundOffersViewWhichReloads()
        {
            CallListWide3 form = Start();
            // With the program in the background the new message is only announced; the list keeps
            // its single item until View is tapped.
            Activate(false);
            host.AddMessage(4, "5550100122");
            Assert.True(Until(() => BubbleForm != null));
            Assert.Single(form.vmItems);

            Device.Tap(BubbleForm.Controls.OfType<Button>().First(b => b.Text == Resources.BubbleView));
            Activate(true);
            Assert.Equal(2, form.vmItems.Count);
        }

        [Fact]
        public void CallsPausePlaybackAndAfterTheCallTheDirtyListReloads()
        {
            CallListWide3 form = Start();
            MenuItem play = Item(Resources.MenuPlay);
            // Waits until the first item can play, starts it and waits for the menu to read Pause.
            // It then raises the named phone state and reports whether the menu returns to Play
            // within 3 seconds.
            Func<string, bool> pausedBy = name =>
            {
                Assert.True(Until(() => form.vmItems.First().CanPlay));
                play.PerformClick();
                Assert.True(Until(() => play.Text == Resources.MenuPause, 3));
                State(name, true);
                return Until(() => play.Text == Resources.MenuPlay, 3);
            };
            Assert.True(pausedBy("PhoneIncomingCall"));
            // The incoming-call state is cleared first, so the talking state is checked on its
            // own.
            State("PhoneIncomingCall", false);
            Assert.True(pausedBy("PhoneCallTalking"));

            // During the call a new message gets only the bubble; the call's end reloads.
            host.AddMessage(4, "5550100122");
            Assert.True(Until(() => BubbleForm != null));
            Assert.Equal(Resources.MessageNewVoicemailOnCall, BubbleText);
            Assert.Single(form.vmItems);
            State("PhoneCallTalking", false);
            // Clearing the talking state is what triggers the reload of the list marked dirty
            // during the call.
            Assert.True(Until(() => form.vmItems.Count == 2));
        }

        [Fact]
        public void PasswordChangedSmsDeletesThePinShowsWhyAndEndsTheProgram()
        {
            Start();
            using (Dialogs dialogs = new Dialogs())
            {
                Sms("//VWM PWD");
                // Program.Main ends the program on this exception.
                Assert.Throws<MailBoxPasswordUpdatedException>(() => Until(() => false, 5));
                Assert.Equal(new[] { Resources.MessageInvalidLogin }, dialogs.Texts);
                // The stored PIN is now the empty string, so the next start has to ask for it.
                Assert.Equal("", RegistryStore.GetPin());
            }
        }

        [Fact]
        public void WithTheRadioOffRefreshAndDeleteSayWhyAndTheRadioBackReloads()
        {
            CallListWide3 form = Start();
            // Two OK answers, one for each dialog that Refresh and Delete open while the radio is
            // off.
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, DialogResult.OK))
            {
                State("PhoneRadioOff", true);
                Item(Resources.MenuRefresh).PerformClick();
                Item(Resources.MenuDelete).PerformClick();
                Assert.Equal(new[] { Resources.MessageNoDataConnectionToRefresh, Resources.MessageNoFlightModeDelete }, dialogs.Texts);
                // The program looks at the radio 5 seconds after it changed; the list stays.
                Until(() => false, 6);
                Assert.False(Item(Resources.MenuRefresh).Enabled);
                Assert.Single(form.vmItems);

                // No SMS reaches a phone with the radio off.
                host.Gateway.InboxFolder = null;
                host.AddMessage(4, "5550100122");
                State("PhoneRadioOff", false);
                // The 15-second limit leaves room for the delayed radio check and the reload that
                // follows it.
                Assert.True(Until(() => form.vmItems.Count == 2, 15));
            }
        }

        [Fact]
        public void TheAudioMenuFollowsTheHandsFreeDevice()
        {
            Start();
            MenuItem bluetooth = Item(Resources.MenuBluetooth);
            Assert.False(bluetooth.Enabled);
            State("BluetoothStateHandsFreeControl", true);
            State("BluetoothStateHandsFreeAudio", true);
            // Both hands-free states must be set before the menu item turns on; the change arrives
            // asynchronously, hence Until.
            Assert.True(Until(() => bluetooth.Enabled));
            State("BluetoothStateHandsFreeControl", false);
            State("BluetoothStateHandsFreeAudio", false);
            Assert.True(Until(() => !bluetooth.Enabled));
        }

        [Fact]
        public void ActivationMatchesCallersToContactsAgain()
        {
            CallListWide3 form = Start("5550100199");
            // No contacts file exists yet, so the caller has no contact.
            Assert.Null(form.vmItems.First().Contact);
            Activate(false);
            // The stored number is written with brackets, spaces and a hyphen. The match on
            // reactivation still pairs it with the caller's plain digits.
            System.IO.File.WriteAllText(System.IO.Path.Combine(Device.Dir, "contacts.txt"), "ItemId=3; FirstName=Cy; LastName=Dale; BusinessTelephoneNumber=(555) 010-0199\n");
            Activate(true);
            // The display text becomes the contact's first and last name.
            Assert.Equal("Cy Dale", form.vmItems.First().DisplayText);
        }

        [Fact]
        public void TheListAndTheInfoPaneLayOutForEachScreenShape()
        {
            // Screen keeps its size in a private bounds field. Writing it through reflection makes
            // Screen.PrimaryScreen report the chosen shape, and the saved value is restored in
            // finally so later tests see the real screen.
            FieldInfo bounds = typeof(Screen).GetField("bounds", BindingFlags.NonPublic | BindingFlags.Instance);
            object screen = bounds.GetValue(Screen.PrimaryScreen);
            CallListWide3 form = Start();
            Func<int, int, string, Control> turn = (width, height, name) =>
            {
                // The phone turns: its screen changes shape and the full-screen form with it.
                bounds.SetValue(Screen.PrimaryScreen, new Rectangle(0, 0, width, height));
                // Resizing the form makes it lay out again for the new shape before the control is
                // looked up.
                form.Size = new Size(width, height);
                return form.Controls.Find(name, true).Single();
            };
            try
            {
                // Portrait 480 by 640 puts the caller details in the list pane, hides the info
                // pane and gives the list the full 480 width.
                Assert.True(turn(480, 640, "ctlCallInfoList").Visible);
                Assert.False(turn(480, 640, "pnlInfo").Visible);
                Assert.Equal(480, turn(480, 640, "voiceMailList").Width);

                // Landscape 640 by 480 shows the wide details control, with the list pane 371
                // wide.
                Assert.True(turn(640, 480, "ctlCallInfoWide").Visible);
                Assert.Equal(371, turn(640, 480, "pnlList").Width);

                // A square 480 by 480 hides the list-pane details and splits the width between
                // list and info panes, 255 plus 225 making 480.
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

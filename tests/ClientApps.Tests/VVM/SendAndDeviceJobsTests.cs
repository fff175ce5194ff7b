/*
 * Drives the main screen the way a user would. Each test selects a message, clicks menu entries by
 * their resource texts, and answers the forms and message boxes that open through FormSteps and
 * Dialogs. It then reads the outcome from the gateway's mailboxes or from the record files the
 * device layer writes. The constructor seeds the phone's mailbox with one message from each
 * caller, creates a mailbox for each caller so replies and forwards have somewhere to land, and
 * starts and activates the main form. Dispose retires the form before disposing the host.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using VoiceMailGateway;
using VVM;
using VVM.Controls;
using VVM.Properties;
using Xunit;
using static ClientApps.Tests.Support.MainScreen;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// The main screen's jobs that send messages or reach the phone, through its menu as the user
    /// picks them: the gateway's mailboxes and the device folder's records show what happened.
    /// Ann (5550100111) is a contact, Carl (5550100199) is not; both have mailboxes.
    /// </summary>
    [Collection("UI")]
    public class SendAndDeviceJobsTests : IDisposable
    {
        private const string Ann = "5550100111", Carl = "5550100199";
        /// <summary>
        /// A new gateway for each test, since xUnit builds a fresh instance per test.
        /// </summary>
        private readonly GatewayHost host = new GatewayHost();
        private readonly CallListWide3 form;

        public SendAndDeviceJobsTests()
        {
            host.AddMessage(3, Ann);
            host.AddMessage(2, Carl);
            Mailbox.Create(host.Gateway.DataFolder, Ann, "1111", 40);
            Mailbox.Create(host.Gateway.DataFolder, Carl, "1111", 40);
            form = Start(host);
            // The phone's shell activates the shown form; Xvfb has no window manager to do it.
            Activate(true);
        }

        public void Dispose()
        {
            Retire();
            host.Dispose();
        }

        private static Form Open(string name)
        {
            // The last match is taken, so the newest of several open forms with that name wins;
            // Last throws when no visible form matches, which fails the test.
            return Application.OpenForms.Cast<Form>().Last(f => f.Visible && (f.GetType().Name == name || f.Text == name));
        }

        private static string[] Lines(string name)
        {
            // Empty entries are dropped, so the newline after each record adds no blank line.
            return Device.Read(name).Split(new[] { '\n' }, StringSplitOptions.RemoveEmptyEntries);
        }

        private VoiceMailItem Select(string caller)
        {
            VoiceMailListView3 list = Field<VoiceMailListView3>(form, "voiceMailList");
            // TakeWhile counts the items before the first one from that caller, which is that
            // item's index in the list.
            list.SelectedIndex = list.Items.TakeWhile(i => i.CallerID != caller).Count();
            return list.SelectedItem;
        }

        private VoiceMessage Received(string mdn)
        {
            // Single demands exactly one message in that mailbox, so a second deposit fails the
            // test.
            return Mailbox.Open(host.Gateway.DataFolder, mdn).Messages.Single();
        }

        /// <summary>Records through the composer's Record form; returns the recorded file.</summary>
        private static string Record(Form composer)
        {
            // The steps press Record and then Done on the Record form while the menu click that
            // opens it runs; the recorded path is read afterwards from the shared
            // ComposeCollection.
            using (new FormSteps().Then("Record", "Record").Then("Record", "Done"))
            {
                FormSteps.Click(composer.Menu, "Menu", "Record");
            }
            return ComposeCollection.getCollection().recordedFile;
        }

        /// <summary>Types the first recipient, then adds a second one picked from the contacts (Ann).</summary>
        private static void Recipients(Form composer, string typed)
        {
            composer.Controls.Find("txtContact", true)[0].Text = typed;
            FormSteps.Click(composer.Menu, "Menu", "Add Recipient");
            // The picker opens from btnContact and is answered with OK, keeping the contact it
            // offers.
            using (new FormSteps().Then("Choose Contact", f => f.DialogResult = DialogResult.OK))
            {
                Device.Tap(composer.Controls.Find("btnContact", true)[0]);
            }
        }

        [Fact]
        public void ReplyRecordsAndDepositsToTheCallersMailbox()
        {
            Select(Ann);
            Click(Resources.MenuMenu, Resources.MenuReply, Resources.MenuReplyVm);
            Form reply = Open("RecordMessage");
            string recording = Record(reply);
            FormSteps.Click(reply.Menu, "Menu", "Urgent");
            FormSteps.Click(reply.Menu, "Send");

            // The reply is deposited from the phone's own number with the urgent flag and the
            // exact recorded bytes; after sending, the form hides and ComposeCollection is
            // emptied.
            VoiceMessage sent = Received(Ann);
            Assert.Equal(GatewayHost.Number, sent.Caller);
            Assert.True(sent.Urgent);
            Assert.Equal(File.ReadAllBytes(recording), File.ReadAllBytes(sent.AudioPath));
            Assert.False(reply.Visible);
            Assert.Empty(ComposeCollection.getCollection());
        }

        [Fact]
        public void ForwardDepositsTheIntroAndTheMessageToEachRecipient()
        {
            VoiceMailItem item = Select(Ann);
            Click(Resources.MenuMenu, Resources.MenuForward, Resources.MenuForwardVm);
            Form compose = Open("Compose");
            // The dotted number is read as Carl's ten digits and the picked contact is Ann, so
            // each mailbox gets one message.
            Recipients(compose, "555.010.0199");
            string intro = Record(compose);
            FormSteps.Click(compose.Menu, "Send");

            // With a 44-byte header, an intro of 44+1000 bytes and a message of 44+5000 bytes give
            // 44+6000: the sum less one header.
            foreach (string mdn in new[] { Ann, Carl })
            {
                // One WAV: the intro's header and sound, then the message's sound.
                Assert.Equal(new FileInfo(intro).Length + new FileInfo(item.FilePath).Length - 44, new FileInfo(Received(mdn).AudioPath).Length);
            }
        }

        [Fact]
        public void ComposeNeedsARecipientAndARecordingAndKeepsItsFlags()
        {
            Click(Resources.MenuMenu, Resources.MenuCompose);
            Form compose = Open("Compose");
            using (Dialogs dialogs = new Dialogs())
            {
                // Sending with no recipient gives the first text; sending again with recipients
                // but no recording gives the second.
                FormSteps.Click(compose.Menu, "Send");
                // A country code before the number is left out.
                Recipients(compose, "+1 (555) 010-0199");
                // Each txtContact sits in a RecipentRow whose MDN holds the normalised digits.
                Assert.Contains(Carl, compose.Controls.Find("txtContact", true).Select(t => ((RecipentRow)t.Parent).MDN));
                FormSteps.Click(compose.Menu, "Send");
                Assert.Equal(new[] { "Enter a 10-digit number or pick a contact.", "Record a message first." }, dialogs.Texts);
            }
            Record(compose);
            FormSteps.Click(compose.Menu, "Menu", "Urgent");
            FormSteps.Click(compose.Menu, "Menu", "Private");
            FormSteps.Click(compose.Menu, "Send");

            foreach (string mdn in new[] { Ann, Carl })
            {
                // Both recipients, the typed number and the picked contact, get the message with
                // both flags set.
                Assert.True(Received(mdn).Urgent && Received(mdn).Private);
            }
        }

        [Fact]
        public void ForwardMmsAttachesTheAudioWithSubjectAndBody()
        {
            VoiceMailItem item = Select(Ann);
            Click(Resources.MenuMenu, Resources.MenuForward, Resources.MenuForwardMms);
            // The MMS record lists the audio file, a subject naming the phone's number in display
            // form, and a body with the caller's display form, the item's time and the
            // three-second length as 00:03.
            Assert.Equal(new[] { "attachment=" + item.FilePath, "subject=Voicemail forwarded by (555) 010-0100",
                "body=Voicemail from (555) 010-0111, received " + item.Time + ", 00:03 long." }, Lines("mms.txt"));
        }

        [Fact]
        public void ReplySmsAddressesTheCaller()
        {
            Select(Carl);
            Click(Resources.MenuMenu, Resources.MenuReply, Resources.MenuReplySms);
            // The outbox record is the caller's number followed by an empty body.
            Assert.Equal(new[] { Carl + ": " }, Lines("sms/outbox.txt"));
        }

        [Fact]
        public void CallBackDialsTheCallerAndCallVoicemailStar86()
        {
            Select(Carl);
            Click(Resources.MenuMenu, Resources.MenuCallback);
            Click(Resources.MenuMenu, Resources.MenuOptions, Resources.MenuCallVoicemail);
            // Both dials land in calls.txt in the order they were made.
            Assert.Equal(new[] { Carl, "*86" }, Lines("calls.txt"));
        }

        [Fact]
        public void ContactsOpenFromTheMenuAndAreAddedFromThePhoto()
        {
            Select(Ann);
            int open = Application.OpenForms.Count;
            Click(Resources.MenuMenu, Resources.MenuViewContact);
            // The card opens on a thread of its own.
            Assert.True(Until(() => Application.OpenForms.Count > open));
            Form card = Open("Contact");
            // The card belongs to the other thread, so it is closed through Invoke on that thread.
            card.Invoke(new Action(card.Close));

            VoiceMailItem item = Select(Carl);
            Control info = Field<Control>(form, "ctlCallInfoList");
            using (new Dialogs(DialogResult.Yes))
            using (new FormSteps().Then("Choose Contact", f => f.DialogResult = DialogResult.OK)
                .Then("AddContact", f => { f.Controls.OfType<TextBox>().First().Text = "Carl"; FormSteps.Click(f.Menu, "Save"); }))
            {
                // Carl is not a contact. The message box the tap brings up is answered Yes, and
                // Choose Contact is answered OK. AddContact gets the name Carl in its first text
                // box before Save.
                Device.Tap(info.Controls.OfType<PictureBox>().First());
            }
            Assert.Contains("FirstName=Carl; MobileTelephoneNumber=(555) 010-0199", Device.Read("contacts.txt"));
            // The item already held now shows the new contact's name, so it picks up the saved
            // contact.
            Assert.Equal("Carl", item.DisplayText);
        }

        [Fact]
        public void AudioRoutesReachThePhoneAndBluetoothNeedsAHandsFreeDevice()
        {
            // Deleting the record first leaves only this test's routing lines to compare.
            File.Delete(Path.Combine(Device.Dir, "audio.txt"));
            Click(Resources.MenuMenu, Resources.MenuAudio, Resources.MenuSpeaker);
            MenuItem bluetooth = Item(Resources.MenuBluetooth);
            Assert.False(bluetooth.Enabled);

            File.AppendAllText(Path.Combine(Device.Dir, "state.txt"), "BluetoothStateHandsFreeControl=1\n");
            // Bluetooth stays disabled until the device state reports hands-free control, and
            // Until polls for that change.
            Assert.True(Until(() => bluetooth.Enabled));
            using (Dialogs dialogs = new Dialogs())
            {
                bluetooth.PerformClick();
                Assert.True(bluetooth.Checked);
                Click(Resources.MenuMenu, Resources.MenuAudio, Resources.MenuEarpiece);
                Select(Ann);
                Click(Resources.MenuPlay);
                Click(Resources.MenuPause);
                Assert.Empty(dialogs.Texts);
            }

            // The Bluetooth open comes after the speaker route line and a Bluetooth close that
            // failed with no device. The earpiece choice closes Bluetooth audio and routes with
            // param1=1. Play and pause end on the speaker route again.
            Assert.Equal(new[] { "waveOutMessage device=0 message=0x044A param1=0 param2=0 (route: speaker)",
                "Bluetooth close audio: failed, no hands-free device connected", "Bluetooth open audio: done",
                "Bluetooth close audio: done", "waveOutMessage device=0 message=0x044A param1=1 param2=1 (route: earpiece)",
                "waveOutMessage device=0 message=0x044A param1=0 param2=0 (route: speaker)" }, Lines("audio.txt"));
        }
    }
}

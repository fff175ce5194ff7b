/*
 * Exercises the main screen's message commands, from its menu and keys, and checks both the form
 * and the gateway afterwards. It covers playback and seeking, refusals to play, marking heard,
 * refresh, sorting, deletes, saving a copy, help, upgrade and logout. Messages are added before
 * Start(host) so they appear in the first list. Actions go through Click, Item and Raise, and
 * private controls are read by field name through Field. Message boxes are answered by Dialogs and
 * other forms by FormSteps, each disposed around the action that opens them.
 */
using System;
using System.IO;
using System.Linq;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using Microsoft.Win32;
using VoiceMailGateway;
using VVM;
using VVM.Controls;
using VVM.Properties;
using Xunit;
using static ClientApps.Tests.Support.MainScreen;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// The message jobs of the main screen, from its menu and keys, against the gateway stand-in.
    /// </summary>
    [Collection("UI")]
    public class MessageJobsTests : IDisposable
    {
        private readonly GatewayHost host = new GatewayHost();

        public void Dispose()
        {
            Retire();
            host.Dispose();
        }

        private static IPlayerController Player(CallListWide3 form)
        {
            // Reads the private field by its name, so renaming that field in the form breaks these
            // helpers.
            return Field<IPlayerController>(form, "_playercontroller");
        }

        private static VoiceMailListView3 List(CallListWide3 form)
        {
            return Field<VoiceMailListView3>(form, "voiceMailList");
        }

        private static string PlayPause
        {
            // The first item of the main menu is the toggle whose text switches between Play and
            // Pause.
            get { return MenuBuilder.Menu.MenuItems[0].Text; }
        }

        [Fact]
        public void SelectingAMessageStopsThePlayerAndShowsCallerTimeAndDuration()
        {
            host.AddMessage(5, "5550100111");
            host.AddMessage(6, "5550100199");
            CallListWide3 form = Start(host);
            Click("Play");
            Assert.Equal(PlayerState.Playing, Player(form).State);

            // Index 1 holds message 1, the earlier delivery from 5550100111, so the later message
            // is listed first.
            List(form).SelectedIndex = 1;
            Assert.Equal(PlayerState.Stopped, Player(form).State);
            CallInfo pane = Field<CallInfo>(form, "ctlCallInfoList");
            // The caller is shown by the contact name the test device holds for that number, not
            // by the digits.
            Assert.Equal("Ann Lee", Field<Label>(pane, "lblCaller").Text);
            Label time = Field<Label>(pane, "lblTime");
            Assert.Equal(host.Box.Get("1").Time.ToString("g"), time.Text);
            // Position over length: nothing played yet of the 5-second message.
            Assert.Equal("0:00 / 0:05", Field<Label>(pane, "lblDuration").Text);
            // Shown whole once the window manager sizes the window: the time fits its label and the
            // panes fit the window.
            Assert.InRange(time.PreferredWidth, 1, time.Width);
            form.ClientSize = new System.Drawing.Size(480, 600);
            Panel list = Field<Panel>(form, "pnlList"), info = Field<Panel>(form, "pnlInfo");
            // The visible panes together must fit within the 480-pixel client width.
            Assert.InRange(list.Width + (info.Visible ? info.Width : 0), 1, form.ClientSize.Width);
        }

        [Fact]
        public void PlayRunsByTheClockJumpsBy5SecondsSeeksByTheBarAndEndsWithThePlayMenu()
        {
            host.AddMessage(9, "5550100111");
            CallListWide3 form = Start(host);
            IPlayerController player = Player(form);
            Click("Play");
            Assert.Equal("Pause", PlayPause);
            // Waiting for one played second gives the jumps below a known start.
            Assert.True(Until(() => player.SecondsPosition >= 1));

            Action<Keys> key = k => Raise(List(form), "OnKeyDown", new KeyEventArgs(k));
            // Right jumps 5 seconds ahead, from about 1 to 2 seconds to about 6 to 7, and Left
            // brings it back.
            key(Keys.Right);
            Assert.InRange(player.SecondsPosition, 6, 7);
            key(Keys.Left);
            Assert.InRange(player.SecondsPosition, 1, 2);
            key(Keys.Return);
            Assert.Equal(PlayerState.Paused, player.State);
            Assert.Equal("Play", PlayPause);

            TrackBar bar = Field<TrackBar>(Field<CallInfo>(form, "ctlCallInfoWide"), "trkProgress");
            // Setting Value alone does not seek; raising OnScroll applies it, and Return resumes
            // from about 7 seconds.
            bar.Value = 7;
            Raise(bar, "OnScroll", EventArgs.Empty);
            key(Keys.Return);
            Assert.InRange(player.SecondsPosition, 7, 8);
            Assert.Equal("Pause", PlayPause);
            // From 7 seconds a 9-second message ends in about 2 seconds, within the 4-second
            // limit, and the menu goes back to Play.
            Assert.True(Until(() => PlayPause == "Play", 4));
            Assert.Equal(PlayerState.Stopped, player.State);
        }

        [Fact]
        public void PlayingIsRefusedDuringACallAndAtVolumeZero()
        {
            host.AddMessage(3, "5550100111");
            CallListWide3 form = Start(host);
            string state = Path.Combine(Device.Dir, "state.txt");
            using (Dialogs dialogs = new Dialogs())
            {
                // Appending to state.txt switches the talking state on and, two lines later, off
                // again.
                File.AppendAllText(state, "PhoneCallTalking=1\n");
                Click("Play");
                File.AppendAllText(state, "PhoneCallTalking=0\n");
                // A volume of 0 under ControlPanel\Volume in the current user's registry is the
                // second reason to refuse.
                Registry.CurrentUser.CreateSubKey(@"ControlPanel\Volume").SetValue("Volume", 0);
                Click("Play");
                Assert.Equal(new[] { Resources.MessagePlayWhileTalking, Resources.MessageVolumeMuted }, dialogs.Texts);
            }
            // Both refusals leave the player stopped.
            Assert.Equal(PlayerState.Stopped, Player(form).State);
        }

        [Fact]
        public void AQuarterOfTheMessageMarksItHeardOnTheGatewayAndInTheList()
        {
            host.AddMessage(4, "5550100111");
            CallListWide3 form = Start(host);
            Label title = Field<Label>(form, "lblTitleBar");
            // The title counts all messages and the unheard ones.
            Assert.Equal("1 voicemail 1 new", title.Text);

            Click("Play");
            // For a 4-second message a quarter is 1 second, so the count of new ones drops once
            // about 1 second has played.
            Assert.True(Until(() => title.Text == "1 voicemail"));
            Assert.InRange(Player(form).SecondsPosition, 1, 3);
            // The heard mark reaches both the gateway's copy and the list item.
            Assert.True(host.Box.Get("1").Read);
            Assert.True(form.vmItems[0].Read);
        }

        [Fact]
        public void RefreshShowsWhatTheGatewayHoldsNow()
        {
            host.AddMessage(2, "5550100111");
            CallListWide3 form = Start(host);
            host.AddMessage(2, "5550100199");
            // Both changes happen on the gateway after the first load, so only Refresh can show
            // them.
            host.Box.Get("1").Delete();

            Click("Refresh");
            Assert.Equal(new[] { "5550100199" }, List(form).Items.Select(i => i.CallerID));

            // With the gateway out of reach the load throws: the error shows and the menu comes back.
            string state = Path.Combine(Device.Dir, "state.txt");
            // Swaps the endpoint's port in state.txt for one nothing listens on.
            File.WriteAllText(state, File.ReadAllText(state).Replace(":" + host.Port + "/", ":" + GatewayHost.FreePort() + "/"));
            using (Dialogs dialogs = new Dialogs())
            {
                Click("Refresh");
                // The failed load shows exactly one dialog.
                Assert.Single(dialogs.Texts);
            }
            // After the failure the menu and Play are enabled again.
            Assert.True(Item(Resources.MenuMenu).Enabled && Item(Resources.MenuPlay).Enabled);
        }

        [Fact]
        public void EachSortReordersTheListAndMovesTheCheck()
        {
            // Ann Lee: older, private, unheard; the other: newer, urgent, heard.
            host.AddMessage(2, "5550100111");
            // The true flag sets this message apart as the urgent one described above.
            host.Gateway.Deliver(host.Box, Wav.Silence(2), "5550100199", true, false);
            VoiceMessage ann = host.Box.Get("1"), other = host.Box.Get("2");
            ann.Private = true;
            // One minute older than the other message, so the Time sort has a clear order.
            ann.Time = other.Time.AddMinutes(-1);
            ann.Save();
            other.Read = true;
            other.Save();
            CallListWide3 form = Start(host);

            // Each pair is a Sort menu item and the caller expected first after choosing it; the
            // expected caller alternates, so every step really changes the order.
            foreach (string[] step in new[] { new[] { "Caller", "5550100111" }, new[] { "Urgent", "5550100199" },
                new[] { "Unheard", "5550100111" }, new[] { "Time", "5550100199" }, new[] { "Private", "5550100111" } })
            {
                Click(step[0]);
                Assert.Equal(step[1], List(form).Items[0].CallerID);
                // Exactly the chosen item, and no other, is checked in the Sort submenu.
                Assert.Equal(new[] { step[0] }, Item("Sort").MenuItems.Cast<MenuItem>().Where(m => m.Checked).Select(m => m.Text));
            }
        }

        [Fact]
        public void DeleteAfterTheConfirmationRemovesTheMessageFromGatewayListAndFile()
        {
            host.AddMessage(2, "5550100111");
            host.AddMessage(2, "5550100199");
            CallListWide3 form = Start(host);
            List(form).SelectedIndex = 1;
            // The local audio path is taken before the delete, to check afterwards that the file
            // is gone.
            string file = List(form).SelectedItem.FilePath;

            // Answers are used in order: No cancels the first delete, leaving both messages, and
            // Yes confirms the second.
            using (new Dialogs(DialogResult.No, DialogResult.Yes))
            {
                Click("Delete");
                Assert.Equal(2, host.Box.Messages.Count);
                Click("Delete");
            }
            // The selected message had ID 1, so only ID 2 remains on the gateway and in the list.
            Assert.Equal(new[] { 2 }, host.Box.Messages.Select(m => m.ID));
            Assert.Equal(new[] { 2 }, List(form).Items.Select(i => i.ID));
            Assert.False(File.Exists(file));
        }

        [Fact]
        public void DeleteAllEmptiesTheGatewayAndTheList()
        {
            host.AddMessage(2, "5550100111");
            host.AddMessage(2, "5550100199");
            CallListWide3 form = Start(host);

            using (new Dialogs(DialogResult.Yes))
            {
                Click("Delete All");
            }
            Assert.Empty(host.Box.Messages);
            Assert.Equal(0, List(form).Items.Count);
            // No downloaded audio file is left in the program's folder.
            Assert.Empty(Directory.GetFiles(Utils.AppFolderLoc, "*.wav"));
        }

        [Fact]
        public void SaveWritesACopyOfTheAudioWhereTheUserChose()
        {
            host.AddMessage(2, "5550100111");
            Start(host);
            string copy = Path.Combine(Device.Dir, "copy.qcp");

            // FormSteps acts on the form named DialogForm once it shows. It types the target path
            // into the editable combo box and presses Save.
            using (new FormSteps().Then("DialogForm", dialog =>
            {
                All(dialog).OfType<ComboBox>().First(c => c.DropDownStyle == ComboBoxStyle.DropDown).Text = copy;
                All(dialog).OfType<Button>().First(b => b.Text == "Save").PerformClick();
            }))
            {
                Click("Save");
            }
            // The copy holds the same bytes as the gateway's audio for that message.
            Assert.Equal(File.ReadAllBytes(host.Box.Get("1").AudioPath), File.ReadAllBytes(copy));
        }

        [Fact]
        public void HelpOpensAndCloses()
        {
            host.AddMessage(2, "5550100111");
            Start(host);

            // The Help form is answered with Done, and Answered records that it was handled once.
            using (FormSteps keys = new FormSteps().On("Help", "Done"))
            {
                Click("Help");
                Assert.Equal(new[] { "Help" }, keys.Answered);
            }
            Assert.DoesNotContain(Application.OpenForms.Cast<Form>(), f => f.GetType().Name == "Help" && f.Visible);
        }

        [Fact]
        public void UpgradeIsOfferedForANewerVersionAndOpensItsUrl()
        {
            host.AddMessage(2, "5550100111");
            // A gateway version above the program's own makes the Upgrade item available.
            host.Gateway.Version = "9.0.0";
            host.Gateway.UpgradeUrl = "http://localhost/upgrade";
            Start(host);
            // The phone's browser, which records the link it is given.
            string browser = Path.Combine(Device.Dir, "Windows", "iexplore.exe");
            // A shell script placed as the device's browser writes its first argument, plus echo's
            // newline, to opened.txt in DEVICE_DIR; chmod makes it runnable.
            File.WriteAllText(browser, "#!/bin/sh\necho \"$1\" > \"$DEVICE_DIR/opened.txt\"\n");
            System.Diagnostics.Process.Start("chmod", "+x " + browser).WaitForExit();
            try
            {
                Assert.True(Item("Upgrade").Enabled);
                using (Dialogs dialogs = new Dialogs())
                {
                    Click("Upgrade");
                    Assert.Equal(new[] { Resources.MessageUpgrade }, dialogs.Texts);
                }
                Assert.True(Until(() => Device.Read("opened.txt") == "http://localhost/upgrade\n"));
            }
            finally
            {
                // Reset in finally so later tests do not start with an upgrade already offered.
                DebugState.OptionalUpgradeAvailable = false;
            }
        }

        [Fact]
        public void LogoutRemovesPinListAndFilesAndEndsTheProgram()
        {
            host.AddMessage(2, "5550100111");
            CallListWide3 form = Start(host);
            // Disposing the main screen ends the process; here the test process goes on.
            form.Disposed -= (EventHandler)Delegate.CreateDelegate(typeof(EventHandler), form, "CallListWide3_Disposed");

            using (new Dialogs(DialogResult.Yes))
            {
                Click("Logout");
            }
            // The confirmed logout disposes the main screen.
            Assert.True(form.IsDisposed);
            Assert.False(File.Exists(Utils.XmlList));
            Assert.Empty(Directory.GetFiles(Utils.AppFolderLoc, "*.wav"));
            // Already in the registry's file, which the next start reads: it asks for the PIN.
            string values = Path.Combine(Environment.GetEnvironmentVariable("HOME"), ".mono/registry/CurrentUser/software/dalradex/vvm/values.xml");
            // The PIN value is no longer written in the current user's registry values file.
            Assert.DoesNotContain("\"Pin\"", File.ReadAllText(values));
        }
    }
}

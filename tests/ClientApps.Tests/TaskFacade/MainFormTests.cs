using System;
using System.Collections.Generic;
using System.Diagnostics;
using System.Drawing;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using Microsoft.WindowsCE.Forms;
using TaskFacade;
using TaskFacade.Config.Dialogs;
using Xunit;

namespace ClientApps.Tests.TaskFacade
{
    /// <summary>
    /// TaskFacade's jobs through Program.Start (Main without its message loop) and the main form
    /// it creates, with the test device folder as the program's folder. Forms that the tests open
    /// on the display stand for the other programs.
    /// </summary>
    [Collection("UI")]
    public class MainFormTests : IDisposable
    {
        /// <summary>
        /// Forms opened by Other. Their count also sets the vertical offset of the next form, and
        /// Dispose disposes them all.
        /// </summary>
        private readonly List<Form> others = new List<Form>();

        /// <summary>The program's folder with the shipped themes and, if given, settings.xml.</summary>
        internal static string Prepare(string settings)
        {
            Device.Reset();
            string yellow = Path.Combine(Device.Dir, "Themes", "Yellow");
            Directory.CreateDirectory(yellow);
            // The theme is copied from the tests' output folder. When settings is null no
            // settings.xml is written, which the Options test relies on when it expects the file
            // to be absent after Cancel.
            File.Copy(Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "Themes", "Yellow", "theme.xml"), Path.Combine(yellow, "theme.xml"));
            if (settings != null)
            {
                // The given fragment is wrapped in a Settings element that always points
                // ThemesFolder at Themes, so a fragment holds only the other settings.
                File.WriteAllText(Path.Combine(Device.Dir, "settings.xml"), "<Settings><ThemesFolder>Themes</ThemesFolder>" + settings + "</Settings>");
            }
            return Device.Dir;
        }

        /// <summary>Closes what Program.Start left: the main form, the settings and log.txt.</summary>
        internal static void Stop()
        {
            if (Program.MainForm != null && !Program.MainForm.IsDisposed)
            {
                // Cleanup order: the main form is closed and disposed first, then the settings are
                // disposed, then the trace listener named log is closed. Removing it matters
                // because Trace.Listeners is process-wide and would otherwise still hold this
                // test's log.txt.
                Program.MainForm.Close();
                Program.MainForm.Dispose();
            }
            if (Program.Settings != null)
            {
                Program.Settings.Dispose();
            }
            TraceListener log = Trace.Listeners["log"];
            if (log != null)
            {
                log.Close();
                Trace.Listeners.Remove(log);
            }
        }

        internal static void Pump(int milliseconds)
        {
            // Unlike MainScreen.Until, this loop has no stop condition. It calls DoEvents every 10
            // ms for the whole time, so timers and repaints get to run. Pump(1200) gives the slots
            // time to follow opened or closed windows.
            for (Stopwatch watch = Stopwatch.StartNew(); watch.ElapsedMilliseconds < milliseconds; Thread.Sleep(10))
            {
                Application.DoEvents();
            }
        }

        private static MainForm Start(string settings)
        {
            // Program.Start must report success. Showing the form and then pumping for 100 ms lets
            // it lay out before the test acts.
            Assert.True(Program.Start(Prepare(settings), WinCEPlatform.PocketPC));
            Program.MainForm.Show();
            Pump(100);
            return Program.MainForm;
        }

        private Form Other(string title)
        {
            Form form = new Form();
            form.Text = title;
            form.StartPosition = FormStartPosition.Manual;
            form.Bounds = new Rectangle(300, 200 + 20 * this.others.Count, 200, 100);
            form.Show();
            this.others.Add(form);
            Pump(100);
            return form;
        }

        private static Slot Find(string title)
        {
            // Returns null when no slot has that title, which is how the tests assert that a
            // window is not listed.
            return Slot.Handler.Slots.Find(s => s.Title == title);
        }

        private static void Press(MainForm form, Slot slot)
        {
            // The tap lands 5 px inside the slot's top-left corner. Down and up are raised back to
            // back with no pump between them, so the pair counts as a tap rather than a long
            // press.
            MouseEventArgs e = new MouseEventArgs(MouseButtons.Left, 1, slot.Bounds.X + 5, slot.Bounds.Y + 5, 0);
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { e });
            typeof(Control).GetMethod("OnMouseUp", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { e });
        }

        /// <summary>Updates the slots and taps the one titled so.</summary>
        private static Slot Select(MainForm form, string title)
        {
            // The slots and the form are updated first, so the slot list and bounds match the
            // windows open now. The slot is looked up again after the tap, and the tests check it
            // is the same object.
            Slot.Handler.Update();
            form.Update();
            Press(form, Find(title));
            return Find(title);
        }

        internal static MenuItem Item(Menu menu, params string[] path)
        {
            foreach (string text in path)
            {
                // Each text is matched exactly among the direct children only, not at any depth as
                // FormSteps.Item does. First throws when no item has that text.
                menu = menu.MenuItems.Cast<MenuItem>().First(i => i.Text == text);
            }
            return (MenuItem)menu;
        }

        /// <summary>Opens a menu as a tap on it would (the Menu menu rebuilds its Themes list).</summary>
        private static void Popup(MenuItem item)
        {
            typeof(MenuItem).GetMethod("OnPopup", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(item, new object[] { EventArgs.Empty });
        }

        private static string Read(string path)
        {
            // FileShare.ReadWrite lets the file open for reading while a writer, such as the log
            // listener, may still hold it open.
            using (StreamReader reader = new StreamReader(new FileStream(path, FileMode.Open, FileAccess.Read, FileShare.ReadWrite)))
            {
                return reader.ReadToEnd();
            }
        }

        public void Dispose()
        {
            foreach (Form form in this.others)
            {
                form.Dispose();
            }
            Stop();
        }

        [Fact]
        public void StartLoadsTheSettingsIntoTheFolderLogsAndShowsTheSwitcherWithItsMenu()
        {
            MainForm form = Start(null);
            Assert.Equal(Device.Dir, Program.SystemParameters.Folder);
            Assert.Equal(Screen.PrimaryScreen.WorkingArea, Program.SystemParameters.WorkingArea);
            Assert.Equal("Yellow", Program.Settings.ThemeName);
            Assert.Contains("theme.xml", Read(Path.Combine(Device.Dir, "log.txt")));
            Assert.Equal("Process", form.Menu.MenuItems[0].Text);
            Assert.Equal(Program.SystemParameters.WorkingArea, form.Bounds);
        }

        [Fact]
        public void SlotsFollowTheOtherProgramsWindowsAndATapSelects()
        {
            MainForm form = Start(null);
            Form other = this.Other("Other A");
            Pump(1200);
            Slot slot = Find("Other A");
            Assert.Equal(Process.GetCurrentProcess().Id, (int)slot.Process.ProcessId);
            Assert.EndsWith(".exe", slot.Process.Name);
            Assert.Null(Find("TaskFacade"));

            Assert.Same(slot, Select(form, "Other A"));
            Assert.Same(slot, Slot.SelectedSlot);

            other.Close();
            Pump(1200);
            Assert.Null(Find("Other A"));
            // After the selected window closes and the slots refresh, the slot is gone and nothing
            // remains selected.
            Assert.Null(Slot.SelectedSlot);
        }

        [Fact]
        public void ActivateZoomsAndBringsTheWindowOverTheSwitcher()
        {
            MainForm form = Start("<Theme>Yellow</Theme><AnimationRate>4</AnimationRate><FrameDelay>50</FrameDelay>");
            this.Other("Other A");
            this.Other("Other B");
            Slot slot = Select(form, "Other A");
            // Other B was opened last, so it is in front until Activate runs.
            Assert.Same(Find("Other B"), Slot.Handler.FrontSlot);

            Stopwatch watch = Stopwatch.StartNew();
            Item(form.Menu, "Process", "Activate").PerformClick();
            // With AnimationRate 4 and FrameDelay 50, the assert expects Activate to take at least
            // 4 × 50 = 200 ms before it returns.
            Assert.True(watch.ElapsedMilliseconds >= 4 * 50);
            Assert.False(form.IsVisible);
            Slot.Handler.Update();
            Assert.Same(slot, Slot.Handler.FrontSlot);
        }

        [Fact]
        public void HideZoomsTheProgramInFrontBackToItsSlotAndHidesItsWindow()
        {
            MainForm form = Start("<Theme>Yellow</Theme><AnimationRate>2</AnimationRate>");
            this.Other("Other A");
            Slot slot = Select(form, "Other A");
            // Other A is brought to the front first, so Hide has a program in front to send back.
            slot.Activate();

            Item(form.Menu, "Process", "Hide").PerformClick();
            Assert.True(form.IsVisible);
            Slot.Handler.Update();
            Assert.Null(Slot.Handler.FrontSlot);
            Assert.Same(slot, Find("Other A"));

            // Nothing in front, nothing selected: nothing happens.
            Slot.SelectedSlot = null;
            // The form is marked hidden by hand, so the assert shows HideProcess did not show it
            // again.
            form.IsVisible = false;
            form.HideProcess();
            Assert.False(form.IsVisible);
        }

        [Fact]
        public void CloseMarksAtOnceAndTheMarkedProgramsCloseOnActivateAndExit()
        {
            MainForm form = Start(null);
            Form a = this.Other("Other A"), b = this.Other("Other B"), c = this.Other("Other C");
            Select(form, "Other A");
            int paints = 0;
            // Counting paints shows that marking repaints the form at once. The second Close
            // clears the mark again, so Close toggles it.
            form.Paint += (sender, e) => paints++;
            Item(form.Menu, "Process", "Close").PerformClick();
            Assert.True(Find("Other A").IsMarkedForClosing);
            Assert.True(paints > 0);
            Item(form.Menu, "Process", "Close").PerformClick();
            Assert.False(Find("Other A").IsMarkedForClosing);

            Select(form, "Other C");
            Item(form.Menu, "Process", "Close Other").PerformClick();
            Assert.True(Find("Other A").IsMarkedForClosing && Find("Other B").IsMarkedForClosing);
            Assert.False(Find("Other C").IsMarkedForClosing);
            // Activate closes the programs still marked, A and B, and the pump gives their closes
            // time to run.
            Item(form.Menu, "Process", "Activate").PerformClick();
            Pump(300);
            Assert.True(a.IsDisposed && b.IsDisposed);
            Assert.False(c.IsDisposed);

            Find("Other C").IsMarkedForClosing = true;
            // Exit closes any program still marked, C here, and disposes the switcher itself.
            Item(form.Menu, "Menu", "Exit").PerformClick();
            Pump(300);
            Assert.True(c.IsDisposed && form.IsDisposed);
        }

        [Fact]
        public void PropertiesShowsTheProcessAndHideThenOkTakesItOffTheSlots()
        {
            MainForm form = Start(null);
            this.Other("Other A");
            Slot slot = Select(form, "Other A");
            string id = null;
            // The handler reads the id box, then clicks item 1 and item 0. The asserts after it
            // show that this pair adds the process name to HiddenProcesses, writes it to
            // settings.xml and drops the slot.
            using (new WhenShown<ProcessDialog>(dialog =>
            {
                id = dialog.Controls["textBoxId"].Text;
                dialog.Menu.MenuItems[1].PerformClick();
                dialog.Menu.MenuItems[0].PerformClick();
            }))
            {
                Item(form.Menu, "Process", "Properties...").PerformClick();
            }
            Assert.Equal("Id: " + Process.GetCurrentProcess().Id, id);
            Assert.Contains(slot.Process.Name, Program.Settings.HiddenProcesses);
            Assert.Contains("<string>" + slot.Process.Name + "</string>", Device.Read("settings.xml"));
            Assert.Null(Find("Other A"));
        }

        [Fact]
        public void ThemesListTheFoldersOnEveryOpeningAndPickingOneAppliesIt()
        {
            MainForm form = Start(null);
            // The Green theme is created after start, so only a rebuilt list can contain it.
            // Opening the menu twice while expecting a single Green entry shows the list is
            // replaced on each opening, not appended to.
            Directory.CreateDirectory(Path.Combine(Device.Dir, "Themes", "Green"));
            File.WriteAllText(Path.Combine(Device.Dir, "Themes", "Green", "theme.xml"), "<Theme><BackgroundColor>#00FF00</BackgroundColor></Theme>");
            MenuItem menu = Item(form.Menu, "Menu");
            Popup(menu);
            Popup(menu);
            MenuItem themes = Item(menu, "Themes");
            Assert.Equal(new[] { "Green", "Yellow", "-", "Edit..." }, themes.MenuItems.Cast<MenuItem>().Select(i => i.Text));
            Assert.True(Item(themes, "Yellow").Checked);

            int paints = 0;
            form.Paint += (sender, e) => paints++;
            Item(themes, "Green").PerformClick();
            Pump(100);
            Assert.Equal("#00FF00", Program.Settings.Theme.BackgroundColor);
            Assert.Contains("<Theme>Green</Theme>", Device.Read("settings.xml"));
            Assert.True(paints > 0);
            Popup(menu);
            Assert.True(Item(themes, "Green").Checked);
        }

        [Fact]
        public void EditOkSavesTheThemeAndTheSettings()
        {
            MainForm form = Start(null);
            // The Menu menu is opened first so that its Themes list, and Edit... inside it, exist
            // for Item to find.
            Popup(Item(form.Menu, "Menu"));
            using (new WhenShown<ThemeDialog>(dialog =>
            {
                dialog.Controls["Background"].Text = "#102030";
                dialog.Menu.MenuItems[0].PerformClick();
            }))
            {
                Item(form.Menu, "Menu", "Themes", "Edit...").PerformClick();
            }
            Assert.Contains("<BackgroundColor>#102030</BackgroundColor>", Device.Read(Path.Combine("Themes", "Yellow", "theme.xml")));
            Assert.Contains("<Theme>Yellow</Theme>", Device.Read("settings.xml"));
        }

        private static void Options(MainForm form, int choice)
        {
            using (new WhenShown<OptionsDialog>(dialog =>
            {
                ((NumericUpDown)dialog.Controls["Animation rate"]).Value = 7;
                ((ComboBox)dialog.Controls["Display mode"]).SelectedItem = DisplayMode.Taskbar;
                ((CheckBox)dialog.Controls["Show on wake-up"]).Checked = true;
                // The same three changes are made every time, and choice picks the soft key. The
                // tests pass 1, which leaves the settings unchanged, and 0, which saves them.
                dialog.Menu.MenuItems[choice].PerformClick();
            }))
            {
                Item(form.Menu, "Menu", "Options...").PerformClick();
            }
        }

        [Fact]
        public void OptionsOkSavesAndAppliesTheSettingsAndCancelChangesNothing()
        {
            MainForm form = Start(null);
            Options(form, 1);
            // Without settings.xml the rate reads 20, and after the cancelled dialog it still
            // does.
            Assert.Equal(20, Program.Settings.AnimationRate);
            Assert.False(File.Exists(Path.Combine(Device.Dir, "settings.xml")));

            Options(form, 0);
            Assert.Equal(7, Program.Settings.AnimationRate);
            Assert.Contains("<AnimationRate>7</AnimationRate>", Device.Read("settings.xml"));
            Assert.Null(form.Menu);
            Assert.Contains("event=11", Device.Read("events.txt"));
        }

        [Fact]
        public void AboutShowsTheDialog()
        {
            MainForm form = Start(null);
            string text = null;
            using (new WhenShown<AboutDialog>(dialog =>
            {
                text = dialog.Controls[0].Text;
                dialog.Menu.MenuItems[0].PerformClick();
            }))
            {
                Item(form.Menu, "Menu", "About...").PerformClick();
            }
            Assert.StartsWith("TaskFacade", text);
        }

        [Fact]
        public void WithoutAMenuBarALongPressOpensTheMenuAndADoubleTapActivates()
        {
            MainForm form = Start("<Theme>Yellow</Theme><DisplayMode>FullScreen</DisplayMode><AnimationRate>0</AnimationRate>");
            Assert.Null(form.Menu);
            // The handler is private, so its context menu is read by reflection. With FullScreen
            // the form has no menu bar, and this menu is the only way in.
            ContextMenu menu = ((MenuHandler)typeof(MainForm).GetField("menuHandler", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).ContextMenu;
            bool shown = false;
            menu.Popup += (sender, e) =>
            {
                // Mono shows the menu in a loop of its own until it is dismissed.
                shown = true;
                // A one-shot timer ends that loop: on its first tick it disposes itself and calls
                // ContextMenu's non-public Hide, so the test goes on past the popup.
                System.Windows.Forms.Timer dismiss = new System.Windows.Forms.Timer();
                dismiss.Interval = 100;
                dismiss.Tick += (s, a) =>
                {
                    dismiss.Dispose();
                    typeof(ContextMenu).GetMethod("Hide", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(menu, null);
                };
                dismiss.Start();
            };
            this.Other("Other A");
            Slot slot = Select(form, "Other A");
            // Select's tap ends with a mouse-up, so waiting past LongPressDelay must not open the
            // menu.
            Pump(Program.Settings.LongPressDelay + 100);
            Assert.False(shown);

            MouseEventArgs press = new MouseEventArgs(MouseButtons.Left, 1, slot.Bounds.X + 5, slot.Bounds.Y + 5, 0);
            // Only the mouse-down is raised this time. Holding it past LongPressDelay opens the
            // context menu with the Process and Menu items.
            typeof(Control).GetMethod("OnMouseDown", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(form, new object[] { press });
            Pump(Program.Settings.LongPressDelay + 100);
            Assert.True(shown);
            Assert.Equal(new[] { "Process", "Menu" }, menu.MenuItems.Cast<MenuItem>().Select(i => i.Text));

            // The wait keeps the two taps that follow from pairing with the earlier press. The two
            // quick taps then count as a double tap, which activates the slot and hides the
            // switcher.
            Thread.Sleep(Program.Settings.DoubleClickDelay);
            Press(form, slot);
            Press(form, slot);
            Assert.False(form.IsVisible);
        }
    }
}

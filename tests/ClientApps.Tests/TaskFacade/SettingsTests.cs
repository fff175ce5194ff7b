/*
 * Checks TaskFacade's Settings through Program.Start and Settings.Load and Save. Out-of-range
 * values come back clamped and stay so across a save and reload. An empty or unloadable theme
 * fails with one error dialog, and the Smartphone trades menu-less display modes for ones with a
 * menu bar. The hidden-process list also survives reloading. Each test starts the program through
 * Start and relies on Dispose to stop it.
 */
using System.IO;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using Microsoft.WindowsCE.Forms;
using TaskFacade;
using TaskFacade.Config;
using Xunit;

namespace ClientApps.Tests.TaskFacade
{
    /// <summary>
    /// The rules under TaskFacade's jobs: loading, checking, clamping and saving the settings, a
    /// theme that fails to load, the Smartphone's display modes and the hidden programs.
    /// </summary>
    [Collection("UI")]
    public class SettingsTests : System.IDisposable
    {
        /// <summary>
        /// Compared word for word with the texts Dialogs records, so a change to the message
        /// Settings shows must be made here too.
        /// </summary>
        private const string LoadError = "Error while loading settings. Exiting.\nSee the log.txt file for details.";

        private static bool Start(string settings, WinCEPlatform platform)
        {
            // A null fragment is passed on as well; the tests use it for the default settings,
            // whose theme is Yellow.
            return Program.Start(MainFormTests.Prepare(settings), platform);
        }

        public void Dispose()
        {
            // xUnit calls Dispose after every test, so each test in the UI collection ends with
            // the program stopped before the next one starts it.
            MainFormTests.Stop();
        }

        [Fact]
        public void LoadClampsTheValuesSaveAndLoadKeepThemAndAnEmptyThemeIsRefused()
        {
            Assert.True(Start("<Theme>Yellow</Theme><AnimationRate>999</AnimationRate><DoubleClickDelay>5</DoubleClickDelay><FrameDelay>800</FrameDelay><SnapshotQuality>7.5</SnapshotQuality><DisplayMode>FullScreen</DisplayMode>", WinCEPlatform.PocketPC));
            Settings settings = Program.Settings;
            // Each value is clamped on load: 999 becomes 400, 5 becomes 200, 800 becomes 500 and
            // 7.5 becomes 1.0, while the valid display mode is kept.
            Assert.Equal(new object[] { 400, 200, 500, 1.0, DisplayMode.FullScreen }, new object[] { settings.AnimationRate, settings.DoubleClickDelay, settings.FrameDelay, settings.SnapshotQuality, settings.DisplayMode });

            settings.LongPressDelay = 5000;
            settings.Save();
            Settings loaded = Settings.Load();
            // The 5000 set by hand comes back as 1000 after the round trip, and the earlier
            // clamped numbers are kept unchanged.
            Assert.Equal(new object[] { 400, 200, 500, 1000, DisplayMode.FullScreen }, new object[] { loaded.AnimationRate, loaded.DoubleClickDelay, loaded.FrameDelay, loaded.LongPressDelay, loaded.DisplayMode });
            loaded.Dispose();

            File.WriteAllText(Path.Combine(Device.Dir, "settings.xml"), "<Settings><Theme></Theme><ThemesFolder>Themes</ThemesFolder></Settings>");
            using (Dialogs dialogs = new Dialogs())
            {
                // An empty Theme element makes Load return null after showing the error dialog
                // exactly once.
                Assert.Null(Settings.Load());
                Assert.Equal(new[] { LoadError }, dialogs.Texts);
            }
        }

        [Fact]
        public void AThemeThatFailsToLoadEndsTheStartAndIsNotPicked()
        {
            using (Dialogs dialogs = new Dialogs())
            {
                // A theme that cannot be loaded makes Start return false and leaves
                // Program.Settings null.
                Assert.False(Start("<Theme>Missing</Theme>", WinCEPlatform.PocketPC));
                Assert.Equal(new[] { LoadError }, dialogs.Texts);
            }
            Assert.Null(Program.Settings);

            Assert.True(Start(null, WinCEPlatform.PocketPC));
            Directory.CreateDirectory(Path.Combine(Device.Dir, "Themes", "Broken"));
            File.WriteAllText(Path.Combine(Device.Dir, "Themes", "Broken", "theme.xml"), "<Theme>");
            // A theme.xml that is not well-formed makes ChangeTheme return false and leaves the
            // current theme in place.
            Assert.False(Program.Settings.ChangeTheme("Broken"));
            Assert.Equal("Yellow", Program.Settings.ThemeName);
        }

        [Fact]
        public void OnASmartphoneTheModesWithoutAMenuBarGetOne()
        {
            Assert.True(Start("<Theme>Yellow</Theme><DisplayMode>Taskbar</DisplayMode>", WinCEPlatform.Smartphone));
            Assert.Equal(DisplayMode.TaskbarAndMenubar, Program.Settings.DisplayMode);
            Assert.NotNull(Program.MainForm.Menu);
            Program.Settings.DisplayMode = DisplayMode.FullScreen;
            // Assigning FullScreen later is also reported as Menubar, so the swap is not only done
            // at load.
            Assert.Equal(DisplayMode.Menubar, Program.Settings.DisplayMode);
        }

        [Fact]
        public void TheHiddenProgramsKeepOneCprogAndAnUnhiddenOneStaysUnhiddenAfterReload()
        {
            Assert.True(Start(null, WinCEPlatform.PocketPC));
            Program.Settings.Save();
            Settings loaded = Settings.Load();
            // The saved default list holds cprog.exe exactly once.
            Assert.Equal(new[] { "cprog.exe" }, loaded.HiddenProcesses);

            loaded.HiddenProcesses.Remove("cprog.exe");
            loaded.Save();
            loaded.Dispose();
            loaded = Settings.Load();
            // Removing the only entry and saving gives an empty list on reload, so Load does not
            // put cprog.exe back.
            Assert.Empty(loaded.HiddenProcesses);
            loaded.Dispose();
        }
    }
}

/*
 * Drives DaldaVex's Form1 through its carrier-picking jobs by writing the Prov registry key, two
 * row images and two fake carrier packages into the device folder, then showing the form and
 * checking what it leaves in the registry, the device folder and its dialogs. Each test calls
 * Start first, so the registry key and the device folder are rebuilt for every test. The "UI"
 * collection keeps these tests from running in parallel with the other UI tests that share the
 * same registry and folder.
 */
using System.IO;
using System.Windows.Forms;
using ClientApps.Tests.Support;
using DaldaVex;
using Microsoft.Win32;
using Xunit;

namespace ClientApps.Tests.DaldaVex
{
    /// <summary>
    /// DaldaVex's jobs through Form1 as Main starts it (global::DaldaVex.My.MyProject.Forms.Form1), against the
    /// provisioning key and the \Windows files of the test device folder.
    /// </summary>
    [Collection("UI")]
    public class Form1Tests
    {
        /// <summary>
        /// Deleting the whole galtalio tree first means no value from an earlier test, such as a
        /// stored carrier, survives. Only carrier1.cab and carrier2.cab are created, so choosing
        /// row 3 finds no package.
        /// </summary>
        private static Form1 Start(int firstRun, int carriers)
        {
            Device.Reset();
            Registry.LocalMachine.DeleteSubKeyTree(@"Software\galtalio", false);
            RegistryKey key = Registry.LocalMachine.CreateSubKey(@"Software\galtalio\Prov");
            key.SetValue("FirstRun", firstRun);
            key.SetValue("headertext", "Pick one");
            key.SetValue("carriercount", carriers);
            // Nine names are written whatever carriercount says, so the test that asks for 9
            // carriers has names beyond the sixth row.
            for (int n = 1; n <= 9; n++)
            {
                key.SetValue("carrier" + n, "Carrier " + n);
            }
            key.Close();
            foreach (string name in new[] { "checked", "unchecked" })
            {
                new System.Drawing.Bitmap(4, 4).Save(Path.Combine(Device.Dir, @"\Windows\" + name + ".png"));
            }
            for (int n = 1; n <= 2; n++)
            {
                string cab = Path.Combine(Device.Dir, "Windows", "carrier" + n + ".cab");
                // Each package is a shell script that appends its own name to installed.txt in the
                // device folder. Running carrier2 therefore leaves "carrier2\n" there.
                File.WriteAllText(cab, "#!/bin/sh\necho carrier" + n + " >> \"$DEVICE_DIR/installed.txt\"\n");
                // The scripts are made executable so they can be run as programs, and waiting for
                // chmod ensures this is finished before the form starts.
                System.Diagnostics.Process.Start("chmod", "+x " + cab).WaitForExit();
            }
            // The form is taken from the same My.MyProject.Forms instance that Main uses. DoEvents
            // processes pending messages so the form's start-up work is done before the asserts
            // run.
            Form1 form = global::DaldaVex.My.MyProject.Forms.Form1;
            form.Show();
            Application.DoEvents();
            return form;
        }

        /// <summary>
        /// This is the value the form stores when a row is tapped. The tests expect it to be the
        /// row number, for example 2 for PictureBox9.
        /// </summary>
        private static object Carrier()
        {
            return Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov").GetValue("carrier");
        }

        [Fact]
        public void StartShowsHeaderAndOneRowPerCarrier()
        {
            // With 3 carriers, rows 1 to 3 should show. Row n pairs ManilaButtonn with
            // PictureBox(7+n), so row 3 is ManilaButton3 with PictureBox10 and row 4 is
            // ManilaButton4 with PictureBox11.
            Form1 form = Start(0, 3);
            Assert.Equal("Pick one", form.ManilaHeader1.Text);
            Assert.Equal("Carrier 3", form.ManilaButton3.Text);
            Assert.True(form.ManilaButton3.Visible && form.PictureBox10.Visible);
            Assert.False(form.ManilaButton4.Visible || form.PictureBox11.Visible);
            form.Close();
        }

        [Fact]
        public void StartCapsCarriersAtSix()
        {
            Form1 form = Start(0, 9);
            Assert.True(form.ManilaButton6.Visible);
            Assert.Equal("Carrier 6", form.ManilaButton6.Text);
            form.Close();
        }

        [Fact]
        public void FirstRunOneAdvancesToTwoAndCloses()
        {
            // With FirstRun 1, the form is expected to be disposed as soon as Show returns, with
            // FirstRun raised to 2.
            Form1 form = Start(1, 2);
            Assert.True(form.IsDisposed);
            Assert.Equal(2, Registry.LocalMachine.OpenSubKey(@"Software\galtalio\Prov").GetValue("FirstRun"));
        }

        [Fact]
        public void FirstRunTwoDeletesTheStartupShortcut()
        {
            Device.Reset();
            string link = Path.Combine(Device.Dir, "Windows", "Startup", "Provisioning.lnk");
            Directory.CreateDirectory(Path.GetDirectoryName(link));
            File.WriteAllText(link, "");
            Form1 form = Start(2, 1);
            Assert.False(File.Exists(link));
            form.Close();
        }

        [Fact]
        public void ChooseChecksTheTappedRowAndStoresItForCommit()
        {
            Form1 form = Start(0, 3);
            // Tapping row 2 and then row 1 stores 2 and then 1, so the latest tap replaces the
            // earlier choice. The two rows' images must differ after a tap.
            Device.Tap(form.PictureBox9);
            Assert.Equal(2, Carrier());
            Assert.NotSame(form.PictureBox8.Image, form.PictureBox9.Image);
            Device.Tap(form.PictureBox8);
            Assert.Equal(1, Carrier());
            form.Close();
        }

        [Fact]
        public void CommitInstallsTheChosenPackageAndResetsOnYes()
        {
            Form1 form = Start(0, 3);
            Device.Tap(form.PictureBox9);
            // Two answers are supplied, and exactly two dialog texts are expected.
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, DialogResult.Yes))
            {
                form.MenuItem2.PerformClick();
                Assert.Equal(2, dialogs.Texts.Count);
            }
            Assert.Equal("carrier2\n", Device.Read("installed.txt"));
            // The test checks only that power.txt holds this flags value.
            Assert.Contains("flags=0x00800000", Device.Read("power.txt"));
            Assert.False(form.IsDisposed);
            form.Close();
        }

        [Fact]
        public void CommitWithAMissingPackageShowsTheErrorAndClosesOnNo()
        {
            Form1 form = Start(0, 3);
            Device.Tap(form.PictureBox10);
            // Row 3's package was never written, so three dialogs are expected. The third asks
            // about a soft reset and is answered No, after which nothing is installed, nothing is
            // written to power.txt and the form is closed.
            using (Dialogs dialogs = new Dialogs(DialogResult.OK, DialogResult.OK, DialogResult.No))
            {
                form.MenuItem2.PerformClick();
                Assert.Equal(3, dialogs.Texts.Count);
                Assert.Equal("Do you want to soft reset now?", dialogs.Texts[2]);
            }
            Assert.Equal("", Device.Read("installed.txt") + Device.Read("power.txt"));
            Assert.True(form.IsDisposed);
        }

        [Fact]
        public void AboutOpensTheAboutForm()
        {
            Form1 form = Start(0, 1);
            form.MenuItem1.PerformClick();
            Assert.True(global::DaldaVex.My.MyProject.Forms.aboutme.Visible);
            global::DaldaVex.My.MyProject.Forms.aboutme.Close();
            form.Close();
        }
    }
}

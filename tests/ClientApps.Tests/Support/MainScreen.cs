using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ClientApps.Tests.VVM;
using Microsoft.Win32;
using Microsoft.WindowsMobile.Status;
using VVM;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// VVM's main screen started in the test process as Program.Main starts it, and driven as the
    /// phone and its user would: menu, keys, state.txt, SMS and the window manager's activation.
    /// Exceptions out of the screen's handlers leave Until, as they leave Application.Run in Main.
    /// </summary>
    public static class MainScreen
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private const BindingFlags Static = BindingFlags.NonPublic | BindingFlags.Static;

        /// <summary>The screen started last, until it is retired.</summary>
        public static CallListWide3 Form;

        /// <summary>
        /// The host's mailbox on a phone with the PIN stored and Ann Lee (5550100111) a contact,
        /// once its messages are downloaded.
        /// </summary>
        public static CallListWide3 Start(GatewayHost host, bool loadedBySms = false)
        {
            host.PrepareDevice();
            File.WriteAllText(Path.Combine(Device.Dir, "contacts.txt"), "ItemId=1; FirstName=Ann; LastName=Lee; MobileTelephoneNumber=(555) 010-0111\n");
            if (Directory.Exists(Utils.AppFolderLoc))
                Directory.Delete(Utils.AppFolderLoc, true);
            Registry.CurrentUser.CreateSubKey(@"ControlPanel\Volume").SetValue("Volume", -1);
            RegistryStore.SetPasswordPolicyAccepted();
            RegistryStore.SetPin(GatewayHost.Pin);
            Show(loadedBySms);
            if (!Until(() => Form.vmItems.All(i => i.CanPlay)))
                throw new TimeoutException("The messages were not downloaded.");
            return Form;
        }

        /// <summary>
        /// Starts a screen as Program.Main does, on the device as it is, after retiring the one
        /// before. The process-wide menu and phone state start as a new process finds them: the
        /// earpiece route, and state watchers that take state.txt as it is now; else a change that
        /// an earlier test left reaches this screen late or, raised while no screen listens, never.
        /// </summary>
        public static CallListWide3 Show(bool loadedBySms = false)
        {
            Retire();
            foreach (FieldInfo field in typeof(global::VVM.State).GetFields(Static))
            {
                SystemState watcher = field.GetValue(null) as SystemState;
                if (watcher != null)
                    watcher.GetType().GetField("value", Hidden).SetValue(watcher, typeof(SystemState).GetProperty(Field<SystemProperty>(watcher, "property").ToString()).GetValue(null));
            }
            MenuBuilder.AudioSetting = AudioOutput.UseEarpiece;
            DurationCache.Load();
            try
            {
                Until(() => { Form = new CallListWide3(loadedBySms); Form.Show(); return true; });
            }
            catch
            {
                SplashManager.Hide();
                Retire();
                throw;
            }
            return Form;
        }

        /// <summary>
        /// Disposing a screen ends the process (as on the phone), so a screen is retired instead:
        /// hidden, its player stopped, and its SMS interceptor, player and downloads ended as its
        /// Disposed handler ends them (the download under way is waited for); every handler is
        /// dropped from the static menu and phone-state events (screens are their only
        /// subscribers), and the bubble is hidden and forgotten with its View handlers.
        /// </summary>
        public static void Retire()
        {
            if (Form != null)
            {
                if (!Form.IsDisposed)
                    Form.Hide();
                Field<IPlayerController>(Form, "_playercontroller").Stop();
                foreach (string part in new[] { "smsIntercept", "_playercontroller", "fileManager" })
                    Field<IDisposable>(Form, part).Dispose();
                // It writes into the app folder, which the next start empties.
                object files = Field<object>(Form, "fileManager");
                SpinWait.SpinUntil(() => !Field<bool>(files, "_running"), 10000);
            }
            Form = null;
            foreach (FieldInfo field in typeof(MenuBuilder).GetFields(Static).Concat(typeof(global::VVM.State).GetFields(Static)))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
            }
            if (BubbleForm != null)
                BubbleForm.Hide();
            typeof(Bubble).GetField("ctlNotify", Static).SetValue(null, null);
        }

        public static T Field<T>(object owner, string name)
        {
            return (T)owner.GetType().GetField(name, Hidden).GetValue(owner);
        }

        /// <summary>Calls a control's protected OnX method, as the input it stands for would.</summary>
        public static void Raise(Control control, string method, EventArgs args)
        {
            control.GetType().GetMethod(method, Hidden).Invoke(control, new object[] { args });
        }

        /// <summary>What the window manager does when another window comes forward or this one does.</summary>
        public static void Activate(bool front)
        {
            Raise(Form, front ? "OnActivated" : "OnDeactivate", EventArgs.Empty);
        }

        /// <summary>The main menu's item found by its texts, each at any depth below the one before.</summary>
        public static MenuItem Item(params string[] path)
        {
            return FormSteps.Item(MenuBuilder.Menu, path);
        }

        public static void Click(params string[] path)
        {
            Item(path).PerformClick();
        }

        /// <summary>Runs the message loop until done is true, or for at most the given seconds.</summary>
        public static bool Until(Func<bool> done, double seconds = 10)
        {
            ThreadExceptionEventHandler rethrow = (sender, e) => { throw e.Exception; };
            Application.ThreadException += rethrow;
            try
            {
                for (DateTime end = DateTime.Now.AddSeconds(seconds); !done(); Thread.Sleep(10))
                {
                    if (DateTime.Now > end)
                        return false;
                    Application.DoEvents();
                }
                return true;
            }
            finally
            {
                Application.ThreadException -= rethrow;
            }
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>Sets one Name=0/1 line of state.txt.</summary>
        public static void State(string name, bool on)
        {
            string path = Path.Combine(Device.Dir, "state.txt");
            string[] lines = File.ReadAllLines(path).Where(l => !l.StartsWith(name + "=")).ToArray();
            File.WriteAllLines(path, lines.Concat(new[] { name + "=" + (on ? "1" : "0") }));
        }

        /// <summary>Drops an SMS into the inbox as the phone receives one.</summary>
        public static void Sms(string body)
        {
            string name = Path.Combine(Directory.CreateDirectory(Path.Combine(Device.Dir, "sms", "inbox")).FullName, "test-" + DateTime.Now.Ticks);
            File.WriteAllText(name + ".tmp", body);
            File.Move(name + ".tmp", name);
        }

        /// <summary>The notification bubble while it shows.</summary>
        public static Form BubbleForm
        {
            get { return Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.Text == "Visual Voice Mail"); }
        }

        public static string BubbleText
        {
            get { return BubbleForm == null ? null : BubbleForm.Controls.OfType<Label>().Last().Text; }
        }
    }
}

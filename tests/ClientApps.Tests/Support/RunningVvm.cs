using System;
using System.IO;
using System.Linq;
using System.Reflection;
using System.Threading;
using System.Windows.Forms;
using ClientApps.Tests.VVM;
using Microsoft.Win32;
using VVM;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// VVM's main form as Program.Main starts it, logged in (stored PIN) to a GatewayHost mailbox of
    /// one message whose notification SMS go to the device inbox. The test plays the phone: it edits
    /// state.txt, drops SMS and, as there is no window manager, tells the form it went to the
    /// background or came forward. Exceptions out of the form's handlers leave Until, as they leave
    /// Application.Run in Program.Main. The real Dispose ends the process, so Dispose retires the
    /// form instead: hidden, its interceptor off, its handlers off the shared static events.
    /// </summary>
    public sealed class RunningVvm : IDisposable
    {
        public readonly GatewayHost Host = new GatewayHost();
        public readonly CallListWide3 Form;

        public RunningVvm(string caller = "5550100111", bool loadedBySms = false)
        {
            foreach (CallListWide3 old in Application.OpenForms.OfType<CallListWide3>().ToArray())
            {
                Retire(old);
            }
            Host.AddMessage(3, caller);
            Host.PrepareDevice();
            Host.Gateway.InboxFolder = Path.Combine(Device.Dir, "sms", "inbox");
            Directory.CreateDirectory(Host.Gateway.InboxFolder);
            if (Directory.Exists(Utils.AppFolderLoc))
            {
                Directory.Delete(Utils.AppFolderLoc, true);
            }
            Registry.CurrentUser.CreateSubKey(@"ControlPanel\Volume").SetValue("Volume", -1);
            RegistryStore.SetPasswordPolicyAccepted();
            RegistryStore.SetPin(GatewayHost.Pin);
            Form bubble = Bubble;
            if (bubble != null)
            {
                bubble.Hide();
            }
            Form = new CallListWide3(loadedBySms);
            // Show runs Load; through Until its exceptions reach the test.
            Until(() => { Form.Show(); return true; });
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
            string name = Path.Combine(Device.Dir, "sms", "inbox", "test-" + DateTime.Now.Ticks);
            File.WriteAllText(name + ".tmp", body);
            File.Move(name + ".tmp", name);
        }

        /// <summary>Runs the message loop until done is true, or for at most the given seconds.</summary>
        public static bool Until(Func<bool> done, double seconds = 10)
        {
            ThreadExceptionEventHandler rethrow = (sender, e) => { throw e.Exception; };
            Application.ThreadException += rethrow;
            try
            {
                DateTime end = DateTime.Now.AddSeconds(seconds);
                while (!done())
                {
                    if (DateTime.Now > end)
                    {
                        return false;
                    }
                    Application.DoEvents();
                    Thread.Sleep(20);
                }
                return true;
            }
            finally
            {
                Application.ThreadException -= rethrow;
            }
        }

        /// <summary>The notification bubble while it shows.</summary>
        public static Form Bubble
        {
            get { return Application.OpenForms.OfType<Form>().FirstOrDefault(f => f.Visible && f.Text == "Visual Voice Mail"); }
        }

        public static string BubbleText
        {
            get { return Bubble == null ? null : Bubble.Controls.OfType<Label>().Last().Text; }
        }

        /// <summary>What the window manager does when another window comes forward or this one does.</summary>
        public void Activate(bool front)
        {
            typeof(Form).GetMethod(front ? "OnActivated" : "OnDeactivate", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(Form, new object[] { EventArgs.Empty });
        }

        /// <summary>The menu item of that text, at any depth.</summary>
        public MenuItem Item(string text)
        {
            Func<Menu, MenuItem> find = null;
            find = m => m.MenuItems.Cast<MenuItem>().Select(i => i.Text == text ? i : find(i)).FirstOrDefault(i => i != null);
            return find(Form.Menu);
        }

        private static void Retire(CallListWide3 form)
        {
            form.Hide();
            ((IDisposable)typeof(CallListWide3).GetField("smsIntercept", BindingFlags.NonPublic | BindingFlags.Instance).GetValue(form)).Dispose();
            foreach (Type type in new[] { typeof(global::VVM.State), typeof(MenuBuilder) })
            {
                foreach (EventInfo e in type.GetEvents())
                {
                    Delegate handlers = (Delegate)type.GetField(e.Name, BindingFlags.NonPublic | BindingFlags.Static).GetValue(null);
                    foreach (Delegate handler in handlers == null ? new Delegate[0] : handlers.GetInvocationList())
                    {
                        if (handler.Target == form)
                        {
                            e.RemoveEventHandler(null, handler);
                        }
                    }
                }
            }
        }

        public void Dispose()
        {
            Retire(Form);
            Host.Dispose();
        }
    }
}

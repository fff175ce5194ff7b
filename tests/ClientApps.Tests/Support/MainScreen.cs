using System;
using System.Collections.Generic;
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
    /// VVM's main screen started as Program.Main starts it, on a GatewayHost mailbox with the PIN
    /// stored, and driven as a user would: its menu, keys and info pane.
    /// </summary>
    public static class MainScreen
    {
        private const BindingFlags Hidden = BindingFlags.NonPublic | BindingFlags.Instance;
        private static CallListWide3 last;

        public static CallListWide3 Start(GatewayHost host)
        {
            // Disposing a screen ends the process (as on the phone), so earlier screens stay: their
            // player stops and their handlers are dropped from the static menu and phone-state events.
            if (last != null)
                Field<IPlayerController>(last, "_playercontroller").Stop();
            foreach (FieldInfo field in typeof(MenuBuilder).GetFields(BindingFlags.NonPublic | BindingFlags.Static)
                .Concat(typeof(State).GetFields(BindingFlags.NonPublic | BindingFlags.Static)))
            {
                if (typeof(Delegate).IsAssignableFrom(field.FieldType))
                    field.SetValue(null, null);
            }
            host.PrepareDevice();
            File.WriteAllText(Path.Combine(Device.Dir, "contacts.txt"), "ItemId=1; FirstName=Ann; LastName=Lee; MobileTelephoneNumber=(555) 010-0111\n");
            if (Directory.Exists(Utils.AppFolderLoc))
                Directory.Delete(Utils.AppFolderLoc, true);
            Registry.CurrentUser.CreateSubKey(@"ControlPanel\Volume").SetValue("Volume", -1);
            RegistryStore.SetPasswordPolicyAccepted();
            RegistryStore.SetPin(GatewayHost.Pin);
            DurationCache.Load();
            CallListWide3 form = new CallListWide3(false);
            ThreadExceptionEventHandler rethrow = (sender, e) => { throw e.Exception; };
            Application.ThreadException += rethrow;
            try
            {
                form.Show();
            }
            finally
            {
                Application.ThreadException -= rethrow;
            }
            if (!Pump(() => form.vmItems.All(i => i.CanPlay)))
                throw new TimeoutException("The messages were not downloaded.");
            return last = form;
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

        /// <summary>The main menu's item of that text, at any depth.</summary>
        public static MenuItem Item(string text)
        {
            Stack<MenuItem> items = new Stack<MenuItem>(MenuBuilder.Menu.MenuItems.Cast<MenuItem>());
            while (items.Peek().Text != text)
            {
                MenuItem item = items.Pop();
                foreach (MenuItem child in item.MenuItems)
                    items.Push(child);
            }
            return items.Peek();
        }

        public static void Click(string text)
        {
            Item(text).PerformClick();
        }

        public static bool Pump(Func<bool> done, double seconds = 10)
        {
            DateTime end = DateTime.Now.AddSeconds(seconds);
            while (!done() && DateTime.Now < end)
            {
                Application.DoEvents();
                Thread.Sleep(10);
            }
            return done();
        }

        public static IEnumerable<Control> All(Control parent)
        {
            return parent.Controls.Cast<Control>().SelectMany(c => new[] { c }.Concat(All(c)));
        }

        /// <summary>Answers the first visible form of that class from inside its modal loop.</summary>
        public static IDisposable When(string formClass, Action<Form> answer)
        {
            System.Windows.Forms.Timer timer = new System.Windows.Forms.Timer { Interval = 50 };
            timer.Tick += (sender, e) =>
            {
                Form form = Application.OpenForms.Cast<Form>().FirstOrDefault(f => f.Visible && f.GetType().Name == formClass);
                if (form != null)
                {
                    timer.Stop();
                    answer(form);
                }
            };
            timer.Start();
            return timer;
        }
    }
}

using System;
using System.IO;
using System.Reflection;
using System.Windows.Forms;

namespace ClientApps.Tests.Support
{
    /// <summary>
    /// The tests' device folder ($DEVICE_DIR from test.runsettings) and small UI drivers.
    /// </summary>
    public static class Device
    {
        public static readonly string Dir = Environment.GetEnvironmentVariable("DEVICE_DIR");

        /// <summary>Empties the device folder (but the registry) and points \Windows (/Windows) into it.</summary>
        public static void Reset()
        {
            // Mono keeps registry keys in memory: the registry stays, tests clear their keys through it.
            Directory.CreateDirectory(Dir);
            foreach (string entry in Directory.GetFileSystemEntries(Dir))
            {
                string name = Path.GetFileName(entry);
                if (name != "registry" && name != "home")
                {
                    if (Directory.Exists(entry)) Directory.Delete(entry, true); else File.Delete(entry);
                }
            }
            Directory.CreateDirectory(Path.Combine(Dir, "Windows"));
            Directory.CreateDirectory(Path.Combine(Dir, "home"));
            System.Diagnostics.Process.Start("ln", "-sfn " + Path.Combine(Dir, "Windows") + " /Windows").WaitForExit();
            Directory.SetCurrentDirectory(Dir);
        }

        public static string Read(string name)
        {
            string path = Path.Combine(Dir, name);
            return File.Exists(path) ? File.ReadAllText(path) : "";
        }

        /// <summary>Raises a control's Click as a tap would.</summary>
        public static void Tap(Control control)
        {
            typeof(Control).GetMethod("OnClick", BindingFlags.NonPublic | BindingFlags.Instance).Invoke(control, new object[] { EventArgs.Empty });
        }
    }
}

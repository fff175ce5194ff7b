using System;
using System.Diagnostics;
using System.IO;
using System.Reflection;
using System.Windows.Forms;
using Microsoft.WindowsCE.Forms;
using TaskFacade.Config;

namespace TaskFacade
{
    public static class Program
    {
        public static SystemParameters SystemParameters { get; private set; }

        public static Settings Settings { get; private set; }

        public static MainForm MainForm { get; private set; }

        [STAThread]
        public static void Main()
        {
            string folder = Path.GetDirectoryName(Assembly.GetExecutingAssembly().GetModules()[0].FullyQualifiedName);

            if (Start(folder, SystemSettings.Platform))
            {
                Application.Run(MainForm);
                Settings.Dispose();
            }
        }

        /// <summary>
        /// Builds the system parameters (the settings read them while loading), opens log.txt in
        /// the folder, loads the settings and creates the main form. Returns false when the
        /// settings fail to load (Settings.Load has told the user).
        /// </summary>
        public static bool Start(string folder, WinCEPlatform platform)
        {
            SystemParameters = new SystemParameters(folder, platform, Screen.PrimaryScreen.WorkingArea);

            Trace.Listeners.Add(new TextWriterTraceListener(Path.Combine(folder, "log.txt"), "log"));
            Trace.AutoFlush = true;

            Settings = Settings.Load();
            if (Settings == null)
            {
                return false;
            }

            MainForm = new MainForm();
            return true;
        }
    }
}

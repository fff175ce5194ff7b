/*
 * Appends timestamped lines to a log file beside the executable, only while Enabled is true; each
 * call reopens the file, writes one line, flushes and closes it, so no handle stays open between
 * calls.
 */
using System;
using System.IO;
using System.Reflection;

namespace VVM
{
    public static class Logger
    {
		static TextWriter writer;

		static bool enabled = false;
		public static bool Enabled { get { return enabled; } set { enabled = value; } }

		static void CheckFile()
		{
			// The log file sits next to the executable.
			String filename = Path.Combine(Path.GetDirectoryName(Assembly.GetExecutingAssembly().Location), "outputlog.txt");

			if (File.Exists(filename))
				writer = File.AppendText(filename);
			else
				writer = File.CreateText(filename);
		}

		public static void WriteLine(string message)
		{
			if (!enabled)
				return;

			CheckFile();
			// hh is the 12-hour clock with no AM/PM, so 1 AM and 1 PM both print as 01.
			writer.WriteLine(String.Format("{0}-{1}", DateTime.Now.ToString("hh:mm:ss"), message));
			writer.Flush();
			writer.Close();
		}

		public static void WriteLine(string format, params object[] args)
		{
			WriteLine(String.Format(format, args));
		}
    }
}

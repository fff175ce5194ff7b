// Stand-in helper: the phone's state lives in the device folder named by $DEVICE_DIR (the start
// script sets it up; the current folder when unset). Every file there is plain text.
using System;
using System.Collections.Generic;
using System.IO;

namespace Microsoft.WindowsMobile
{
    internal static class DeviceFolder
    {
        public static string PathOf(string name)
        {
            string dir = Environment.GetEnvironmentVariable("DEVICE_DIR");
            return Path.Combine(string.IsNullOrEmpty(dir) ? "." : dir, name);
        }

        /// <summary>
        /// The Name=value lines of state.txt; an absent file holds no values.
        /// </summary>
        public static Dictionary<string, string> ReadState()
        {
            Dictionary<string, string> values = new Dictionary<string, string>();
            string path = PathOf("state.txt");
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int equals = line.IndexOf('=');
                    if (equals > 0)
                        values[line.Substring(0, equals).Trim()] = line.Substring(equals + 1).Trim();
                }
            }
            return values;
        }

        /// <summary>
        /// Appends one line to a record file of the device folder.
        /// </summary>
        public static void Record(string name, string line)
        {
            string path = PathOf(name);
            Directory.CreateDirectory(Path.GetDirectoryName(path));
            File.AppendAllText(path, line.Replace("\r", " ").Replace("\n", " ") + "\n");
        }
    }
}

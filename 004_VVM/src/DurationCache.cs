using System.Collections.Generic;
using System.Globalization;
using System.IO;

namespace VVM
{
    /// <summary>
    /// Message lengths measured by the player, by message ID, kept in durations.txt beside the
    /// cached list as "id=seconds" lines.
    /// </summary>
    public static class DurationCache
    {
        private static Dictionary<int, double> _durations = new Dictionary<int, double>();

        private static string FileName
        {
            get { return Path.Combine(Utils.AppFolderLoc, "durations.txt"); }
        }

        /// <summary>
        /// Lines that are not "id=seconds" are skipped.
        /// </summary>
        public static void Load()
        {
            _durations.Clear();
            if (!File.Exists(FileName))
                return;

            foreach (string line in File.ReadAllLines(FileName))
            {
                string[] parts = line.Split('=');
                int id;
                double seconds;
                if (parts.Length == 2 && int.TryParse(parts[0], out id) &&
                    double.TryParse(parts[1], NumberStyles.Float, CultureInfo.InvariantCulture, out seconds))
                {
                    _durations[id] = seconds;
                }
            }
        }

        public static void Save()
        {
            List<string> lines = new List<string>();
            foreach (KeyValuePair<int, double> pair in _durations)
            {
                lines.Add(pair.Key.ToString() + "=" + pair.Value.ToString(CultureInfo.InvariantCulture));
            }
            Directory.CreateDirectory(Utils.AppFolderLoc);
            File.WriteAllLines(FileName, lines.ToArray());
        }

        /// <summary>
        /// The measured length of the message, else the given one.
        /// </summary>
        public static int GetItem(int id, int duration)
        {
            double seconds;
            return _durations.TryGetValue(id, out seconds) ? (int)seconds : duration;
        }

        public static void SetItem(int id, double seconds)
        {
            _durations[id] = seconds;
        }
    }
}

// Part of the stand-in for the carrier's voicemail web service: one mailbox, the folder
// DATA/<MDN>/ with mailbox.txt (Name=value lines: Pin, Location, Capacity, and LastMID, the last
// message number given out) and, per message, <MID>.wav and <MID>.txt (see VoiceMessage).
// Everything is read afresh on each request, so files edited by hand count at once.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text;
using System.Text.RegularExpressions;

namespace VoiceMailGateway
{
    public class Mailbox
    {
        public readonly string Mdn;
        public readonly string Folder;
        private readonly Dictionary<string, string> values;

        private Mailbox(string mdn, string folder)
        {
            Mdn = mdn;
            Folder = folder;
            values = ReadValues(Path.Combine(folder, "mailbox.txt"));
        }

        public string Pin
        {
            get { return Value(values, "Pin", ""); }
        }

        public string Location
        {
            get { return Value(values, "Location", "1"); }
        }

        public int Capacity
        {
            get { return int.Parse(Value(values, "Capacity", "40")); }
        }

        /// <summary>
        /// Null when the number has no mailbox.
        /// </summary>
        public static Mailbox Open(string data, string mdn)
        {
            string folder = Path.Combine(data, mdn);
            if (!Regex.IsMatch(mdn, "^[0-9]+$") || !File.Exists(Path.Combine(folder, "mailbox.txt")))
            {
                return null;
            }
            return new Mailbox(mdn, folder);
        }

        public static void Create(string data, string mdn, string pin, int capacity)
        {
            string folder = Path.Combine(data, mdn);
            Directory.CreateDirectory(folder);
            Dictionary<string, string> v = new Dictionary<string, string>();
            v["Pin"] = pin;
            v["Location"] = "1";
            v["Capacity"] = capacity.ToString();
            WriteValues(Path.Combine(folder, "mailbox.txt"), v);
        }

        /// <summary>
        /// Every <MID>.wav of the folder, newest first (by Time, then MID).
        /// </summary>
        public List<VoiceMessage> Messages
        {
            get
            {
                List<VoiceMessage> list = new List<VoiceMessage>();
                foreach (string file in Directory.GetFiles(Folder, "*.wav"))
                {
                    int id;
                    if (int.TryParse(Path.GetFileNameWithoutExtension(file), NumberStyles.None, CultureInfo.InvariantCulture, out id))
                    {
                        list.Add(new VoiceMessage(this, id));
                    }
                }
                list.Sort((a, b) => a.Time != b.Time ? b.Time.CompareTo(a.Time) : b.ID.CompareTo(a.ID));
                return list;
            }
        }

        public VoiceMessage Get(string mid)
        {
            int id;
            if (!int.TryParse(mid, NumberStyles.None, CultureInfo.InvariantCulture, out id) || !File.Exists(Path.Combine(Folder, id + ".wav")))
            {
                throw new GatewayFault(111, "No such message: " + mid);
            }
            return new VoiceMessage(this, id);
        }

        /// <summary>
        /// Stores a new message under a number never given out in this mailbox before.
        /// </summary>
        public VoiceMessage Add(byte[] audio, string caller, bool urgent, bool isPrivate)
        {
            int id = int.Parse(Value(values, "LastMID", "0"));
            foreach (VoiceMessage m in Messages)
            {
                id = Math.Max(id, m.ID);
            }
            id++;
            values["LastMID"] = id.ToString();
            WriteValues(Path.Combine(Folder, "mailbox.txt"), values);

            VoiceMessage message = new VoiceMessage(this, id);
            message.Caller = caller;
            message.Time = DateTime.Now;
            message.Urgent = urgent;
            message.Private = isPrivate;
            message.Save();
            File.WriteAllBytes(message.AudioPath, audio);
            return message;
        }

        internal static Dictionary<string, string> ReadValues(string path)
        {
            Dictionary<string, string> v = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);
            if (File.Exists(path))
            {
                foreach (string line in File.ReadAllLines(path))
                {
                    int eq = line.IndexOf('=');
                    if (eq > 0)
                    {
                        v[line.Substring(0, eq).Trim()] = line.Substring(eq + 1).Trim();
                    }
                }
            }
            return v;
        }

        internal static void WriteValues(string path, Dictionary<string, string> v)
        {
            StringBuilder sb = new StringBuilder();
            foreach (KeyValuePair<string, string> pair in v)
            {
                sb.Append(pair.Key).Append('=').Append(pair.Value).Append('\n');
            }
            File.WriteAllText(path, sb.ToString());
        }

        internal static string Value(Dictionary<string, string> v, string name, string fallback)
        {
            string value;
            return v.TryGetValue(name, out value) && value.Length > 0 ? value : fallback;
        }
    }
}

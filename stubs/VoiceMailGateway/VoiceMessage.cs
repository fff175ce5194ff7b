// Part of the stand-in for the carrier's voicemail web service: one message of a mailbox,
// <MID>.wav (the audio; its header gives the duration) and <MID>.txt (Name=value lines: Caller,
// Time as yyyy-MM-ddTHH:mm:ss, Read, Saved, Urgent, Private as y/n, Type as Voice, Fax, ...).
// A missing .txt or value means: no caller, the WAV's file time, n, Voice.
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Security.Cryptography;
using System.Text;

namespace VoiceMailGateway
{
    public class VoiceMessage
    {
        public const string TimeFormat = "yyyy-MM-ddTHH:mm:ss";

        public readonly Mailbox Box;
        public readonly int ID;
        public string Caller;
        public DateTime Time;
        public bool Read;
        public bool Saved;
        public bool Urgent;
        public bool Private;
        public string Type;

        public VoiceMessage(Mailbox box, int id)
        {
            Box = box;
            ID = id;
            Dictionary<string, string> v = Mailbox.ReadValues(InfoPath);
            Caller = Mailbox.Value(v, "Caller", "");
            if (!DateTime.TryParseExact(Mailbox.Value(v, "Time", ""), TimeFormat, CultureInfo.InvariantCulture, DateTimeStyles.None, out Time))
            {
                Time = File.GetLastWriteTime(AudioPath);
            }
            Read = Mailbox.Value(v, "Read", "n") == "y";
            Saved = Mailbox.Value(v, "Saved", "n") == "y";
            Urgent = Mailbox.Value(v, "Urgent", "n") == "y";
            Private = Mailbox.Value(v, "Private", "n") == "y";
            Type = Mailbox.Value(v, "Type", "Voice");
        }

        public string AudioPath
        {
            get { return Path.Combine(Box.Folder, ID + ".wav"); }
        }

        private string InfoPath
        {
            get { return Path.Combine(Box.Folder, ID + ".txt"); }
        }

        public int Duration
        {
            get { return Wav.Duration(File.ReadAllBytes(AudioPath)); }
        }

        /// <summary>
        /// Stable id of the message (mailbox, MID and time), as the list and the notification SMS carry it.
        /// </summary>
        public string Md5Id
        {
            get
            {
                using (MD5 md5 = MD5.Create())
                {
                    byte[] hash = md5.ComputeHash(Encoding.UTF8.GetBytes(Box.Mdn + "/" + ID + "/" + Time.ToString(TimeFormat, CultureInfo.InvariantCulture)));
                    return BitConverter.ToString(hash).Replace("-", "").ToLowerInvariant();
                }
            }
        }

        public void Save()
        {
            Dictionary<string, string> v = new Dictionary<string, string>();
            v["Caller"] = Caller;
            v["Time"] = Time.ToString(TimeFormat, CultureInfo.InvariantCulture);
            v["Read"] = Read ? "y" : "n";
            v["Saved"] = Saved ? "y" : "n";
            v["Urgent"] = Urgent ? "y" : "n";
            v["Private"] = Private ? "y" : "n";
            v["Type"] = Type;
            Mailbox.WriteValues(InfoPath, v);
        }

        public void Delete()
        {
            File.Delete(AudioPath);
            File.Delete(InfoPath);
        }
    }
}

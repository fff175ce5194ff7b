using System;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using System.Xml;
using Microsoft.WindowsMobile.PocketOutlook;

namespace VVM
{
    /// <summary>
    /// One message of the list reply, read from its VoiceMail node (MID, MD5ID, CallerID, Time,
    /// Duration, Read, Urgent, Private, Type). Two items are equal when their message IDs are.
    /// </summary>
    public class VoiceMailItem
    {
        public VoiceMailItem(XmlNode node)
        {
            ID = int.Parse(node["MID"].InnerText);
            MD5ID = Text(node, "MD5ID");
            CallerID = Text(node, "CallerID");
            Time = DateTime.Parse(Text(node, "Time"), CultureInfo.InvariantCulture);
            string duration = Text(node, "Duration");
            Duration = duration == "" ? 0 : int.Parse(duration);
            Read = Text(node, "Read") == "y";
            Urgency = Text(node, "Urgent") == "y";
            Private = Text(node, "Private") == "y";
            // A type the client does not know stays Unknown.
            string typeName = Text(node, "Type");
            TypeOfVoiceMail = VoiceMailType.Unknown;
            foreach (VoiceMailType type in Enum.GetValues(typeof(VoiceMailType)))
            {
                if (string.Compare(type.ToString(), typeName, true) == 0)
                {
                    TypeOfVoiceMail = type;
                }
            }
            TypeOfNumber = PhoneNumberType.Unlisted;
            SetIcon();
        }

        public int ID { get; private set; }
        public string MD5ID { get; private set; }
        public string CallerID { get; private set; }
        public DateTime Time { get; private set; }
        /// <summary>
        /// Length in seconds.
        /// </summary>
        public int Duration { get; set; }
        public bool Read { get; set; }
        public bool Urgency { get; private set; }
        public bool Private { get; private set; }
        public VoiceMailType TypeOfVoiceMail { get; private set; }
        /// <summary>
        /// The matching Outlook contact, or null for an unknown caller.
        /// </summary>
        public Contact Contact { get; set; }
        public PhoneNumberType TypeOfNumber { get; set; }
        public MessageFileStatus DownloadStatus { get; set; }
        /// <summary>
        /// Set by SetIcon, which the owner calls again after changing Read.
        /// </summary>
        public VoiceMailIcon Icon { get; private set; }

        /// <summary>
        /// Where MessageFileManager keeps the message's audio.
        /// </summary>
        public string FilePath
        {
            get { return Path.Combine(Utils.AppFolderLoc, ID.ToString() + ".wav"); }
        }

        /// <summary>
        /// The contact's name, else the caller's number as "(555) 010-0111".
        /// </summary>
        public string DisplayText
        {
            get
            {
                if (Contact != null)
                {
                    string name = string.IsNullOrEmpty(Contact.FileAs) ? (Contact.FirstName + " " + Contact.LastName).Trim() : Contact.FileAs;
                    if (name != "")
                    {
                        return name;
                    }
                }
                return Utils.FormatPhoneNumber(CallerID);
            }
        }

        /// <summary>
        /// True once the audio has been downloaded. The file appears only when complete.
        /// </summary>
        public bool CanPlay
        {
            get { return File.Exists(FilePath); }
        }

        /// <summary>
        /// A number that can be called back or stored: ten digits, with or without a leading 1.
        /// </summary>
        public bool IsValidPhoneNumber
        {
            get { return Regex.IsMatch(CallerID, @"^1?[0-9]{10}$"); }
        }

        public void SetIcon()
        {
            if (TypeOfVoiceMail != VoiceMailType.Voice)
                Icon = VoiceMailIcon.System;
            else if (Urgency && !Read)
                Icon = VoiceMailIcon.Urgent;
            else if (Private)
                Icon = VoiceMailIcon.Private;
            else
                Icon = Read ? VoiceMailIcon.Opened : VoiceMailIcon.Unopened;
        }

        public override bool Equals(object obj)
        {
            VoiceMailItem other = obj as VoiceMailItem;
            return other != null && other.ID == ID;
        }

        public override int GetHashCode()
        {
            return ID;
        }

        /// <summary>
        /// The text of a child element, "" when it is missing.
        /// </summary>
        private static string Text(XmlNode node, string name)
        {
            XmlElement element = node[name];
            return element == null ? "" : element.InnerText.Trim();
        }
    }
}

/*
 * Checks VVM's rules on data built in memory, with no gateway or form involved. It covers
 * list-reply XML turned into VoiceMailItem objects, VoiceMailCollection sort orders, notification
 * SMS parsing against the known message ids, DurationCache's file round trip, Quota's percentage
 * and the PIN length rule. Reply wraps a fragment in a VoiceMailList root, and Item uses it to
 * build one item from a VoiceMail node, so every item here is read the way a list reply is read.
 * xUnit makes a new instance for each test, so the constructor's reset runs before every one.
 */
using System;
using System.IO;
using System.Linq;
using System.Text;
using System.Xml;
using ClientApps.Tests.Support;
using Microsoft.WindowsMobile.PocketOutlook;
using VVM;
using VVM.Exceptions;
using Xunit;

namespace ClientApps.Tests.VVM
{
    /// <summary>
    /// The rules under VVM's jobs: messages read from the list reply, their sort orders, the
    /// notification SMS, the duration cache, the quota and the PIN.
    /// </summary>
    [Collection("UI")]
    public class RulesTests
    {
        public RulesTests()
        {
            Device.Reset();
            // File.AppendAllText in the duration test writes into this folder and does not create
            // it.
            Directory.CreateDirectory(Utils.AppFolderLoc);
        }

        private static XmlDocument Reply(string body)
        {
            XmlDocument doc = new XmlDocument();
            doc.LoadXml("<VoiceMailList>" + body + "</VoiceMailList>");
            return doc;
        }

        /// <summary>
        /// The flag letters set the fields: r makes Read "y", u makes Urgent "y" and p makes
        /// Private "y", and any letter absent gives "n". For example, Item(3, ..., "ru") is read
        /// and urgent but not private. The time is joined to one fixed date, Duration is always 12,
        /// and MD5ID is "md5" followed by the id.
        /// </summary>
        private static VoiceMailItem Item(int id, string caller, string time, string flags = "", string type = "Voice", string name = null)
        {
            string xml = string.Format("<VoiceMail><MID>{0}</MID><MD5ID>md5{0}</MD5ID><CallerID>{1}</CallerID><Time>2026-12-13T{2}</Time>" +
                "<Duration>12</Duration><Read>{3}</Read><Urgent>{4}</Urgent><Private>{5}</Private><Type>{6}</Type></VoiceMail>",
                id, caller, time, flags.Contains("r") ? "y" : "n", flags.Contains("u") ? "y" : "n", flags.Contains("p") ? "y" : "n", type);
            VoiceMailItem item = new VoiceMailItem(Reply(xml).SelectSingleNode("//VoiceMail"));
            if (name != null)
            {
                item.Contact = new Contact { FirstName = name };
            }
            return item;
        }

        [Fact]
        public void AnItemIsReadFromItsVoiceMailNode()
        {
            VoiceMailItem item = Item(17, "15550100111", "10:15:00", "u");
            Assert.Equal(17, item.ID);
            Assert.Equal("md517", item.MD5ID);
            Assert.Equal(new DateTime(2026, 12, 13, 10, 15, 0), item.Time);
            Assert.Equal(12, item.Duration);
            Assert.True(item.Urgency && !item.Read && !item.Private && item.IsValidPhoneNumber);
            // An eleven-digit caller with a leading 1 is still shown as a ten-digit number.
            Assert.Equal("(555) 010-0111", item.DisplayText);
            Assert.Equal(VoiceMailIcon.Urgent, item.Icon);
            // SetIcon works Icon out again from the flags; once read, the urgent message shows
            // Opened.
            item.Read = true;
            item.SetIcon();
            Assert.Equal(VoiceMailIcon.Opened, item.Icon);
            // Equality ignores caller and time: the same id, and so here the same MD5ID, is
            // enough.
            Assert.Equal(item, Item(17, "other", "11:00:00"));

            Assert.Equal(VoiceMailIcon.System, Item(1, "5550100111", "10:15:00", "", "Fax").Icon);
            Assert.Equal(VoiceMailType.Unknown, Item(1, "5550100111", "10:15:00", "", "Bogus").TypeOfVoiceMail);
            Assert.False(Item(1, "Private", "10:15:00").IsValidPhoneNumber);
        }

        [Fact]
        public void TheCollectionSortsByEachOrderNewestFirstWithinTies()
        {
            VoiceMailCollection items = new VoiceMailCollection();
            items.Add(Item(1, "5550100111", "08:00:00", "r"));
            items.Add(Item(2, "5550100122", "09:00:00", "p", name: "Bob"));
            items.Add(Item(3, "5550100133", "10:00:00", "ru", name: "Ann"));
            items.Add(Item(4, "5550100144", "11:00:00", "u"));
            // An item equal to one already held is not added a second time, so the count stays at
            // four.
            items.Add(Item(4, "5550100144", "11:00:00"));
            Assert.Equal(4, items.Count);

            Func<SortOrder, int[]> order = o => { items.SortOrder = o; return items.Select(i => i.ID).ToArray(); };
            Assert.Equal(new[] { 4, 3, 2, 1 }, order(SortOrder.ByTime));
            // Numbers shown as "(555) ..." go last, newest first among them.
            Assert.Equal(new[] { 3, 2, 4, 1 }, order(SortOrder.ByCaller));
            // Unheard puts unread 4 and 2 ahead of read 3 and 1, each group newest first; Urgent
            // and Private split the same way on their own flags.
            Assert.Equal(new[] { 4, 2, 3, 1 }, order(SortOrder.ByUnheard));
            Assert.Equal(new[] { 4, 3, 2, 1 }, order(SortOrder.ByUrgent));
            Assert.Equal(new[] { 2, 4, 3, 1 }, order(SortOrder.ByPrivate));
        }

        [Fact]
        public void TheNotificationSmsCountsOnlyUnknownMessages()
        {
            SmsUtil.WriteAllMD5IntoFile(new StringBuilder("-aaa-bbb"));
            SmsUtil.InitVMMD5StringBuilder();
            // Ids aaa and bbb are known from the file, so only ccc counts as new, giving one.
            var sms = SmsUtil.ParseMessage("//VWM NEW-aaa-bbb-ccc");
            Assert.Equal(1, sms.NewMessages);
            Assert.True(SmsUtil.JudgeNewSMSNotification(sms));
            Assert.False(SmsUtil.JudgeNewSMSNotification(SmsUtil.ParseMessage("//VWM NEW-bbb")));

            // Noting the last SMS makes its ids the known ones.
            SmsUtil.WriteAllMD5IntoFile();
            // The last message parsed was NEW-bbb, so now bbb alone is known, and aaa and ccc make
            // two.
            Assert.Equal(2, SmsUtil.ParseMessage("//VWM NEW-aaa-bbb-ccc").NewMessages);

            Assert.Throws<InvalidLoginException>(() => SmsUtil.ParseMessage("//VWM PWD"));
            Assert.Throws<FormatException>(() => SmsUtil.ParseMessage("Hello"));
        }

        [Fact]
        public void DurationsSurviveARestartAndOtherwiseTheParsedOneCounts()
        {
            DurationCache.SetItem(5, 12.6);
            DurationCache.Save();
            File.AppendAllText(Path.Combine(Utils.AppFolderLoc, "durations.txt"), "not a duration\n");
            // Load replaces the unsaved 99 with the saved value and skips the bad line, and 12.6
            // comes back as 12. An unknown id gets the default passed in, 30.
            DurationCache.SetItem(5, 99);
            DurationCache.Load();
            Assert.Equal(12, DurationCache.GetItem(5, 30));
            Assert.Equal(30, DurationCache.GetItem(6, 30));
        }

        [Fact]
        public void QuotaIsCountOverMaxAndZeroWithoutQuota()
        {
            Quota.LoadXml(Reply("<Quota><Count>36</Count><Max>40</Max></Quota>"));
            // 36 of 40 is 90 percent; at 40 of 40 it is 100.
            Assert.Equal(90, Quota.PercentFull);
            Quota.Count = 40;
            Assert.Equal(100, Quota.PercentFull);
            // A reply without a Quota node brings the percentage back to zero.
            Quota.LoadXml(Reply("<VoiceMail/>"));
            Assert.Equal(0, Quota.PercentFull);
        }

        [Fact]
        public void APinIsFourToSevenDigitsAsThePasswordPolicySays()
        {
            // Three digits are too few and eight too many, and a letter fails even at four
            // characters.
            Assert.Equal(new[] { false, true, true, false, false },
                new[] { "123", "1234", "1234567", "12345678", "12a4" }.Select(pin => new UserState { Pin = pin }.IsPinValid()));
        }
    }
}

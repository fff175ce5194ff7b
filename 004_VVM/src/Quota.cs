using System.Xml;

namespace VVM
{
    /// <summary>
    /// How full the mailbox is, from the list reply's &lt;Quota&gt;&lt;Count/&gt;&lt;Max/&gt;&lt;/Quota&gt;.
    /// Count is set again from the shown list after deletes.
    /// </summary>
    public static class Quota
    {
        private static int _max;

        public static int Count { get; set; }

        /// <summary>
        /// Count * 100 / Max; 0 while the mailbox size is not known.
        /// </summary>
        public static int PercentFull
        {
            get { return _max > 0 ? Count * 100 / _max : 0; }
        }

        /// <summary>
        /// A reply without Quota (or without one of its values) leaves that value 0.
        /// </summary>
        public static void LoadXml(XmlDocument document)
        {
            XmlNode quota = document.SelectSingleNode("//VoiceMailList/Quota");
            Count = ReadNumber(quota, "Count");
            _max = ReadNumber(quota, "Max");
        }

        private static int ReadNumber(XmlNode quota, string name)
        {
            XmlNode node = quota == null ? null : quota.SelectSingleNode(name);
            return node == null ? 0 : int.Parse(node.InnerText);
        }
    }
}

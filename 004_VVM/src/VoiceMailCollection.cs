/*
 * Holds voice mail items in one list that also fixes enumeration and indexer order. Setting
 * SortOrder re-sorts the list at once; items added later are appended and are not placed by the
 * current order until SortOrder is set again. Items can be looked up by ID or MD5 value, and
 * unread items can be counted. IsDirty is a plain flag; no method here changes it after the
 * constructor.
 */
using System;
using System.Collections;
using System.Collections.Generic;

namespace VVM
{
    public enum SortOrder
    {
        ByCaller,
        ByTime,
        ByUnheard,
        ByPrivate,
        ByUrgent
    }

    public class VoiceMailCollection : IEnumerable<VoiceMailItem>
    {
        #region Class Members
        /// <summary>
        /// Kept in display order; only Sort reorders it.
        /// </summary>
        private List<VoiceMailItem> _vmItems;

        private SortOrder _sortOrder;
        public SortOrder SortOrder
        {
            get { return _sortOrder; }
            set
            {
                // The field is set before Sort because Sort reads the property; assigning the same
                // value still re-sorts.
                _sortOrder = value;
                Sort();
            }
        }

        private bool _isDirty;
        public bool IsDirty
        {
            get { return _isDirty; }
            set { _isDirty = value; }
        }

        public int Count
        {
            get { return _vmItems.Count; }
        }

        /// <summary>
        /// Read-only; an index outside 0..Count-1 throws ArgumentOutOfRangeException from the list.
        /// </summary>
        public VoiceMailItem this[int index]
        {
            get { return _vmItems[index]; }
        }

        #endregion

        #region Construction
        public VoiceMailCollection()
        {
            IsDirty = false;
            _vmItems = new List<VoiceMailItem>();
            // The field is set directly, so nothing is sorted here; the list is empty anyway.
            _sortOrder = SortOrder.ByTime;
        }
        #endregion

        #region IEnumerable<VoiceMailItem> Members
        /// <summary>
        /// Changing the collection while enumerating makes the List enumerator throw
        /// InvalidOperationException.
        /// </summary>
        public IEnumerator<VoiceMailItem> GetEnumerator()
        {
            return _vmItems.GetEnumerator(); ;
        }
        #endregion

        #region IEnumerable Members

        IEnumerator IEnumerable.GetEnumerator()
        {
            return _vmItems.GetEnumerator();
        }
        #endregion

        #region Events
        #endregion

        #region Implementation
        /// <summary>
        /// Linear scan that returns the first item with a matching ID, or null if there is none.
        /// </summary>
        public VoiceMailItem GetItemById(int id)
        {
            foreach (VoiceMailItem item in _vmItems)
            {
                if (item.ID == id)
                    return item;
            }

            return null;
        }

        /// <summary>
        /// Counts items whose Read is false; for example, 5 items with 2 read gives 3.
        /// </summary>
        public int NewVoiceMail
        {
            get
            {
                Int32 newMails = 0;
                foreach (VoiceMailItem vmItem in _vmItems)
                {
                    if (vmItem.Read == false)
                        ++newMails;
                }

                return newMails;
            }
        }

        /// <summary>
        /// Items already in the list, as judged by List.Contains, are skipped; a new item goes to
        /// the end, whatever the sort order.
        /// </summary>
        public void Add(VoiceMailItem vmItem)
        {
            if (!_vmItems.Contains(vmItem))
                _vmItems.Add(vmItem);
        }

        /// <summary>
        /// Does nothing if the item is absent; otherwise removes its first occurrence.
        /// </summary>
        public void Remove(VoiceMailItem vmItem)
        {
            if (_vmItems.Contains(vmItem))
                _vmItems.Remove(vmItem);
        }

        public VoiceMailItem Get(int ID)
        {
            foreach (VoiceMailItem vmItem in _vmItems)
            {
                if (vmItem.ID == ID)
                    return vmItem;
            }

            return null;
        }

        /// <summary>
        /// Uses string ==, so the match is ordinal and case-sensitive; a null MD5Id matches only
        /// items whose MD5ID is null.
        /// </summary>
        public bool ContainsMD5(string MD5Id)
        {
            foreach (VoiceMailItem vmItem in _vmItems)
            {
                if (vmItem.MD5ID == MD5Id)
                    return true;
            }

            return false;
        }

        public void Clear()
        {
            if (_vmItems != null)
                _vmItems.Clear();
        }


        /// <summary>
        /// Each comparer except SortByTime breaks ties by Time, newest first.
        /// </summary>
        private void Sort()
        {
            switch (SortOrder)
            {
                case SortOrder.ByCaller:
                    // Callers shown as "(< number > )" are moved to the bottom
                    _vmItems.Sort(SortByCaller);
                    break;
                case SortOrder.ByTime:
                    _vmItems.Sort(SortByTime);
                    break;
                case SortOrder.ByUnheard:
                    _vmItems.Sort(SortByUnheard);
                    break;
                case SortOrder.ByPrivate:
                    _vmItems.Sort(SortByPrivate);
                    break;
                case SortOrder.ByUrgent:
                    _vmItems.Sort(SortByUrgent);
                    break;
            }
        }

        /// <summary>
        /// Any DisplayText containing "(" is keyed as "zzz", so "Alice" vs "(555)" compares "Alice"
        /// with "zzz" and Alice comes first; equal keys fall back to newest first.
        /// </summary>
        private int SortByCaller(VoiceMailItem object1, VoiceMailItem object2)
        {
            int result = 0;
            string key1 = (object1.DisplayText.IndexOf("(") > -1) ? "zzz" : object1.DisplayText;
            string key2 = (object2.DisplayText.IndexOf("(") > -1) ? "zzz" : object2.DisplayText;

            // String CompareTo is culture-sensitive, so the order follows the current culture's
            // rules.
            result = key1.CompareTo(key2);

            if (result == 0)
                result = object2.Time.CompareTo(object1.Time);

            return result;
        }

        private int SortByTime(VoiceMailItem object1, VoiceMailItem object2)
        {
            // Operands are reversed, so newer times sort first: an item at 10:00 comes before one
            // at 9:00.
            return object2.Time.CompareTo(object1.Time);
        }

        private int SortByUnheard(VoiceMailItem object1, VoiceMailItem object2)
        {
            // False sorts before true, so unread items come first.
            int result = object1.Read.CompareTo(object2.Read);
            if (result == 0)
                result = object2.Time.CompareTo(object1.Time);

            return result;
        }

        private int SortByPrivate(VoiceMailItem object1, VoiceMailItem object2)
        {
            // Operands are reversed, so private items come first.
            int result = object2.Private.CompareTo(object1.Private);
            if (result == 0)
                result = object2.Time.CompareTo(object1.Time);

            return result;
        }

        private int SortByUrgent(VoiceMailItem object1, VoiceMailItem object2)
        {
            // Operands are reversed, so larger Urgency values come first.
            int result = object2.Urgency.CompareTo(object1.Urgency);
            if (result == 0)
                result = object2.Time.CompareTo(object1.Time);

            return result;
        }
        #endregion
    }
}

/*
 * Event arguments carrying one SortOrder value, set on construction and writable afterwards.
 */
using System;

namespace VVM
{
	public class SortEventArgs : EventArgs
	{
        private SortOrder _order;

		public SortOrder SortOrder
		{
			get { return _order; }
            set { _order = value; }
		}

		public SortEventArgs(SortOrder order)
		{
			SortOrder = order;
		}
	}
}

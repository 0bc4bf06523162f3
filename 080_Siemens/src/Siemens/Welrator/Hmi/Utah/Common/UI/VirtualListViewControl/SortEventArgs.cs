/*
 * Holds a column index and a sort direction, both set once by the constructor and exposed
 * read-only to sort event handlers.
 */
using System;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.VirtualListViewControl
{
	/// <summary>
	/// Used to send SortEvents
	/// </summary>
	public class SortEventArgs : EventArgs
	{
		private int indexColumn;
		private bool sortUp;

		public SortEventArgs(int indexColumn, bool sortUp)
		{
			this.indexColumn = indexColumn;
			this.sortUp = sortUp;
		}

		/// <summary>
		/// HeaderControl passes icon positions directly and list columns offset by the number of
		/// header icons.
		/// </summary>
		public int IndexColumn	   
		{
			get { return indexColumn; }
		}

		public bool SortUp 
		{
			get { return sortUp; }
		}
	}
}

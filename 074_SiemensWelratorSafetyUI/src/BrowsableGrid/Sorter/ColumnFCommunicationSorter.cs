/*
 * Sorts F-communication rows by one named column: each row is wrapped in an FCommunicationCell for
 * that column, and the two cells are compared. Any direction other than the one with value 0
 * reverses the result. The base class handles empty rows before OnCompare runs and does not
 * reverse them, so empty rows stay last in both directions.
 */
using System;
using Siemens.Automation.Basics.Browsing;

namespace Siemens.Welrator.Safety.UI.BrowsableGrid.Sorter
{
	internal class ColumnFCommunicationSorter : FCommunicationSorterBase
	{
		private readonly string m_Column;

		private readonly SortDirection m_SortDirection;
		/// <summary>
		/// Holds the single column and direction. GetSortOrders returns this same array instance on
		/// every call.
		/// </summary>
		private readonly SortOrder[] m_SortOrders;

		public ColumnFCommunicationSorter(string column, SortDirection sortDirection)
		{
			if (column == null)
			{
				throw new ArgumentNullException("column");
			}
			m_Column = column;
			m_SortDirection = sortDirection;
			m_SortOrders = new SortOrder[1]
			{
				new SortOrder(m_Column, sortDirection)
			};
		}

		protected override int OnCompare(IFCommunicationBrowsable x, IFCommunicationBrowsable y)
		{
			if (x == null)
			{
				throw new ArgumentNullException("x");
			}
			if (y == null)
			{
				throw new ArgumentNullException("y");
			}
			int comparison = new FCommunicationCell(x, m_Column).CompareTo(new FCommunicationCell(y, m_Column));
			// The direction with value 0 keeps the cell order. For any other direction a cell
			// result of 1 becomes -1, and -1 becomes 1.
			if (m_SortDirection != 0)
			{
				return comparison * -1;
			}
			return comparison;
		}

		public override SortOrder[] GetSortOrders()
		{
			return m_SortOrders;
		}
	}
}

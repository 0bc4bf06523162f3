using System;


namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
	/// <summary>
	/// The user asked to sort the grid by a column in an order; a subscriber that sorts the data
	/// itself says so, and the adapter then sets no sorter of its own.
	/// </summary>
	public class SortConditionChangeEventArgs : EventArgs
	{
		public SortConditionChangeEventArgs(Column sortColumn, Column.ColumnSortOrder sortOrder)
		{
			this.SortColumn = sortColumn;
			this.SortOrder = sortOrder;
		}

		public Column SortColumn { get; }

		public Column.ColumnSortOrder SortOrder { get; }

		public bool SortingAlreadyHandled { get; set; }
	}
}

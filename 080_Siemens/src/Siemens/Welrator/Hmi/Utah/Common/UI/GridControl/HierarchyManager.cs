using System;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Walks the rows of a grid whose data has no hierarchy: every data row is shown, in the data's
	/// order, and the default input row (when the grid shows it) follows the last one.
	/// <para>
	/// ReadNextRow gives null before the first row and after the last shown row; reading forward
	/// from the last data row gives AreaDescription.DefaultRow when the grid shows the input row,
	/// and reading backward from DefaultRow gives the last data row.
	/// </para>
	/// </summary>
	public class HierarchyManager : IHierarchyManager
	{
		private readonly Grid grid;

		public HierarchyManager(Grid grid)
		{
			this.grid = grid;
		}

		protected Grid Grid
		{
			get { return this.grid; }
		}

		protected IViewData Data
		{
			get { return this.grid.GridData; }
		}

		protected int DataRowCount
		{
			get { return this.Data == null ? 0 : this.Data.GetRowCount(); }
		}

		public virtual bool HasChild(object rowIdent)
		{
			return false;
		}

		public virtual object ReadNextRow(object currentRowID, int numberOfRows)
		{
			int index = this.DataIndexOf(currentRowID);
			if (index == int.MinValue)
			{
				return null;
			}
			return this.RowAt(index + numberOfRows);
		}

		public virtual void ResetRowsCount()
		{
		}

		public virtual object CheckForCollapsed(object rowIdent)
		{
			return rowIdent;
		}

		public virtual int OnExpandChanged(object rowIdentifier, bool expand)
		{
			return 0;
		}

		public virtual void CollapseAllRows()
		{
		}

		public virtual void ExpandAllRows()
		{
		}

		/// <summary>The rows the vertical scroll bar moves over (the input row included).</summary>
		public virtual int SrollableRowsCount
		{
			get { return this.DataRowCount + (this.grid.DefaultInputRow ? 1 : 0); }
		}

		public virtual int GetScrollIndexFromRow(object rowIdent)
		{
			int index = this.DataIndexOf(rowIdent);
			return index == int.MinValue ? 0 : Math.Max(0, Math.Min(index, this.SrollableRowsCount - 1));
		}

		/// <summary>The rows a page takes: the whole rows the grid's height holds (at least one).</summary>
		public virtual int GetPageNumberOfRows(int startingRowDataIndex)
		{
			int rowHeight = this.grid.RowHeight > 0 ? this.grid.RowHeight : 1;
			return Math.Max(1, this.grid.ClientSize.Height / rowHeight);
		}

		/// <summary>
		/// The data index of the row: -1 for TopRow, the row count for DefaultRow and BottomRow,
		/// int.MinValue for a row the data does not hold.
		/// </summary>
		protected int DataIndexOf(object rowIdent)
		{
			if (rowIdent == null || this.Data == null)
			{
				return int.MinValue;
			}
			if (rowIdent == AreaDescription.TopRow)
			{
				return -1;
			}
			if (rowIdent == AreaDescription.DefaultRow || rowIdent == AreaDescription.BottomRow)
			{
				return this.DataRowCount;
			}
			int index = this.Data.IndexFromRow(rowIdent);
			return index < 0 ? int.MinValue : index;
		}

		/// <summary>The row at the data index (DefaultRow just after the last row when shown, else null).</summary>
		protected object RowAt(int index)
		{
			int count = this.DataRowCount;
			if (index < 0 || index > count)
			{
				return null;
			}
			if (index == count)
			{
				return this.grid.DefaultInputRow ? AreaDescription.DefaultRow : null;
			}
			return this.Data.RowFromIndex(index);
		}
	}
}

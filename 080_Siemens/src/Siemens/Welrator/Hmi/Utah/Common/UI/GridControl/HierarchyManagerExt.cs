using System;

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Walks the rows of a grid whose data is a tree (IViewDataExt): a row is shown when none of
	/// its parents is collapsed. The data keeps all rows in its order (a parent before its
	/// children); the manager skips the hidden ones and expands and collapses rows in the data.
	/// </summary>
	public class HierarchyManagerExt : HierarchyManager
	{
		/// <summary>The number of shown rows; -1 until counted again.</summary>
		private int shownRowsCount = -1;

		public HierarchyManagerExt(Grid grid)
			: base(grid)
		{
		}

		private IViewDataExt DataExt
		{
			get { return this.Data as IViewDataExt; }
		}

		public override bool HasChild(object rowIdent)
		{
			return this.DataExt != null && IsDataRow(rowIdent) && this.DataExt.HasChildRow(rowIdent);
		}

		/// <summary>Steps over the shown rows only, as many as asked (backward for a negative number).</summary>
		public override object ReadNextRow(object currentRowID, int numberOfRows)
		{
			int index = this.DataIndexOf(currentRowID);
			if (index == int.MinValue)
			{
				return null;
			}
			int step = numberOfRows < 0 ? -1 : 1;
			int remaining = Math.Abs(numberOfRows);
			int count = this.DataRowCount;
			while (remaining > 0)
			{
				index += step;
				if (index < 0 || index > count)
				{
					return null;
				}
				if (index == count || this.IsShown(this.Data.RowFromIndex(index)))
				{
					remaining--;
				}
			}
			return this.RowAt(index);
		}

		public override void ResetRowsCount()
		{
			this.shownRowsCount = -1;
		}

		/// <summary>The row that shows for the given one: its topmost collapsed parent, else itself.</summary>
		public override object CheckForCollapsed(object rowIdent)
		{
			if (this.DataExt == null || !IsDataRow(rowIdent))
			{
				return rowIdent;
			}
			object shown = rowIdent;
			object parent = this.Data.GetParent(rowIdent);
			while (parent != null)
			{
				if (this.DataExt.IsRowCollapsed(parent))
				{
					shown = parent;
				}
				parent = this.Data.GetParent(parent);
			}
			return shown;
		}

		/// <summary>Expands or collapses the row in the data; gives the number of rows that came or went.</summary>
		public override int OnExpandChanged(object rowIdentifier, bool expand)
		{
			if (this.DataExt == null || !IsDataRow(rowIdentifier))
			{
				return 0;
			}
			this.ResetRowsCount();
			return expand ? this.DataExt.ExpandRow(rowIdentifier) : this.DataExt.CollapseRow(rowIdentifier);
		}

		public override void CollapseAllRows()
		{
			this.SetAllRows(false);
		}

		public override void ExpandAllRows()
		{
			this.SetAllRows(true);
		}

		public override int SrollableRowsCount
		{
			get
			{
				if (this.shownRowsCount < 0)
				{
					int shown = 0;
					int count = this.DataRowCount;
					for (int i = 0; i < count; i++)
					{
						if (this.IsShown(this.Data.RowFromIndex(i)))
						{
							shown++;
						}
					}
					this.shownRowsCount = shown;
				}
				return this.shownRowsCount + (this.Grid.DefaultInputRow ? 1 : 0);
			}
		}

		/// <summary>The place of the row among the shown rows (of its shown parent when it is hidden).</summary>
		public override int GetScrollIndexFromRow(object rowIdent)
		{
			object shownRow = this.CheckForCollapsed(rowIdent);
			int index = this.DataIndexOf(shownRow);
			if (index == int.MinValue)
			{
				return 0;
			}
			int scrollIndex = 0;
			int count = Math.Min(index, this.DataRowCount);
			for (int i = 0; i < count; i++)
			{
				if (this.IsShown(this.Data.RowFromIndex(i)))
				{
					scrollIndex++;
				}
			}
			return Math.Max(0, Math.Min(scrollIndex, this.SrollableRowsCount - 1));
		}

		private static bool IsDataRow(object rowIdent)
		{
			return rowIdent != null && rowIdent != AreaDescription.DefaultRow
				&& rowIdent != AreaDescription.TopRow && rowIdent != AreaDescription.BottomRow;
		}

		/// <summary>Whether no parent of the row is collapsed.</summary>
		private bool IsShown(object rowIdent)
		{
			if (this.DataExt == null)
			{
				return true;
			}
			object parent = this.Data.GetParent(rowIdent);
			while (parent != null)
			{
				if (this.DataExt.IsRowCollapsed(parent))
				{
					return false;
				}
				parent = this.Data.GetParent(parent);
			}
			return true;
		}

		private void SetAllRows(bool expand)
		{
			IViewDataExt data = this.DataExt;
			if (data == null)
			{
				return;
			}
			int count = this.DataRowCount;
			for (int i = 0; i < count; i++)
			{
				object row = this.Data.RowFromIndex(i);
				if (row != null && data.HasChildRow(row))
				{
					if (expand && data.IsRowCollapsed(row))
					{
						data.ExpandRow(row);
					}
					else if (!expand && data.IsRowExpanded(row))
					{
						data.CollapseRow(row);
					}
				}
			}
			this.ResetRowsCount();
		}
	}
}

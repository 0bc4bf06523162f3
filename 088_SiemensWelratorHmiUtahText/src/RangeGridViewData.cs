/*
 * Supplies the range grid's column layout and remembers which list is selected on the primary
 * side. Column widths are shared equally, and each known column identifier gets its own painter,
 * editor or sort conditions. RangeGridBase falls back to the Default column's ascending sort. The
 * parent list type decides how the EntryHandle column is drawn and edited.
 */
using System;
using System.Resources;
using System.Windows.Forms;
using System.Windows;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.UI.PriSecGridsViewBase;
using Siemens.Welrator.Hmi.Utah.Device;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Text
{
	// ==========================================================================
	internal class RangeGridViewData : HmiObjectViewData, IGridBaseViewData, ISecondaryGridBaseViewData
	{
		System.Type parentHmiType;
		internal const string COLUMNDEFAULTCHECKBOXID = "Default";
		internal const string COLUMNRANGEVALUEID = "RangeValue";
		internal const string COLUMNENTRYID = "EntryHandle";
		/// <summary>
		/// Starts as the empty handle and changes only when SelectedHandle is given a
		/// HmiObjectHandle.
		/// </summary>
		Common.Base.HmiObjectHandle handleSelectedList = Common.Base.HmiObjectHandle.Empty;
		const int STATUSCOLUMN = 0;
		Common.Base.IContext context;
		// ==========================================================================
		internal RangeGridViewData(
			System.Type parentHmiType,
			IHmiObjectCollection collection,
			HmiObjectColumn[] columns,
			IContext context)
			:
			base(collection, columns)
		{
			this.parentHmiType = parentHmiType;
			this.context = context;
		}
		// ==========================================================================
		#region "IGridBaseViewData Interface"
		// ==========================================================================
		ColumnDescription[] IGridBaseViewData.GetColumnDescriptions(int nWidth)
		{
			// By now the ColumnTypes are defined by CellEditor and CellPainter.

			int columnCount = this.ColumnIdentifiers.Length;
			// Integer division: 3 columns in 600 pixels give 200 each, and 601 pixels still give
			// 200.
			int columnWidth = nWidth / columnCount;
			ColumnDescription[] columns = new ColumnDescription[columnCount];

			for (int c = 0; c < columnCount; c++)
			{
				if (this.ColumnIdentifiers[c] == COLUMNDEFAULTCHECKBOXID)
				{
					columns[c] = new ColumnDescription(
						COLUMNDEFAULTCHECKBOXID,
						columnWidth);
					// No editor is set. The cell is drawn as a radio box and is toggled by
					// RangeGridBase.DoHandleGridSelection instead of in-place editing.
					columns[c].CellEditor = null;
					columns[c].CellPainter = new Welrator.Hmi.Utah.Common.UI.GridControl.Plugins.RadioBoxCellPainter();
					// Sorting this column groups ranges by range type before their bounds.
					// RangeGridBase uses this ascending condition when no sort is set.
					columns[c].SortConditionAsc = "RangeValue.RangeType ASC, RangeValue.From ASC, RangeValue.To ASC";
					columns[c].SortConditionDesc = "RangeValue.RangeType DESC, RangeValue.From DESC, RangeValue.To DESC";
				}
				else if (this.ColumnIdentifiers[c] == COLUMNRANGEVALUEID)
				{
					columns[c] = new ColumnDescription(
						COLUMNRANGEVALUEID,
						columnWidth);
					// The range value column sorts by bounds first and uses the range type only to
					// break ties.
					columns[c].SortConditionAsc = "RangeValue.From ASC, RangeValue.To ASC, RangeValue.RangeType ASC";
					columns[c].SortConditionDesc = "RangeValue.From DESC, RangeValue.To DESC, RangeValue.RangeType DESC";
				}
				else if (this.ColumnIdentifiers[c] == COLUMNENTRYID)
				{
					// Text lists keep the default painter and editor, while image lists get
					// context-bound entry painters and editors. For any other parent type the slot
					// stays null.
					if (parentHmiType == TypeResolver.TextList)
					{
						columns[c] = new ColumnDescription(COLUMNENTRYID, columnWidth);
					}
					else if (parentHmiType == TypeResolver.ImageList)
					{
						columns[c] = new ColumnDescription(
							COLUMNENTRYID,
							new EntryCellPainter(context),
							new EntryCellEditor(context),
							columnWidth,
							false);
					}
				}
			}
			return columns;
		}
		// ==========================================================================
		#endregion "IGridBaseViewData"
		// ==========================================================================
		#region "ISecondaryGridBaseViewData Interface"
		object ISecondaryGridBaseViewData.SelectedHandle
		{
			get { return handleSelectedList; }
			set
			{
				// Values that are not a HmiObjectHandle are ignored, keeping the previous
				// selection.
				if (value is HmiObjectHandle)
				{
					handleSelectedList = (HmiObjectHandle)value;
				}
			}
		}
		int ISecondaryGridBaseViewData.StatusColumn
		{
			// Column 0 is reported as the status column.
			get { return STATUSCOLUMN; }
		}
		// ==========================================================================
		#endregion "ISecondaryGridBaseViewData"
		// ==========================================================================
	}
	// ==========================================================================
}

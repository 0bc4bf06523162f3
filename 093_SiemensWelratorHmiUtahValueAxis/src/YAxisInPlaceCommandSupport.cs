/*
 * Blocks cut and delete on a Y-axis grid when the selection covers every real row, and adjusts the
 * matching menu state. Each handler first checks the selection with IsAllRowsSelected, which
 * gathers distinct row cookies from all selected areas and compares their count with the grid's
 * row count. Otherwise the base in-place command support does the work.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Framework;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.ValueAxis
{
    internal class YAxisInPlaceCommandSupport : InPlaceCommandSupport
    {
        public YAxisInPlaceCommandSupport(string sortingColumn, CopyPasteDragDropSupport reproductionSupport)
            : base(sortingColumn, reproductionSupport)
        {
        }

        /// <summary>
        /// The base result is computed first and then overridden for a full-row selection, so the
        /// call with false is the last word on the UI state while the base return value is kept.
        /// </summary>
        public override bool DoEditDeleteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            var result = base.DoEditDeleteUpdateUI(sender, grid, targetSelection, commandArgs);
            if (IsAllRowsSelected(grid, targetSelection))
            {
                CopyPasteSupport.UpdateUiElements(sender, commandArgs, false);
            }
            return result;
        }

        /// <summary>
        /// Same pattern as the delete handler, applied to cut.
        /// </summary>
        public override bool DoEditCutUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            var result = base.DoEditCutUpdateUI(sender, grid, targetSelection, commandArgs);
            if (IsAllRowsSelected(grid, targetSelection))
            {
                CopyPasteSupport.UpdateUiElements(sender, commandArgs, false);
            }
            return result;
        }

        /// <summary>
        /// Refuses the delete without reaching the base class when every row is selected; any
        /// smaller selection is handled by the base.
        /// </summary>
        public override bool DoEditDelete(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            if (IsAllRowsSelected(grid, targetSelection))
            {
                return false;
            }
            return base.DoEditDelete(sender, grid, targetSelection, commandArgs);
        }

        public override bool DoEditCut(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            if (IsAllRowsSelected(grid, targetSelection))
            {
                return false;
            }
            return base.DoEditCut(sender, grid, targetSelection, commandArgs);
        }

        private bool IsAllRowsSelected(IGrid grid, Selection selection)
        {
            // Missing grid data or selection counts as not all selected, so commands fall through
            // to the base behaviour.
            if (grid?.GridData == null || selection == null) return false;

            int rowCount = grid.GridData.GetRowCount();
            // Without this, an empty grid with an empty selection would pass the final test as 0
            // >= 0.
            if (rowCount <= 0) return false;

            var selectedRealRows = new HashSet<object>();
            foreach (AreaDescription area in selection)
            {
                if (area?.RowIdentifiers != null)
                {
                    // The cast expects RowIdentifiers to be an object array.
                    foreach (var rowCookie in (object[])area.RowIdentifiers)
                    {
                        // Null cookies and DefaultRow entries are skipped, so only real rows are
                        // counted.
                        if (rowCookie != null && !object.Equals(rowCookie, AreaDescription.DefaultRow))
                        {
                            selectedRealRows.Add(rowCookie);
                        }
                    }
                }
            }

            // Counts distinct cookies, so a row that appears in two areas counts once. For
            // example, with 3 rows, 3 real cookies give true, but 2 real cookies
            // plus DefaultRow give false.
            return selectedRealRows.Count >= rowCount;
        }
    }
}

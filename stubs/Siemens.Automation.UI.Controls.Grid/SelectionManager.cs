// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.SelectionManager: the selection of
// a grid body, how much may be selected, and the events of a selection.
using System;
using System.Collections;

namespace Siemens.Automation.UI.Controls.Grid
{
    public class SelectionManager : IGridSelection
    {
        public Selection Selection { get; } = new Selection();

        public SelectionMode SelectionMode { get; set; } = SelectionMode.MultipleCells;

        /// <summary>The direction the user drags the autofill handle in; None while no autofill goes on.</summary>
        public SelectionManagerMovingDirections AutoFillDirection { get; set; } = SelectionManagerMovingDirections.None;

        /// <summary>Whether a tab key on the last cell moves the focus out of the grid.</summary>
        public bool LeaveGridOnLastCellTabKey { get; set; }

        /// <summary>Whether the selection shows, whether the user may select, and select apart from the rows.</summary>
        public bool SetSelectionVisible { get; set; } = true;
        public bool AllowSelection { get; set; } = true;
        public bool AllowSeparateSelection { get; set; } = true;

        /// <summary>Raised when a selection starts (the user selects), before Select.</summary>
        public event EventHandler<SelectEventArgs> StartSelection;

        /// <summary>Raised when the selection changed.</summary>
        public event EventHandler<SelectEventArgs> Select;

        /// <summary>Selects the cells of the columns in the rows; with clear, the selection held before goes.</summary>
        public void CreateSelection(string[] columnIdentifiers, object[] rowIdentifiers, bool clear)
        {
            if (SelectionMode == SelectionMode.None)
                return;
            if (clear)
                Selection.Areas.Clear();
            var area = new AreaDescription(columnIdentifiers, rowIdentifiers);
            Selection.Areas.Add(area);
            var args = new SelectEventArgs(Selection);
            StartSelection?.Invoke(this, args);
            Select?.Invoke(this, args);
        }

        public void ClearSelection()
        {
            Selection.Areas.Clear();
            Select?.Invoke(this, new SelectEventArgs(Selection));
        }
    }
}

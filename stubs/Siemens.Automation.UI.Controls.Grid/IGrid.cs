// Stands in for the host framework's Siemens.Automation.UI.Controls.Grid.IGrid: a grid, or one part of it
// (body, column header, row header); the body part holds the rows, the selection and the reference cell.
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls.Grid
{
    public interface IGrid : IGridStructure, IGridOperation, IDisposable
    {
        IColumnAccess Columns { get; }
        SelectionManager SelectionManager { get; }
        Cell ReferenceCell { get; set; }

        /// <summary>The row and column of the reference cell; null while there is none.</summary>
        object ReferenceCellRowIdentifier { get; }
        string ReferenceCellColumnIdentifier { get; }

        /// <summary>Whether the body indents the rows by their hierarchy level.</summary>
        bool DisplayIndentations { get; set; }

        /// <summary>How the body shows its rows (normal, or another view mode).</summary>
        ViewMode GridViewMode { get; set; }

        /// <summary>Whether the column header lets the user resize columns.</summary>
        bool AllowColumnResize { get; set; }

        /// <summary>The rows the body shows (Row), in display order.</summary>
        Siemens.Automation.CommonServices.GenericBrowser.Extensions.IRowAccess Rows { get; }

        /// <summary>Raised after the rows were built anew.</summary>
        event EventHandler VerticallyRebuiltEvent;

        /// <summary>Raised after the columns were built anew.</summary>
        event EventHandler HorizontallyRebuiltEvent;

        /// <summary>Raised when the column header starts an operation on columns (which a handler may refuse).</summary>
        event EventHandler<ColumnHeaderGridOperationEventArgs> StartColumnHeaderGridOperation;
        void EditCell(object columnIdentifier, object rowIdentifier, EditModes editMode, char key = '\0');

        /// <summary>The control that shows this grid or part.</summary>
        Control BaseControl { get; }

        /// <summary>The rows and columns the body shows.</summary>
        IViewData GridData { get; set; }

        GridToolTipManager ToolTipManager { get; }
        GridLayout GridLayout { get; }
        GridCutCopyPaste GridCutCopyPaste { get; }
        bool DisplayContextMenu { get; set; }

        /// <summary>The column header may sort, hide and reorder columns; the row header reorder rows.</summary>
        bool Sorting { get; set; }
        bool AllowColumnReorder { get; set; }
        bool AllowColumnHide { get; set; }
        bool AllowRowReorder { get; set; }
        bool RowHeaderVisible { get; set; }

        /// <summary>The cell of a column and a row.</summary>
        ICellTable Cells { get; }
        ICaptionTable CaptionItems { get; }

        /// <summary>The cell at a point of the base control, null outside the cells.</summary>
        Cell HitTest(Point point);

        void ExpandAllRows();

        void CollapseAllRows();

        Column AddColumn(string columnHeading, Column template = null);

        /// <summary>Adds a column whose identifier is its heading, painted and edited as given.</summary>
        Column AddColumn(CellPainter painter, CellEditor editor, string columnHeading);
        void Create(Control parent = null);
        void DoOperation();
        void BeginUpdate();
        void EndUpdate();
        void Rebuild(RebuildModes rebuildModes);
        void OptimizeColumns(object[] columnIdentifiers);
        void SetMostTopVisibleRow(object rowIdentifier);

        /// <summary>The column that shows the rows' tree.</summary>
        void SetDisplayHierarchy(string columnIdentifier);

        /// <summary>Whether Tab on the last cell moves the focus out of the grid.</summary>
        bool LeaveGridOnLastCellTabKey { get; set; }

        /// <summary>Whether the row header lets the user resize rows.</summary>
        bool AllowRowHeaderResize { get; set; }

        /// <summary>What scrolls the body.</summary>
        Siemens.Automation.DomainServices.DomainGrid.IGridScrolling ScrollManager { get; }

        /// <summary>Shows the row's child rows.</summary>
        void ExpandRow(object rowIdentifier);

        /// <summary>Hides the row's child rows.</summary>
        void CollapseRow(object rowIdentifier);

        /// <summary>Raised when the button of a cell was clicked.</summary>
        event EventHandler<EditorEventArgs> ButtonClicked;

        /// <summary>How the grid drags and drops rows and cells.</summary>
        GridDragDrop GridDragDrop { get; }

        /// <summary>The auto fill-out handler of the grid; null for none.</summary>
        object AutoFillOut { get; set; }

        /// <summary>Whether the user may collapse the rows' tree, and whether the tree shows its expand symbols.</summary>
        bool CollapsableHierarchy { get; set; }
        bool DisplayCategoryExpansionSymbol { get; set; }

        /// <summary>Whether the user may hide rows.</summary>
        bool AllowRowHide { get; set; }

        /// <summary>Whether the column header shows.</summary>
        bool ColumnHeaderVisible { get; set; }

        event MouseEventHandler GridMouseDoubleClick;
        event EventHandler<ContextMenuEventArgs> ContextMenuItemsEdit;
        event EventHandler<SelectEventArgs> DeleteRequested;
        event EventHandler<DeleteRowsEventArgs> DeleteRowsEvent;
        event EditEventHandler EndEdit;
        event EventHandler<SortEventArgs> SortRequested;
    }
}

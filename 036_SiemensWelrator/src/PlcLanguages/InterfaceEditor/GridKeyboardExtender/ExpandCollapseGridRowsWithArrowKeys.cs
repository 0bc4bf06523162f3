/*
 * Adds tree-style keyboard behaviour to a grid. After Create and Initialize, a KeyDown handler on
 * the body grid's base control collapses the focused row on Left and expands it on Right. The keys
 * act only without modifier keys, with a single selected cell in the hierarchy column and a row in
 * the matching state. Otherwise the key stays unhandled and the grid's normal navigation runs. The
 * handlers are removed when that control is disposed or when Initialize is called again.
 */
using System;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.DomainServices.DomainGrid;

namespace Siemens.Welrator.PlcLanguages.InterfaceEditor.GridKeyboardExtender
{
  public class ExpandCollapseGridRowsWithArrowKeys : IExpandCollapseGridRowsWithArrowKeys
  {
    private IGrid m_BodyGrid;
    private string m_HierarchyColumn;

    private ExpandCollapseGridRowsWithArrowKeys() { }

    public static IExpandCollapseGridRowsWithArrowKeys Create()
    {
      return new ExpandCollapseGridRowsWithArrowKeys();
    }

    void IExpandCollapseGridRowsWithArrowKeys.Initialize(IGrid grid, string hierarchyColumn)
    {
      if (grid == null)
      {
        throw new ArgumentNullException(nameof(grid));
      }

      if (hierarchyColumn == null)
      {
        throw new ArgumentNullException(nameof(hierarchyColumn));
      }

      // Calling Initialize again first unhooks the previous control, so one instance never listens
      // to two grids.
      if (m_BodyGrid != null)
      {
        DetachEventHandlersAndSetGridFieldToNull();
      }

      // The handlers go on the body part of the grid, whose base control receives the key presses,
      // so both the body and its base control must exist.
      IGrid bodyGrid = grid.Body;
      if (bodyGrid == null)
      {
        throw new ArgumentException("The constructor parameter 'grid' does not have a body grid.");
      }

      Control baseControl = bodyGrid.BaseControl;
      if (baseControl == null)
      {
        throw new ArgumentException("The constructor parameter 'grid' does have a body grid without a BaseControl.");
      }

      // Disposed is hooked so that the handlers and the grid reference are dropped together with
      // the control.
      baseControl.Disposed += OnDisposed_DetachEventHandlersFromEvents;
      baseControl.KeyDown += OnKeyDown_HandleExpandCollapse;
      m_BodyGrid = bodyGrid;
      m_HierarchyColumn = hierarchyColumn;
    }

    private void OnKeyDown_HandleExpandCollapse(object sender, KeyEventArgs e)
    {
      if (sender == null ||
          e == null ||
          e.Alt ||
          e.Control ||
          e.Shift)
      {
        return;
      }

      if (e.KeyCode == Keys.Left &&
          SelectionIsValidForExpandAndCollapse())
      {
        // Handled is set only when the row state changed; a row that is not expanded leaves the
        // Left key to the grid.
        e.Handled = TryCollapseFocusedRow();
      }
      else if (e.KeyCode == Keys.Right &&
               SelectionIsValidForExpandAndCollapse())
      {
        e.Handled = TryExpandFocusedRow();
      }
    }

    private void OnDisposed_DetachEventHandlersFromEvents(object sender, EventArgs e)
    {
      if (m_BodyGrid != null)
      {
        DetachEventHandlersAndSetGridFieldToNull();
      }
    }

    /// <summary>
    /// Scrolling uses the reference cell. If the row, the column or the scroll manager is missing,
    /// nothing scrolls and the expand or collapse still proceeds.
    /// </summary>
    private void TryScrollCurrentSelectionIntoVisibleArea()
    {
      object row = GetFocusedRow();
      string column = GetFocusedColumn();
      IGridScrolling scrollManager = m_BodyGrid.ScrollManager;
      if (row != null &&
          column != null &&
          scrollManager != null)
      {
        scrollManager.ScrollCellInView(row, column, false);
      }
    }

    private bool TryExpandFocusedRow()
    {
      object row = GetFocusedRow();
      IViewData gridData = GetGridData();
      if (gridData != null &&
          row != null &&
          gridData.IsRowCollapsed(row))
      {
        // The cell is brought into view before the row changes.
        TryScrollCurrentSelectionIntoVisibleArea();
        m_BodyGrid.ExpandRow(row);
        return true;
      }
      return false;
    }

    private bool TryCollapseFocusedRow()
    {
      object row = GetFocusedRow();
      IViewData gridData = GetGridData();
      if (gridData != null &&
          row != null &&
          gridData.IsRowExpanded(row))
      {
        TryScrollCurrentSelectionIntoVisibleArea();
        m_BodyGrid.CollapseRow(row);
        return true;
      }
      return false;
    }

    private IViewData GetGridData()
    {
      return m_BodyGrid.GridData;
    }

    private object GetFocusedRow()
    {
      return m_BodyGrid.ReferenceCellRowIdentifier;
    }

    private string GetFocusedColumn()
    {
      return m_BodyGrid.ReferenceCellColumnIdentifier;
    }

    private bool IsSingleCellSelected()
    {
      Selection selection = m_BodyGrid.SelectionManager?.Selection;
      return selection != null && selection.IsSingleCellSelectionArea;
    }

    private bool IsCellInHierarchyColumnFocused()
    {
      string focusedColumn = GetFocusedColumn();
      // This is ordinal string equality. The stored column is never null, so a missing focused
      // column never matches.
      return m_HierarchyColumn == focusedColumn;
    }

    private bool SelectionIsValidForExpandAndCollapse()
    {
      return IsSingleCellSelected() && IsCellInHierarchyColumnFocused();
    }

    private void DetachEventHandlersAndSetGridFieldToNull()
    {
      // Unhooks from the control that BaseControl currently returns; m_HierarchyColumn is kept
      // until the next Initialize overwrites it.
      m_BodyGrid.BaseControl.Disposed -= OnDisposed_DetachEventHandlersFromEvents;
      m_BodyGrid.BaseControl.KeyDown -= OnKeyDown_HandleExpandCollapse;
      m_BodyGrid = null;
    }
  }
}

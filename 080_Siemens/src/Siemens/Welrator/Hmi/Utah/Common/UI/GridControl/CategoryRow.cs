using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// Summary description for CategoryRows.
/// </summary>
public class CategoryRow : Row {

  /// <summary>
  /// Summary for CategoryRow
  /// </summary>
  public CategoryRow(Row prototype) : base(prototype) {
  }

  /// <summary>
  /// Factory method for row header cell.
  /// </summary>
  /// <remarks>
  /// A cell is created with a shallow copy of the painter and editor of the provide column.
  /// </remarks>
  /// <param name="col">The responsible column for this row.</param>
  /// <param name="areaData">The binding interface to the application data.</param>
  /// <returns>A new Cell.</returns>
  public override Cell CellFactory(Column col, IAreaData areaData) {

    // A category row has a single shared cell, so every column after the first gets back the same
    // cell.
    if (ContainedCells.Count > 0) {
      return (Cell)ContainedCells[0];
    }

    var ret = new Cell();
    // The painter and editor come from the row's own column, not from the col argument.
    var usedColumn = AssociatedColumn;
    ret.Painter = (CellPainter)usedColumn.Painter.Clone();
    if (usedColumn.Editor is not null) {
      ret.Editor = (CellEditor)usedColumn.Editor.Clone();
    } else {
      ret.Editor = null;
    }
    ret.AssociatedColumn = usedColumn;
    ret.AssociatedRow = this;

    // Only the row header column replaces the identifier used for the data lookup; the painter
    // stays the one already cloned.
    if (col.Identifier == "_rowheadercolumn_") {
      usedColumn = col;
    }

    if (areaData is not null) {
      var descr = areaData[usedColumn.Identifier, Identifier];
      ret.CellData = descr;
    }
    ret.SetHierarchyIntoPainter();
    return ret;
  }
}

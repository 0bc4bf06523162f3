using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// Summary description for DefaultInputRow.
/// used to display the row for inputing new values. (default display area).
/// Ext can inherit from DefaultInputCells to override default rendering.
/// </summary>
public class DefaultInputRow : Row {
  public DefaultInputRow(Row prototypeRow) : base(prototypeRow) => AssociatedRow = prototypeRow;

  /// <summary>
  /// The default input cell factory.
  /// </summary>
  /// <remarks>
  /// A cell is created with a shallow copy of the painter and editor of the provide column.
  /// </remarks>
  /// <param name="col">The responsible column for this row.</param>
  /// <param name="areaData">The binding interface to the application data.</param>
  /// <returns>A new Cell.</returns>
  public override Cell CellFactory(Column col, IAreaData areaData) {
    var ret = new Cell();
    CellPainter prototypePainter = null;
    // A painter of the same kind is created first so that CloneBase keeps header or cell painting.
    if (col.Painter is HeaderPainter) {
      prototypePainter = new HeaderPainter();
    } else {
      prototypePainter = new CellPainter();
    }

    ret.Painter = col.Painter.CloneBase(prototypePainter);
    ret.Editor = null;
    ret.AssociatedColumn = col;
    ret.AssociatedRow = this;
    // Input cells are never bound to data; each starts with an empty attribute named after the
    // column.
    ret.CellData = new CellDescription(new ObjectAttribute(ret.AssociatedColumn.Identifier, ""));
    return ret;
  }
}

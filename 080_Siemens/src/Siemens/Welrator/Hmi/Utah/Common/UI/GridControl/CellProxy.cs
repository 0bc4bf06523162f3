using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// Access to cells of an referenced grid.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class CellProxy : ICellAccess {
  Grid grid;

  public CellProxy(Grid g) => grid = g;

  /// <summary>
  /// Get cell by column and row index.
  /// </summary>
  /// <param name="columnIndex">zero based index from left.</param>
  /// <param name="rowIndex">zero based index from top.</param>
  public Cell this[int columnIndex, int rowIndex] {
    get {
      Cell cell = null;
      try {
        // An invalid index or a missing cell gives null instead of an exception.
        cell = grid.Columns[columnIndex].ContainedCells[rowIndex] as Cell;
      } catch {
        cell = null;
      }
      return cell;
    }
  }

  /// <summary>
  /// Get cell by column ident and row index.
  /// </summary>
  /// <param name="columnIdentifier">The columns identifier. (ColumnPosition must be constant);</param>
  /// <param name="rowIndex">zero based index from top.</param>
  public Cell this[string columnIdentifier, int rowIndex] {
    get {
      Cell cell = null;
      try {
        // The category column is not looked up by name; its cell is always the first cell of the
        // row.
        if (columnIdentifier == "_categorycolumn_") {
          cell = grid.Rows[rowIndex].ContainedCells[0] as Cell;
        } else {
          cell = grid.Columns[columnIdentifier].ContainedCells[rowIndex] as Cell;
        }
      } catch {
        cell = null;
      }
      return cell;
    }
  }

  /// <summary>
  /// Get cell by column index and row ident.
  /// </summary>
  /// <param name="columnIndex">zero based index from left.</param>
  /// <param name="rowIdentifier">The rows identifier.</param>
  public Cell this[int columnIndex, object rowIdentifier] {
    get {
      Cell cell = null;
      try {
        cell = grid.Rows[rowIdentifier].ContainedCells[columnIndex] as Cell;
      } catch {
        cell = null;
      }
      return cell;
    }
  }

  /// <summary>
  /// Get cell by column and row ident.
  /// </summary>
  /// <param name="columnIdentifier">The columns identifier. (ColumnPosition must be constant);</param>
  /// <param name="rowIdentifier">The rows identifier.</param>
  public Cell this[string columnIdentifier, object rowIdentifier] {
    get {
      Cell cell = null;
      try {
        if (columnIdentifier == "_categorycolumn_") {
          cell = grid.Rows[rowIdentifier].ContainedCells[0] as Cell;
        } else {
          // Looks up the column position by identifier and then takes the cell at that position in
          // the row, so the column order has to match the order of the row's cells.
          var idx = grid.columns.IndexOf(columnIdentifier);
          var row = grid.Rows[rowIdentifier];
          // A negative index or one past the row's cells gives null.
          if (row is not null && row.ContainedCells is not null && row.ContainedCells.Count > idx && idx >= 0) {
            cell = row.ContainedCells[idx] as Cell;
          }
        }
      } catch {
        cell = null;
      }
      return cell;
    }
  }
}

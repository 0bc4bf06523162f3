using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System.Collections;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// Summary description for RowAccess.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class RowProxy : IRowAccess {
  Grid grid;

  /// <summary>
  /// RowProxy for external acces
  /// </summary>
  /// <param name="g">Grid to be accessed by rowAccess</param>
  public RowProxy(Grid g) => grid = g;

  /// <summary>
  /// In the unbound state (no grid data) rows come from RowCache, otherwise from the bound rows collection;
  /// every member here follows that same switch.
  /// </summary>
  public Row this[object rowIdent] {
    get {
      Row row = null;
      if (grid.GridData == null && grid.RowCache != null)
        row = grid.RowCache[rowIdent];
      else
        row = grid.rows[rowIdent];

      return row;
    }
  }

  public int Count {
    get {
      if (grid.GridData == null && grid.RowCache != null)
        return grid.RowCache.Count;
      else
        return grid.rows.Count;
    }
  }

  public Row this[int idx] {
    get {
      try {
        if (grid.GridData == null && grid.RowCache != null)
          return grid.RowCache[idx];

        return grid.rows[idx];
      } catch {
        // Any failure, including an index out of range, is reported as a missing mapping table
        // index.
        throw new DataBindingException("Row index " + idx + " not found", DataBindingException.ReasonID.MappingTableIndexNotFound);
      }
    }
  }

  public int IndexOf(Row row) {
    if (grid.GridData == null && grid.RowCache != null)
      return grid.RowCache.IndexOf(row);

    return grid.rows.IndexOf(row);
  }

  public int IndexOf(object rowIdentifier) {
    if (grid.GridData == null && grid.RowCache != null)
      return grid.RowCache.IndexOf(rowIdentifier);

    return grid.rows.IndexOf(rowIdentifier);
  }

  public IEnumerator GetEnumerator() {
    if (grid.GridData == null && grid.RowCache != null)
      return grid.RowCache.GetEnumerator();

    return grid.rows.GetEnumerator();
  }
}

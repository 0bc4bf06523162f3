using System.Collections;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
/// <summary>
/// Summary description for ColumnGroupAccess.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class ColumnGroupProxy : IColumnGroupAccess {
  Grid grid;

  public ColumnGroupProxy(Grid g) => grid = g;

  /// <summary>
  /// Get the first column of a column group.
  /// </summary>
  /// <param name="columnGroupIdentifier">The column group identifier.</param>
  /// <returns>The first column of the referenced column group or null.</returns>
  public Column this[string columnGroupIdentifier] {
    get {
      Column ret = null;
      var i = 0;
      // Linear scan; the first column whose group identifier matches wins, and null is returned
      // when none does.
      for (; i < grid.columnCache.Count && columnGroupIdentifier != grid.columnCache[i].ColumnGroupIdentifier; i++) {
      }

      if (i < grid.columnCache.Count) {
        ret = grid.columnCache[i];
      }

      return ret;
    }
  }

  public IEnumerator GetEnumerator() {

    var columnGroupIdentifiers = new ArrayList();
    string lastColumnGroupIdentifier = null;

    // Only a change from the previous column's group counts as a new entry, so a group that
    // appears again after another group is listed twice. Null groups and the lock column marker
    // are skipped.
    foreach (Column col in grid.columnCache) {
      if (col.ColumnGroupIdentifier != lastColumnGroupIdentifier &&
        col.ColumnGroupIdentifier != null &&
        col.ColumnGroupIdentifier != "_lOcKcOl_") {
        lastColumnGroupIdentifier = col.ColumnGroupIdentifier;
        columnGroupIdentifiers.Add(col.ColumnGroupIdentifier);
      }
    }
    return columnGroupIdentifiers.GetEnumerator();
  }
}

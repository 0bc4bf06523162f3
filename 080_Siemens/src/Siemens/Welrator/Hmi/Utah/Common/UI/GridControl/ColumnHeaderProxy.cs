/*
 * Exposes a grid's column header grids by index, count and enumeration, reading gridColumnHeaders
 * directly on each call so results track later changes.
 */
using System.Collections;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// Summary description for ColumnHeaderAccess.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class ColumnHeaderProxy : IColumnHeaderAccess {
  Grid grid;

  public ColumnHeaderProxy(Grid g) => grid = g;

  public IGridColumnHeader this[int index] {
    get {
      GridColumnHeader ret = null;
      try {
        // Any lookup exception becomes a GridException with GridNotFound; a non-GridColumnHeader
        // entry yields null.
        ret = grid.gridColumnHeaders[index] as GridColumnHeader;
      } catch {
        throw new GridException("columnHeader grid with index " + index + " NOT found", GridException.ReasonID.GridNotFound);
      }
      return ret;
    }
  }

  public int Count => grid.gridColumnHeaders.Count;

  public IEnumerator GetEnumerator() => grid.gridColumnHeaders.GetEnumerator();
}

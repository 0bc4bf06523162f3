/*
 * Exposes a grid's row header grids by index, count and enumeration, reading gridRowHeaders on
 * each call so results track later changes to that collection.
 */
using System.Collections;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// Summary description for RowHeaderAccess.
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class RowHeaderProxy : IRowHeaderAccess {
  Grid grid;

  public RowHeaderProxy(Grid g) => grid = g;

  public IGridRowHeader this[int index] {
    get {
      GridRowHeader ret = null;
      try {
        // Any lookup exception becomes a GridException with GridNotFound; a non-GridRowHeader
        // entry yields null.
        ret = grid.gridRowHeaders[index] as GridRowHeader;
      } catch {
        throw new GridException("rowHeader grid with index " + index + " NOT found", GridException.ReasonID.GridNotFound);
      }
      return ret;
    }
  }

  public int Count => grid.gridRowHeaders.Count;

  public IEnumerator GetEnumerator() => grid.gridRowHeaders.GetEnumerator();
}

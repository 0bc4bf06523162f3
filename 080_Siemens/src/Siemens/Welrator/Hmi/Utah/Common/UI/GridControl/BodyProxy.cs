/*
 * Exposes a grid's body grids by index, count and enumeration, reading its gridBodies collection
 * on each call rather than caching it.
 */
using System.Collections;
using System.ComponentModel;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// BodyProxy for external grid access
/// </summary>
[TypeConverter(typeof(ExpandableObjectConverter))]
public class BodyProxy : IBodyAccess {

  Grid grid;

  public BodyProxy(Grid g) => grid = g;

  public IGrid this[int index] {
    get {
      Grid ret = null;
      try {
        // Any lookup exception becomes a GridException with GridNotFound; an entry that is not a
        // Grid yields null.
        ret = grid.gridBodies[index] as Grid;
      } catch {
        throw new GridException("Body grid with index " + index + " NOT found", GridException.ReasonID.GridNotFound);
      }
      return ret;
    }
  }

  public int Count => grid.gridBodies.Count;

  public IEnumerator GetEnumerator() => grid.gridBodies.GetEnumerator();
}

using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System.Windows.Forms;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// A collection of cells.
/// </summary>
[Serializable]
public class Row : BorderCell, IComparable {
  public delegate void HeightChangeCallback(Row row, int height);

  /// <summary>
  /// Occurs when the modification status changes.
  /// </summary>
  public event HeightChangeCallback OnHeightChanged;

  /// <summary>
  /// Specifies, whether the row is considered modified or not.
  /// </summary>
  protected bool modified;

  private object ident;

  protected bool expanded = true;
  protected bool suppressEvent;
  private int height = -1;
  private int yOffset;
  private RowAccessibleObject accObj;

  /// <summary>
  /// Specifies, whether the row is considered modified or not.
  /// </summary>
  public bool Modified {
    get => modified;
    set => modified = value;
  }

  /// <summary>
  /// The identifier of the row. (application specific).
  /// </summary>
  public object Identifier {
    get => ident;
    set => ident = value;
  }

  /// <summary>
  /// Specifies, whether the expansion of the rows is indicated as 'open'(rectangle with '-' and visible lower border line) or not.
  /// </summary>
  public bool Expanded {
    get => expanded;
    set {
      if (expanded != value) {
        expanded = value;
        // Only a real change marks the row as modified.
        modified = true;
      }
    }
  }

  /// <summary>
  /// Suppresses the next OnHeightChange callback.
  /// </summary>
  public void SuppressHeightChangeEventForNextChange() => suppressEvent = true;

  /// <summary>
  /// Gets or sets the rows extent. (-1 for default extent)
  /// </summary>
  public int Height {
    get => height;
    set {
      if (AssociatedRow is not null) {
        // The row is marked modified when the new height differs from the prototype row's height
        // and is not the default -1.
        if (value != AssociatedRow.Height && value != -1) {
          modified = true;
        }
      }
      if (height != value) {
        height = value;
        // The callback fires only when the height really changes and the suppression flag is not
        // set.
        if (!suppressEvent && OnHeightChanged is not null) {
          OnHeightChanged(this, value);
        }
      }
      // The suppression flag is cleared after every set, even when the value did not change.
      suppressEvent = false;
    }
  }

  /// <summary>
  /// The allocated extent of the row.
  /// </summary>
  /// <remarks>
  /// An application should not modify this value. It is calculated during the layout process of the grid.
  /// </remarks>
  /// <value>The actual extent.</value>
  public int YOffset {
    get => yOffset;
    set => yOffset = value;
  }

  /// <summary>
  /// The Row AccessibilityObject
  /// </summary>
  public AccessibleObject RowAccessibilityObject {
    get {
      // A new accessible object is created on every get.
      accObj = new RowAccessibleObject(this);
      return accObj;
    }
  }

  /// <summary>
  /// The expanded state is copied from the prototype row when one is given.
  /// </summary>
  public Row(Row prototypeRow) {
    AssociatedRow = prototypeRow;
    if (prototypeRow is not null) {
      expanded = prototypeRow.Expanded;
    }
  }

  /// <summary>
  /// Creates a probe row that only has a Y offset, as used by FindRow for binary search.
  /// </summary>
  public Row(int y) => YOffset = y;

  /// <summary>
  /// A default cell factory.
  /// </summary>
  /// <remarks>
  /// A cell is created with a shallow copy of the painter and editor of the provide column.
  /// </remarks>
  /// <param name="col">The responsible column for this row.</param>
  /// <param name="areaData">The binding interface to the application data.</param>
  /// <returns>A new Cell.</returns>
  /// <exclude />
  public virtual Cell CellFactory(Column col, IAreaData areaData) {
    var ret = new Cell();
    // Throws when the column has no painter; painter and editor are cloned so that each cell has
    // its own instances.
    ret.Painter = (CellPainter)col.Painter.Clone();
    if (col.Editor is not null) {
      ret.Editor = (CellEditor)col.Editor.Clone();
    } else {
      ret.Editor = null;
    }
    ret.AssociatedColumn = col;
    ret.AssociatedRow = this;

    // Without area data or a column identifier the cell has no CellData, and the read-only flag is
    // not applied.
    if (areaData is not null && col.Identifier is not null) {
      var descr = areaData[col.Identifier, Identifier];
      ret.CellData = descr;
      if (col.ReadOnly) {
        ret.CellData.CellRestriction |= CellDescription.CellRestrictions.ReadOnly;
      }
    }
    ret.SetHierarchyIntoPainter();
    return ret;
  }

  /// <summary>
  /// the row is comparer for sorting
  /// </summary>
  public int CompareTo(object a) {
    // Orders rows by YOffset alone, which keeps the cache sorted for BinarySearch in RowCache.
    if (((Row)a).YOffset < YOffset) {
      return 1;
    } else {
      if (((Row)a).YOffset > YOffset) {
        return -1;
      } else {
        return 0;
      }
    }
  }
}

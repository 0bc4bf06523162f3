using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;

/// <summary>
/// Cache for rows in Grid.
/// Can use either DataIndex or RowPosition for sorting.
/// </summary>
[Serializable]
public class RowCache {

  protected IViewData viewData;

  protected ArrayList cache = new();

  public RowCache() {
  }

  public RowCache(IViewData viewData) => this.viewData = viewData;

  /// <summary>
  /// Return the & set the associated IViewData for the rows. Currently only for debugging.
  /// </summary>
  public virtual IViewData ViewData {
    get => viewData;
    set {
      if (viewData is not null) {
        var oldIsExt = viewData is IViewDataExt;
        var newIsExt = value is IViewDataExt;

        // Changing between IViewData and IViewDataExt is refused once a view is set; a view can
        // still be set the first time.
        if (oldIsExt != newIsExt) {
          throw new ArgumentException("Replacing IViewDataExt by IViewData or vice versa", nameof(value));
        }
      }
      viewData = value;
    }
  }

  /// <summary>
  /// Removes all rows from the cache.
  /// </summary>
  public virtual void Clear() => cache.Clear();

  /// <summary>
  /// Searches a row with the given index from the cache.
  /// </summary>
  /// <remarks>
  /// null is returned if the row could not be found.
  /// </remarks>
  /// <param name="rowIdent">The row index to search for.</param>
  /// <returns>The found Row or null.</returns>
  public virtual Row this[object rowIdent] {
    get {
      foreach (Row row in cache) {
        // Uses Object.Equals, so boxed identifiers that are equal match; IndexOf(object) below
        // compares references instead.
        if (Object.Equals(row.Identifier, rowIdent)) {
          return row;
        }
      }
      return null;
    }
  }

  public virtual IEnumerator GetEnumerator() => cache.GetEnumerator();

  //Methods of ArrayList
  public virtual Row this[int idx] {
    get {
      // An index out of range gives null instead of an exception, but the setter does not check
      // the range.
      if (cache is not null && idx >= 0 && idx < cache.Count) {
        return (Row)cache[idx];
      } else
        return null;
    }
    set => cache[idx] = value;
  }

  /// <summary>
  /// Adds a row to the cache of rows and inserts it at the right position for the DataIndex.
  /// </summary>
  /// <returns>Returns the new index of the added row.</returns>
  public virtual int AddSorted(Row val) {
    var ret = -1;
    if (viewData is not null) {
      // Finds the cache position of the first row whose data index is larger than the new row's
      // data index.
      var dataIndex = GetDataRowIndex(val.Identifier);
      try {
        ret = SearchForFirstElementWithBiggerIndex(dataIndex);
      } catch (Exception ex) {
        GridDebug.AddMessageToLogFile(this, ex);
      }

      // If the found row already has the same identifier by reference, nothing is inserted; when
      // no position is found the row is appended.
      if (ret > -1 && ret < cache.Count) {
        if (((Row)cache[ret]).Identifier != val.Identifier)
          cache.Insert(ret, val);
      } else {
        ret = cache.Add(val);
      }
      // After an append the return value is the index of the new row.
      return ret;
    } else
      return -1;
  }
  /// <summary>
  /// Adds a row to the end of the cache of rows.
  /// </summary>
  /// <returns>Returns the index of the added row.</returns>
  public virtual int Add(Row val) => cache.Add(val);


  /// <summary>
  /// Insert a row on a specific cache index.
  /// </summary>
  /// <param name="idx">The row cache index.</param>
  /// <param name="row">The row to insert.</param>
  public virtual void Insert(int idx, Row row) => cache.Insert(idx, row);

  /// <summary>
  /// Searches the RowIdent in the RowCache.
  /// </summary>
  /// <param name="rowIdent">The DataBase Index of the Row that shall be loacted in the RowCache.</param>
  /// <returns>Cache index if row was found. -1 if not found.</returns>
  public virtual int IndexOf(object rowIdent) {
    for (var i = 0; i < cache.Count; ++i) {
      // Reference comparison, so a boxed value identifier only matches the same instance.
      if (this[i].Identifier == rowIdent) {
        return i;
      }
    }
    return -1;
  }

  /// <summary>
  /// Insert a row into a row cache before a given neighbour.
  /// </summary>
  /// <param name="neighbour">The row to insert before. (if null, the row is appended)</param>
  /// <param name="insertRow">The row to insert.</param>
  /// <exception cref="GridException">Row</exception>
  public virtual int Insert(Row neighbour, Row insertRow) {
    var insertIdx = 0;
    // default value is appending the row
    if (neighbour is not null) {
      insertIdx = IndexOf(neighbour);
      if (insertIdx == -1) {
        throw new GridException("Cell neighbour not found", GridException.ReasonID.SearchFailed);
      }
    } else {
      // A null neighbour appends the row at Count.
      insertIdx = Count;
    }

    Insert(insertIdx, insertRow);
    return insertIdx;
  }

  /// <summary>
  /// Removes the provided row from the set of rows.
  /// </summary>
  /// <param name="val">The row to be removed from the set of rows.</param>
  public virtual void Remove(Row val) => cache.Remove(val);

  /// <summary>
  /// Return the index of the provided row.
  /// </summary>
  /// <param name="val">The row for which the index is requested.</param>
  /// <returns>The index of the provided row.</returns>
  public virtual int IndexOf(Row val) => cache.IndexOf(val);

  /// <summary>
  ///  Determines whether the provided row is in the set of rows.
  /// </summary>
  /// <param name="val">The row to locate in the set of rows.</param>
  /// <returns>Returns only if the provided row is found in the set of rows; indicates otherwise..</returns>
  public virtual bool Contains(Row val) => cache.Contains(val);

  /// <summary>
  /// Gets the row at the last position.
  /// </summary>
  public virtual Row Last => Count > 0 ? this[Count - 1] : null;

  /// <summary>
  /// Search the first element in the cache whose DBI is bigger than the given one.
  /// </summary>
  /// <returns>Returns the cache index or -1 if not found.</returns>
  public virtual int SearchForFirstElementWithBiggerIndex(int dataIndex) => SearchForBigOrLessIndex(dataIndex, true);

  /// <summary>
  /// Search the first element in the cache whose DBI is less than the given one.
  /// </summary>
  /// <returns>Returns the cache index or -1 if not found.</returns>
  public virtual int SearchForFirstElementWithLessIndex(int dataIndex) => SearchForBigOrLessIndex(dataIndex, false);

  private int SearchForBigOrLessIndex(int dataIndex, bool bigger) {
    var ret = -1;

    if (cache.Count > 0) {
      var first = 0;
      var last = cache.Count - 1;
      var nextIndex = 1;

      // With a single row, bigger returns 0 unless that row's index is smaller; less returns 0
      // only if that row's index is smaller or equal.
      if (first == last) {
        ret = 0;
        var singleRow = (Row)cache[0];
        var idx = GetDataRowIndex(singleRow.Identifier);

        if (idx < dataIndex) {
          if (bigger)
            ret = -1;
        } else if (!bigger) {
          if (idx != dataIndex)
            ret = -1;
        }
        return ret;
      }

      // Binary search over data indexes; it assumes the cache is already sorted by data index, for
      // example by SortByIndexRemoveNonExistent.
      while (nextIndex > 0 && nextIndex < cache.Count) {
        //End of division, check the rest
        var returnCase = CheckForBinarySearchEnd(first, last, dataIndex, bigger);
        if (returnCase > -2) {
          // A position equal to Count or below 0 is reported as -1, not found.
          if (returnCase >= cache.Count || returnCase < 0) {
            returnCase = -1;
          }
          return returnCase;
        }

        nextIndex = (first + last) / 2;

        var row = (Row)cache[nextIndex];
        if (row is not null) {
          var actualIndex = GetDataRowIndex(row.Identifier);
          // An exact match returns its own position for both directions.
          if (actualIndex == dataIndex) {
            ret = nextIndex;
            break;
          }

          if (actualIndex > dataIndex)
            last = nextIndex - 1;
          else
            first = nextIndex + 1;
        }
      }
    }
    return ret;
  }

  /// <summary>
  /// Check if Index first is -1 or Index last is cahce.count to abort while loop.
  /// </summary>
  /// <param name="first">First index of current cache region.</param>
  /// <param name="last">last index of current cache regeion.</param>
  /// <param name="dataIndex">Index of row to search in cache.</param>
  /// <returns>-1 if first or last are wrong, -2 continue loop, greater than -1: index of searched row.</returns>
  private int CheckForBinarySearchEnd(int first, int last, int dataIndex, bool bigger) {
    var row = (Row)cache[first];
    var idx = GetDataRowIndex(row.Identifier);

    if (first == last) {
      if (idx < dataIndex) {
        // Example: when the row at first has a smaller data index, bigger answers first + 1 and
        // less answers first.
        return bigger ? first + 1 : first;
      }
      if (idx == dataIndex)
        return first;

      return bigger ? first : first - 1;
    } else if (first + 1 == last) {
      if (idx < dataIndex) {
        row = (Row)cache[last];
        idx = GetDataRowIndex(row.Identifier);

        if (idx == dataIndex)
          return last;

        if (idx < dataIndex)
          return bigger ? last + 1 : last;

        return bigger ? last : last - 1;
      } else {
        if (idx == dataIndex)
          return first;
        return bigger ? first : first - 1;
      }
    }
    return -2; //Continue binary search
  }

  /// <summary>
  /// Sort the row cache with quick sort orderd by dataIndex and remove rows which are not contained in Databinding anymore.
  /// </summary>
  public virtual void SortByIndexRemoveNonExistent() {
    // Sorts by data index. Rows that are no longer in the data give negative indexes and so come
    // first, which is why only the front of the cache is cleared.
    QuickSortCacheOrderByIndex(0, Count - 1);
    //Remove non existent rows from cache
    while (Count > 0) {
      int dataIndex = GetDataRowIndexWithoutAssert(this[0].Identifier);
      if (dataIndex < 0) {
        // A removed row is disposed, so it must not be referenced elsewhere.
        this[0].Dispose();
        cache.RemoveAt(0);
      } else {
        break;
      }
    }
  }

  private void QuickSortCacheOrderByIndex(int first, int last) {
    var i = first;
    var j = last;
    var x = i;

    while (i < j) {
      // The pivot entry x is swapped back and forth between i and j until the two meet; x then
      // holds the pivot's final position.
      while (i < j && GetDataRowIndexWithoutAssert(this[x].Identifier) <= GetDataRowIndexWithoutAssert(this[j].Identifier)) {
        j--;
      }

      var temp = cache[j];
      cache[j] = cache[x];
      cache[x] = temp;

      x = j;
      for (; i < j && GetDataRowIndexWithoutAssert(this[x].Identifier) >= GetDataRowIndexWithoutAssert(this[i].Identifier); i++) {
      }

      temp = cache[i];
      cache[i] = cache[x];
      cache[x] = temp;

      x = i;
    }

    if (x - 1 > first) {
      QuickSortCacheOrderByIndex(first, x - 1);
    }
    if (last > x + 1) {
      QuickSortCacheOrderByIndex(x + 1, last);
    }
  }

  /// <summary>
  /// The Grid is able to handle the datarows, that were deleted by the user.
  /// Get the row index of a given data base row index without assert.
  /// </summary>
  /// <param name="rowIdent">Identifier for row to find.</param>
  /// <returns> -1 if database error.</returns>
  private int GetDataRowIndexWithoutAssert(object rowIdent) {
    // The default row is placed after all data rows by giving it the row count as its index.
    if (rowIdent == AreaDescription.DefaultRow) {
      return viewData.GetRowCount();
    } else {
      return viewData.IndexFromRow(rowIdent);
    }
  }

  private int GetDataRowIndex(object rowIdent) {
    return GetDataRowIndexWithoutAssert(rowIdent);
  }

  /// <summary>
  /// Do a binary search for an element in the internally stored row list.
  /// </summary>
  /// <param name="val">The row to search for.</param>
  /// <returns>The internal index of the found row in the list.</returns>
  public virtual int BinarySearch(Row val) => cache.BinarySearch(val);

  /// <summary>
  /// Find a row at a specific position.
  /// </summary>
  /// <param name="y">The position to search for.</param>
  /// <returns>The row found at the specific position. Null if not found.</returns>
  public virtual Row FindRow(int y, ref int idx) {
    idx = -1;

    try {
      // Relies on the cache being sorted by YOffset, as Row.CompareTo compares only YOffset.
      idx = BinarySearch(new Row(y));

      if (idx < 0) {
        // A miss gives the complement of the next larger position; -2 - idx turns that into the
        // row before it. Example: a raw result of -3 means position 2 is next, so row 1 is taken.
        idx = -2 - idx;
        if (idx < 0)
          return null;

        var lastIdx = Count - 1;

        // A Y past the bottom of the last row is treated as outside every row. A Y above the first
        // row gives -1, so null is returned.
        if (idx == lastIdx && y >= this[lastIdx].YOffset + this[lastIdx].Height) {
          return null;
        }
      }
    } catch {
      throw new GridException("Binary search for row failed", GridException.ReasonID.SearchFailed);
    }
    return this[idx];
  }

  //Access ArrayList properties and methods

  /// <summary>
  /// The number of rows in cache.
  /// </summary>
  public virtual int Count => cache.Count;

  /// <summary>
  /// Disposes the cache of rows.
  /// </summary>
  public virtual void Dispose() {
    if (cache is not null) {
      cache.Clear();
      // After Dispose the cache is null, so any further call other than Dispose will throw.
      cache = null;
    }
  }
}

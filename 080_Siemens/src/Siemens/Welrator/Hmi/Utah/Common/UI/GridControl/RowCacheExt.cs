/*
 * Keeps a hashtable from row identifier to row beside the base row list, so lookup by identifier
 * and Contains use the hash, and the add, insert, replace, remove and clear overrides update both.
 * SortByIndexRemoveNonExistent sets each grid row's expanded flag from the prototype row. It then
 * walks a copy of the hash, reapplying expand state from ancestors down and removing rows whose
 * branch is no longer in the view. The view data must implement IViewDataExt, because the grid
 * constructor and the ViewData setter cast to it.
 */
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
	/// <summary>
	/// Internal storage class used to cache row index and reference information 
	/// </summary>
	public class RowCacheExt : RowCache
  {
		protected Grid grid;
		protected IViewDataExt viewDataExt;

    public Hashtable rowhash = new Hashtable();

    public RowCacheExt() : base()
    {
    }

    public RowCacheExt(IViewData viewData)
      : base(viewData)
    {
      throw new NotSupportedException("do not use this constructor for RowCacheExt");
    }

    public RowCacheExt(Grid grid)
      : base(grid.GridData)
    {
      this.grid = grid;
      // The cast throws InvalidCastException if the grid data does not implement IViewDataExt.
      viewDataExt = (IViewDataExt)viewData;
    }

    public override IViewData ViewData
    {
      set
      {
        base.ViewData = value;
        viewDataExt = (IViewDataExt)value;
      }
    }

    public override void Clear()
    {
      base.Clear();
      rowhash.Clear();
    }

    public override Row this[object rowIdent]
    {
      get { return (Row)rowhash[rowIdent]; }
    }

    public override Row this[int idx]
    {
      set
      {
        // The outgoing row's key is dropped first, so a replaced row no longer answers lookups by
        // identifier.
        rowhash.Remove(this[idx].Identifier);
        base[idx] = value;
        rowhash[value.Identifier] = value;
      }
    }

    public override int AddSorted(Row val)
    {
      int idx = -1;
      // Presence is judged by identifier, so a row whose identifier is already cached is not added
      // again.
      if (!Contains(val))
      {
        idx = Add(val);
      }
      else
      {
        idx = IndexOf(val);
      }

      return idx;
    }

    public override int Add(Row val)
    {
      rowhash[val.Identifier] = val;
      return base.Add(val);
    }

    public override void Insert(int idx, Row row)
    {
      rowhash[row.Identifier] = row;
      base.Insert(idx, row);
    }

    public override int Insert(Row neighbour, Row insertRow)
    {
      rowhash[insertRow.Identifier] = insertRow;
      return base.Insert(neighbour, insertRow);
    }

    public override void Remove(Row val)
    {
      // The null check only guards the hash; base.Remove is still called with null.
      if (val != null) { rowhash.Remove(val.Identifier); }
      base.Remove(val);
    }

    public override bool Contains(Row val)
    {
      return rowhash.Contains(val.Identifier);
    }

    /// <summary>
    /// Restores the expand state of a row and its parents; returns whether the branch still exists.
    /// </summary>
    protected bool RestoreHierarchyBranch(object rowIdent, Hashtable workhash)
    {
      bool ret = false;
			if (rowIdent != null)
			{
				// Parents are handled first, so ancestors are expanded or collapsed before this
				// row. If this row has no index, the parent's result stands, so the branch is kept
				// when an ancestor is in the view.
				ret = RestoreHierarchyBranch(viewDataExt.GetParent(rowIdent), workhash);
				// only check rows static[have indices] 
				// dynamic rows are initialized by controller (since uh do not know parent row
				// compute their position using prototype row
				if (viewData.IndexFromRow(rowIdent) >= 0)
				{
					ret = true;
					Row row = workhash[rowIdent] as Row;
					if (row != null)
					{
						// force recompute
						if (row.Expanded)
						{
							if (viewDataExt.IsRowCollapsed(rowIdent))
								viewDataExt.ExpandRow(rowIdent);
						}
						else
						{
							viewDataExt.CollapseRow(rowIdent);
						}

						// Dropping the entry means a row reached again as a parent is not
						// reapplied.
						workhash.Remove(rowIdent);
					}
				}
			}

      return ret;
    }

    /// <summary>
    /// Method to remove non-existent rows from UI cache.
    /// </summary>
    public override void SortByIndexRemoveNonExistent()
    {
      if (grid.prototypeRow.Expanded)
      {
        foreach (Row row in grid.rows)
        {
          row.Expanded = true;
        }
      }
      else
      {
        foreach (Row row in grid.rows)
        {
          row.Expanded = false;
        }
      }

			// A copy is walked because entries are removed from it during the loop, while Remove
			// changes rowhash.
			Hashtable workhash = rowhash.Clone() as Hashtable;
			while (workhash.Count > 0)
			{
				// Get row
				IEnumerator en = workhash.Keys.GetEnumerator();
				// Any key will do, since the recursion handles each row's ancestors.
				en.MoveNext();
				object rowident = en.Current;

				if (!RestoreHierarchyBranch(rowident, workhash))
				{
					Remove((Row)rowhash[rowident]);
				}

				// The key may already be gone after RestoreHierarchyBranch; Hashtable.Remove
				// ignores a missing key.
				workhash.Remove(rowident);
			}
    }

    public override void Dispose()
    {
      if (rowhash != null)
      {
        rowhash.Clear();
        rowhash = null;		
      }

      base.Dispose();
    }
	}
}

/*
 * Keeps the grid's columns in an ordered list. Once the list holds more than 50 columns,
 * identifier lookups are answered from an identifier-to-index cache, which is built lazily and
 * patched on each add, insert and remove. If building or patching that cache ever fails, caching
 * stays off and lookups fall back to linear scans. Lookups by x position use a binary search over
 * the columns' XOffset order. CompleteColumnCache adds counters of locked and hidden columns,
 * keeps locked columns first and same-group columns adjacent by re-sorting on insert and on column
 * events, and converts between columns and scroll indices over the visible unlocked columns.
 */
using System;
using System.Collections;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    public class ColumnCache : IColumnAccess, IEnumerable
    {
        /// <summary>
        /// Empties the list and the identifier cache and turns cached lookups off;
        /// abortedCacheIndices is left as it is, so a cache that once failed stays off after Clear.
        /// </summary>
        public virtual void Clear()
        {
            cache.Clear();

            // Clear the index cache too:
            indexCache.Clear();

            usingCachedIndices = false;
        }


        #region Constants

        /// <summary>
        /// Identifier caching starts only when the list holds more than this many columns, that is,
        /// from the 51st column on.
        /// </summary>
        private const int limitUseCachedIndices = 50;

        #endregion

        #region Fields

        /// <summary>
        /// Holds the columns in display order; every index in this class is a position in this
        /// list. The field is public, so changes made to it directly do not update the index cache.
        /// </summary>
        public ArrayList cache = new ArrayList();

        /// <summary>
        /// Should the cached indices be used instead? (limitUseCachedIndices reached)
        /// </summary>
        private bool usingCachedIndices;

        /// <summary>
        /// have a look at UsingCachedIndices for the reason
        /// </summary>
        private bool abortedCacheIndices;

        /// <summary>
        /// Indices of the columns are determined via binary search. For performance reasons these values are
        /// cached and remarked whenever a column moves to a new index (or is inserted due to command
        /// from outside). An index cache holds the cached indices itsself.
        /// </summary>
        private IndexCache indexCache = new IndexCache();

        #endregion

        #region IEnumerable

        public Column this[string colIdent]
        {
            get
            {
                // The reserved identifier "_categorycolumn_" always resolves to the first column
                // in the list, whatever that column's own identifier is.
                if (null != colIdent && 0 < cache.Count && "_categorycolumn_" == colIdent)
                {
                    Column column = cache[0] as Column;
                    return column;
                }

                bool indexChache;
                if (UsingCachedIndices(out indexChache))
                {
                    // A result of -1 marks an identifier with no cached entry.
                    int idx = indexCache[colIdent];

                    if (-1 != idx)
                        return cache[idx] as Column;
                    else
                        return null;
                }
                // Below the threshold, or once caching has been aborted, a linear scan returns the
                // first column with that identifier.
                foreach (Column c in cache)
                    if (c.Identifier == colIdent)
                        return c;

                return null;
            }
        }

        public IEnumerator GetEnumerator()
        {
            return cache.GetEnumerator();
        }

        #endregion

        #region IColumnAccess

        public Column this[int idx]
        {
            get { return (Column) cache[idx]; }
            set
            {
                // Replacing an element can leave cached positions stale, so the index cache is
                // dropped. The next lookup rebuilds it if the list is still over the threshold.
                // MoveLastToStart writes through this setter, so every group sort that moves
                // columns leads to a rebuild.
                cache[idx] = value;
                if (usingCachedIndices)
                {
                    indexCache.Clear();
                    usingCachedIndices = false;
                }
            }
        }

        public bool Contains(Column column)
        {
            bool chacheReflreshed;
            // The cached path only checks that the identifier is known, so a different column with
            // the same identifier also counts. The fallback checks for the object itself through
            // ArrayList.Contains.
            if (UsingCachedIndices(out chacheReflreshed))
                return indexCache[column.Identifier] > -1;

            return cache.Contains(column);
        }

        public virtual int Add(Column val)
        {
            // The column is appended first, so that if this call crosses the threshold the freshly
            // built cache already contains it. In that case cacheCreated keeps it from being added
            // a second time. A failed cache update switches caching off for good.
            int idx = cache.Add(val);

            bool indexCacheRefreshed;
            if (UsingCachedIndices(out indexCacheRefreshed))
            {
                if (!indexCacheRefreshed)
                    if (!indexCache.Add(val.Identifier, idx))
                        abortedCacheIndices = true;
            }

            return idx;
        }

        public virtual void Insert(int idx, Column col)
        {
            // Same order as Add: the list is changed first, and the cache is patched only if it
            // was not just rebuilt from the new list.
            cache.Insert(idx, col);

            bool indexCacheRefreshed;
            if (UsingCachedIndices(out indexCacheRefreshed))
            {
                if (!indexCacheRefreshed)
                    if (!indexCache.Insert(col.Identifier, idx))
                        abortedCacheIndices = true;
            }
        }

        public virtual int Insert(Column neighbour, Column insertCol)
        {
            //get index where the neighbouring column is positioned
            int idx = 0;
            // With a neighbour, the new column takes the neighbour's index and pushes the
            // neighbour one place to the right; without one it is appended. Example: in [a,b,c]
            // with neighbour c, index 2 is used and the list becomes [a,b,x,c].
            if (neighbour != null)
            {
                idx = IndexOf(neighbour);
                if (idx == -1)
                    throw new GridException("Cell neighbour not found", GridException.ReasonID.SearchFailed);
            }
            else
                idx = Count;

            //insert post process
            cache.Insert(idx, insertCol);

            bool indexCacheRefreshed;
            if (UsingCachedIndices(out indexCacheRefreshed))
            {
                if (!indexCacheRefreshed)
                    if (!indexCache.Insert(insertCol.Identifier, idx))
                        abortedCacheIndices = true;
            }

            return idx;
        }

        public virtual void Remove(Column val)
        {
            // Removes the first occurrence of this object, then drops its identifier from the
            // index cache if caching is active.
            cache.Remove(val);

            bool indexCacheRefreshed;
            if (UsingCachedIndices(out indexCacheRefreshed))
                indexCache.Remove(val.Identifier);
        }

        public virtual void Remove(string colIdent)
        {
            Column col = null;

            // The scan does not stop at a match, so when identifiers are duplicated the last
            // matching column is the one removed.
            foreach (Column c in cache)
            {
                if (c.Identifier == colIdent)
                    col = c;
            }
            if (col != null)
            {
                cache.Remove(col);

                bool indexCacheRefreshed;
                if (UsingCachedIndices(out indexCacheRefreshed))
                    indexCache.Remove(colIdent);
            }
        }

        public int IndexOf(Column val)
        {
            // Any column carrying the reserved category identifier reports index 0 whenever the
            // list is not empty, without checking that it is actually in the list.
            if (null != val && 0 < cache.Count && "_categorycolumn_" == val.Identifier)
                return 0;

            bool indexCacheRefreshed;
            // In cached mode the lookup goes by identifier, not by object identity.
            if (UsingCachedIndices(out indexCacheRefreshed))
                return indexCache[val.Identifier];

            return cache.IndexOf(val);
        }

        public Column Last
        {
            get
            {
                // Returns null when the list is empty.
                if (Count > 0)
                    return this[Count - 1];
                return null;
            }
        }

        public int IndexOf(string colIdent)
        {
            if (0 < cache.Count && "_categorycolumn_" == colIdent)
                return 0;

            bool indexCacheRefreshed;
            if (UsingCachedIndices(out indexCacheRefreshed))
                return indexCache[colIdent];

            // Without the cache, the first column whose identifier matches wins, and -1 means no
            // match.
            for (int idx = 0; idx < cache.Count; idx++)
            {
                if (this[idx].Identifier == colIdent)
                    return idx;
            }

            return -1;
        }

        public int BinarySearch(Column val)
        {
            // ArrayList.BinarySearch compares through Column.CompareTo, that is, by XOffset, so
            // the list must be in ascending XOffset order. On a miss it returns the bitwise
            // complement of the insertion point.
            return cache.BinarySearch(val);
        }

        public Column FindColumn(int x, ref int idx)
        {
            idx = -1;

            try
            {
                // The probe is a fresh column that has only its XOffset set.
                idx = BinarySearch(new Column(x));
                if (idx < 0)
                {
                    // -2 - idx equals insertion point minus 1, the last column whose left edge
                    // lies before x. Example: offsets 0, 100, 250 and x = 130 make the search
                    // return ~2 = -3, and -2 - (-3) = 1, the column at 100. An x left of the first
                    // column, or an empty list, gives -1 and null.
                    idx = (-2 - idx);
                    if (idx < 0)
                        return null;
                    int lastIdx = Count - 1;
                    // Beyond the right edge of the last column there is no hit; idx then keeps the
                    // last index even though null is returned.
                    if (idx == lastIdx && x >= this[lastIdx].XOffset + this[lastIdx].Width)
                        return null;
                }
            }
            catch
            {
                // Any exception from the search or the index checks is reported as a GridException
                // with reason SearchFailed.
                throw new GridException("Binary search for column failed", GridException.ReasonID.SearchFailed);
            }

            return this[idx];
        }

        public int Count
        {
            get { return cache.Count; }
        }

        #endregion

        #region IDisposable

        public virtual void Dispose()
        {
            // The null check makes a second Dispose do nothing. Afterwards the list and the index
            // cache are null, so the instance must not be used any further.
            if (cache != null)
            {
                cache.Clear();
                cache = null;

                indexCache.Clear();
                indexCache = null;
            }
        }

        #endregion

        #region Indexing

        /// <summary>
        /// When accessing the columns by their identifier, the indices of the columns are cached
        /// the performance of index determination of column by identifier is very poor if there is 
        /// a large number of columns, because we have to search for the comparison between array length
        /// and indexCacheStrategy.CachingThresholdCount is done every time the index of a column is needed  
        /// </summary>
        /// <param name="cacheCreated">TURE if there regenerated during this call</param>
        /// <returns></returns>
        private bool UsingCachedIndices(out bool cacheCreated)
        {
            cacheCreated = false;

            // Once a cache build or update has failed, this returns false for good and callers use
            // linear searches.
            if (abortedCacheIndices)
                return false;

            // If there are many columns, then cache the indices of the columns:
            if (!usingCachedIndices && limitUseCachedIndices < cache.Count)
            {
                // The cache is built by the first call that sees more than limitUseCachedIndices
                // columns. Once on, it stays on even if the count drops again, until Clear or an
                // indexer write turns it off.
                if (BuildCachedIndices())
                {
                    usingCachedIndices = true;
                    cacheCreated = true;
                }
            }
            return usingCachedIndices;
        }

        private bool BuildCachedIndices()
        {
            // Identifiers are collected in list order, so each column's list position becomes its
            // cached index.
            System.Collections.Generic.List<string> colIdentifiers = new System.Collections.Generic.List<string>(cache.Count);

            for (int idx = 0; idx < cache.Count; idx++)
                colIdentifiers.Add((cache[idx] as Column).Identifier);


            bool rslt = indexCache.BuildIndices(colIdentifiers);

            // A failed build disables caching permanently.
            if (!rslt)
                abortedCacheIndices = true;

            return rslt;
        }

        #endregion
    }

    /// <summary>
    /// Assumes the locked columns occupy positions 0 to LockedColumnsCount - 1; SortColumnGroups,
    /// run on inserts and on lock changes, keeps them there.
    /// </summary>
    public class CompleteColumnCache : ColumnCache
    {
        /// <summary>
        /// Enumerator for visible columns to support foreach syntax
        /// </summary>
        public class VisibleColumnsEnumerator : IEnumerator
        {
            #region Member variables

            private CompleteColumnCache columns;
            private int startIdx;
            private int currentIdx = -1;

            #endregion

            #region Constructor & co

            public VisibleColumnsEnumerator(CompleteColumnCache columns, Column startColumn)
            {
                this.columns = columns;
                // If startColumn is not found, startIdx is -1 and the enumeration covers all
                // visible columns.
                this.startIdx = columns.IndexOf(startColumn);
            }

            #endregion
            
            #region IEnumerator

            public object Current
            {
                get { return columns[currentIdx]; }
            }

            public bool MoveNext()
            {
                currentIdx++;

                // Once past the locked block, indices before startIdx are skipped. Example: with
                // two locked columns and startIdx 5, columns 0 and 1 are returned (if visible),
                // then the index jumps from 2 to 5.
                if (currentIdx < startIdx && currentIdx >= columns.LockedColumnsCount)
                    currentIdx = startIdx;

                // Hidden columns are skipped here, hidden locked ones included.
                while (currentIdx < columns.Count && !columns[currentIdx].Visible)
                    currentIdx++;

                if (currentIdx < columns.Count)
                    return true;

                return false;
            }

            public void Reset()
            {
                currentIdx = -1;
            }

            #endregion
        }

        public IEnumerator GetViewColumnEnumerator(Column startColumn)
        {
            return new VisibleColumnsEnumerator(this, startColumn);
        }

        /// <summary>
        /// Returns the first visible column after the locked columns; columns that are not visible are skipped.
        /// </summary>
        /// <returns></returns>
        public Column FirstNonLockedVisibleColumn
        {
            get
            {
                // Relies on the locked columns being at the front. Returns null when every column
                // is locked or the list is empty.
                if (lockedColumnsCount < this.Count)
                {
                    if (this[lockedColumnsCount].Visible)
                        return this[lockedColumnsCount];
                    else
                        return NextVisibleColumn(this[lockedColumnsCount]);
                }
                return null;
            }
        }

        public Column PreviousVisibleColumn(Column column)
        {
            // For the category column the loop never runs, so it has no previous visible column. A
            // column not in the list gives IndexOf -1, so idx starts at -2 and the result is null.
            int idx = IndexOf(column) - 1;
            while ((column.Identifier != "_categorycolumn_") && idx >= 0)
            {
                if (this[idx].Visible)
                    return this[idx];
                else
                    idx--;
            }
            return null;
        }

        public Column NextVisibleColumn(Column column)
        {
            // For a column not in the list IndexOf gives -1, so the search starts at index 0 and
            // returns the first visible column.
            int idx = IndexOf(column) + 1;
            while ((column.Identifier != "_categorycolumn_") && idx < this.Count)
            {
                if (this[idx].Visible)
                    return this[idx];
                else
                    idx++;
            }
            return null;
        }

        /// <summary>
        /// This method is need for the accessibility name. It can return the previous or next visible column
        /// </summary>
        /// <param name="columnIdentifier">start column from which onhandshall be searched</param>
        /// <param name="numberOfColumns">if this is a negative number the previous visible column will be returned
        /// else the next visible column will be returned</param>
        /// <returns></returns>
        public string NextVisibleColumn(string columnIdentifier, int numberOfColumns)
        {
            Column column = this[columnIdentifier];
            // Steps one visible column per unit, in the direction given by the sign; running off
            // either end gives null. With 0 it returns the identifier of the looked-up column, or
            // null if none matched.
            if (numberOfColumns > 0)
                while ((numberOfColumns > 0) && (column != null))
                {
                    column = NextVisibleColumn(column);
                    numberOfColumns--;
                }
            else if (numberOfColumns < 0)
                while ((numberOfColumns < 0) && (column != null))
                {
                    column = PreviousVisibleColumn(column);
                    numberOfColumns++;
                }

            return column == null ? null : column.Identifier;
        }

        public override void Remove(string colIdent)
        {
            // Counters and event subscriptions are undone before the base class drops the column.
            Column col = this[colIdent];
            if (col != null)
                ColumnRemoval(col);
            base.Remove(colIdent);
        }

        public override void Remove(Column col)
        {
            ColumnRemoval(col);
            base.Remove(col);
        }

        public override int Insert(Column neighbour, Column insertCol)
        {
            int idx = base.Insert(neighbour, insertCol);
            // ColumnInsertion may re-sort, so the value returned is the column's final position,
            // not the position it was inserted at.
            return ColumnInsertion(insertCol, idx);
        }

        public override void Insert(int idx, Column col)
        {
            base.Insert(idx, col);
            // This overload drops the final position that ColumnInsertion returns.
            ColumnInsertion(col, idx);
        }

        public override int Add(Column col)
        {
            int idx = base.Add(col);
            return ColumnInsertion(col, idx);
        }

        protected int ColumnInsertion(Column col, int idx)
        {
            // A locked column raises the locked counter, and its index is read again through
            // IndexOf.
            if (col.Lock)
            {
                lockedColumnsCount++;
                idx = this.IndexOf(col);
            }

            if (!col.Visible)
                unvisibleColumnsCount++;

            bool sortColGroup = true;

            // Sorting is skipped when the new column already sits next to a column of its own
            // group. Example: with groups [A,A,B], a B appended at index 3 stays put; an A
            // appended there is sorted into [A,A,A,B], and index 2 is returned.
            if (this.Count < 2)                                                    //no sorting because there are less then two columns             
                sortColGroup = false;
            else if (idx == this.Count - 1)                                        //column is last column  
            {
                Column prevCol = this[idx - 1];                                     //get previous column
                if (prevCol != null && col.ColumnGroupIdentifier == prevCol.ColumnGroupIdentifier)
                    sortColGroup = false; //avoid sorting
            }
            else if (idx == 0)                                                      //column is first column 
            {
                Column nextCol = this[idx + 1];                                     //get following column
                if (nextCol != null && col.ColumnGroupIdentifier == nextCol.ColumnGroupIdentifier)
                    sortColGroup = false;                                           //avoid sorting
            }
            else
            {
                Column nextCol = this[idx + 1];
                Column prevCol = this[idx - 1];
                if ((prevCol != null) && (nextCol != null))
                    if (col.ColumnGroupIdentifier == prevCol.ColumnGroupIdentifier ||
                        col.ColumnGroupIdentifier == nextCol.ColumnGroupIdentifier)
                        sortColGroup = false;
            }

            //sort column groups
            if (sortColGroup)
            {
                SortColumnGroups();
                idx = this.IndexOf(col);
            }

            // Subscribing keeps the counters in step with later lock and visibility changes,
            // through the handlers below.
            AttachToColumnEvents(col);

            return idx;
        }


        protected void ColumnRemoval(Column col)
        {
            this.DetachFromColumnEvents(col);
            // The counters are adjusted from the column's current state, which the event handlers
            // have kept up to date since insertion.
            if (col.Lock)
            {
                lockedColumnsCount--;
            }
            if (!col.Visible)
            {
                unvisibleColumnsCount--;
            }
        }

        public int ScrollableColumnsCount
        {
            // This counts columns that are visible and not locked. A column that is both locked
            // and hidden is subtracted once.
            get
            {
                // A locked hidden column appears in both counters, so it is added back once.
                // Example: 10 columns, 3 hidden and 2 locked, one of them hidden, gives 10 - 3 - 2
                // + 1 = 6.
                int lockedHidden = 0;
                foreach (Column c in cache)
                    if (c.Lock && !c.Visible)
                        lockedHidden++;
                return this.Count - unvisibleColumnsCount - lockedColumnsCount + lockedHidden;
            }
        }

        /// <summary>
        /// Convert a column to a scroll index
        /// </summary>
        /// <param name="column"></param>
        /// <returns></returns>
        public int GetScrollIndexFromColumn(Column column)
        {
            // A column not in the list gives -1, and every locked column maps to 0.
            int idx = this.IndexOf(column);

            if (idx >= 0)
            {
                if (idx < this.LockedColumnsCount)
                    idx = 0;
                else
                {
                    // The scroll index is the number of visible unlocked columns before the
                    // column. Example: with 2 locked columns, a column at index 5 and index 3
                    // hidden, indices 2 and 4 are counted, giving 2.
                    int tmp = idx;
                    idx = 0;
                    for (int i = this.LockedColumnsCount; i < tmp; i++)
                    {
                        if (this[i].Visible)
                            idx++;
                    }
                }
            }
            return idx;
        }

        /// <summary>
        /// Convert a scroll index to a column
        /// </summary>
        /// <param name="scrollIdx"></param>
        /// <returns></returns>
        public Column GetColumnFromScrollIndex(int scrollIdx)
        {
            // Walks forward from the first visible unlocked column; a scroll index of zero or less
            // returns that first column.
            Column column = FirstNonLockedVisibleColumn;
            while (scrollIdx > 0)
            {
                column = NextVisibleColumn(column);
                scrollIdx--;
            }
            return column;
        }

        protected void MoveLastToStart(int startIdx, int lastIdx)
        {
            // Rotates the range startIdx..lastIdx right by one, so the column at lastIdx lands at
            // startIdx and the others shift up. Example: [a,b,c,d] with 1 and 3 gives [a,d,b,c].
            Column last = this[lastIdx];
            for (int i = lastIdx - 1; i >= startIdx; i--)
            {
                this[(i + 1)] = this[i];
            }
            this[startIdx] = last;
        }

        /// <summary>
        /// Sorts all columns of a TableView by their column group identifier. Locked columns are the first.
        /// </summary>
        protected void SortColumnGroups()
        {
            // Each column pulls every later column with the same group identifier (null included)
            // to directly behind it, so groups become contiguous in order of first appearance.
            // lockCnt records where the lock group first appears; the rest of that group is then
            // pulled in behind it.
            if (this.Count > 0)
            {
                int i = 0; //column loop variable
                int lockCnt = -1; //Locked columns that are not located at the front


                //For each column do...
                for (; i < this.Count; i++)
                {
                    string groupId = this[i].ColumnGroupIdentifier; //Get column group of column

                    if (groupId == Column.LockColumnGroupIdent && lockCnt < 0)
                        lockCnt = i;

                    //For each column left to locate...
                    for (int rest = i + 1; rest < this.Count; rest++)
                    {
                        //if the group identifiers are the same, move the column to be directly after the last one in its group
                        if (this[rest].ColumnGroupIdentifier == groupId)
                        {
                            if (rest > i + 1)
                                MoveLastToStart(i + 1, rest);
                            // i advances past each gathered column, so the next match is placed
                            // behind it.
                            i++; //we hope that the column on the right side of the newly located one is maybe in the same group
                        }
                    }
                }

                //Move columns that havn't the Lock identifier, but should have been locked
                if (lockCnt > 0)
                {
                    // Moves the contiguous lock group to the front one column at a time. Example:
                    // [A,A,L,L,B] with lockCnt 2 becomes [L,A,A,L,B], then [L,L,A,A,B], and the
                    // loop stops at B.
                    i = 0;
                    while (lockCnt < this.Count && this[lockCnt].ColumnGroupIdentifier == Column.LockColumnGroupIdent)
                    {
                        MoveLastToStart(i, lockCnt);
                        i++;
                        lockCnt++;
                    }
                }
            }
        }

        protected void AttachToColumnEvents(Column col)
        {
            // These handlers keep the counters and the sort order in step with the column and
            // forward each change as a ColumnChangedEvent.
            col.LockChangedEvent += OnColumnLockChanged;
            col.ColumnGroupChangedEvent += OnColumnGroupChanged;
            col.VisibilityChangedEvent += OnColumnVisibilityChanged;
            col.WidthChangedEvent += OnColumnWidthChanged;
            col.ReadOnlyChangedEvent += OnColumnReadOnlyChanged;
        }

        protected void DetachFromColumnEvents(Column col)
        {
            col.LockChangedEvent -= OnColumnLockChanged;
            col.ColumnGroupChangedEvent -= OnColumnGroupChanged;
            col.VisibilityChangedEvent -= OnColumnVisibilityChanged;
            col.WidthChangedEvent -= OnColumnWidthChanged;
            col.ReadOnlyChangedEvent -= OnColumnReadOnlyChanged;
        }

        protected void OnColumnWidthChanged(Column col, int width)
        {
            if (ColumnChangedEvent != null)
                ColumnChangedEvent(this, new ColumnChangedEventArgs(col, ColumnChangedEventArgs.Reasons.Width));
        }

        protected void OnColumnReadOnlyChanged(Column col, bool readOnly)
        {
            if (ColumnChangedEvent != null)
                ColumnChangedEvent(this, new ColumnChangedEventArgs(col, ColumnChangedEventArgs.Reasons.ReadOnly));
        }

        protected int unvisibleColumnsCount = 0;

        public int UnvisibleColumnsCount
        {
            get { return unvisibleColumnsCount; }
        }

        protected void OnColumnVisibilityChanged(Column col, bool visibility)
        {
            // The Visible setter refuses changes on locked columns, so this handler only sees
            // unlocked columns.
            if (visibility)
                unvisibleColumnsCount--;
            else
                unvisibleColumnsCount++;

            if (ColumnChangedEvent != null)
                ColumnChangedEvent(this, new ColumnChangedEventArgs(col, ColumnChangedEventArgs.Reasons.Visibility));
        }

        protected int lockedColumnsCount = 0;

        public int LockedColumnsCount
        {
            get { return lockedColumnsCount; }
        }

        private void OnColumnGroupChanged(Column col, string columnGroupIdent)
        {
            // Re-sorting moves the column next to its new group.
            SortColumnGroups();
            if (ColumnChangedEvent != null)
                ColumnChangedEvent(this,
                    new ColumnChangedEventArgs(col, ColumnChangedEventArgs.Reasons.ColumnGroup));
        }

        private void OnColumnLockChanged(Column lockedColumn, bool locked)
        {
            // The Lock setter switches the group identifier to or from the lock group without
            // raising ColumnGroupChangedEvent, so this sort is what moves the column into or out
            // of the front block.
            if (locked)
                lockedColumnsCount++;
            else
                lockedColumnsCount--;

            SortColumnGroups();
            if (ColumnChangedEvent != null)
                ColumnChangedEvent(this, new ColumnChangedEventArgs(lockedColumn, ColumnChangedEventArgs.Reasons.Lock));
        }

        public event ColumnChangedEventHandler ColumnChangedEvent;

        #region Debug

        public override string ToString()
        {
            // Builds comma-separated identifiers with a trailing comma, writing "null" for a
            // missing identifier.
            string colDesc = "";
            foreach (Column c in this)
                colDesc += (c.Identifier == null ? "null" : c.Identifier) + ",";
            return colDesc;
        }

        #endregion
        
        public override void Clear()
        {
            // Each column is detached and taken off the counters before the base list is emptied,
            // so cleared columns no longer affect this cache.
            foreach (Column c in this)
                ColumnRemoval(c);

            base.Clear();
        }

        public override void Dispose()
        {
            // Same detaching as in Clear, done before the base class nulls the list.
            foreach (Column c in this)
                ColumnRemoval(c);

            base.Dispose();
        }
    }
}

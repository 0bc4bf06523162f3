using System;
using System.Collections;
using System.Windows.Forms;
using System.Drawing;
using System.Reflection;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using Siemens.Welrator.Hmi.Utah.Common.Base;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter
{
    /// <summary>
    /// An advanced version of the <see cref="CopyPasteDragDropSupport"/> class providing sorting
    /// capabilities.
    /// </summary>
    public class ChangeSortingSupport : CopyPasteDragDropSupport
    {
        private string sortingColumn;
        /// <summary>
        /// When true, no two objects may share a sort index. Values are then parked at -1 before
        /// shifting, so that no step writes a value that is already taken.
        /// </summary>
        private bool hasUniqueSorting;

        private const string DefaultSortingColumn = "SortIndex";

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeSortingSupport"/> class.
        /// </summary>
        /// <param name="reproductionSupport">The inner <see cref="CopyPasteDragDropSupport"/> object.</param>
        public ChangeSortingSupport(CopyPasteDragDropSupport reproductionSupport)
            : this(DefaultSortingColumn, reproductionSupport, false)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeSortingSupport"/> class.
        /// </summary>
        /// <param name="sortingColumn">Name of the database column that contains the sort indices.</param>
        /// <param name="reproductionSupport">The inner <see cref="CopyPasteDragDropSupport"/> object.</param>
        public ChangeSortingSupport(string sortingColumn, CopyPasteDragDropSupport reproductionSupport)
            : this(sortingColumn, reproductionSupport, false)
        { }

        /// <summary>
        /// Initializes a new instance of the <see cref="ChangeSortingSupport"/> class.
        /// </summary>
        /// <param name="sortingColumn">Name of the database column that contains the sort indices.</param>
        /// <param name="reproductionSupport">The inner <see cref="CopyPasteDragDropSupport"/> object.</param>
        /// <param name="hasUniqueSorting">Indicates if the sort indices are unique such that the sortindex of at most
        /// one object has a certain value in its sorting column.
        /// </param>
        public ChangeSortingSupport(string sortingColumn, CopyPasteDragDropSupport reproductionSupport, bool hasUniqueSorting)
            : base(reproductionSupport)
        {
            this.sortingColumn = sortingColumn;
            this.hasUniqueSorting = hasUniqueSorting;
        }

        /// <summary>
        /// Returns true if the dragged objects are a continuous series of objects (the sortindex is
        /// incremented from the first object to the last one) and if we are dragging the series over a
        /// single object of the same type.
        /// </summary>
        /// <param name="grid">The grid from whcih the objects are dragged.</param>
        /// <param name="args">The drag event arguments.</param>
        /// <returns>True if the objects may be moved by sorting, false otherwise.</returns>
        protected virtual bool ChangeSortingAllowed(IGrid grid, DragEventArgs args)
        {
            bool retval = false;

            if ((null != grid) && (null != args) && (null != HmiType))
            {
                IProjectMerger merger = GetMerger(args.Data);
                if (null != merger)
                {
                    IList rootObjectsList = merger.GetRootObjects(HmiType);
                    if (null != rootObjectsList && 0 < rootObjectsList.Count)
                    {
                        if (SelectionMode.MultipleRow == grid.SelectionMode ||
                            SelectionMode.SingleRow == grid.SelectionMode)
                        {
                            IHmiObject previousObject = null;
                            IHmiObject currentObject = null;
                            int span;

                            // draggend objects must be a continuous series
                            for (int i = 0; i < rootObjectsList.Count - 1; i++)
                            {
                                previousObject =
                                    ((HmiObjectHandle)(rootObjectsList[i])).GetHmiObject(context);
                                currentObject =
                                    ((HmiObjectHandle)(rootObjectsList[i + 1])).GetHmiObject(context);
                                if (null != previousObject && null != currentObject)
                                {
                                    int objectIndex = GetSortIndex(previousObject);
                                    span = GetSortIndex(currentObject);
                                    if (objectIndex + 1 != span)
                                        return retval;
                                }
                            }

                            Cell draggedOn = grid.HitTest(
                                grid.BaseControl.PointToClient(new System.Drawing.Point(args.X, args.Y)));
                            if ((null != draggedOn) && (null != draggedOn.CellData) &&
                                (null != draggedOn.CellData.Content) && (null != draggedOn.CellData.Content.ReferringObject))
                            {
                                // Only a drop on a row header counts; a drop on a data cell falls
                                // back to the base behaviour.
                                if(draggedOn.CellData.Content.ReferringObject is HmiObjectRowHeaderCell draggedRowHeader)
                                {
                                    IHmiObject targetObject = HmiObjectViewData.ConvertToIHmiObject(draggedRowHeader.RowIdent, context);
                                    if (null != targetObject)
                                    {
                                        retval = (HmiType == targetObject.HmiType);
                                    }

                                }
                            }
                        }
                    }
                }
            }

            return retval;
        }

        /// <summary>
        /// Gets the sortindex from the hmi object.
        /// </summary>
        /// <param name="hmiObject">The object</param>
        /// <returns>The sortindex of the object or 0 if <paramref name="hmiObject"/>s
        /// sortindex property could not be read</returns>
        protected virtual int GetSortIndex(IHmiObject hmiObject)
        {
            int sortIndex = 0;
            if ((null != hmiObject) && hmiObject.BaseHmiObject is IPropertyAccess)
            {
                PropertyResults results = PropertyResults.Failed;
                object result = ((IPropertyAccess)(hmiObject.BaseHmiObject)).GetProperty(sortingColumn, out results);
                if (PropertyResults.Succeeded == results)
                    sortIndex = (int)result;
            }

            return sortIndex;
        }

        /// <summary>
        /// Sets the sortindex property on the hmi object.
        /// </summary>
        /// <param name="hmiObject">The object</param>
        /// <param name="newIndex">The new index</param>
        protected virtual void SetSortIndex(IHmiObject hmiObject, int newIndex)
        {
            if ((null != hmiObject) && hmiObject.BaseHmiObject is IPropertyAccess)
            {
                ((IPropertyAccess)(hmiObject.BaseHmiObject)).SetProperty(
                    sortingColumn, newIndex);
            }
        }

        /// <summary>
        /// Gets the type of the dragged object.
        /// </summary>
        protected virtual System.Type HmiType
        {
            get
            {
                if (null != manager)
                    return manager.HmiType;

                return null;
            }
        }

        /// <summary>
        /// Called after objects were moved by dragging and dropping.
        /// </summary>
        /// <param name="refObject">An arbitrary object of the moved ones (that is the "dragdropped-on" object).</param>
        /// <param name="movedObjects">The objects that were moved by the drop operation.</param>
        /// <param name="rootObjects">The ids of all root objects</param>
        /// <param name="direction">Specifies whether objects were moved up (<c>false</c>) or down (<c>true</c>).</param>
        protected virtual void ChangeSortingEnd(IHmiObject refObject,
            IList movedObjects, IList rootObjects, bool direction)
        {
        }

        protected virtual void TriggerUndoRedraw(IHmiObject triggerObject)
        { }

        protected virtual void TriggerRedoRedraw(IHmiObject triggerObject)
        { }

        /// <summary>
        /// Moves down the selection (the rows defined by the selected cells).
        /// </summary>
        public void MoveDown()
        {
            if (null == Body || null == Body.Selection || null == Body.GridData)
                return;

            Selection selection = Body.Selection;
            if (null == selection || 0 >= selection.Count)
                return;

            string[] columnNames = Body.Selection[0].ColumnIdentifiers;

            ArrayList selected = new ArrayList();
            foreach (AreaDescription area in Body.Selection)
                selected.AddRange(area.RowIdentifiers);

            int allRows = Body.GridData.GetRowCount();
            // Nothing happens when everything is selected or the last row is selected, because
            // there is nowhere to move down to.
            if (0 >= selected.Count || selected.Count >= allRows)
                return;

            object lastRow = Body.GridData.RowFromIndex(allRows - 1);
            if (selected.Contains(lastRow))
                return;

            // Here max ends up as the smallest selected sort index and min as the largest;
            // minObject is the object with the largest index. The names are swapped compared with
            // what they hold.
            int max = allRows;
            int min = -1;
            IHmiObject minObject = null;
            foreach (object o in selected)
            {
                IHmiObject hmiObject = HmiObjectViewData.ConvertToIHmiObject(o, context);
                if (null != hmiObject)
                {
                    int index = GetSortIndex(hmiObject);
                    if (index < max)
                        max = index;
                    if (index > min)
                    {
                        min = index;
                        minObject = hmiObject;
                    }
                }
            }

            // move down row works by swapping min with the successor of max. But.. if max==min, we would move the
            // successor of max to the max position. If there is no successor (e.g. not enough free sortorder indices available),
            // we should not proceed/not update any sorting orders
            if (-1 != min)
            {
                // minObject becomes the row that follows the highest selected row in the grid.
                // Example: selected indices 3 and 4 make max 3; the row at index 5 is moved to 3
                // and the selection becomes 4 and 5.
                int minIndex = Body.GridData.IndexFromRow(HmiObjectViewData.ConvertToRowIdentifier(minObject));
                minObject = HmiObjectViewData.ConvertToIHmiObject(
                    Body.GridData.RowFromIndex(minIndex + 1), context);
                if (null == minObject)
                    return;
            }
        
            // The earlier cursor is put back in finally, even if the transaction throws.
            Cursor cc = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                
                using (new TransactionHelper(myResourceManager.GetString("MoveUndo"), transactionHost))
                {
                    TriggerUndoRedraw(minObject);
                    // Parks the moving neighbour at -1 first, so raising the last selected object
                    // does not collide with its index.
                    if (-1 != min && hasUniqueSorting)  //so we dont run into unique index problems while shifting
                        SetSortIndex(minObject, -1);

                    IHmiObject lastObject = null;   //remember it for later db reordering
                    // Goes backwards so that with unique sorting each object moves into an index
                    // that is already free.
                    for (int i = selected.Count - 1; i >= 0; i--)
                    {
                        IHmiObject hmiObject = HmiObjectViewData.ConvertToIHmiObject(selected[i], context);
                        if (null != hmiObject)
                        {
                            lastObject = hmiObject;

                            int oldSortIndex = GetSortIndex(hmiObject);
                            int newSortIndex = oldSortIndex + 1;

                            SetSortIndex(hmiObject, newSortIndex);
                        }
                    }

                    SetSortIndex(minObject, max);

                    HmiObjectViewData gridData = Body.GridData as HmiObjectViewData;
                    // A static collection is reordered by hand to match the new indices. The
                    // neighbour goes in just before the first selected object that was handled.
                    if (null != lastObject && null != gridData && !gridData.Collection.Dynamic)
                    {
                        IList l = (IList)gridData.Collection;
                        l.Remove(minObject);
                        int targetIndex = l.IndexOf(lastObject);
                        l.Insert(targetIndex, minObject);
                    }
                        
                    IList root = new ArrayList(); root.Add(minObject.Handle);
                    ChangeSortingEnd(HmiObjectViewData.ConvertToIHmiObject(selected[0], context), selected, root, false);

                    TriggerRedoRedraw(minObject);
                    // The selection is rebuilt on the same row identifiers, so the moved rows stay
                    // selected.
                    Body.CreateSelection(columnNames, selected.ToArray());
                }
            }
            finally
            {
                Cursor.Current = cc;
            }
        }

        /// <summary>
        /// Moves up the selection (the rows defined by the selected cells).
        /// </summary>
        public void MoveUp()
        {
            if (null == Body || null == Body.Selection || null == Body.GridData)
                return;

            Selection selection = Body.Selection;
            if (null == selection || 0 >= selection.Count)
                return;

            string[] columnNames = selection[0].ColumnIdentifiers;

            ArrayList selected = new ArrayList();

            foreach (AreaDescription area in selection)
                selected.AddRange(area.RowIdentifiers);

            int allRows = Body.GridData.GetRowCount();
            if (0 >= selected.Count || selected.Count >= allRows)
                return;

            // Nothing happens when the first row is selected.
            object firstRow = Body.GridData.RowFromIndex(0);
            if (selected.Contains(firstRow))
                return;

            int min = -1;
            int max = -1;
            IHmiObject minObject = null;
            foreach (object o in selected)
            {
                IHmiObject hmiObject = HmiObjectViewData.ConvertToIHmiObject(o, context);
                if (null != hmiObject)
                {
                    int index = GetSortIndex(hmiObject);
                    if (index < min || -1 == min)
                    {
                        min = index;
                        minObject = hmiObject;
                    }
                    if (index > max)
                        max = index;
                }

            }

            // When the smallest index is 0 or could not be read, minObject stays the selected
            // object with the smallest index and no neighbour is fetched.
            if (0 < min)   //move up works by swapping max with the predecessor of min. If min is the first element, 
                            //we would overwrite with -1 which breaks sorting
            {
                // minObject becomes the row just above the selection. Example: selected 3 and 4
                // become 2 and 3, and the old row 2 moves to 4.
                int minIndex = Body.GridData.IndexFromRow(HmiObjectViewData.ConvertToRowIdentifier(minObject));
                minObject = HmiObjectViewData.ConvertToIHmiObject(
                    Body.GridData.RowFromIndex(minIndex - 1), context);
                if (null == minObject)
                    return;
            }

            Cursor cc = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;
            try
            {
                
                using (new TransactionHelper(myResourceManager.GetString("MoveUndo"), transactionHost))
                {
                    TriggerUndoRedraw(minObject);
                    if (0 < min && hasUniqueSorting)    //so we dont run into unique index problems while shifting
                        SetSortIndex(minObject, -1);

                    IHmiObject firstObject = null;
                    // Goes forward; when the loop ends, firstObject holds the last object handled.
                    // The neighbour is put back in after it.
                    foreach (object o in selected)
                    {
                        IHmiObject hmiObject = HmiObjectViewData.ConvertToIHmiObject(o, context);
                        if (null != hmiObject)
                        {
                            firstObject = hmiObject;
                            int oldSortIndex = GetSortIndex(hmiObject);
                            int newSortIndex = oldSortIndex - 1;

                            SetSortIndex(hmiObject, newSortIndex);
                        }
                    }

                    SetSortIndex(minObject, max);

                    HmiObjectViewData gridData = Body.GridData as HmiObjectViewData;
                    if (null != firstObject && null != gridData && !gridData.Collection.Dynamic)
                    {
                        IList l = (IList)gridData.Collection;
                        l.Remove(minObject);
                        int targetIndex = l.IndexOf(firstObject);
                        l.Insert(targetIndex + 1, minObject);
                    }

                    IList root = new ArrayList(); root.Add(minObject.Handle);
                    IHmiObject refObject = HmiObjectViewData.ConvertToIHmiObject(selected[0], context);
                    ChangeSortingEnd(refObject, selected, root, true);

                    TriggerRedoRedraw(minObject);
                    Body.CreateSelection(columnNames, selected.ToArray());
                }
            }
            finally
            {
                Cursor.Current = cc;
            }
        }

        /// @see CopyPasteDragDropSupport.GridDragOver
        protected override void GridDragOver(object sender, DragEventArgs args)
        {
            base.GridDragOver(sender, args);
            // The base handler decides first; sorting only sets Move when the base would not
            // accept the drop.
            if (DragDropEffects.None == args.Effect && ChangeSortingAllowed(sender as IGrid, args))
                args.Effect = DragDropEffects.Move;
        }

        /// <summary>
        /// Called when objects of the correct type where dragged&dropped into the grid.
        /// </summary>
        /// <param name="sender">Not used.</param>
        /// <param name="args">Arguments for the drag operation.</param>
        protected override void GridDragDrop(object sender, DragEventArgs args)
        {
            IGrid grid = sender as IGrid;
            if ((null != grid) && (null != args) && ChangeSortingAllowed(grid, args))
            {
                Cursor cc = Cursor.Current;
                try
                {
                    Cursor.Current = Cursors.WaitCursor;

                    using (new TransactionHelper(myResourceManager.GetString("PasteUndo"), transactionHost))
                    {
                        IProjectMerger merger = GetMerger(args.Data);

                        Cell draggedOn = grid.HitTest(
                            grid.BaseControl.PointToClient(new System.Drawing.Point(args.X, args.Y)));
                        if (null != merger && (null != draggedOn) && (null != draggedOn.CellData) &&
                            (null != draggedOn.CellData.Content) && (null != draggedOn.CellData.Content.ReferringObject))
                        {
                            HmiObjectRowHeaderCell cellContent = 
                                draggedOn.CellData.Content.ReferringObject as HmiObjectRowHeaderCell;
                            IHmiObject draggedOnObject =
                                HmiObjectViewData.ConvertToIHmiObject(cellContent.RowIdent, context);
                            IList rootObjectsList = merger.GetRootObjects(HmiType);
                            if (null != rootObjectsList && 0 < rootObjectsList.Count &&
                                cellContent != null && null != draggedOnObject)
                            {
                                TriggerUndoRedraw(draggedOnObject);

                                IHmiObject targetObject = draggedOnObject;
                                IHmiObject firstObject =
                                    ((HmiObjectHandle)(rootObjectsList[0])).GetHmiObject(context);
                                if (null != targetObject && HmiType == targetObject.HmiType &&
                                    null != firstObject && HmiType == firstObject.HmiType)
                                {
                                    int count = rootObjectsList.Count;
                                    int targetOldIndex = GetSortIndex(targetObject);
                                    int firstOldIndex = GetSortIndex(firstObject);
                                    int shiftStart = 0;
                                    int newStart = 0;

                                    int windowBegin = 0;
                                    int windowEnd = 0;

                                    // Equal indices mean the block is dropped onto itself, so
                                    // nothing is done. The return inside the using still disposes
                                    // the transaction and resets the cursor.
                                    if (targetOldIndex == firstOldIndex)
                                    {
                                        // abort move operation cause first and last sort order are equal
                                        return;
                                    }
                                    else if (targetOldIndex < firstOldIndex)
                                    {
                                        shiftStart = targetOldIndex + count;
                                        newStart = targetOldIndex;
                                        windowBegin = targetOldIndex;
                                        windowEnd = firstOldIndex;
                                    }
                                    else if (targetOldIndex > firstOldIndex)
                                    {
                                        // Moving down: siblings in [first+count, target+count)
                                        // fill the gap from first, and the block starts at the
                                        // target's old index.
                                        shiftStart = firstOldIndex;
                                        newStart = targetOldIndex;
                                        windowBegin = firstOldIndex + count;
                                        windowEnd = targetOldIndex + count;
                                    }

                                    // Builds a filter of the form sortingColumn >= windowBegin and
                                    // sortingColumn < windowEnd, used to load only the siblings in
                                    // that window.
                                    string filter = String.Format("{0}>='{1}' AND {0}<'{2}'",
                                        sortingColumn, windowBegin, windowEnd);
                                    MemberSelector mbrSelector = new MemberSelector(new IMemberSelectorFilter[] {
						                        new ExcludeFilter(true, true, true),
						                        new ParentFilter(targetObject.Parent),
							                    // get all entries that are reachable by performing a simple swap of [first(targetOldIndex), last]
							                    // i.e. those entries that must be found by current sortindex-max in order to have a valid simple swap
						                        new StringFilter(filter) },
						                        //just sort ascending
						                        sortingColumn + " ASC");

                                    if (manager is IHmiObjectManagerDataAccess)
                                    {
                                        IList siblings = DAHelper.LoadObjects((IHmiObjectManagerDataAccess)manager, mbrSelector);
                                        IHmiObjectCollection siblingCollection = null;
                                        int targetObjectCollectionIndex = -1;

                                        HmiObjectViewData gridData = Body.GridData as HmiObjectViewData;
                                        if (null != gridData && !gridData.Collection.Dynamic)
                                        {
                                            siblingCollection = gridData.Collection;
                                            targetObjectCollectionIndex = siblingCollection.IndexOf(targetObject.Id);

                                            // abort if we would move e.g. out of a vehicle into another
                                            if (siblingCollection.Count - targetObjectCollectionIndex < count)
                                                return;
                                        }

                                        // Everything is set to -1 before any new index is written,
                                        // so no value under the unique rule appears twice partway
                                        // through.
                                        if (hasUniqueSorting)
                                        {
                                            if (null != siblings && 0 < siblings.Count)
                                            {
                                                foreach (IHmiObject sibling in siblings)
                                                    SetSortIndex(sibling, -1);
                                            }

                                            for (int i = 0; i < count; i++)
                                            {
                                                IHmiObject hmiObject = ((HmiObjectHandle)(rootObjectsList[i])).GetHmiObject(context);
                                                if (null != hmiObject)
                                                    SetSortIndex(hmiObject, -1);
                                            }
                                        }

                                        if (null != siblings && 0 < siblings.Count)
                                        {
                                            // The siblings arrive sorted in ascending order, so
                                            // giving them shiftStart + i keeps their order
                                            // relative to each other.
                                            for (int i = 0; i < siblings.Count; i++)
                                            {
                                                IHmiObject hmiObject = siblings[i] as IHmiObject;
                                                if (null != hmiObject)
                                                    SetSortIndex(hmiObject, shiftStart + i);
                                            }
                                        }

                                        if (null != siblingCollection)
                                        {
                                            for (int i = 0; i < count; i++)
                                            {
                                                IHmiObject hmiObject = ((HmiObjectHandle)(rootObjectsList[i])).GetHmiObject(context);
                                                if (null != hmiObject)
                                                    siblingCollection.Remove(hmiObject);
                                            }
                                        }

                                        for (int i = 0; i < count; i++)
                                        {
                                            IHmiObject hmiObject = ((HmiObjectHandle)(rootObjectsList[i])).GetHmiObject(context);
                                            if (null != hmiObject)
                                            {
                                                SetSortIndex(hmiObject, newStart + i);

                                                if (null != siblingCollection)
                                                {
                                                    // The block is put back in the collection as one
                                                    // run, starting at the target's old position in the
                                                    // list.
                                                    siblingCollection.Insert(targetObjectCollectionIndex + i, hmiObject);
                                                }
                                            }
                                        }

                                        TriggerRedoRedraw(targetObject);
                                        ChangeSortingEnd(targetObject,
                                            siblings, rootObjectsList, targetOldIndex > firstOldIndex);
                                    }
                                }
                            }
                        }
                    }
                }
                finally
                {
                    Cursor.Current = cc;
                }
            }
            else
            {
                // Drops that are not reordering drops, such as ordinary copy and paste, go to the
                // base handler.
                base.GridDragDrop(sender, args);
            }
        }
    }
}

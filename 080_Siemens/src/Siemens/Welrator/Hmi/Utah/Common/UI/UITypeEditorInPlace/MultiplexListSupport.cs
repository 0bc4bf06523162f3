using System;
using System.Collections;
using System.ComponentModel;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Tag;
using Siemens.Welrator.Hmi.Utah.Framework;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;
using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorInPlace
{
    /// <summary>
    /// This class provides specific behavior for MultiplexLists on the generic support for tablelike grids
    /// </summary>
    internal class MultiplexListSupport : ChangeSortingSupport
    {
        /// <summary>
        /// standard constructor
        /// </summary>
        /// <param name="reproductionSupport"></param>
        public MultiplexListSupport(CopyPasteDragDropSupport reproductionSupport) : base("ListIndex", reproductionSupport) 
        { 
            // The resource manager is looked up by the MultiplexList type, so the undo captions
            // "DeleteUndo", "CutUndo" and "CopyUndo" must exist in that type's resources.
            myResourceManager = UtahApplication.CachedResourceManager(typeof(MultiplexList));
        }

        /// <summary>
        /// override for deleting hmiobjects of type multiplexEntry on rowarea
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        protected override bool CanEditDelete(object sender, CommandArgs commandArgs)
        {
            bool enabled = false;
            // Only row-area commands get the multiplex rules; cell and column commands keep the
            // behavior of the base support.
            if (IsCommandForRowArea(sender, commandArgs))
            {
                // Delete is enabled only when every selected row maps to an HmiObject that is not
                // marked undeletable; an empty selection leaves it disabled.
                enabled = IsDeletable();
            }
            else
            {
                enabled = base.CanEditDelete(sender, commandArgs);
            }
            return enabled;
        }

        /// <summary>
        /// override for cutting hmiobjects of type multiplexEntry on rowarea
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        protected override bool CanEditCut(object sender, CommandArgs commandArgs)
        {
            bool enabled = false;
            if (IsCommandForRowArea(sender, commandArgs))
            {
                // Cut removes the rows, so it is bound by the same deletability rule as delete.
                enabled = IsDeletable();
            }
            else
            {
                enabled = base.CanEditCut(sender, commandArgs);
            }
            return enabled;
        }

        /// <summary>
        /// override for copying hmiobjects of type multiplexEntry on rowarea
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        protected override bool CanEditCopy(object sender, CommandArgs commandArgs)
        {
            bool enabled = false;
            if (IsCommandForRowArea(sender, commandArgs))
            {
                // Copying never changes the list, so any row-area selection may be copied.
                enabled = true;
            }
            else
            {
                enabled = base.CanEditCopy(sender, commandArgs);
            }
            return enabled;
        }

        /// <summary>
        /// override for insert hmiobjects of type multiplexEntry on rowarea
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        protected override bool CanEditInsert(object sender, CommandArgs commandArgs)
        {
            bool enabled = false;
            if (IsCommandForRowArea(sender, commandArgs))
            {
                // Insert additionally requires that no selected entry refers to an array tag.
                enabled = IsDeletable() && this.NoArraySelected();
            }
            else
            {
                enabled = base.CanEditInsert(sender, commandArgs);
            }
            return enabled;
        }

        /// <summary>
        /// override for delete rows of type multiplexEntry
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        public override bool DoEditDelete(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool executed = false;

            // Selection and grid are stored in fields before the Can check, because IsDeletable,
            // NoArraySelected and DeleteSelectedRows read the fields, not the parameters.
            this.targetSelection = targetSelection;
            targetGrid = grid;
            if (CanEditDelete(sender, commandArgs))
            {
                if (IsCommandForRowArea(sender, commandArgs))
                {
                    // The previous cursor is restored in finally, so an exception during the
                    // delete cannot leave the wait cursor showing.
                    Cursor lastCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        // The whole delete, including the renumbering of the remaining entries,
                        // runs inside one transaction, so a single undo step reverts both.
                        using (new TransactionHelper(myResourceManager.GetString("DeleteUndo"), transactionHost))
                        {
                            executed = DeleteSelectedRows();
                        }
                    }
                    finally
                    {
                        Cursor.Current = lastCursor;
                    }
                }
                else
                {
                    executed = base.DoEditDelete(sender, grid, targetSelection, commandArgs);
                }
            }
            return executed;
        }

        /// <summary>
        /// updates the ui elements for the delete command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        public override bool DoEditDeleteUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            // The fields are refreshed here too, so the enabled state reflects the selection the
            // UI is asking about.
            this.targetSelection = targetSelection;
            targetGrid = grid;
            CopyPasteSupport.UpdateUiElements(sender, commandArgs, CanEditDelete(sender, commandArgs));
            return true;
        }

        /// <summary>
        /// override for cutting rows of type multiplexEntry
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        public override bool DoEditCut(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool executed = false;

            this.targetSelection = targetSelection;
            targetGrid = grid;
            if (CanEditCut(sender, commandArgs))
            {
                if (IsCommandForRowArea(sender, commandArgs))
                {
                    Cursor lastCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        // Copy and delete share one transaction, so undo restores the rows removed
                        // by the cut in one step.
                        using (new TransactionHelper(myResourceManager.GetString("CutUndo"), transactionHost))
                        {
                            executed = CutSelectedRows(commandArgs);
                        }
                    }
                    finally
                    {
                        Cursor.Current = lastCursor;
                    }
                }
                else
                {
                    executed = base.DoEditCut(sender, grid, targetSelection, commandArgs);
                }
            }
            return executed;
        }

        /// <summary>
        /// updates the ui elements for the cut command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        public override bool DoEditCutUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            this.targetSelection = targetSelection;
            targetGrid = grid;
            CopyPasteSupport.UpdateUiElements(sender, commandArgs, CanEditCut(sender, commandArgs));
            return true;
        }

        /// <summary>
        /// override for copying rows of type multiplexEntry
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        public override bool DoEditCopy(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            bool executed = false;

            this.targetSelection = targetSelection;
            targetGrid = grid;
            if (CanEditCopy(sender, commandArgs))
            {
                if (IsCommandForRowArea(sender, commandArgs))
                {
                    Cursor lastCursor = Cursor.Current;
                    Cursor.Current = Cursors.WaitCursor;
                    try
                    {
                        // Copy changes no objects, but it still runs in a transaction like the
                        // other row-area commands.
                        using (new TransactionHelper(myResourceManager.GetString("CopyUndo"), transactionHost))
                        {
                            executed = CopySelectedRows(commandArgs);
                        }
                    }
                    finally
                    {
                        Cursor.Current = lastCursor;
                    }
                }
                else
                {
                    executed = base.DoEditCopy(sender, grid, targetSelection, commandArgs);
                }
            }
            return executed;
        }

        /// <summary>
        /// updates the ui elements for the copy command
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="grid"></param>
        /// <param name="targetSelection"></param>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        public override bool DoEditCopyUpdateUI(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            this.targetSelection = targetSelection;
            targetGrid = grid;
            CopyPasteSupport.UpdateUiElements(sender, commandArgs, CanEditCopy(sender, commandArgs));
            return true;
        }

        /// <summary>
        /// real delete will occur here
        /// </summary>
        /// <returns></returns>
        private bool DeleteSelectedRows()
        {
            bool ret = false;
            bool needUpdate = false;
            // -1 means "no entry index found yet"; renumbering runs only once a real start index
            // is known.
            int startListIndex = -1;
            if (Body != null && targetSelection != null && targetGrid != null        // preconditions  
                && targetSelection.IsMultiRowsSelected(targetGrid.Columns))          // needed only for rows
            {
                foreach (AreaDescription rows in targetSelection)                    // a block with all the chosen multiplexEntry objects (highlighted lines)
                {
                    // iterate  over the rows elements
                    object[] rowIDs = rows.RowIdentifiers;
                    foreach (object rowID in rowIDs)                                 // all rows
                    {
                        // Row identifiers go through CheckForDefaultRowForPaste first, because a
                        // raw identifier may not convert directly to an HmiObject.
                        object analyzedRowID = CheckForDefaultRowForPaste(rowID);
                        // are the item hmiObjects  ?
                        IHmiObject item = HmiObjectViewData.ConvertToIHmiObject(analyzedRowID, context);
                        if (item != null)
                        {
                            if (item.BaseHmiObject is IHmiMultiplexEntry)             // multiplexEntry object
                            {
                                // store minimum listIndex
                                IHmiMultiplexEntry multiplexEntryObject = item.BaseHmiObject as IHmiMultiplexEntry;
                                // The smallest ListIndex among the deleted entries is tracked; for
                                // deleted indexes 5, 2 and 7 the start becomes 2.
                                if ( -1 == startListIndex)                           //index not yet defined
                                {
                                    startListIndex = multiplexEntryObject.ListIndex; // initi with first index
                                }
                                else if (startListIndex > multiplexEntryObject.ListIndex) // update to smallest index
                                {
                                    startListIndex = multiplexEntryObject.ListIndex;  
                                }
                            }
                            // Any HmiObject in the selection is deleted, but only multiplex
                            // entries contribute to the start index.
                            item.Delete();
                            needUpdate = true;                                       // successful delition, update needed
                        }
                    }
                    ret = true; // block can be delted
                }
                // If objects were deleted but none was a multiplex entry, renumbering starts at 0
                // and the whole list is compacted.
                if (needUpdate && -1 == startListIndex)     // is zero first possible index
                {
                    startListIndex = 0;
                }
            }
            
            // a succeeded deltion used an estimated start index, due to update of hole list including previous deletions we only use -1 as wrong index
            if (-1 != startListIndex)                      
            {
                // update liSt using the minimum found index as start in order 
                if (!Parent.IsEmpty                                                                // we have a predecessor
                    && manager is IHmiObjectManagerDataAccess)                                     // we can load objects
                {
                    // Ascending order is required: the loop hands out consecutive indexes in load
                    // order, so any other order would reshuffle the list.
                    MemberSelector multiplexSelector = ParentSelector.Create(Parent, "ListIndex ASC");    // order by index is needed
                    // filter all objects with Listindex greater than the starting listindex of selected multiplexEntrys
                    multiplexSelector.AddFilter(manager.GetMemberSelectorFilter("ListIndexFilter", startListIndex, CompareOperator.GreaterOrEqual));   
                    // get a list sorted by index
                    IList multiplexEntrys = DAHelper.LoadObjects((manager as IHmiObjectManagerDataAccess), multiplexSelector);
                    // Loaded after deletion, the list holds only survivors at or above the start.
                    // Example: start 2, survivors at 3, 4 and 8 become 2, 3 and 4, closing the
                    // gaps.
                    if (multiplexEntrys != null && multiplexEntrys.Count > 0)
                    {
                        for (int i = 0; i < multiplexEntrys.Count; i++)
                        {
                            IHmiObject multiplexEntryObject = multiplexEntrys[i] as IHmiObject;
                            if (multiplexEntryObject != null && multiplexEntryObject.BaseHmiObject is IHmiMultiplexEntry)
                            {
                                // initial listindex is taken from the first deleted object + i for incrementing start findeting next free index
                                (multiplexEntryObject.BaseHmiObject as IHmiMultiplexEntry).ListIndex = i+startListIndex;  
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// cut action
        /// </summary>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        private bool CutSelectedRows(CommandArgs commandArgs)
        {
            // Copying first keeps the clipboard data intact; if the copy fails, nothing is
            // deleted.
            bool ret = CopySelectedRows(commandArgs);
            if (ret)
            {
                ret = DeleteSelectedRows();
            }
            return ret;
        }

        /// <summary>
        /// should be free of direct access to grid, use selected rows
        /// </summary>
        /// <param name="commandArgs"></param>
        /// <returns></returns>
        private bool CopySelectedRows(CommandArgs commandArgs)
        {
            bool ret = false;
            IDataObject clipboard = GetDataObjectFromCommandArgs(commandArgs);
            // When the command arguments carry no data object, a fresh one is created and the
            // result goes to the system clipboard; otherwise it is handed back through the
            // arguments.
            IDataObject initialClipboardData = clipboard;
            // you can't put an empty clipboard back into it?!
            if (initialClipboardData == null)
            {
                initialClipboardData = FormatterService.CreateDataObject();
            }
            if (targetSelection != null && targetGrid != null && targetSelection.IsMultiRowsSelected(targetGrid.Columns))  // needed only for rows
            {
                IList list = new ArrayList();
                foreach (AreaDescription area in targetSelection)                        // iteration over all selected areas
                {
                    // ****** rows ******
                    object[] rowIDs = area.RowIdentifiers;                   // RowIdentifiers
                    foreach (object rowID in rowIDs)
                    {
                        object analyzedRowID = CheckForDefaultRowForPaste(rowID);
                        IHmiObject item = HmiObjectViewData.ConvertToIHmiObject(analyzedRowID, context);
                        // is the selected element an hmiObject  ?
                        if (item != null)
                        {
                            list.Add(item);
                        }
                    }
                }
                // With no convertible rows, the clipboard stays untouched and false is returned.
                if (0 < list.Count)
                {
                    IUtahFormatter formatter = FormatterService.GetFormatter(MainProject.ProjectContext);
                    formatter.SetBaseData(initialClipboardData);
                    ret = formatter.AddRootObjects(list);
                    if (ret)
                    {
                        if (clipboard == null && initialClipboardData != null)
                        {
                            ret = formatter.CopyToClipboard(commandArgs.CommandID);
                        }
                        else
                        {
                            ((object[])commandArgs.Arguments)[0] = formatter.DataObject;
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// test whether all objects are deletable
        /// </summary>
        private bool IsDeletable()
        {
            // Returns false for an empty or null selection, and stops at the first row that cannot
            // be deleted.
            bool deletable = false;
            if (targetSelection != null)
            {
                foreach (AreaDescription items in targetSelection)
                {
                    object[] rowIDs = items.RowIdentifiers;
                    foreach (object rowID in rowIDs)
                    {
                        object analyzedRowID = CheckForDefaultRowForPaste(rowID);
                        // delete only HmiObjects
                        IHmiObject item = HmiObjectViewData.ConvertToIHmiObject(analyzedRowID, context);
                        deletable = (null != item && !item.Undeletable);
                        if (!deletable)
                        {
                            return false;
                        }
                    }
                }
            }
            return deletable;
        }

        /// <summary>
        /// test that no array is selected
        /// </summary>
        /// <returns></returns>
        private bool NoArraySelected()
        {
            // Returns true for an empty selection. Entries whose tag cannot be resolved are not
            // counted as arrays.
            bool ret = true;
            if (targetSelection != null)
            {
                foreach (AreaDescription items in targetSelection)
                {
                    object[] rowIDs = items.RowIdentifiers;
                    foreach (object rowID in rowIDs)
                    {
                        object analyzedRowID = CheckForDefaultRowForPaste(rowID);
                        // delete only HmiObjects
                        IHmiObject item = HmiObjectViewData.ConvertToIHmiObject(analyzedRowID, context);
                        if (null != item && item.BaseHmiObject is IHmiMultiplexEntry)  // test wether it is a multiplexEntry
                        {
                            IHmiTag tag = (((item.BaseHmiObject as IHmiMultiplexEntry).HmiTag).GetHmiBaseObject(context)) as IHmiTag;
                            if (tag != null)
                            {
                                // The cast assumes every resolved tag also implements IHmiArray;
                                // only tags with exactly one element count as non-arrays.
                                ret = ((IHmiArray)tag).ArrayCount == 1;               // test wether it is not an array handle them different, please
                                if (!ret)
                                {
                                    return false;
                                }
                            }
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// this passes the empty listIndex to the hmiObject
        /// </summary>
        /// <param name="hmiObject"></param>
        /// <param name="newIndex"></param>
        protected override void SetSortIndex(IHmiObject hmiObject, int newIndex)
        {
            // Writes to ListIndex only for multiplex entries; other objects are silently ignored
            // when the base class re-sorts.
            if (hmiObject != null && hmiObject.BaseHmiObject is IHmiMultiplexEntry)
            {
                (hmiObject.BaseHmiObject as IHmiMultiplexEntry).ListIndex = newIndex;
            }
        }

        /// <summary>
        /// dnd resorting allowed ony for multiplexEntry objects
        /// </summary>
        /// <param name="grid"></param>
        /// <param name="args"></param>
        /// <returns></returns>
        protected override bool ChangeSortingAllowed(IGrid grid, DragEventArgs args)
        {
            if (base.ChangeSortingAllowed(grid, args))
            {
                // The hit point is moved down by (count - 1) row heights, so the row under the
                // last dragged object is tested. With 3 objects and 20-pixel rows, that is 40
                // pixels below the cursor.
                int count = GetMerger(args.Data).GetRootObjects(HmiType).Count;
                Cell cell = grid.HitTest(grid.BaseControl.PointToClient(new System.Drawing.Point(args.X, args.Y + (grid.RowHeight * (count-1)))));
                if (cell != null && cell.CellData != null && cell.CellData.Content != null && cell.CellData.Content.ReferringObject != null)
                {
                    HmiObjectRowHeaderCell rowHeaderCell = cell.CellData.Content.ReferringObject as HmiObjectRowHeaderCell;
                    if (rowHeaderCell != null)
                    {
                        IHmiObject item = HmiObjectViewData.ConvertToIHmiObject(rowHeaderCell.RowIdent, context);
                        if (item != null)
                        {
                            // A drop is accepted only onto a row of the same HmiType as this
                            // support handles.
                            return this.HmiType == item.HmiType;
                        }
                    }
                }
            }
            return false;
        }
    }
}

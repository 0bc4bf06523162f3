/*
 * Supplies the clipboard, drag-and-drop, delete and auto-fill behaviour for a grid that edits the
 * structure entries of one parent, where each entry has a StructIndex position and an offset that
 * depends on the entry before it. Each editing command stores the grid and selection in shared
 * fields, shows a wait cursor, and runs its work inside a named undo transaction. After any step
 * that changes the order, the code walks the entries in StructIndex order and calls AdjustOffset
 * on each one against its predecessor, so offsets stay chained. Text dropped or pasted into the
 * Name column is checked against sibling names, or replaced by a unique name, before the base grid
 * logic applies it.
 */
using System;
using System.ComponentModel;
using System.ComponentModel.Design;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Siemens.Welrator.Hmi.Utah.Common.Services;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.UtahGridAdapter;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using UtahDependencies = Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding.UtahDependencies;

using Siemens.Welrator.Hmi.Utah.Framework;

using Siemens.Welrator.Hmi.Utah.Common.Base;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;
using Siemens.Welrator.Hmi.Utah.Common;

namespace Siemens.Welrator.Hmi.Utah.Tag
{
    /// <summary>
    /// Support for structure entry editing grids.
    /// </summary>
    public class StructureEntryReproductionSupport : ChangeSortingSupport
    {
        /// <summary>
        /// Constructs the StructureEntryReproductionSupport instance.
        /// </summary>
        /// <param name="sortingColumn">Column used for sorting.</param>
        /// <param name="reproductionSupport">Encapsulates copy-paste and drag-and-drop data manipulation support methods.</param>
        public StructureEntryReproductionSupport
            (
            string sortingColumn,
            CopyPasteDragDropSupport reproductionSupport
            )
            : base(sortingColumn, reproductionSupport)
        {
            // The resource manager is cached once per instance; its strings name the undo
            // transactions (PasteUndo, DeleteUndo, CutUndo) that the edit commands open.
            myResourceManager = UtahApplication.CachedResourceManager(this.GetType());

            if (null != manager)
            {
                if (null != AutoFilloutColumnPlugins)
                {
                    // Registers the offset plugin for the StructOffset column, so an auto-fill
                    // drag on that column re-chains offsets instead of copying values. Nothing is
                    // registered when the manager or the plugin table is null.
                    AutoFilloutColumnPlugins["StructOffset"] = (AutoFilloutPlugin)DoAutoFilloutOffsetColumn;
                }
            }
        }

        /// <summary>
        /// Generic AutoFillOut plugin.
        /// </summary>
        protected void DoAutoFilloutOffsetColumn(IGrid grid, AreaDescription sourceArea, AreaDescription targetArea)
        {
            // Auto-fill only runs for a single-column source area; a source area with several
            // columns or none is ignored.
            if ((null != sourceArea.ColumnIdentifiers) && (1 == sourceArea.ColumnIdentifiers.Length))
            {
                Object[] sourceData = sourceArea.RowIdentifiers;
                Object[] targetRows = targetArea.RowIdentifiers;

                // If either the source rows or the target rows are missing or empty, there is no
                // starting entry or nothing to adjust, so the method returns before changing the
                // cursor or opening a transaction.
                if (null == sourceData || 0 == sourceData.Length || null == targetRows || 0 == targetRows.Length)
                {
                    return;
                }

                // The previous cursor is saved here and restored in the finally block, so an
                // exception inside the transaction cannot leave the wait cursor showing.
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    // All offset changes made by one auto-fill share this transaction, so a single
                    // undo step labelled with the PasteUndo string reverts the whole fill.
                    using (TransactionHelper tansaction = new TransactionHelper(
                        myResourceManager.GetString("PasteUndo"),
                        transactionHost))
                    {
                        // Only the last source row matters: it is the entry that the first target
                        // row is aligned after.
                        IHmiObject lastSourceObj = UtahDependencies.HmiObjectViewData.ConvertToIHmiObject(CheckForDefaultRowForPaste(sourceData[sourceData.Length - 1]), context);

                        if (null != lastSourceObj)
                        {
                            // Each target is aligned after the previous one, which makes the
                            // offsets a chain. For example, with source rows A,B and targets C,D,
                            // C is adjusted after B and then D after C.
                            foreach (Object targetRow in targetRows)
                            {
                                IHmiObject targetObj = UtahDependencies.HmiObjectViewData.ConvertToIHmiObject(CheckForDefaultRowForPaste(targetRow), context);

                                // A target is only adjusted when both it and its predecessor are
                                // structure entries. Because lastSourceObj is still replaced by
                                // every target, a target that does not convert to an object leaves
                                // the next target with a null predecessor, so that target is
                                // skipped too.
                                if ((null != lastSourceObj) && (lastSourceObj.BaseHmiObject is IHmiStructureEntry) && (null != targetObj) && (targetObj.BaseHmiObject is IHmiStructureEntry))
                                {
                                    (targetObj.BaseHmiObject as IHmiStructureEntry)!.AdjustOffset(lastSourceObj.BaseHmiObject as IHmiStructureEntry);
                                }

                                // set target for next iteration
                                lastSourceObj = targetObj;
                            }
                        }
                    }
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }

        }

        /// <summary>
        /// Override default: cannot delete structure items.
        /// </summary>
        protected override bool CanEditDelete(object sender, CommandArgs commandArgs)
        {
            // Returning false reports the delete command as unavailable for this grid.
            // DoEditDelete below does not check this result itself.
            return false;
        }

        /// <summary>
        /// Override default: can cut structure items.
        /// </summary>
        protected override bool CanEditCut(object sender, CommandArgs commandArgs)
        {
            // Cut is always reported as available. DoEditCut still checks this value, so a
            // subclass that returns false here stops the cut.
            return true;
        }

        /// <summary>
        /// Delete the selected rows in this instance of a grid.
        /// </summary>
        /// <returns>True if everything was all right.</returns>
        public override bool DoEditDelete(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            // The grid and selection are kept in fields because DeleteSelectedRows and
            // CopySelectedRows read them from there rather than from parameters.
            bool ret = false;
            this.targetSelection = targetSelection;
            targetGrid = grid;

            Cursor oldCursor = Cursor.Current;
            Cursor.Current = Cursors.WaitCursor;

            try
            {
                // Deleting entries and renumbering the remaining ones happen inside one
                // transaction, so a single undo restores both the deleted rows and the old indexes
                // and offsets.
                using (TransactionHelper tansaction = new TransactionHelper(
                    myResourceManager.GetString("DeleteUndo"),
                    transactionHost))
                {
                    ret = DeleteSelectedRows();

                }
            }
            finally
            {
                Cursor.Current = oldCursor;
            }
            return ret;
        }

        /// <summary>
        /// Cut and copy the selected rows in this instance of a grid.
        /// </summary>
        /// <returns>True if everything was all right.</returns>
        public override bool DoEditCut(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            // The result stays false when cut is not allowed; in that case nothing is copied or
            // deleted.
            bool ret = false;
            this.targetSelection = targetSelection;
            targetGrid = grid;
            if (CanEditCut(sender, commandArgs))
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    using (TransactionHelper tansaction = new TransactionHelper(
                        myResourceManager.GetString("CutUndo"),
                        transactionHost))
                    {
                        // The command id is passed on as the clipboard operation name, so the
                        // formatter can tell a cut from a copy.
                        ret = CutSelectedRows(commandArgs.CommandID);
                    }
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
            return ret;
        }

        /// <summary>
        /// copy the selected rows in this instance of a grid.
        /// </summary>
        /// <returns>True if everything was all right.</returns>
        public override bool DoEditCopy(object sender, IGrid grid, Selection targetSelection, CommandArgs commandArgs)
        {
            // A copy is either of the current cell area or of whole selected rows; ret becomes
            // true only when one of these paths actually runs.
            bool ret = false;
            this.targetSelection = targetSelection;
            targetGrid = grid;
            if (CanEditCopy(sender, commandArgs))
            {
                Cursor oldCursor = Cursor.Current;
                Cursor.Current = Cursors.WaitCursor;

                try
                {
                    // distinguish between copying selected rows and copying a cell
                    if (IsCommandForCellArea(sender, commandArgs))
                    {
                        // A null cell area leaves ret false, which triggers the selection restore
                        // below.
                        AreaDescription cellArea = GetCellArea();
                        if (null != cellArea)
                        {
                            DoEditCellCopy(cellArea, commandArgs);
                            ret = true;
                        }
                    }
                    else
                    {
                        // Row copies always count as successful here; whatever DoEditSelectionCopy
                        // reports is not used.
                        DoEditSelectionCopy(grid, commandArgs);
                        ret = true;
                    }
                }
                finally
                {
                    Cursor.Current = oldCursor;
                }
            }
            // give back the global selectionservice its old (StructIndex-sorted) collection
            if (!ret)
            {
                // If the context provides no global selection service, the selection is left as it
                // is.
                IGlobalSelectionService selectionService = context.GetService(typeof(IGlobalSelectionService)) as IGlobalSelectionService;
                if (null != selectionService)
                {
                    ICollection selected = selectionService.GetSelectedComponents();
                    // SortedList orders its values by key, so using StructIndex as the key gives
                    // the values in index order. Add throws ArgumentException if two selected
                    // entries have the same StructIndex.
                    SortedList nameSortedSelected = new SortedList();
                    foreach (Object sel in selected)
                    {
                        // Selected components that are not HmiStructureEntry objects are left out
                        // of the new selection and so drop out of it.
                        if (sel is HmiStructureEntry)
                        {
                            HmiStructureEntry hse = sel as HmiStructureEntry;
                            nameSortedSelected.Add(hse!.StructIndex, sel);
                        }
                    }
                    // Replace discards the current selection and installs the index-ordered list.
                    selectionService.SetSelectedComponents(nameSortedSelected.Values, SelectionTypes.Replace);
                }
            }

            return ret;
        }

        /// <summary>
        /// Handles the delete operation on body cells.
        /// </summary>
        private bool DeleteSelectedRows()
        {
            // The result starts as true and is never set false. A missing body, selection or grid,
            // or a selection that is not whole rows, therefore still counts as success with
            // nothing deleted.
            bool ret = true;
            if (null != Body && null != targetSelection && null != targetGrid)
            {
                if (targetSelection.IsMultiRowsSelected(targetGrid!.Columns))
                {
                    // A snapshot of the parent's entries in StructIndex order. Deleted entries are
                    // removed from this list so that it ends up holding only the survivors, in
                    // order, for renumbering.
                    LinkedList<HmiStructureEntry> orderedEntrys = new LinkedList<HmiStructureEntry>(manager!.GetHmiObjectCollection(null, parent, "StructIndex ASC").OfType<HmiStructureEntry>().ToArray());
                    // first step: delete the selected members
                    LinkedListNode<HmiStructureEntry>? cursor = null;
                    foreach (Object area in targetSelection)
                    {
                        foreach (Object rowSelectedPara in ((AreaDescription)area).RowIdentifiers)
                        {
                            Object rowSelected = CheckForDefaultRowForPaste(rowSelectedPara);
                            IHmiObject? iHmiObj = UtahDependencies.HmiObjectViewData.ConvertToIHmiObject(rowSelected, context);

                            HmiStructureEntry? entry = iHmiObj as HmiStructureEntry;
                            if (null != entry)
                            {
                                // An entry can appear in more than one selected area; the Deleted
                                // check stops it from being removed and deleted a second time.
                                if (!entry.Deleted)
                                {
                                    orderedEntrys.Remove(entry);
                                    ((HmiObject)entry).Delete();
                                }
                            }
                        }
                    }
                    // second step: adjust the indexes and offsets of the remaining entries
                    cursor = orderedEntrys.First;
                    // Renumbering: each survivor should have the index of its predecessor plus
                    // one, and the first survivor should have index 0. Example: with indexes
                    // 0,1,2,3 and index 1 deleted, the survivors 0,2,3 become 0,1,2, and the last
                    // two get their offsets recomputed.
                    while (null != cursor)
                    {
                        LinkedListNode<HmiStructureEntry>? current = cursor.Previous;
                        // current.Value.StructIndex has already been corrected on the previous
                        // pass, so indexes become consecutive in one forward walk.
                        int newIndex = null == current ? 0 : current.Value.StructIndex + 1;
                        // Entries whose index is already correct are left alone, so those before
                        // the first gap keep their offsets.
                        if (cursor.Value.StructIndex != newIndex)
                        {
                            // LockStructOffsetAdjust is set while StructIndex is written and the
                            // offset is set explicitly, then cleared. This appears to stop the
                            // index setter from adjusting offsets on its own in between.
                            cursor.Value.LockStructOffsetAdjust = true;
                            cursor.Value.StructIndex = newIndex;
                            if (null != current)
                            {
                                cursor.Value.AdjustOffset(current.Value);
                            }
                            else
                            {
                                // The first survivor has no predecessor, so it is placed at offset
                                // 0 and bit offset 0.
                                cursor.Value.AdjustOffset(0, 0);
                            }
                            cursor.Value.LockStructOffsetAdjust = false;
                        }
                        cursor = cursor.Next;
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Common CutSelectedRows implementation.
        /// </summary>
        /// <returns>True if everything was all right.</returns>
        private bool CutSelectedRows(String operation)
        {
            // Rows are deleted only after a successful copy, so a clipboard failure leaves the
            // grid unchanged.
            bool ret = CopySelectedRows(operation);

            if (ret)
            {
                ret = DeleteSelectedRows();
            }
            return ret;
        }

        /// <summary>
        /// Common CopySelectedRows implementation.
        /// </summary>
        /// <returns>True if everything was all right.</returns>
        private bool CopySelectedRows(String operation)
        {
            // Only whole-row selections are copied; a partial cell selection, or a missing grid or
            // selection, returns false.
            bool ret = false;

            if (null != targetSelection && null != targetGrid)
            {
                if (targetSelection.IsMultiRowsSelected(targetGrid!.Columns))
                {
                    // first step: build list of rootObjects
                    IList rootObjects = new ArrayList();
                    foreach (Object area in targetSelection)
                    {
                        foreach (Object rowSelectedPara in ((AreaDescription)area).RowIdentifiers)
                        {
                            Object rowSelected = CheckForDefaultRowForPaste(rowSelectedPara);
                            IHmiObject? iHmiObj = UtahDependencies.HmiObjectViewData.ConvertToIHmiObject(rowSelected, context);
                            if (iHmiObj != null)
                            {
                                rootObjects.Add(iHmiObj);
                            }
                        }
                    }

                    if (0 < rootObjects.Count)
                    {
                        // The formatter comes from the main project context, not from this grid's
                        // context.
                        IUtahFormatter formatter = FormatterService.GetFormatter(MainProject.ProjectContext);

                        ret = formatter.AddRootObjects(rootObjects);

                        // second: copy to clipboard
                        if (ret)
                        {
                            // The clipboard is written only if every root object was accepted by
                            // the formatter.
                            ret = formatter.CopyToClipboard(operation);
                        }
                    }
                }
            }
            return ret;
        }

        /// <summary>
        /// Adjust offsets of structure entries after changing structindex.
        /// </summary>
        /// <param name="refObject">the object before the new (moved to) position.</param>
        /// <param name="rootObjects">the newly created root objects.</param>
        protected override void ChangeSortingEnd(IHmiObject? refObject, IList movedObjects, IList rootObjects, bool direction)
        {
            // Offsets are only re-chained when there is a reference object and the first root
            // object is an HmiObjectHandle; otherwise the move leaves offsets as they are.
            if ((null != refObject) && (null != rootObjects) && (0 < rootObjects.Count) && (rootObjects[0] is HmiObjectHandle))
            {
                // downshift case (prev offset becomes current offset)
                if (!direction)
                {
                    IHmiStructureEntry? refEntry = refObject!.BaseHmiObject as IHmiStructureEntry;
                    if (null != refEntry)
                    {
                        // The reference offsets are read before any moved entry is adjusted,
                        // because the reference entry is re-chained after the moved ones at the
                        // end.
                        int prevOffset = refEntry.StructOffset;
                        int prevBitOffset = refEntry.StructBitOffset;
                        IHmiStructureEntry? prevEntry = null;
                        // adapt the offset of the moved entries
                        foreach (Object obj in rootObjects)
                        {
                            IHmiStructureEntry? movedEntry = null;
                            if (obj is HmiObjectHandle)
                            {
                                HmiObjectHandle handle = (HmiObjectHandle)obj;
                                IHmiObject? iHmiObj = handle.GetHmiObject(context);
                                if (null != iHmiObj)
                                {
                                    movedEntry = iHmiObj.BaseHmiObject as IHmiStructureEntry;
                                }
                            }
                            // The first moved entry is given the saved offset and bit offset and
                            // then runs AdjustOnPrevOffset; each later entry is adjusted after the
                            // one before it.
                            if (null != movedEntry)
                            {
                                if (prevEntry == null)
                                {
                                    movedEntry.AdjustOffset(prevOffset, prevBitOffset);
                                    movedEntry.AdjustOnPrevOffset();
                                }
                                else
                                {
                                    movedEntry.AdjustOffset(prevEntry);
                                }
                            }
                            // prevEntry is replaced by every item, even a null one. An item that
                            // does not resolve to a structure entry therefore restarts the chain,
                            // and the next entry again receives the saved offsets.
                            prevEntry = movedEntry;
                        }
                        if (null != prevEntry)
                        {
                            // The reference entry now follows the last moved entry, so its offset
                            // continues the chain. Example: with moved entries X,Y inserted at the
                            // reference's place, X takes the reference's old offset, Y follows X,
                            // and the reference follows Y.
                            refEntry.AdjustOffset(prevEntry);
                        }
                    }
                }
                // upshift case (offset after motherstructure remains unchanged)
                else
                {
                    // Upshift case: the first root handle resolves to the entry whose offset the
                    // moved block takes over. The moved entries themselves come from movedObjects,
                    // not rootObjects.
                    IHmiObject? supEntryObj = ((HmiObjectHandle)rootObjects[0]).GetHmiObject(context);
                    if (null != supEntryObj && null != movedObjects)
                    {
                        IHmiStructureEntry? supEntry = supEntryObj.BaseHmiObject as IHmiStructureEntry;
                        if (null != supEntry)
                        {
                            // These offsets are read before the loop for the same reason as in the
                            // downshift case: supEntry is re-chained after the moved block at the
                            // end.
                            int supEntryOffset = supEntry.StructOffset;
                            int supEntryBitOffset = supEntry.StructBitOffset;
                            IHmiStructureEntry? prevEntry = null;
                            // adapt the offset of the moved entries
                            foreach (Object obj in movedObjects)
                            {
                                IHmiStructureEntry? movedEntry = null;
                                // Items in movedObjects that are not IHmiObject give a null entry
                                // and, as above, restart the chain.
                                if (obj is IHmiObject)
                                {
                                    movedEntry = ((IHmiObject)obj).BaseHmiObject as IHmiStructureEntry;
                                }
                                if (null != movedEntry)
                                {
                                    if (prevEntry == null)
                                    {
                                        movedEntry.AdjustOffset(supEntryOffset, supEntryBitOffset);
                                        movedEntry.AdjustOnPrevOffset();
                                    }
                                    else
                                    {
                                        movedEntry.AdjustOffset(prevEntry);
                                    }
                                }
                                prevEntry = movedEntry;
                            }
                            if (null != prevEntry)
                            {
                                // supEntry is moved behind the last moved entry, so the block
                                // keeps supEntry's old starting offset and supEntry follows it.
                                supEntry.AdjustOffset(prevEntry);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Check whether the structure entry name already exists for drag and drop.
        /// </summary>
        private bool ObjectNameExists(DragEventArgs args)
        {
            // Despite its name, this returns true when no sibling under the same parent already
            // has the dropped name, meaning the drop is acceptable. A missing data object, a
            // manager without data access, a missing name or a name longer than 128 characters all
            // give false.
            bool ret = false;
            IDataObject? data = args.Data;

            if (null != data && manager is IHmiObjectManagerDataAccess)
            {
                String? newName = GetTextFormat(data);

                if (newName != null && 128 >= newName.Length)
                {
                    // The selector counts objects under this grid's parent whose name matches;
                    // ExcludeFilter is built with all three flags set to true.
                    MemberSelector selector = new MemberSelector(
                                                new IMemberSelectorFilter[]
                                                {
                                                    new ExcludeFilter(true, true, true),
                                                    new ParentFilter(base.Parent),
                                                    new NameFilter(newName)
                                                }
                                            );

                    try
                    {
                        ret = 0 == ((IHmiObjectManagerDataAccess)manager).GetObjectCount(selector);
                    }
                    catch (System.StackOverflowException)
                    {
                        // Stack overflow and out-of-memory are rethrown. Any other SystemException
                        // is only logged, and ret stays false, so the drop is refused.
                        throw;
                    }
                    catch (System.OutOfMemoryException)
                    {
                        throw;
                    }
                    catch (System.SystemException exc)
                    {
                        // can happen if a client-installation is working online on a big-site server installation with lots of data
                        ErrorService.AddMessageToLogFile(this, exc);
                    }
                }

            }
            return ret;
        }

        /// <summary>
        /// Check whether the tag name already exists and find a correct Name.
        /// </summary>
        private String? CreateUniqueName(IHmiObject obj, String oldName)
        {
            // If no name service is registered, the original name is returned unchanged and no
            // message is logged.
            String? newName = oldName;
            INameService? nameServiceWrap = MainProject.ProjectContext.GetService(typeof(INameService)) as INameService;
            if (null != nameServiceWrap)
            {
                // first check: does the paste name have dead characters
                newName = nameServiceWrap.CheckUniqueName4Rename(obj, oldName);
                // A second attempt is made only when a dead character appears anywhere in the
                // name, including at index 0.
                if (null == newName && 0 <= oldName.IndexOfAny(NameServiceGlobal.DeadCharacters))
                {
                    // try to remove dead characters
                    String searchString = oldName;
                    foreach (char c in NameServiceGlobal.DeadCharacters)
                    {
                        // Every dead character is replaced by a space and the name is checked
                        // again. For example, a dead character at position 2 of a five-character
                        // name becomes a space at position 2.
                        searchString = searchString.Replace(c, ' ');
                    }
                    newName = nameServiceWrap.CheckUniqueName4Rename(obj, searchString);
                    if (null != newName)
                    {
                        // A warning tells the user that the pasted name was changed, quoting both
                        // the old and the new name.
                        ErrorService.AddMessage(this, OutputChannels.ErrorList, 0, MessageLevels.Warning,
                            new MultiLanguageString("PasteNameModified",
                                                this.GetType(),
                                                oldName,
                                                newName
                                                ));
                    }

                }
                // second check: is the paste name unique
                if (null == newName)
                {
                    // Reached when both attempts fail, or when the first fails and the name has no
                    // dead characters; the method then returns null.
                    ErrorService.AddMessage(this, OutputChannels.ErrorList, 0, MessageLevels.Information,
                        new MultiLanguageString("PasteNameInvalid",
                                                this.GetType(),
                                                oldName
                                                ));
                }
            }
            return newName;
        }

        /// <summary>
        /// For serialized property drag and drop.
        /// </summary>
        protected override bool CanDropSerializedPropertyInBodyCell(IGrid grid, string columnIdent, Object rowIdent, DragEventArgs args)
        {
            // Base acceptance is checked first; the name check can only narrow a drop the base
            // already allows.
            bool ret = base.CanDropSerializedPropertyInBodyCell(grid, columnIdent, rowIdent, args);
            if (ret)
            {
                if ("Name" == columnIdent)
                {
                    ret = ObjectNameExists(args);
                }
            }
            return ret;
        }

        /// <summary>
        /// For string drag and drop.
        /// </summary>
        protected override bool CanDropTextInBodyCell(IGrid grid, string columnIdent, Object rowIdent, DragEventArgs args)
        {
            // For the Name column the drop depends on name uniqueness. For other columns, a
            // property that has a converter rejects text only when its type is HmiObjectHandle; a
            // property without a descriptor or converter keeps the base result.
            bool ret = base.CanDropTextInBodyCell(grid, columnIdent, rowIdent, args);

            if (ret)
            {
                if ("Name" == columnIdent)
                {
                    ret = ObjectNameExists(args);
                }
                else
                {
                    // A one-cell area is built so that the base lookup can find the property
                    // behind this column and row.
                    AreaDescription area = new AreaDescription(new string[] { columnIdent }, new Object[] { rowIdent });
                    PropertyDescriptor? pd = base.GetPropertyDescriptor(grid, area);

                    if (null != pd && null != pd.Converter)
                    {
                        ret = typeof(HmiObjectHandle) != pd.PropertyType;
                    }
                }
            }

            return ret;
        }

        /// <summary>
        /// For string drag and drop.
        /// </summary>
        protected override bool CanDropTextInBodyDefaultInputRowCell(IGrid grid, string columnIdent, DragEventArgs args)
        {
            bool ret = base.CanDropTextInBodyDefaultInputRowCell(grid, columnIdent, args);

            if (ret)
            {
                // The default input row has no object yet, so the property is looked up on
                // PrototypeBody by column name.
                PropertyDescriptor? pd = TypeDescriptor.GetProperties(PrototypeBody)[columnIdent];

                if (null != pd && null != pd.Converter)
                {
                    ret = typeof(HmiObjectHandle) != pd.PropertyType;
                }
            }

            return ret;
        }

        /// <summary>
        /// For pasting data (eventually structured XML).
        /// </summary>
        protected override void PasteCell(IDataObject dataObject, IGrid grid, AreaDescription cellArea)
        {
            // Text pasted into the single Name cell goes through PasteStringInArea, so it gets the
            // unique-name handling; every other case is passed to the base implementation.
            if (null != cellArea && null != cellArea.ColumnIdentifiers && 1 == cellArea.ColumnIdentifiers.Length)
            {
                if ("Name" == cellArea.ColumnIdentifiers[0])
                {
                    if (null != dataObject && IsTextFormatPresent(dataObject))
                    {
                        String? pasteString = GetTextFormat(dataObject);
                        // The return skips base.PasteCell, which would otherwise paste the same
                        // data a second time.
                        PasteStringInArea(grid, pasteString, cellArea);

                        return;
                    }
                }
            }

            base.PasteCell(dataObject, grid, cellArea);
        }

        /// <summary>
        /// For pasting a string.
        /// </summary>
        protected override void PasteStringInArea(IGrid grid, String? dataString, AreaDescription cellArea)
        {
            // Only a single Name cell has its text replaced by a unique name; other areas pass the
            // string through unchanged.
            if (null != cellArea && null != cellArea.ColumnIdentifiers && 1 == cellArea.ColumnIdentifiers.Length)
            {
                if ("Name" == cellArea.ColumnIdentifiers[0])
                {
                    IHmiObject? iHmiObj = GetReferringObject(grid, cellArea) as IHmiObject;

                    if (null != iHmiObj)
                    {
                        // When no unique name can be produced, the original string is kept and
                        // passed to the base method, with the information message already logged.
                        String? newName = CreateUniqueName(iHmiObj, dataString!);
                        if (null != newName)
                        {
                            dataString = newName;
                        }
                    }
                }
            }
            // call base method
            base.PasteStringInArea(grid, dataString, cellArea);
        }
    }
}

/*
 * Turns a click on a cell of the I/Q or memory assignment grid into a selection of tag objects,
 * and into icon states that mark which neighbouring byte rows belong to the same byte, word,
 * double word or long word access. SetCurrentCell is the single entry point. It maps the column
 * key to an IQMColumnIndices value, gathers the cell's own tags plus the tags the ident query
 * service reports as used in code blocks for that address, and hands them to the view's local
 * selection provider. It then uses the remembered previous cell to repaint that cell as normal and
 * reset the icons of its row and neighbours, and only after that does ChangeIconState paint the
 * icons for the new cell. The Change*IconState helpers find neighbour rows by their index in
 * GridCollection, so they rely on SetCurrentCell having stored the current collection first, and
 * they treat adjacent rows as adjacent bytes.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.PLCrossRef.IdentInfo;
using Grid = Siemens.Automation.UI.Controls.Grid.Grid;
using CellStyles = Siemens.Automation.UI.Controls.Grid.GridCellStyles;
using Siemens.Welrator.PlcLanguages.Utilities;

namespace Siemens.Welrator.PlcLanguages.PLCrossRef
{
    /// <summary>
    /// Provides the local selection for the cells of the I/Q and memory assignment grids.
    /// </summary>
    [DebuggerDisplay("{DebuggerDisplay,nq}")]
    public class SelectionProvider
    {
        /// <summary>
        /// Row object of the most recently selected cell. SetCurrentCell sets it, and
        /// ChangeIconState and the word, double word and long word helpers read it and paint around
        /// it.
        /// </summary>
        private IIQMObject m_IQMObj;
        /// <summary>
        /// Answers which tags are used in code blocks for a given address; only
        /// GetAdditionalSelectedObjects queries it.
        /// </summary>
        private IIdentQueryService m_IdentQueryService;
        /// <summary>
        /// Upper bound of the bit-column test in GetAdditionalSelectedObjects: column indices from
        /// Bit0 up to this value are treated as single-bit access with size code 1.
        /// </summary>
        private const int s_RangePInput = 7;
        private const int s_RangePOutput = 8;
        private const int s_RangePMemory = 9;
        /// <summary>
        /// Details of the cell recorded as last selected; the same instance is stored as the value
        /// in LastSelectedObject.
        /// </summary>
        internal LastSelectedObjectDetails LastDetails { get; set; }
        /// <summary>
        /// Rows of the grid that holds the current cell, replaced on every accepted SetCurrentCell
        /// call. The icon helpers find the clicked row with IndexOf and step to its neighbours by
        /// index.
        /// </summary>
        private IDomainGridObjectCollection GridCollection { get; set; }

        /// <summary>
        /// Column of the current cell; it stays Undef until the first IQ or memory cell is
        /// selected.
        /// </summary>
        private AssignmentConstants.IQMColumnIndices m_IQMColumnId = AssignmentConstants.IQMColumnIndices.Undef;
        /// <summary>
        /// Holds at most one entry, keyed by column id, describing the previously selected cell,
        /// because every insertion follows a Clear or the creation of a new table.
        /// </summary>
        private Hashtable LastSelectedObject = new Hashtable();
        /// <summary>
        /// Owning control. It gives access to the view for the selection service and to the IQ and
        /// memory grids whose cells are repainted on reset.
        /// </summary>
        private XRefAssignmentControl m_XRefAssignmentControl;
        /// <summary>
        /// Object whose type full name is passed to the tag query as its objectType argument.
        /// </summary>
        private ICoreObject m_Target;

        /// <summary>
        /// Only stores its collaborators; nothing is queried or painted until SetCurrentCell is
        /// called.
        /// </summary>
        internal SelectionProvider(XRefAssignmentControl xRefAssignmentControl, IIdentQueryService identQueryService, ICoreObject target)
        {
            m_XRefAssignmentControl = xRefAssignmentControl;
            m_IdentQueryService = identQueryService;
            m_Target = target;
        }

        /// <summary>
        /// Collects the tags that code blocks use at the clicked address, so they can be added to
        /// the cell's own selection. The access size passed to the query comes from the column: 1
        /// for bit and long word columns, 2 for the byte and address columns, 3 for word and 4 for
        /// double word columns, and 0 for anything else. Returns null for Undef or Reset columns,
        /// when the query finds nothing, or when no returned object has a persistence context to
        /// create the collection from.
        /// </summary>
        private ICoreObjectCollection GetAdditionalSelectedObjects(int addressRange, int byteAddress, AssignmentConstants.IQMColumnIndices columnId, IIQMStructure iqStruct)
        {
            // Undef and Reset columns are excluded before any query is made.
            if (columnId == AssignmentConstants.IQMColumnIndices.Undef || columnId == AssignmentConstants.IQMColumnIndices.Reset)
                return null;

            // Example: column WordAccess2 falls into the else branch and gets size 3. If the row
            // holds a tag in that column, the tag's address part replaces the row's byte number.
            int range = 0;
            if ((int)AssignmentConstants.IQMColumnIndices.Bit0 <= (int)columnId && (int)columnId <= s_RangePInput)
            {
                range = 1;
            }
            else if (columnId == AssignmentConstants.IQMColumnIndices.ByteAccess || columnId == AssignmentConstants.IQMColumnIndices.Address)
            {
                range = 2;
            }
            else
            {
                if ((int)AssignmentConstants.IQMColumnIndices.WordAccess1 <= (int)columnId && (int)columnId <= (int)AssignmentConstants.IQMColumnIndices.WordAccess2)
                    range = 3; // word access
                else if ((int)AssignmentConstants.IQMColumnIndices.DoubleAccess1 <= (int)columnId && (int)columnId <= (int)AssignmentConstants.IQMColumnIndices.DoubleAccess4)
                    range = 4; // double word access
                else if ((int)AssignmentConstants.IQMColumnIndices.LWordAccess1 <= (int)columnId && (int)columnId <= (int)AssignmentConstants.IQMColumnIndices.LWordAccess8)
                    range = 1;

                // For the multi-byte columns, the byte address comes from the tag stored at that
                // column when one exists, so the query uses the tag's own address instead of the
                // row's TargetByteNr; without a tag, the row's byte number stays.
                if (iqStruct.CoreObjectRef[(int)columnId] != null)
                {
                    ITagAddress tagAddress = iqStruct.CoreObjectRef[(int)columnId].GetAttributeSet<ITagAddress>();
                    if (tagAddress != null)
                        byteAddress = tagAddress.Part7;
                }
            }

            var objectType = m_Target.GetObjectType().FullName;
            IEnumerable tags;
            // The query reports success apart from the tags. A false result ends with null, so the
            // caller keeps only the cell's own tags.
            bool foundTags = m_IdentQueryService.TryGetAllUsedTagsInCodeBlocksForSelection(addressRange, byteAddress, range, columnId, objectType, out tags);
            if (!foundTags)
                return null;

            // The collection is created lazily from the first tag that has a persistence context.
            // Tags seen before that one are not added, and duplicates are added only once.
            ICoreObjectCollection resultCollection = null;
            foreach (ICoreObject coreObject in tags)
            {
                if (coreObject != null)
                {
                    if (resultCollection == null && coreObject.Context != null && coreObject.Context.Persistence != null)
                        resultCollection = coreObject.Context.Persistence.CreateCoreObjectCollection();
                    if (resultCollection != null && !resultCollection.Contains(coreObject))
                        resultCollection.Add(coreObject);
                }
            }
            return resultCollection;
        }

        /// <summary>
        /// Handles a newly focused cell. It publishes the cell's selection, clears the marking of
        /// the previous cell when the row or column differs, remembers the new cell, and paints the
        /// icons for its access. Calls with a null row object, null row id or empty column key are
        /// ignored entirely, and cells of grids other than IQ and Memory only update
        /// GridCollection.
        /// </summary>
        internal void SetCurrentCell(string colIdIn, object rowId, object curRowDomainGridObject, AssignmentConstants.GridType gridType, IDomainGridObjectCollection gridCollection)
        {
            if (curRowDomainGridObject == null || rowId == null || string.IsNullOrEmpty(colIdIn))
                return;

            // Stored before the grid-type check, so the collection is replaced even for grid types
            // that are then ignored.
            GridCollection = gridCollection;

            if (gridType != AssignmentConstants.GridType.IQ && gridType != AssignmentConstants.GridType.Memory)
                return;

            // An unknown column key gives Undef, which makes both tag lookups return null and so
            // clears the selection.
            m_IQMColumnId = GetIQMColumnId(colIdIn);
            // Null when the row object is not an IIQMObject; the tag lookup below then yields
            // null.
            m_IQMObj = curRowDomainGridObject as IIQMObject;

            // delivers the CoreObjectRef at the column's position
            ICoreObjectCollection selectedObjects = GetCoreObjectsFromIQMMatrix(m_IQMObj, m_IQMColumnId);
            if (m_IQMObj != null)
            {
                // check for addtional selected elements (in case it is an IQ or M access with size Byte, Word, DWord, LWord)
                var additionalSelectedObjects = GetAdditionalSelectedObjects(m_IQMObj.IQMStructure.TargetRange, m_IQMObj.IQMStructure.TargetByteNr, m_IQMColumnId, m_IQMObj.IQMStructure);
                // Extra tags are merged only into an existing collection. When the cell itself has
                // no tag, selectedObjects is null and the extra tags are dropped.
                if (additionalSelectedObjects != null && selectedObjects != null)
                {
                    foreach (ICoreObject obj in additionalSelectedObjects)
                    {
                        if (!selectedObjects.Contains(obj))
                            selectedObjects.Add(obj);
                    }
                }
            }

            // The selection is published for every accepted click, including a repeated click on
            // the same cell.
            SetLocalSelectionProvider(selectedObjects);

            // A previous cell exists. It is reset only if the row object or the column key
            // differs, so clicking the same cell again keeps the remembered entry and only
            // repaints the icons at the end.
            if (LastSelectedObject != null && LastSelectedObject.Count > 0)
            {
                bool changed = false;
                foreach (DictionaryEntry entry in LastSelectedObject)
                {
                    if (entry.Value != null)
                    {
                        var lsod = entry.Value as LastSelectedObjectDetails;
                        if (lsod != null && lsod.GridType == AssignmentConstants.GridType.IQ)
                        {
                            var prIQMObject = lsod.GridObject as IQMObject;
                            if (prIQMObject != null)
                            {
                                // Check if we are in the same line, only the rest has to be set back
                                if (!prIQMObject.Equals(m_IQMObj) || colIdIn != lsod.ColumnId)
                                {
                                    changed = true;
                                    // The IQ grid's first child control is taken as the grid. If
                                    // it is not a Grid, the cell repaint is skipped, but the icons
                                    // are still reset.
                                    var grid = m_XRefAssignmentControl?.IQDomainGrid.GetBaseControl().Controls[0] as Grid;

                                    PaintCurrentCellReset(grid, lsod.ColumnId, lsod.RowId);
                                    ResetIconStates(lsod);
                                }
                            }
                        }
                        // The same reset as above for a previous cell in the memory grid, looked
                        // up through the memory grid control.
                        if (lsod != null && lsod.GridType == AssignmentConstants.GridType.Memory)
                        {
                            var prIQMObject = lsod.GridObject as IQMObject;
                            if (prIQMObject != null)
                            {
                                // Check if we are in the same line, only the rest has to be set back
                                if (!prIQMObject.Equals(m_IQMObj) || colIdIn != lsod.ColumnId)
                                {
                                    changed = true;
                                    var grid = m_XRefAssignmentControl?.MemoryDomainGrid.GetBaseControl().Controls[0] as Grid;

                                    PaintCurrentCellReset(grid, lsod.ColumnId, lsod.RowId);
                                    ResetIconStates(lsod);
                                }
                            }
                        }
                    }
                }

                // The remembered entry is replaced only after the loop, because clearing or adding
                // to the Hashtable while it is enumerated would throw.
                if (changed)
                {
                    LastSelectedObject.Clear();
                    LastDetails = new LastSelectedObjectDetails { GridObject = m_IQMObj, LastCollection = GridCollection };
                    LastDetails.ColumnId = colIdIn;
                    LastDetails.RowId = rowId;
                    LastDetails.GridType = gridType;

                    LastSelectedObject.Add(m_IQMColumnId, LastDetails);
                }
            }
            else if (LastSelectedObject == null || LastSelectedObject.Count == 0)
            {
                // First selection: a fresh table receives the current cell.
                LastSelectedObject = new Hashtable();
                LastDetails = new LastSelectedObjectDetails { GridObject = m_IQMObj, LastCollection = GridCollection };
                LastDetails.ColumnId = colIdIn;
                LastDetails.RowId = rowId;
                LastDetails.GridType = gridType;

                LastSelectedObject.Add(m_IQMColumnId, LastDetails);
            }

            // Runs on every accepted click after any reset, so the previous cell's neighbours are
            // cleared before the new access is painted. It reads m_IQMObj and GridCollection set
            // above.
            ChangeIconState(m_IQMColumnId);
        }

        /// <summary>
        /// Restores the default style of one cell and removes its selection painting; a null grid
        /// or a missing cell leaves nothing to do.
        /// </summary>
        private static void PaintCurrentCellReset(IGridElementAccess grid, string colIdIn, object rowId)
        {
            if (grid != null)
            {
                var currentCell = grid.Cells[colIdIn, rowId];
                if (currentCell != null)
                {
                    currentCell.CellStyle = CellStyles.Normal;
                    currentCell.SelectionPainting = CellSelectionPaintings.None;
                }
            }
        }

        /// <summary>
        /// Sends the collected tags to the view's local selection service, and does nothing without
        /// a control, a view or the service. The first tag becomes the primary selection and the
        /// first two SetSelection arguments; a null or empty collection clears the primary
        /// selection instead.
        /// </summary>
        private void SetLocalSelectionProvider(ICoreObjectCollection selectedObjects)
        {
            if (m_XRefAssignmentControl == null || m_XRefAssignmentControl.View == null)
                return;

            var localSelectionProvider = m_XRefAssignmentControl.View.GetService<ILocalSelectionProvider>();
            if (localSelectionProvider == null)
                return;

            if (selectedObjects == null || selectedObjects.Count == 0)
            {
                localSelectionProvider.PrimarySelection = null;
                localSelectionProvider.SetSelection(null, null, selectedObjects);
            }
            else
            {
                localSelectionProvider.PrimarySelection = selectedObjects[0];
                localSelectionProvider.SetSelection(selectedObjects[0], selectedObjects[0], selectedObjects);
            }
        }

        /// <summary>
        /// Clears the icon states of the previously selected row and, depending on its column, of
        /// the rows around it that the access marked. Each row is reset through its MemoryFactory
        /// when it has one, otherwise through its IQFactory. Neighbours are looked up in the
        /// collection that was current when that cell was selected, not in GridCollection.
        /// </summary>
        private static void ResetIconStates(LastSelectedObjectDetails lsod)
        {
            if (lsod == null)
                return;

            var prIQMObject = lsod.GridObject as IQMObject;
            if (prIQMObject == null)
                return;

            // Position of the previous row in its own collection; the neighbour helpers step
            // outwards from this index.
            int iqmObjIdx = lsod.LastCollection.IndexOf(prIQMObject);

            // Bit, byte and address columns fall to default and reset only the row itself,
            // matching ChangeIconState, which marks only that row for them.
            switch (lsod.ColumnId)
            {
                // Reset icons in case of word access
                case "WordAccess1":
                case "WordAccess2":
                    if (prIQMObject.MemoryFactory != null)
                        prIQMObject.MemoryFactory.ResetAttributeStates(prIQMObject);
                    else
                        prIQMObject.IQFactory.ResetAttributeStates(prIQMObject);
                    // A word covers two rows, so resetting the row on each side reaches the
                    // partner byte whichever of the two was clicked.
                    ResetWordIconStates(iqmObjIdx, lsod);
                    break;
                // Reset icons in case of double word access
                case "DoubleAccess1":
                case "DoubleAccess2":
                case "DoubleAccess3":
                case "DoubleAccess4":
                    if (prIQMObject.MemoryFactory != null)
                        prIQMObject.MemoryFactory.ResetAttributeStates(prIQMObject);
                    else
                        prIQMObject.IQFactory.ResetAttributeStates(prIQMObject);
                    // A double word covers four rows, so resetting up to four rows on each side
                    // reaches the other three whichever byte was clicked.
                    ResetDoubleIconStates(iqmObjIdx, lsod);
                    break;
                // Reset icons in case of long word access
                case "LWordAccess1":
                case "LWordAccess2":
                case "LWordAccess3":
                case "LWordAccess4":
                case "LWordAccess5":
                case "LWordAccess6":
                case "LWordAccess7":
                case "LWordAccess8":
                    if (prIQMObject.MemoryFactory != null)
                        prIQMObject.MemoryFactory.ResetAttributeStates(prIQMObject);
                    else
                        prIQMObject.IQFactory.ResetAttributeStates(prIQMObject);
                    // Long word columns reset a window whose half-width is the byte size that
                    // GetByteSize reports for OperandWidth.KB.
                    ResetIconState(iqmObjIdx, lsod, XRefUtilities.GetByteSize(OperandWidth.KB));
                    break;
                default:
                    if (prIQMObject.MemoryFactory != null)
                        prIQMObject.MemoryFactory.ResetAttributeStates(prIQMObject);
                    else
                        prIQMObject.IQFactory.ResetAttributeStates(prIQMObject);
                    break;
            }
        }

        /// <summary>
        /// Resets the rows one to four places before and after the given index, eight rows at most.
        /// Lower indices are checked against zero and upper ones against the collection count, so
        /// rows near either end are skipped, and rows that are not IQMObject are left alone.
        /// </summary>
        private static void ResetDoubleIconStates(int iqmObjIdx, LastSelectedObjectDetails lsod)
        {
            // previous object in assignment
            if (iqmObjIdx - 1 >= 0 && lsod.LastCollection.Count > iqmObjIdx - 1)
            {
                var predecessor = lsod.LastCollection[iqmObjIdx - 1] as IQMObject;
                if (predecessor != null)
                {
                    if (predecessor.MemoryFactory != null)
                        predecessor.MemoryFactory.ResetAttributeStates(predecessor);
                    else
                        predecessor.IQFactory.ResetAttributeStates(predecessor);
                }
            }

            // successor of object in assignment
            if (lsod.LastCollection.Count > iqmObjIdx + 1)
            {
                var successor = lsod.LastCollection[iqmObjIdx + 1] as IQMObject;
                if (successor != null)
                {
                    if (successor.MemoryFactory != null)
                        successor.MemoryFactory.ResetAttributeStates(successor);
                    else
                        successor.IQFactory.ResetAttributeStates(successor);
                }
            }

            // object two rows before
            if (iqmObjIdx - 2 >= 0 && lsod.LastCollection.Count > iqmObjIdx - 2)
            {
                var next = lsod.LastCollection[iqmObjIdx - 2] as IQMObject;
                if (next != null)
                {
                    if (next.MemoryFactory != null)
                        next.MemoryFactory.ResetAttributeStates(next);
                    else
                        next.IQFactory.ResetAttributeStates(next);
                }
            }

            // object two rows after
            if (lsod.LastCollection.Count > iqmObjIdx + 2)
            {
                var nextSuccessor = lsod.LastCollection[iqmObjIdx + 2] as IQMObject;
                if (nextSuccessor != null)
                {
                    if (nextSuccessor.MemoryFactory != null)
                        nextSuccessor.MemoryFactory.ResetAttributeStates(nextSuccessor);
                    else
                        nextSuccessor.IQFactory.ResetAttributeStates(nextSuccessor);
                }
            }

            // object three rows before
            if (iqmObjIdx - 3 >= 0 && lsod.LastCollection.Count > iqmObjIdx - 3)
            {
                var previous = lsod.LastCollection[iqmObjIdx - 3] as IQMObject;
                if (previous != null)
                {
                    if (previous.MemoryFactory != null)
                        previous.MemoryFactory.ResetAttributeStates(previous);
                    else
                        previous.IQFactory.ResetAttributeStates(previous);
                }
            }

            // object three rows after
            if (lsod.LastCollection.Count > iqmObjIdx + 3)
            {
                var previousPredecessor = lsod.LastCollection[iqmObjIdx + 3] as IQMObject;
                if (previousPredecessor != null)
                {
                    if (previousPredecessor.MemoryFactory != null)
                        previousPredecessor.MemoryFactory.ResetAttributeStates(previousPredecessor);
                    else
                        previousPredecessor.IQFactory.ResetAttributeStates(previousPredecessor);
                }
            }

            // object four rows before
            if (iqmObjIdx - 4 >= 0 && lsod.LastCollection.Count > iqmObjIdx - 4)
            {
                var before = lsod.LastCollection[iqmObjIdx - 4] as IQMObject;
                if (before != null)
                {
                    if (before.MemoryFactory != null)
                        before.MemoryFactory.ResetAttributeStates(before);
                    else
                        before.IQFactory.ResetAttributeStates(before);
                }
            }

            // object four rows after
            if (lsod.LastCollection.Count > iqmObjIdx + 4)
            {
                var beforeNext = lsod.LastCollection[iqmObjIdx + 4] as IQMObject;
                if (beforeNext != null)
                {
                    if (beforeNext.MemoryFactory != null)
                        beforeNext.MemoryFactory.ResetAttributeStates(beforeNext);
                    else
                        beforeNext.IQFactory.ResetAttributeStates(beforeNext);
                }
            }
        }

        /// <summary>
        /// Resets the direct predecessor and successor of the given index, with the same bounds
        /// checks and factory choice as the double word variant.
        /// </summary>
        private static void ResetWordIconStates(int iqmObjIdx, LastSelectedObjectDetails lsod)
        {

            // previous object in assignment
            if (iqmObjIdx - 1 >= 0 && lsod.LastCollection.Count > iqmObjIdx - 1)
            {
                var next = lsod.LastCollection[iqmObjIdx - 1] as IQMObject;
                if (next != null)
                {
                    if (next.MemoryFactory != null)
                        next.MemoryFactory.ResetAttributeStates(next);
                    else
                        next.IQFactory.ResetAttributeStates(next);
                }
            }

            // successor of object in assignment
            if (lsod.LastCollection.Count > iqmObjIdx + 1)
            {
                var nextSuccessor = lsod.LastCollection[iqmObjIdx + 1] as IQMObject;
                if (nextSuccessor != null)
                {
                    if (nextSuccessor.MemoryFactory != null)
                        nextSuccessor.MemoryFactory.ResetAttributeStates(nextSuccessor);
                    else
                        nextSuccessor.IQFactory.ResetAttributeStates(nextSuccessor);
                }
            }
        }

        /// <summary>
        /// Generic form of the neighbour reset. It builds byteSize indices on each side,
        /// alternating before and after, and resets every one that lies inside the collection.
        /// Example: iqmObjIdx 5 and byteSize 2 give the array 4, 6, 3, 7; in a collection of 7
        /// rows, index 7 is skipped.
        /// </summary>
        private static void ResetIconState(int iqmObjIdx, LastSelectedObjectDetails lsod, int byteSize)
        {
            int iqmGridControllerCount = lsod.LastCollection.Count;
            // Twice the byte size gives one slot for each offset before and after the row; range
            // below is byteSize again, the number of offsets on each side.
            int iqmGridControllerRange = byteSize * 2;
            int evenCountId;
            int oddCountId;
            int range = iqmGridControllerRange / 2;

            var iqmObjIdxArr = new int[iqmGridControllerRange];
            for (int i = 0; i < range; i++)
            {
                evenCountId = i * 2;
                oddCountId = evenCountId + 1;
                iqmObjIdxArr[evenCountId] = iqmObjIdx - (i + 1);
                iqmObjIdxArr[oddCountId] = iqmObjIdx + (i + 1);
            }

            foreach (var idx in iqmObjIdxArr)
            {
                // Both bounds of each index are checked.
                if (idx >= 0 && iqmGridControllerCount > idx)
                {
                    var iqmCrtl = lsod.LastCollection[idx] as IQMObject;

                    if (iqmCrtl != null)
                    {
                        if (iqmCrtl.MemoryFactory != null)
                            iqmCrtl.MemoryFactory.ResetAttributeStates(iqmCrtl);
                        else
                            iqmCrtl.IQFactory.ResetAttributeStates(iqmCrtl);
                    }
                }
            }
        }

        /// <summary>
        /// Paints the icon states for the new cell of m_IQMObj according to its column, and raises
        /// the cell-changed notification for each row it alters. Byte access marks only this row.
        /// Word, double word and long word columns pass their position within their group, 0 for
        /// the first column, to helpers that also mark neighbouring rows. Bit columns and any other
        /// value use the row's bit selection state.
        /// </summary>
        private void ChangeIconState(AssignmentConstants.IQMColumnIndices colId)
        {
            var stringColId = colId.ToString();
            switch (colId)
            {
                // Set icons in case of byte access
                case AssignmentConstants.IQMColumnIndices.ByteAccess:
                    m_IQMObj.SetAttributeState(stringColId, (long)IQMInterface.Constants.RealbitState.OpByte);
                    m_IQMObj.FireCellChangedEvent(stringColId);
                    break;

                // Set icons in case of word access
                case AssignmentConstants.IQMColumnIndices.WordAccess1:
                    ChangeWordIconState(0, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.WordAccess2:
                    ChangeWordIconState(1, m_IQMObj, stringColId);
                    break;

                // Set icons in case of double word access
                case AssignmentConstants.IQMColumnIndices.DoubleAccess1:
                    ChangeDoubleIconState(0, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.DoubleAccess2:
                    ChangeDoubleIconState(1, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.DoubleAccess3:
                    ChangeDoubleIconState(2, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.DoubleAccess4:
                    ChangeDoubleIconState(3, m_IQMObj, stringColId);
                    break;

                // Set icons in case of long word access
                case AssignmentConstants.IQMColumnIndices.LWordAccess1:
                    ChangeLWordIconState(0, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.LWordAccess2:
                    ChangeLWordIconState(1, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.LWordAccess3:
                    ChangeLWordIconState(2, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.LWordAccess4:
                    ChangeLWordIconState(3, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.LWordAccess5:
                    ChangeLWordIconState(4, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.LWordAccess6:
                    ChangeLWordIconState(5, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.LWordAccess7:
                    ChangeLWordIconState(6, m_IQMObj, stringColId);
                    break;
                case AssignmentConstants.IQMColumnIndices.LWordAccess8:
                    ChangeLWordIconState(7, m_IQMObj, stringColId);
                    break;

                case AssignmentConstants.IQMColumnIndices.Address:
                    // For the address column, the per-bit states are gathered into a matrix with
                    // one row per bit index and one column per tag state, and only the BitAccess
                    // column is filled. Bits without a tag keep 0, and the loop stops at
                    // BitAccessStates.Right or at the end of CoreObjectRef, whichever comes first.
                    int[,] states = new int[(int)IQMInterface.Constants.BitAccessStates.Size, (int)IQMInterface.Constants.TagStates.Size];

                    if (m_IQMObj.IQMStructure.CoreObjectRef != null)
                    {
                        for (int i = 0; i <= Math.Min((int)IQMInterface.Constants.BitAccessStates.Right, m_IQMObj.IQMStructure.CoreObjectRef.Length - 1); i++)
                        {
                            if (m_IQMObj.IQMStructure.CoreObjectRef[i] != null)
                            {
                                int attributeState = GetBitSelectionState(m_IQMObj, i);
                                states.SetValue(attributeState, i, (int)IQMInterface.Constants.TagStates.BitAccess);
                            }
                        }
                    }

                    // The matrix is applied through the factory that matches the row's operand
                    // range; for other ranges the row is left unchanged.
                    if (m_IQMObj.IQMStructure.TargetRange == (int)IQMInterface.Constants.OperandRange.PInput || m_IQMObj.IQMStructure.TargetRange == (int)IQMInterface.Constants.OperandRange.POutput)
                        IQFactory.SetOperandStates(m_IQMObj, states, (int)IQMInterface.Constants.RealbitState.OpByte);

                    if (m_IQMObj.IQMStructure.TargetRange == (int)IQMInterface.Constants.OperandRange.PMemory)
                        MemoryFactory.SetOperandStates(m_IQMObj, states, (int)IQMInterface.Constants.RealbitState.OpByte);

                    break;
                default:
                    // Bit columns use the column index itself as the bit number passed to the
                    // factory.
                    var newValue = GetBitSelectionState(m_IQMObj, (int)colId);
                    m_IQMObj.SetAttributeState(stringColId, newValue);
                    m_IQMObj.FireCellChangedEvent(stringColId);
                    break;
            }
        }

        /// <summary>
        /// Marks the four rows of the double word that contains the clicked byte. It scans the
        /// TargetWidthMask entries (Length / 2, since each holds a byte number and a width) for a
        /// DoubleWord entry whose start byte reduced by Modulo32 equals the column offset. The
        /// start plus 0, 1, 2 or 3 must match the clicked byte under the same reduction, and that
        /// offset picks the branch. The first and last rows of the block get OpDWord1 and OpDWord3,
        /// the two inner rows OpDWord2, and only the first matching entry is painted.
        /// </summary>
        private void ChangeDoubleIconState(int modulo, IIQMObject iqmObject, string colIdString)
        {
            for (int counter = 0; counter < iqmObject.IQMStructure.TargetWidthMask.Length / 2; counter++)
            {
                // Clicked byte is the first of the block: this row gets OpDWord1, the next two
                // rows OpDWord2 and the third row after it OpDWord3. Painting stops early at the
                // end of the collection or at a row that is not an IIQMObject.
                if (iqmObject.IQMStructure.TargetWidthMask[counter, 1] == (int)IQMInterface.Constants.TargetWidthMask.DoubleWord && iqmObject.IQMStructure.TargetWidthMask[counter, 0] % (int)IQMInterface.Constants.Byte.Modulo32 == iqmObject.IQMStructure.TargetByteNr % (int)IQMInterface.Constants.Byte.Modulo32 && iqmObject.IQMStructure.TargetWidthMask[counter, 0] % (int)IQMInterface.Constants.Byte.Modulo32 == modulo)
                {
                    iqmObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord1);
                    iqmObject.FireCellChangedEvent(colIdString);
                    var clickedIndex = GridCollection.IndexOf(iqmObject);

                    if (GridCollection.Count <= clickedIndex + 1)
                        break;

                    var nextObject = GridCollection[clickedIndex + 1] as IIQMObject;
                    if (nextObject == null)
                        break;

                    nextObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                    nextObject.FireCellChangedEvent(colIdString);

                    if (GridCollection.Count > clickedIndex + 2)
                    {
                        nextObject = GridCollection[clickedIndex + 2] as IIQMObject;
                        if (nextObject != null)
                        {
                            nextObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                            nextObject.FireCellChangedEvent(colIdString);
                        }
                    }

                    if (GridCollection.Count <= clickedIndex + 3)
                        break;

                    nextObject = GridCollection[clickedIndex + 3] as IIQMObject;
                    if (nextObject == null)
                        break;

                    nextObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord3);
                    nextObject.FireCellChangedEvent(colIdString);
                    break;
                }
                else if (iqmObject.IQMStructure.TargetWidthMask[counter, 1] == (int)IQMInterface.Constants.TargetWidthMask.DoubleWord && (iqmObject.IQMStructure.TargetWidthMask[counter, 0] + 1) % (int)IQMInterface.Constants.Byte.Modulo32 == iqmObject.IQMStructure.TargetByteNr % (int)IQMInterface.Constants.Byte.Modulo32 && iqmObject.IQMStructure.TargetWidthMask[counter, 0] % (int)IQMInterface.Constants.Byte.Modulo32 == modulo)
                {
                    // Clicked byte is the second: the row before starts the block with OpDWord1,
                    // this row and the next are inner, and the row two after ends the block.
                    iqmObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                    iqmObject.FireCellChangedEvent(colIdString);
                    var clickedIndex = GridCollection.IndexOf(iqmObject);

                    if (GridCollection.Count <= clickedIndex - 1)
                        break;

                    var previousObject = GridCollection[clickedIndex - 1] as IIQMObject;
                    if (previousObject == null)
                        break;

                    previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord1);
                    previousObject.FireCellChangedEvent(colIdString);

                    if (GridCollection.Count > clickedIndex + 1)
                    {
                        previousObject = GridCollection[clickedIndex + 1] as IIQMObject;
                        if (previousObject != null)
                        {
                            previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                            previousObject.FireCellChangedEvent(colIdString);
                        }
                    }

                    if (GridCollection.Count <= clickedIndex + 2)
                        break;

                    previousObject = GridCollection[clickedIndex + 2] as IIQMObject;
                    if (previousObject == null)
                        break;

                    previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord3);
                    previousObject.FireCellChangedEvent(colIdString);
                    break;
                }
                else if (iqmObject.IQMStructure.TargetWidthMask[counter, 1] == (int)IQMInterface.Constants.TargetWidthMask.DoubleWord && (iqmObject.IQMStructure.TargetWidthMask[counter, 0] + 2) % (int)IQMInterface.Constants.Byte.Modulo32 == iqmObject.IQMStructure.TargetByteNr % (int)IQMInterface.Constants.Byte.Modulo32 && iqmObject.IQMStructure.TargetWidthMask[counter, 0] % (int)IQMInterface.Constants.Byte.Modulo32 == modulo)
                {
                    // Clicked byte is the third: the start is two rows up, the row one up and this
                    // one are inner, and the next row ends the block.
                    iqmObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                    iqmObject.FireCellChangedEvent(colIdString);
                    var clickedIndex = GridCollection.IndexOf(iqmObject);

                    if (GridCollection.Count <= clickedIndex - 2)
                        break;

                    var previousObject = GridCollection[clickedIndex - 2] as IIQMObject;
                    if (previousObject == null)
                        break;

                    previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord1);
                    previousObject.FireCellChangedEvent(colIdString);

                    if (GridCollection.Count > clickedIndex - 1)
                    {
                        previousObject = GridCollection[clickedIndex - 1] as IIQMObject;
                        if (previousObject != null)
                        {
                            previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                            previousObject.FireCellChangedEvent(colIdString);
                        }
                    }

                    if (GridCollection.Count <= clickedIndex + 1)
                        break;

                    previousObject = GridCollection[clickedIndex + 1] as IIQMObject;
                    if (previousObject == null)
                        break;

                    previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord3);
                    previousObject.FireCellChangedEvent(colIdString);
                    break;
                }
                else if (iqmObject.IQMStructure.TargetWidthMask[counter, 1] == (int)IQMInterface.Constants.TargetWidthMask.DoubleWord && (iqmObject.IQMStructure.TargetWidthMask[counter, 0] + 3) % (int)IQMInterface.Constants.Byte.Modulo32 == iqmObject.IQMStructure.TargetByteNr % (int)IQMInterface.Constants.Byte.Modulo32 &&
                    iqmObject.IQMStructure.TargetWidthMask[counter, 0] % (int)IQMInterface.Constants.Byte.Modulo32 == modulo)
                {
                    // Clicked byte is the last: this row gets OpDWord3, the row three up starts
                    // the block, and the two rows between are inner.
                    iqmObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord3);
                    iqmObject.FireCellChangedEvent(colIdString);
                    var clickedIndex = GridCollection.IndexOf(iqmObject);

                    if (GridCollection.Count <= clickedIndex - 3)
                        break;

                    IIQMObject previousObject = GridCollection[clickedIndex - 3] as IQMObject;
                    if (previousObject == null)
                        break;

                    previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord1);
                    previousObject.FireCellChangedEvent(colIdString);

                    if (GridCollection.Count > clickedIndex - 2)
                    {
                        previousObject = GridCollection[clickedIndex - 2] as IIQMObject;
                        if (previousObject != null)
                        {
                            previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                            previousObject.FireCellChangedEvent(colIdString);
                        }
                    }

                    if (GridCollection.Count <= clickedIndex - 1)
                        break;

                    previousObject = GridCollection[clickedIndex - 1] as IIQMObject;
                    if (previousObject == null)
                        break;

                    previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpDWord2);
                    previousObject.FireCellChangedEvent(colIdString);
                    break;
                }
            }
        }

        /// <summary>
        /// Marks the two rows of the word that contains the clicked byte. It uses the first Word
        /// entry of TargetWidthMask whose start byte has the parity given by modulo and that starts
        /// at TargetByteNr or one byte before it. Example: TargetByteNr 4 under WordAccess1 matches
        /// an entry starting at 4, so this row gets OpWordHigh and the next row OpWordLow;
        /// TargetByteNr 5 with the same entry makes this row OpWordLow and the previous row
        /// OpWordHigh.
        /// </summary>
        private void ChangeWordIconState(int modulo, IIQMObject iqmObject, string colIdString)
        {
            for (int i = 0; i < iqmObject.IQMStructure.TargetWidthMask.Length / 2; i++)
            {
                if (iqmObject.IQMStructure.TargetWidthMask[i, 1] == (int)IQMInterface.Constants.TargetWidthMask.Word && iqmObject.IQMStructure.TargetWidthMask[i, 0] % 2 == modulo && iqmObject.IQMStructure.TargetWidthMask[i, 0] == iqmObject.IQMStructure.TargetByteNr)
                {
                    iqmObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpWordHigh);
                    iqmObject.FireCellChangedEvent(colIdString);
                    var clickedIndex = GridCollection.IndexOf(iqmObject);

                    // At the end of the collection only the clicked row stays painted.
                    if (GridCollection.Count <= clickedIndex + 1)
                        break;

                    var nextObject = GridCollection[clickedIndex + 1] as IIQMObject;
                    if (nextObject == null)
                        break;

                    nextObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpWordLow);
                    nextObject.FireCellChangedEvent(colIdString);
                    break;
                }
                else if (iqmObject.IQMStructure.TargetWidthMask[i, 1] == (int)IQMInterface.Constants.TargetWidthMask.Word && iqmObject.IQMStructure.TargetWidthMask[i, 0] % 2 == modulo && iqmObject.IQMStructure.TargetWidthMask[i, 0] + 1 == iqmObject.IQMStructure.TargetByteNr)
                {
                    iqmObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpWordLow);
                    iqmObject.FireCellChangedEvent(colIdString);
                    var clickedIndex = GridCollection.IndexOf(iqmObject);

                    if (GridCollection.Count <= clickedIndex - 1)
                        break;

                    var previousObject = GridCollection[clickedIndex - 1] as IIQMObject;
                    if (previousObject == null)
                        break;

                    previousObject.SetAttributeState(colIdString, (long)IQMInterface.Constants.RealbitState.OpWordHigh);
                    previousObject.FireCellChangedEvent(colIdString);
                    break;
                }
            }
        }

        /// <summary>
        /// Marks every row of the long word that contains the clicked byte. The operand width is
        /// read from the first TargetWidthMask entry and converted to a byte count, and a count of
        /// -1 ends without painting. For the entry whose start byte modulo that count equals the
        /// column offset, it finds the clicked byte's position inside the long word. It then paints
        /// the first row OpLWord1, the last row OpLWord8 and all rows between OpLWordIn.
        /// </summary>
        private void ChangeLWordIconState(int columnOffset, IIQMObject iqmObject, string columnName)
        {
            int opWidth = iqmObject.IQMStructure.TargetWidthMask[0, 1];
            int byteSize = XRefUtilities.GetByteSize((OperandWidth)opWidth);
            if (byteSize == -1)
                return;

            bool iconRedrawn = false;
            // Scans at most byteSize mask entries. The loop ends early once a helper returns true,
            // which happens when a row in the helper's range is not an IQMObject.
            for (int i = 0; i < byteSize && !iconRedrawn; ++i)
            {
                if (iqmObject.IQMStructure.TargetWidthMask[i, 1] == opWidth && iqmObject.IQMStructure.TargetWidthMask[i, 0] % byteSize == columnOffset)
                {
                    // Position of the clicked byte within an aligned block of byteSize bytes.
                    int byteNrOffset = iqmObject.IQMStructure.TargetByteNr % byteSize;

                    int crtIndex = 0;
                    int basicIndex = 0;
                    bool indexFound = false;

                    // find corresponding index for the current byte in the long word
                    for (int j = 0; j < byteSize && !indexFound; ++j)
                    {
                        // Example: byteSize 8, entry start 16 and TargetByteNr 19 give
                        // byteNrOffset 3, and the match comes at j 3, so the clicked row is the
                        // fourth byte of the long word.
                        if ((iqmObject.IQMStructure.TargetWidthMask[i, 0] + j) % byteSize == byteNrOffset)
                        {
                            crtIndex = -j;
                            basicIndex = j;
                            indexFound = true;
                        }
                    }

                    if (indexFound)
                    {
                        int clickedIndex = GridCollection.IndexOf(iqmObject);
                        if (basicIndex == 0)
                        {
                            // set first icon of the long word and the following ones if we are on the first byte of the long word
                            int breakCond = clickedIndex + byteSize - 1;
                            iqmObject.SetAttributeState(columnName, (long)IQMInterface.Constants.RealbitState.OpLWord1);
                            iqmObject.FireCellChangedEvent(columnName);
                            // breakCond is the index of the long word's last row, so the helper
                            // paints the rows before it as inner and that row OpLWord8.
                            iconRedrawn = SetFollowingIcon(clickedIndex + 1, breakCond, columnName);
                        }
                        else if (basicIndex == byteSize - 1)
                        {
                            // set last icon of the long word and the preceding ones if we are on the last byte of the long word
                            int breakCond = clickedIndex - basicIndex;
                            iqmObject.SetAttributeState(columnName, (long)IQMInterface.Constants.RealbitState.OpLWord8);
                            iqmObject.FireCellChangedEvent(columnName);
                            // Here breakCond is the index of the first row, byteSize - 1 rows
                            // above the clicked one.
                            iconRedrawn = SetPreviousIcon(clickedIndex - 1, breakCond, columnName);
                        }
                        else
                        {
                            // set the inner bytes of the long word before and after the current one
                            iqmObject.SetAttributeState(columnName, (long)IQMInterface.Constants.RealbitState.OpLWordIn);
                            iqmObject.FireCellChangedEvent(columnName);
                            // Continuing the example with clickedIndex c: breakCondBefore is c - 3
                            // and breakCondAfter is c + 4. Rows c-2, c-1 and c+1 to c+3 become
                            // inner, c-3 becomes OpLWord1 and c+4 becomes OpLWord8, eight rows in
                            // all.
                            int breakCondBefore = clickedIndex - basicIndex;
                            int breakCondAfter = clickedIndex + byteSize - basicIndex - 1;
                            iconRedrawn |= SetPreviousIcon(clickedIndex - 1, breakCondBefore, columnName);
                            iconRedrawn |= SetFollowingIcon(clickedIndex + 1, breakCondAfter, columnName);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Walks towards lower indices from clickedIndex, painting the rows above breakCond as
        /// inner long word bytes, then paints the row at breakCond, where the loop stops, as
        /// OpLWord1. If clickedIndex already equals breakCond, only that row is painted. Returns
        /// true, with painting stopped there, when a row on the way or at breakCond is not an
        /// IQMObject.
        /// </summary>
        private bool SetPreviousIcon(int clickedIndex, int breakCond, string columnName)
        {
            bool modelError = false;
            for (; clickedIndex > breakCond; --clickedIndex)
            {
                var prevObject = GridCollection[clickedIndex] as IQMObject;
                if (prevObject == null)
                {
                    modelError = true;
                    break;
                }
                prevObject.SetAttributeState(columnName, (long)IQMInterface.Constants.RealbitState.OpLWordIn);
                prevObject.FireCellChangedEvent(columnName);
            }

            if (!modelError)
            {
                var prevObject = GridCollection[clickedIndex] as IQMObject;
                if (prevObject != null)
                {
                    prevObject.SetAttributeState(columnName, (long)IQMInterface.Constants.RealbitState.OpLWord1);
                    prevObject.FireCellChangedEvent(columnName);
                }
                else
                {
                    modelError = true;
                }
            }
            return modelError;
        }

        /// <summary>
        /// Mirror of SetPreviousIcon towards higher indices: rows before breakCond become inner
        /// bytes and the row at breakCond becomes OpLWord8. The result is true only when a row is
        /// not an IQMObject.
        /// </summary>
        private bool SetFollowingIcon(int clickedIndex, int breakCond, string columnName)
        {
            bool modelError = false;
            for (; clickedIndex < breakCond; ++clickedIndex)
            {
                var prevObject = GridCollection[clickedIndex] as IQMObject;
                if (prevObject == null)
                {
                    modelError = true;
                    break;
                }
                prevObject.SetAttributeState(columnName, (long)IQMInterface.Constants.RealbitState.OpLWordIn);
                prevObject.FireCellChangedEvent(columnName);
            }

            if (!modelError)
            {
                var prevObject = GridCollection[clickedIndex] as IQMObject;
                if (prevObject != null)
                {
                    prevObject.SetAttributeState(columnName, (long)IQMInterface.Constants.RealbitState.OpLWord8);
                    prevObject.FireCellChangedEvent(columnName);
                }
                else
                {
                    modelError = true;
                }
            }
            return modelError;
        }

        /// <summary>
        /// Returns the tags of the clicked cell. For the address column these are every distinct
        /// non-null tag of the row; for any other column, the single tag stored at the column's
        /// index. The collection is created from a tag's persistence context, so the result is null
        /// for Undef, when the row, its structure or the tag is missing, or when no tag has a
        /// context.
        /// </summary>
        private static ICoreObjectCollection GetCoreObjectsFromIQMMatrix(IIQMObject iqmObj, AssignmentConstants.IQMColumnIndices columnId)
        {
            ICoreObjectCollection objCollection = null;
            if (iqmObj != null && columnId != AssignmentConstants.IQMColumnIndices.Undef && iqmObj.IQMStructure != null)
            {
                // The enum value doubles as the index into CoreObjectRef.
                int coRefColumnIndex = (int)columnId;
                if (columnId == AssignmentConstants.IQMColumnIndices.Address)
                {
                    foreach (var tag in iqmObj.IQMStructure.CoreObjectRef)
                    {
                        if (tag != null)
                        {
                            if (objCollection == null && tag.Context != null && tag.Context.Persistence != null)
                                objCollection = tag.Context.Persistence.CreateCoreObjectCollection();
                            if (objCollection != null && !objCollection.Contains(tag))
                                objCollection.Add(tag);
                        }
                    }
                }
                else if (iqmObj.IQMStructure.CoreObjectRef[coRefColumnIndex] != null && iqmObj.IQMStructure.CoreObjectRef[coRefColumnIndex].Context != null && iqmObj.IQMStructure.CoreObjectRef[coRefColumnIndex].Context.Persistence != null)
                {
                    objCollection = iqmObj.IQMStructure.CoreObjectRef[coRefColumnIndex].Context.Persistence.CreateCoreObjectCollection();
                    objCollection.Add(iqmObj.IQMStructure.CoreObjectRef[coRefColumnIndex]);
                }
            }

            return objCollection;
        }

        /// <summary>
        /// Maps the grid's column keys to column indices. The key "ByteNr" stands for the address
        /// column, and every other unlisted key gives Undef.
        /// </summary>
        private static AssignmentConstants.IQMColumnIndices GetIQMColumnId(string colId)
        {
            switch (colId)
            {
                case "Bit0":
                    return AssignmentConstants.IQMColumnIndices.Bit0;
                case "Bit1":
                    return AssignmentConstants.IQMColumnIndices.Bit1;
                case "Bit2":
                    return AssignmentConstants.IQMColumnIndices.Bit2;
                case "Bit3":
                    return AssignmentConstants.IQMColumnIndices.Bit3;
                case "Bit4":
                    return AssignmentConstants.IQMColumnIndices.Bit4;
                case "Bit5":
                    return AssignmentConstants.IQMColumnIndices.Bit5;
                case "Bit6":
                    return AssignmentConstants.IQMColumnIndices.Bit6;
                case "Bit7":
                    return AssignmentConstants.IQMColumnIndices.Bit7;
                case "ByteAccess":
                    return AssignmentConstants.IQMColumnIndices.ByteAccess;
                case "WordAccess1":
                    return AssignmentConstants.IQMColumnIndices.WordAccess1;
                case "WordAccess2":
                    return AssignmentConstants.IQMColumnIndices.WordAccess2;
                case "DoubleAccess1":
                    return AssignmentConstants.IQMColumnIndices.DoubleAccess1;
                case "DoubleAccess2":
                    return AssignmentConstants.IQMColumnIndices.DoubleAccess2;
                case "DoubleAccess3":
                    return AssignmentConstants.IQMColumnIndices.DoubleAccess3;
                case "DoubleAccess4":
                    return AssignmentConstants.IQMColumnIndices.DoubleAccess4;
                case "LWordAccess1":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess1;
                case "LWordAccess2":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess2;
                case "LWordAccess3":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess3;
                case "LWordAccess4":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess4;
                case "LWordAccess5":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess5;
                case "LWordAccess6":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess6;
                case "LWordAccess7":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess7;
                case "LWordAccess8":
                    return AssignmentConstants.IQMColumnIndices.LWordAccess8;
                case "ByteNr":
                    return AssignmentConstants.IQMColumnIndices.Address;
            }

            return AssignmentConstants.IQMColumnIndices.Undef;
        }

        /// <summary>
        /// Asks the factory for the row's operand range for the raw state of one bit, then maps
        /// that code to the icon state to show. Ranges other than input, output and memory keep the
        /// raw state 0, any code not listed yields Empty, and a null row returns 0.
        /// </summary>
        private static int GetBitSelectionState(IIQMObject iqmObject, int currentBitState)
        {
            if (iqmObject == null) return 0;
            int currentState = 0;
            switch (iqmObject.IQMStructure.TargetRange)
            {
                case (int)IQMInterface.Constants.OperandRange.PInput:
                case (int)IQMInterface.Constants.OperandRange.POutput:
                    currentState = IQFactory.GetBitState(currentBitState, iqmObject.IQMStructure);
                    break;
                case (int)IQMInterface.Constants.OperandRange.PMemory:
                    currentState = MemoryFactory.GetBitState(currentBitState, iqmObject.IQMStructure);
                    break;

            }

            // Each case adds an image or real position value to a read-only or writable access
            // value. Read-only image, writable image and read-only real bits each have middle,
            // right and left variants.
            switch (currentState)
            {
                case ((int)(IQMInterface.Constants.BitAccessReadOnly.ReadOnlyImageMid + (int)IQMInterface.Constants.Access.ReadOnly)):
                    return (int)IQMInterface.Constants.RealbitState.BitReadOnly;
                case ((int)(IQMInterface.Constants.BitAccessReadOnly.ReadOnlyImageRight + (int)IQMInterface.Constants.Access.ReadOnly)):
                    return (int)IQMInterface.Constants.RealbitState.BitReadOnlyEndR;
                case ((int)(IQMInterface.Constants.BitAccessReadOnly.ReadOnlyImageLeft + (int)IQMInterface.Constants.Access.ReadOnly)):
                    return (int)IQMInterface.Constants.RealbitState.BitReadOnlyEndL;
                case ((int)(IQMInterface.Constants.BitAccessWritable.WritableImageMid + (int)IQMInterface.Constants.Access.Writable)):
                    return (int)IQMInterface.Constants.RealbitState.BitAlterable;
                case ((int)(IQMInterface.Constants.BitAccessWritable.WritableImageRight + (int)IQMInterface.Constants.Access.Writable)):
                    return (int)IQMInterface.Constants.RealbitState.BitAlterableEndR;
                case ((int)(IQMInterface.Constants.BitAccessWritable.WritableImageLeft + (int)IQMInterface.Constants.Access.Writable)):
                    return (int)IQMInterface.Constants.RealbitState.BitAlterableEndL;
                case ((int)(IQMInterface.Constants.BitAccessReadOnly.ReadOnlyRealMid + (int)IQMInterface.Constants.Access.ReadOnly)):
                    return (int)IQMInterface.Constants.RealbitState.BitReadOnlyRealMid;
                case ((int)(IQMInterface.Constants.BitAccessReadOnly.ReadOnlyRealRight + (int)IQMInterface.Constants.Access.ReadOnly)):
                    return (int)IQMInterface.Constants.RealbitState.BitReadOnlyRealEndR;
                case ((int)(IQMInterface.Constants.BitAccessReadOnly.ReadOnlyRealLeft + (int)IQMInterface.Constants.Access.ReadOnly)):
                    return (int)IQMInterface.Constants.RealbitState.BitReadOnlyRealEndL;
                default: return (int)IQMInterface.Constants.RealbitState.Empty;
            }
        }

        /// <summary>
        /// Snapshot of the last selected cell, kept so the next SetCurrentCell can repaint that
        /// cell and reset the icons around it, since GridCollection is replaced on each call.
        /// </summary>
        internal class LastSelectedObjectDetails
        {
            /// <summary>
            /// Row key passed to the grid's cell indexer when the old cell is repainted.
            /// </summary>
            internal object RowId { get; set; }

            /// <summary>
            /// Column key string as received from the grid. It is compared against the new key in
            /// SetCurrentCell and switched on in ResetIconStates.
            /// </summary>
            internal string ColumnId { get; set; }

            internal object GridObject { get; set; }

            internal AssignmentConstants.GridType GridType { get; set; }

            /// <summary>
            /// Collection the row belonged to, used to find its neighbours by index during the
            /// reset.
            /// </summary>
            internal IDomainGridObjectCollection LastCollection { get; set; }

            /// <summary>
            /// Grid type starts as Undef, so an unfilled snapshot matches neither the IQ branch nor
            /// the memory branch of the reset.
            /// </summary>
            public LastSelectedObjectDetails()
            {
                GridType = AssignmentConstants.GridType.Undef;
            }
        }
    }
}

/*
 * Tracks what is selected in a grid as an ordered list of AreaDescription regions. It also keeps
 * an optional default row selection, which the first-area and single-cell checks and
 * IsMultiRowsSelected fall back to when the list is empty, and a pair of first and last cell
 * anchors kept outside the list. Lookups scan the list in order and return the first area whose
 * SelectedRowsHash holds the row key or whose ColumnIdentifiers hold the column. The copy
 * constructor deep-copies every area so that a copy can change independently.
 * SelectionManagerModeFinishDefine records the mode of an interaction and its result, and its
 * setters only take effect in the matching mode.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Design;
using Siemens.Welrator.Hmi.Utah.Common.Utils.Serialization;

using System.Collections.Generic;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl
{
    [UtahSerializable]
    public class Selection
    {
        /// <summary>
        /// Fallback area used by FirstSelectedAreaConsideringDefaultSelection, IsSingleCellSelected
        /// and IsMultiRowsSelected when the list is empty; it is reset by Clear and by the
        /// constructor that takes clearDefaultSelection.
        /// </summary>
        protected internal AreaDescription defaultRowSelection = null;
        /// <summary>
        /// Both flags start true, are copied by the copy constructor and are not reset by Clear.
        /// </summary>
        bool checkedForRowBlockSelection = true;
        bool checkedForColumnBlockSelection = true;
        protected internal bool CheckedForRowBlockSelection
        {
            get { return checkedForRowBlockSelection; }
            set { checkedForRowBlockSelection = value; }
        }

        protected internal bool CheckedForColumnBlockSelection
        {
            get { return checkedForColumnBlockSelection; }
            set { checkedForColumnBlockSelection = value; }
        }

        /// <summary>
        /// These anchors are written only through SetFirstAndLastSelectedCells and
        /// ClearFirstAndLastSelectedCells and are never counted as entries of the list.
        /// </summary>
        private AreaDescription firstCellAreaSelected = null;
        private AreaDescription lastCellAreaSelected = null;

        /// <summary>
        /// Entries are read back through casts to AreaDescription; after Dispose this field is
        /// null, so members that read it can no longer be used.
        /// </summary>
        public ArrayList selectionAreaList = new ArrayList();

        public Selection()
        {
        }

        /// <summary>
        /// Copies the flags, the default row selection and both anchors as new AreaDescription
        /// objects rather than shared references.
        /// </summary>
        public Selection(Selection selection)
        {
            this.checkedForRowBlockSelection = selection.checkedForRowBlockSelection;
            this.checkedForColumnBlockSelection = selection.checkedForColumnBlockSelection;
            if (selection.defaultRowSelection != null)
            {
                this.defaultRowSelection = new AreaDescription(selection.defaultRowSelection);
            }
            if (selection.firstCellAreaSelected != null)
            {
                this.firstCellAreaSelected = new AreaDescription(selection.firstCellAreaSelected);
            }
            if (selection.lastCellAreaSelected != null)
            {
                this.lastCellAreaSelected = new AreaDescription(selection.lastCellAreaSelected);
            }

            // ArrayList.Clone is shallow, so the loop below replaces each non-null entry with a
            // new AreaDescription; without it, edits to the copy's areas would reach the source
            // selection.
            this.selectionAreaList = (ArrayList)selection.selectionAreaList.Clone();

            for (int i = 0; i < selection.Count; i++)
            {
                if (this[i] != null)
                    this[i] = new AreaDescription(this[i]);
            }
        }

        /// <summary>
        /// Runs the full copy first, then drops only the default row selection and keeps the
        /// anchors and the list.
        /// </summary>
        public Selection(Selection selection, bool clearDefaultSelection)
            : this(selection)
        {
            if (clearDefaultSelection)
            {
                defaultRowSelection = null;
            }
        }

        /// <summary>
        /// Starts with one area and no default row selection or anchors.
        /// </summary>
        public Selection(AreaDescription area)
        {
            Add(area);
        }

        /// <summary>
        /// Resets the list, the anchors and the default row selection, but leaves the two
        /// block-selection flags as they are.
        /// </summary>
        public void Clear()
        {
            selectionAreaList.Clear();
            firstCellAreaSelected = null;
            lastCellAreaSelected = null;
            defaultRowSelection = null;
        }

        public System.Collections.IEnumerator GetEnumerator()
        {
            return selectionAreaList.GetEnumerator();
        }

        /// <summary>
        /// The getter throws InvalidCastException for an entry that is not an AreaDescription and
        /// ArgumentOutOfRangeException for an index outside 0 to Count - 1.
        /// </summary>
        public AreaDescription this[int idx]
        {
            get { return (AreaDescription)selectionAreaList[idx]; }
            set { selectionAreaList[idx] = value; }
        }

        /// <summary>
        /// Example: with an empty list and a default set, the default is returned; with two areas,
        /// the area at index 0 is returned and the default is ignored.
        /// </summary>
        public AreaDescription FirstSelectedAreaConsideringDefaultSelection
        {
            get
            {
                AreaDescription retval = null;
                // After Dispose the list is null, so this branch returns DefaultRowSelection,
                // which Clear has already set to null.
                if (selectionAreaList != null && selectionAreaList.Count > 0)
                {
                    retval = this[0];
                }
                else
                {
                    retval = DefaultRowSelection;
                }
                return retval;
            }
        }


        /// <summary>
        /// Returns the new index; duplicates and null are accepted, as ArrayList allows both.
        /// </summary>
        public int Add(AreaDescription val)
        {
            return selectionAreaList.Add(val);
        }

        public void Insert(int idx, AreaDescription selection)
        {
            selectionAreaList.Insert(idx, selection);
        }

        /// <summary>
        /// Removes only the first entry equal to val and does nothing if there is none.
        /// </summary>
        public void Remove(AreaDescription val)
        {
            selectionAreaList.Remove(val);
        }

        public int IndexOf(AreaDescription val)
        {
            return selectionAreaList.IndexOf(val);
        }

        /// <summary>
        /// Looks only at the list and returns null when it is empty, even if a default row
        /// selection exists.
        /// </summary>
        public AreaDescription Last
        {
            get
            {
                if (Count > 0)
                    return (AreaDescription)(this[Count - 1]);
                else
                    return null;
            }
        }     

        /// <summary>
        /// Uses ArrayList's default comparer, so the list must already be sorted in that order; a
        /// negative result is the bitwise complement of the insertion point.
        /// </summary>
        public int BinarySearch(Cell val)
        {
            return selectionAreaList.BinarySearch(val);
        }

        public AreaDescription ContainsArea(object rowIdentifier, string columnIdentifier)
        {
            // The cast to AreaDescription happens at enumeration, so every entry must be a
            // AreaDescription; a plain AreaDescription in the list throws
            // InvalidCastException.
            foreach (AreaDescription desc in this)
            {
                if (desc.SelectedRowsHash.ContainsKey(rowIdentifier))
                {
                    // The category column matches any area that holds the row, whatever columns
                    // that area lists.
                    if (columnIdentifier == "_categorycolumn_")
                    {
                        return desc;
                    }
                    else
                    {
                        // Array.IndexOf uses ordinal, case-sensitive string equality.
                        if (Array.IndexOf(((AreaDescription)desc).ColumnIdentifiers, columnIdentifier) > -1)
                        {
                            return desc;
                        }
                    }
                }
            }
            // The default row selection is not searched, so an empty list always gives null.
            return null;
        }

        public AreaDescription ContainsRow(object rowIdentifier)
        {
            // Only the first matching area is returned, even when several areas contain the row.
            // Entries must be AreaDescription instances, as in ContainsArea.
            foreach (AreaDescription desc in selectionAreaList)
            {
                if (desc.SelectedRowsHash.ContainsKey(rowIdentifier))
                {
                    return desc;
                }
            }
            return null;
        }

        /// <summary>
        /// Rows are not checked; the first area that lists the column wins.
        /// </summary>
        public AreaDescription ContainsColumn(string columnIdentifier)
        {
            foreach (AreaDescription desc in selectionAreaList)
            {
                if (Array.IndexOf(desc.ColumnIdentifiers, columnIdentifier) > -1)
                {
                    return desc;
                }
            }
            return null;
        }

        /// <summary>
        /// Counts only list entries; a selection that consists only of the default row selection
        /// gives false.
        /// </summary>
        public bool IsSingleSelectionArea
        {
            get
            {
                return Count == 1;
            }
        }

        public bool IsSingleCellSelectionArea
        {
            get
            {
                return IsSingleCellSelected();
            }
        }

        /// <summary>
        /// Example: with Count 0 and a default of one row by one column, the result is true; with
        /// Count 2 it is false even if each area is a single cell.
        /// </summary>
        private bool IsSingleCellSelected()
        {
            AreaDescription desc = null;
            if (Count == 1)
            {
                desc = this[0];
            }
            else
            {
                if (Count == 0)
                {
                    if (DefaultRowSelection != null)
                    {
                        desc = DefaultRowSelection;
                    }
                }
            }
            // We will only check the selectedRows values in this moment since cases 
            // where this property is to be used are not using all selection related properties
            if (desc != null && desc.ColumnIdentifiers.Length == 1 && desc.RowIdentifiers.Length == 1)
            {
                return true; // single cell is selected
            }
            return false;
        }

        /// <summary>
        /// True only for exactly one area with one row whose ColumnIdentifiers include every column
        /// in columns; extra identifiers are allowed. Example: columns A, B, C against an area
        /// listing A, B, C, D gives true, and against A, B it gives false. An empty columns
        /// collection gives false.
        /// </summary>
        public bool IsSingleWholeRowSelected(IColumnAccess columns)
        {
            if (Count > 0 && columns.Count > 0 && Count == 1 && this[0].RowIdentifiers.Length == 1)
            {
                foreach (Column column in columns)
                {
                    string identifier = ((Column)column).Identifier;
                    // and is every columnidentifier part of this[0].ColumnIdentifiers?
                    if (Array.IndexOf(this[0].ColumnIdentifiers, identifier) == -1)
                    {
                        return false;
                    }
                }
                return true;
            }
            return false;
        }

        /// <summary>
        /// Checks only whether the first area, or the default when it is used, lists every column;
        /// the number of rows is not examined. When the list has entries but columns is empty,
        /// control falls to the default branch, and a non-null default then gives true.
        /// </summary>
        public bool IsMultiRowsSelected(IColumnAccess columns)
        {
            if (Count > 0 && columns.Count > 0)
            {
                return CheckRowSelected(this[0].ColumnIdentifiers, columns);
            }
            else
            {
                if (DefaultRowSelection != null)
                {
                    return CheckRowSelected(DefaultRowSelection.ColumnIdentifiers, columns);
                }
            }
            return false;
        }

        /// <summary>
        /// Returns true when columns is empty, because the loop never runs.
        /// </summary>
        private bool CheckRowSelected(string[] columnIdentifiers, IColumnAccess columns)
        {
            foreach (Column column in columns)
            {
                string identifier = ((Column)column).Identifier;
                if (Array.IndexOf(columnIdentifiers, identifier) == -1)
                {
                    return false;
                }
            }
            return true;
        }

        /// <summary>
        /// Read-only here; it is written only through the defaultRowSelection field.
        /// </summary>
        public AreaDescription DefaultRowSelection
        {
            get { return defaultRowSelection; }
        }

        public int Count
        {
            get { return selectionAreaList.Count; }
        }

        internal AreaDescription FirstCellAreaSelected
        {
            get { return firstCellAreaSelected; }
        }

        internal AreaDescription LastCellAreaSelected
        {
            get { return lastCellAreaSelected; }
        }

        /// <summary>
        /// Stores the given references without copying them, so later changes to those areas show
        /// through.
        /// </summary>
        internal void SetFirstAndLastSelectedCells(AreaDescription firstCell, AreaDescription lastCell)
        {
            this.firstCellAreaSelected = firstCell;
            this.lastCellAreaSelected = lastCell;
        }

        internal void ClearFirstAndLastSelectedCells()
        {
            this.firstCellAreaSelected = null;
            this.lastCellAreaSelected = null;
        }

        /// <summary>
        /// Disposes this instance of <see cref="Selection"/>.
        /// </summary>
        public virtual void Dispose()
        {
            // The null check makes a second call do nothing.
            if (selectionAreaList != null)
            {
                Clear();
                selectionAreaList = null;
            }
        }
    }

    /// <summary>
    /// Holds information how to finish a <see cref="SelectionManagerMode"/>.
    /// </summary>
    public class SelectionManagerModeFinishDefine
    {
        SelectionManagerMode mode;
        AreaDescription affectedArea = null;
        /// <summary>
        /// Stays 0 unless SetAfterFinish is called with a count while the mode is AutoFillout.
        /// </summary>
        int newInsertedRowInAutoFillOutMode = 0;

        /// <summary>
        /// By this flag we break long lasting drag operations by leaving the window.
        /// </summary>
        bool dragModeOnLeave;

        /// <summary>
        /// Initializes a new instance of the <see cref="SelectionManagerModeFinishDefine"/> class.
        /// </summary>
        /// <param name="mode">Selection manager mode which should be used to finish the action.</param>
        public SelectionManagerModeFinishDefine(SelectionManagerMode mode)
        {
            // The mode is fixed from here on; the affected area stays null until SetAfterFinish is
            // called.
            this.mode = mode;
        }

        /// <summary>
        /// Gets the action which should be performed.
        /// e.g. drag, focus or auto-fill-out.
        /// </summary>
        public SelectionManagerMode Mode
        {
            get
            {
                return mode;
            }
        }

        /// <summary>
        /// Gets the affected area.
        /// </summary>
        public AreaDescription AffectedArea
        {
            get
            {
                return affectedArea;
            }
        }

        /// <summary>
        /// Gets the new rows in auto fill out mode.
        /// </summary>
        public int NewInsertedRowInAutoFillOutMode
        {
            get
            {
                return newInsertedRowInAutoFillOutMode;
            }
        }

        /// <summary>
        /// Gets a value indicating whether dragging should be ended after leaving the grid-control.
        /// </summary>
        public bool DragModeOnLeave
        {
            get
            {
                return dragModeOnLeave;
            }
        }

        /// <summary>
        /// Sets the ability to end dragging after leaving the grid-control.
        /// </summary>
        public void SetDragModeOnLeave()
        {
            // Only Drag mode can set the flag, and nothing in this class clears it again.
            if (this.Mode == SelectionManagerMode.Drag)
            {
                dragModeOnLeave = true;
            }
        }

        /// <summary>
        /// Called after finish the mode. E.g cell is selected, item was dragged.
        /// </summary>
        /// <param name="affectedArea">Area which was affected.</param>
        public void SetAfterFinish(AreaDescription affectedArea)
        {
            // Replaces the affected area and leaves the stored row count unchanged.
            this.affectedArea = affectedArea;
        }

        /// <summary>
        /// Called after finish the mode. E.g cell is selected, item was dragged.
        /// </summary>
        /// <param name="affectedArea">Area which was affected.</param>
        /// <param name="newInsertedRowInAutoFillOutMode">Option to set automatic inserted rows.</param>
        public void SetAfterFinish(AreaDescription affectedArea, int newInsertedRowInAutoFillOutMode)
        {
            this.affectedArea = affectedArea;
            // In any other mode the count argument is ignored and the earlier value is kept.
            if (this.Mode == SelectionManagerMode.AutoFillout)
            {
                this.newInsertedRowInAutoFillOutMode = newInsertedRowInAutoFillOutMode;
            }
        }
    }
}

/*
 * Holds the grid data of the address overview. AddressOverViewViewData keeps a list of
 * AddressDetails as the data source, defines the grid's columns, fills the rows from the list, and
 * sorts the list before redrawing. Sorting is a selection sort that repeatedly picks the smallest
 * or largest remaining cell of the chosen column. It compares the address and device-number
 * columns as numbers and the other columns by ordinal string order. Grid rows are rebuilt only in
 * UpdateView, so it must follow any change to the list. GridViewSessionStateProvider saves and
 * restores the layout of a grid.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.FrameApplication.WindowManager;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.HwConfiguration.XddBusinessLogic.Acf.AddressOverview
{
    internal class AddressOverViewViewData : ViewData 
    {

        private List<AddressDetails> m_DataSource;
        /// <summary>
        /// Returns the list itself, so callers can fill it directly and then call UpdateView to
        /// show it.
        /// </summary>
        public List<AddressDetails> DataSource
        {
            get { return m_DataSource; }
        }
        private ColumnSortOrder m_SortOrder;
        public ColumnSortOrder SortOrder
        {
            get
            {
                return m_SortOrder;
            }
            set
            {
                m_SortOrder = value;
            }
        }
        private MultiLanguageString m_ColumnHeaderType;
        private MultiLanguageString m_ColumnHeadermStartAddress;
        private MultiLanguageString m_ColumnHeaderEndAddress;
        private MultiLanguageString m_ColumnHeaderModelName;
        private MultiLanguageString m_ColumnHeaderPIP;
        private MultiLanguageString m_ColumnHeaderOB;
        /// <summary>
        /// When true, UpdateView clears the grid and inserts no rows, whatever the data source
        /// holds.
        /// </summary>
        private bool m_StartBlank;
        private MultiLanguageString m_ColumnHeaderRack;
        private MultiLanguageString m_ColumnHeaderSlot;
        private MultiLanguageString m_ColumnHeaderDeviceName;
        private MultiLanguageString m_ColumnHeaderSize;
        private MultiLanguageString m_ColumnHeaderDeviceNumber;
        private MultiLanguageString m_ColumnHeaderSystemName;

        /// <summary>
        /// Header texts are only wrapped as resource-backed strings here; they are turned into text
        /// when Initialize adds the columns.
        /// </summary>
        public AddressOverViewViewData(bool startBlank)
        {
            m_DataSource = new List<AddressDetails>();
            m_StartBlank = startBlank;
            m_ColumnHeaderType = new MultiLanguageString("Text_Type", typeof(Resources));
            m_ColumnHeadermStartAddress = new MultiLanguageString("Text_AddrFrom", typeof(Resources));
            m_ColumnHeaderEndAddress = new MultiLanguageString("Text_AddrTo", typeof(Resources));
            m_ColumnHeaderModelName = new MultiLanguageString("Text_Module", typeof(Resources));
            m_ColumnHeaderPIP = new MultiLanguageString("Text_PIP", typeof(Resources));
            m_ColumnHeaderOB = new MultiLanguageString("Text_OB", typeof(Resources));
            m_ColumnHeaderRack = new MultiLanguageString("Text_Rack", typeof(Resources));
            m_ColumnHeaderSlot = new MultiLanguageString("Text_Slot", typeof(Resources));
            m_ColumnHeaderDeviceName = new MultiLanguageString("Text_DeviceName", typeof(Resources));
            m_ColumnHeaderSize = new MultiLanguageString("Text_Size", typeof(Resources));
            m_ColumnHeaderDeviceNumber = new MultiLanguageString("Text_DeviceNumber", typeof(Resources));
            m_ColumnHeaderSystemName = new MultiLanguageString("Text_SystemName", typeof(Resources));
        }

        /// <summary>
        /// Adds the columns in display order, with the RowAnchor column carrying row captions;
        /// concatenating with an empty string converts each header to its current text.
        /// </summary>
        public void Initialize()
        {
            AddColumn("" + m_ColumnHeaderType, "Type", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeadermStartAddress, "StartAddress", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderEndAddress, "EndAddress", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderModelName, "ModelName", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderPIP, "PIP", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderOB, "OB", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderRack, "RackNumber", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderSlot, "Slot", null, ColumnKind.Normal);
            AddColumn("_rowheadercolumn_", "RowCaption", null, ColumnKind.RowAnchor);
            AddColumn("" + m_ColumnHeaderDeviceName, "DeviceName", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderSize, "Size", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderDeviceNumber, "DeviceNumber", null, ColumnKind.Normal);
            AddColumn("" + m_ColumnHeaderSystemName, "SystemName", null, ColumnKind.Normal);
        }

        public void UpdateView()
        {
            // Every existing row is deleted first, so each call redraws the whole grid from
            // m_DataSource.
            DeleteRows((object[])AreaDescription.AllRows);
            if (m_StartBlank == false)
            {
                object rowToInsertAfterIdent = AreaDescription.TopRow;

                foreach (AddressDetails addressDetail in m_DataSource)
                {
                    IAreaData insertedRow = InsertRow(rowToInsertAfterIdent, true, addressDetail, null);
                    // Each item is inserted after the previously inserted row, starting below the
                    // top row, so rows appear in list order.
                    rowToInsertAfterIdent = ((object[])insertedRow.ContainedArea.RowIdentifiers)[0];
                }
            }
        }


        /// <summary>
        /// Builds a new list by moving one item out of m_DataSource per pass, then swaps the new
        /// list in and redraws; n items take n passes over a shrinking list.
        /// </summary>
        public void SortGrid(Column selectedColumn, ColumnSortOrder sortOrder)
        {
            List<AddressDetails> sortedDataSource = new List<AddressDetails>();
            if (sortOrder == ColumnSortOrder.NotSorted)
            {
                // With NotSorted, the inner loop leaves itemIndexToAdd at the last index, so each
                // pass moves the last remaining item and the result is the current order reversed.
                for (int counter = m_DataSource.Count, i = 0; i < counter; i++)
                {
                    int itemIndexToAdd = 0;
                    foreach (AddressDetails item in m_DataSource)
                    {
                        itemIndexToAdd = m_DataSource.IndexOf(item);
                    }
                    sortedDataSource.Add(m_DataSource[itemIndexToAdd]);
                    m_DataSource.RemoveAt(itemIndexToAdd);
                }
            }
            else
            {
                // Stays false for text columns and is set true by GetCellTextAccordingToColumn for
                // numeric ones; the column is the same on every pass, so the flag is consistent
                // for all comparisons.
                bool isNumericConverted = false;
                for (int counter = m_DataSource.Count, i = 0; i < counter; i++)
                {//for loop
                    string wordToCompare = null;
                    string cellText = string.Empty;
                    // The first item of each pass seeds the candidate at index 0; a later item
                    // replaces it only when it strictly sorts ahead.
                    int itemIndexToAdd = 0;
                    foreach (AddressDetails item in m_DataSource)
                    {
                        cellText = GetCellTextAccordingToColumn(selectedColumn, item, ref isNumericConverted);
                        // A null result can only come from an unmatched column. That first shows
                        // on the first item of the first pass, before anything is removed, so the
                        // list and grid stay as they were.
                        if (cellText == null)
                            return;

                        if (wordToCompare == null)
                        {
                            wordToCompare = cellText;
                        }
                        else
                        {
                            wordToCompare = PerformSortOrder(sortOrder, isNumericConverted, cellText, wordToCompare, item, ref itemIndexToAdd);
                        }
                    }

                    // Example: ascending StartAddress with 10, 2 and 30 picks 2, then 10, then 30;
                    // ordinal comparison would have put 10 before 2.
                    sortedDataSource.Add(m_DataSource[itemIndexToAdd]);
                    m_DataSource.RemoveAt(itemIndexToAdd);
                }//for loop
            }//else
            m_DataSource = sortedDataSource;
            UpdateView();
        }//sort

        /// <summary>
        /// Maps the column identifier to the item's text. isNumericConverted is set true only for StartAddress,
        /// EndAddress and DeviceNumber. Returns null for an unmatched column.
        /// </summary>
        private static string GetCellTextAccordingToColumn(Column selectedColumn, AddressDetails item,ref bool isNumericConverted)
        {
            string cellText = string.Empty;
            if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_Type"))
            {
                cellText = item.Type;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_AddrFrom"))
            {
                cellText = item.StartAddress;
                isNumericConverted = true;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_AddrTo"))
            {
                cellText = item.EndAddress;
                isNumericConverted = true;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_Module"))
            {
                cellText = item.ModelName;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_PIP"))
            {
                cellText = item.PIP.ToString();
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_OB"))
            {
                cellText = item.OB.ToString();
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_Rack"))
            {
                cellText = item.RackNumber;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_Slot"))
            {
                cellText = item.Slot;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_DeviceName"))
            {
                cellText = item.DeviceName;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_Size"))
            {
                cellText = item.Size;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_DeviceNumber"))
            {
                cellText = item.DeviceNumber;
                isNumericConverted = true;
            }
            else if (selectedColumn.Identifier == AddressOverviewDialogController.GetResourceString("Text_SystemName"))
            {
                cellText = item.SystemName;
            }
            else
            {
                return null;
            }
            return cellText;
        }

        /// <summary>
        /// Compares the current cell with the best candidate so far and returns the new best text,
        /// updating itemIndexToAdd by reference. Any sort order other than the two handled leaves
        /// both unchanged.
        /// </summary>
        private string PerformSortOrder(ColumnSortOrder sortOrder, bool isNumericConverted, string cellText, string wordToCompare, AddressDetails item, ref int itemIndexToAdd)
        {
            switch (sortOrder)
            {
                case ColumnSortOrder.SortedAscending:

					// If the cell or the candidate does not parse as a float, no replacement
					// happens, so an unparsable item that seeds a pass is picked in that pass.
					// Ties keep the earlier item because the comparison is strict.
					if (isNumericConverted)                   
					  {
						 float firstValue;
						 bool firstResult = float.TryParse(cellText, out firstValue);
						 float secondValue;
						 bool secondResult = float.TryParse(wordToCompare, out secondValue);

						 if (firstResult && secondResult && secondValue > firstValue)
						 {
							wordToCompare = cellText;
							itemIndexToAdd = m_DataSource.IndexOf(item);
						 }
                    }
					else if(string.CompareOrdinal(wordToCompare, cellText) > 0)
                    {
                        wordToCompare = cellText;
                        itemIndexToAdd = m_DataSource.IndexOf(item);
                    }
                    break;
                case ColumnSortOrder.SortedDescending:
                    // Mirrors the ascending case: a strictly larger number, or an ordinally later
                    // string, becomes the candidate, and ties keep the earlier item.
                    if (isNumericConverted)
                     {
						float firstValue;
						bool firstResult = float.TryParse(cellText, out firstValue);
						float secondValue;
						bool secondResult = float.TryParse(wordToCompare, out secondValue);

						if (firstResult && secondResult && secondValue < firstValue)
						{
							wordToCompare = cellText;
							itemIndexToAdd = m_DataSource.IndexOf(item);
						}
                    }
					
					else if(string.CompareOrdinal(wordToCompare, cellText) < 0)

                    {
                        wordToCompare = cellText;
                        itemIndexToAdd = m_DataSource.IndexOf(item);
                    }
                    break;
            }
            return wordToCompare;
        }
        /// <summary>
        /// Each row is keyed by its AddressDetails object. A null item inserts nothing and returns
        /// null, while any other non-AddressDetails value fails the cast.
        /// </summary>
        public override IAreaData InsertRow(object startingRowIdent, bool directionFlag, object newRowIdent, IList unaffectedColumns)
        {
            AddressDetails addressDetail = (AddressDetails)newRowIdent;
            RowHeaderObject rowHeaderObject = new RowHeaderObject("");
            IAreaData newRow = null;
            if (addressDetail != null)
            {
                newRow = base.InsertRow(startingRowIdent,
                                        directionFlag,
                                        addressDetail,
                                        null);

                // Appends the item itself and a RowHeaderObject with an empty caption to the cell
                // list the base class keeps for this row.
                IList newRowList = (IList)RowCellAssoc[addressDetail];
                newRowList.Add(addressDetail);
                newRowList.Add(rowHeaderObject);
            }
            return newRow;
        }

        /// <summary>
        /// Drops the references to the headers and the data source when disposing, so DataSource
        /// returns null afterwards.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
            {
                m_ColumnHeaderType = null;
                m_ColumnHeadermStartAddress = null;
                m_ColumnHeaderEndAddress = null;
                m_ColumnHeaderModelName = null;
                m_ColumnHeaderPIP = null;
                m_ColumnHeaderOB = null;
                m_ColumnHeaderRack = null;
                m_ColumnHeaderSlot = null;
                m_DataSource = null;
                m_ColumnHeaderDeviceName = null;
                m_ColumnHeaderSize = null;
                m_ColumnHeaderDeviceNumber = null;
                m_ColumnHeaderSystemName = null;
            }
            base.Dispose(disposing);
        }
    }


    internal class GridViewSessionStateProvider : IViewSessionState
    {
        private Grid m_Grid;

        public GridViewSessionStateProvider(Grid grid)
        {
            m_Grid = grid;
        }

        object IViewSessionState.GetSession(Automation.FrameApplication.WindowManager.SessionReason sessionReason)
        {
            // Only session reasons whose numeric value is 0 or 1 produce layout state; any other
            // reason, or a missing grid, returns null.
            int reason = (int)sessionReason;
            if (reason >= 0 && reason <= 1 && m_Grid != null)
            {
                return Siemens.Automation.UI.Controls.Grid.SessionMemoryHelper.CreateLayoutSessionState(m_Grid);
            }
            return null;
        }

        void IViewSessionState.RestoreSession(object sessionState, Automation.FrameApplication.WindowManager.SessionReason sessionReason)
        {
            // Nothing is restored without saved state or when the grid is missing or disposed; the
            // same 0-to-1 reason range as GetSession then applies.
            if (sessionState == null || m_Grid == null || m_Grid.IsDisposed)
            {
                return;
            }

            int reason = (int)sessionReason;
            if (reason >= 0 && reason <= 1)
            {
                Siemens.Automation.UI.Controls.Grid.SessionMemoryHelper.ApplyLayoutSessionState(sessionState, m_Grid);
            }
        }
    }

}

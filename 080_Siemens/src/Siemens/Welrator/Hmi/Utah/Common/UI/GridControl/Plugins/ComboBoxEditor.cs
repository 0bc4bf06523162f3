/*
 * Edits a cell whose stored value is chosen from a fixed set, shown as a drop-down list of display
 * strings. ItemHash maps each display string (key) to the value stored in the cell, and ValueOrder
 * sets the order of the list. DoEdit builds the combo box in the edit control, fills it in
 * ValueOrder order and preselects the key of the current value. When the user commits a selection,
 * OnEditTerminated runs at once: it looks up the chosen key in ItemHash and writes that key's
 * value back to the cell.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
    /// <summary>
    /// Summary Desription for ComboBoxEditor
    /// </summary>
    public class ComboBoxEditor : CellEditor
    {
        #region Constants
        public const int ComboBorder3DWidth = 2;
        #endregion

        #region Fields
        /// <summary>
        /// A new combo box is created on each DoEdit and the field is not cleared on termination,
        /// so a later OnEditTerminated writes the current selection again.
        /// </summary>
        private System.Windows.Forms.ComboBox ComboBoxInGrid;
        #endregion

        #region Private Methods

        private void InitializeComponents(System.Windows.Forms.UserControl editControl, Cell cell)
        {
            // The cell must be assigned first, because filling the list and preselecting the value
            // both read from AssociatedCell.
            this.AssociatedCell = cell;

            //Initialize the Combobox
            ComboBoxInGrid = new System.Windows.Forms.ComboBox();
            // Add the Items to the List
            AddItemsToComboItemList();
            // Get the value to be displayed in the ComboBox
            ComboBoxInGrid.Text = ReadCellData();
            // Set the Location
            ComboBoxInGrid.Location = ComboBoxLocation;
            // Size is set after Location, so the centring in ComboBoxLocation used the box's
            // height from before this line and before the font below was applied.
            ComboBoxInGrid.Size = usableRectangle.Size;
            // set the Style 
            ComboBoxInGrid.DropDownStyle = ComboBoxStyle.DropDownList;
            // Set the Font
            ComboBoxInGrid.Font = this.Font;
            // Set the Back Color
            ComboBoxInGrid.BackColor = this.BackColor;
            // Set the Fore Color
            ComboBoxInGrid.ForeColor = this.ForeColor;
            // Subscribe to the Events
            ComboBoxInGrid.KeyDown += Common_KeyPress;
            // Only a user's choice raises SelectionChangeCommitted, so setting Text above does not
            // end the edit, while a choice by the user ends it at once.
            ComboBoxInGrid.SelectionChangeCommitted += ComboBoxInGrid_SelectionChangeCommitted;

            editControl.Controls.Add(ComboBoxInGrid);
            ComboBoxInGrid.Focus();
        }

        /// <summary>
        /// The sender is cast to Cell, so DoEdit must be raised by the cell being edited; any other
        /// sender type throws InvalidCastException.
        /// </summary>
        protected override void DoEdit(object sender, CellEditEventArgs e)
        {
            base.DoEdit(sender, e);
            InitializeComponents(e.EditControl, (Cell)sender);
        }

        /// <summary>
        /// Called on Edit Termination
        /// </summary>
        public override void OnEditTerminated()
        {
            // Does nothing when no combo box has been built yet.
            if (ComboBoxInGrid != null)
            {
                try
                {
                    // With nothing selected, SelectedIndex is -1 and Items[-1] throws
                    // ArgumentOutOfRangeException. That exception is caught and logged, and the
                    // base termination is then skipped.
                    CellDescription cellData = AssociatedCell.CellData;
                    // get the Selected Index in the ComboBox
                    int selIndex = ComboBoxInGrid.SelectedIndex;
                    // get the string from the list associated with the Selected Index
                    object value = ComboBoxInGrid.Items[selIndex];
                    // Read the corresponding hashvalue
                    cellData.Content.WriteAttribute(cellData.ItemHash[value]);
                    // The base termination runs only after a successful write.
                    base.OnEditTerminated();
                }
                catch (SystemException exception)
                {
                    GridDebug.AddMessageToLogFile(this, exception);
                }
            }
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Builds the list in ValueOrder order by turning each stored value back into its display
        /// key. For ValueOrder {2, 1} and ItemHash {"Low"→1, "High"→2}, the list reads High, Low.
        /// The array has one slot for each ItemHash entry.
        /// </summary>
        private void AddItemsToComboItemList()
        {
            ItemHashtable itemHash = AssociatedCell.CellData.ItemHash;
            object[] comboItems = new object[itemHash.Count];
            int index = 0;
            if (itemHash.ValueOrder != null)
            {
                foreach (object hashValue in itemHash.ValueOrder)
                {
                    comboItems[index] = GetKey(itemHash, hashValue);
                    index++;
                }
                ComboBoxInGrid.Items.AddRange(comboItems);
            }
            else
            {
                // A missing ValueOrder is treated as unreadable cell data.
                throw new GridException("ArrayList of ValueOrders is not set",
                                        GridException.ReasonID.CellDataReadFailed);
            }
        }

        /// <summary>
        /// Returns the key for a given value in a hashtable
        /// </summary>
        /// <param name="myHash">the hashtable object</param>
        /// <param name="hashValue">the hashvalue as object</param>
        /// <returns>the key associated having the <paramref name="hashValue"/> as value</returns>
        private string GetKey(System.Collections.Hashtable myHash, object hashValue)
        {
            // Reverse lookup by linear scan. ContainsValue first checks that the value is present,
            // then the entries are scanned and the first key whose value equals hashValue is
            // returned, or null if that key is not a string. Hashtable enumeration order is not
            // fixed, so when two keys share a value either one may be returned. A value that is
            // not present throws GridException.
            string displayString = "";
            System.Collections.IDictionaryEnumerator DictEnumerator = myHash.GetEnumerator();
            if (myHash.ContainsValue(hashValue))
            {
                DictEnumerator.Reset();
                while (DictEnumerator.MoveNext())
                {
                    // Compares by value, matching the lookup used by ContainsValue.
                    if (Equals(hashValue, DictEnumerator.Value))
                    {
                        displayString = DictEnumerator.Key as string;
                        break;
                    }
                }
            }
            else
            {
                throw new GridException("Object Value not Found in Hashtable",
                                        GridException.ReasonID.CellDataReadFailed);
            }
            return displayString;
        }

        /// <summary>
        /// Turns the cell's current stored value into the display string to preselect. A null
        /// ItemHash, or a value not found in it, throws GridException; neither InitializeComponents
        /// nor DoEdit catches it.
        /// </summary>
        private string ReadCellData()
        {
            System.Collections.Hashtable myHash;

            ItemHashtable itemHash = AssociatedCell.CellData.ItemHash;
            if (itemHash != null)
            {
                myHash = itemHash;
            }
            else
            {
                throw new GridException("HashTable not initialized",
                                        GridException.ReasonID.CellDataReadFailed);
            }

#pragma warning disable CA1806
            object cellData = this.AssociatedCell.CellData.Content.ReadAttribute();
#pragma warning restore CA1806
            return GetKey(myHash, cellData);
        }
        #endregion

        /// <summary>
        /// Committing a choice ends the edit at once, without waiting for the grid.
        /// </summary>
        void ComboBoxInGrid_SelectionChangeCommitted(object sender, EventArgs e)
        {
            OnEditTerminated();
        }

        /// <summary>
        /// Places the box at the usable area's left edge, centred vertically and clamped at zero.
        /// Integer division truncates toward zero: with usable Y 0, height 17 and combo height 21,
        /// termY is -2 and Y becomes 0; with height 20 and combo height 21, -1/2 gives 0.
        /// </summary>
        private Point ComboBoxLocation
        {
            get
            {
                int termY = (usableRectangle.Height - ComboBoxInGrid.Height) / 2;

                return new Point(usableRectangle.X, usableRectangle.Y + termY >= 0 ? usableRectangle.Y + termY : 0);
            }
        }
    }
}

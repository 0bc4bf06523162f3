/*
 * Paints a cell whose stored value comes from a fixed set by showing the matching display string
 * from ItemHash instead of the raw value. It overrides ReadCellDataToString of the string painter,
 * which then draws the returned text. The reverse lookup in GetKey works the same way as the one
 * in the combo box editor.
 */
using System;
using System.Collections;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
    public class ComboBoxPainter : StringCellPainter
    {
        #region Methods

        #region Public Method

        /// <summary>
        /// Returns empty text when the cell, its description or its ItemHash is missing. It also
        /// returns empty text on any failure, including a value not found in ItemHash, so no
        /// exception leaves this method.
        /// </summary>
        public override string ReadCellDataToString()
        {
            string cellText = string.Empty;
            try
            {
                if ((this.AssociatedCell != null) &&
                    (this.AssociatedCell.CellData != null) &&
                    (this.AssociatedCell.CellData.ItemHash != null))
                {
#pragma warning disable CA1806
                    object attributeValue = this.AssociatedCell.CellData.Content.ReadAttribute();
#pragma warning restore CA1806
                    cellText = GetKey(this.AssociatedCell.CellData.ItemHash, attributeValue);
                }
            }
            catch
            {
                cellText = string.Empty;
            }
            return cellText;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Linear reverse lookup. ContainsValue checks that the value is present, then the entries
        /// are scanned for the first equal value, and its key is returned as a string, or null if
        /// the key is not a string.
        /// </summary>
        private string GetKey(Hashtable myHash, object hashValue)
        {
            string displayString = "";
            IDictionaryEnumerator dictionaryEnumerator = myHash.GetEnumerator();
            if (myHash.ContainsValue(hashValue))
            {
                dictionaryEnumerator.Reset();
                while (dictionaryEnumerator.MoveNext())
                {
                    if (hashValue.Equals(dictionaryEnumerator.Value))
                    {
                        displayString = dictionaryEnumerator.Key as string;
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

        #endregion

        #endregion
    }
}

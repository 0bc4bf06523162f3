using System;
using Siemens.Automation.DomainServices.DomainGrid;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Automation.Basics.Extensions;

namespace Siemens.Welrator.PlcLanguages.VatService.Views
{
    /// <summary>
    /// Class to handle the grid api element (column, row, edit cell etc).
    /// <para>
    /// Note:
    /// DomainGrid only accesses editors (through the import/export mechanism).
    /// </para>
    /// </summary>
    internal class GridUtilities : IGridUtilities
    {
        #region IGridUtilities Members
        /// <summary>
        /// Makes the grid editor edit mode and sets the cursor to the end of the text.
        /// </summary>
        /// <param name="domainGrid">
        /// The domain grid instance.
        /// </param>
        public void SetCursorForAppendInCurrentlySelectedGridCell(IDomainGrid domainGrid)
        {
            // A null grid throws, but a missing grid, body, reference cell or editor just leaves
            // the cursor unchanged.
            if (domainGrid == null)
                throw new ArgumentNullException("domainGrid");
            var textBox = LoadTextBoxControlForCurrentlySelectedGridCell(domainGrid);
            if (textBox == null)
                return;
            SetCursorForAppendIn(textBox);
        }
        #endregion

        #region internal static helper methods
        /// <summary>
        /// Makes the grid select mode to edit mode and returns the grid editor control in case of success. 
        /// In case of an error, return null.
        /// </summary>
        /// <param name="domainGrid">The domain grid object.</param>
        /// <returns></returns>
        private static TextBox LoadTextBoxControlForCurrentlySelectedGridCell(IDomainGrid domainGrid)
        {
            if (domainGrid == null)
                throw new ArgumentNullException("domainGrid");
            var grid = domainGrid.GetService<IGrid>();
            if (grid == null)
                return null;
            var body = grid.Body;
            if (body == null)
                return null;
            var cell = body.ReferenceCell;
            if (cell == null)
                return null;
            if (cell.Editor == null)
                return null;
            // The reference cell is put into modify mode before its editor control is read. It
            // stays in edit mode even when null is returned because the control is not a TextBox.
            body.EditCell(cell.AssociatedColumn.Identifier, cell.AssociatedRow.Identifier, EditModes.Modify);
            return cell.Editor.EditorControl as TextBox;
        }
        #endregion

        #region internal methods
        /// <summary>
        /// Sets the cursor to the end of the grid textbox.
        /// </summary>
        /// <param name="textBox"></param>
        private void SetCursorForAppendIn(TextBox textBox)
        {
            if (textBox == null)
                throw new ArgumentNullException("textBox");
            int insertCursorCount = GetInsertCursorIndexForAppend(textBox.Text);
            int selectionLength = 0;
            // A length of zero places the caret without selecting text. Example: "M10.0" gives
            // index 5, after the last character.
            textBox.Select(insertCursorCount, selectionLength);
        }


        /// <summary>
        /// Gets the textbox cursor insert index for a pure append.
        /// </summary>
        /// <param name="text">The text of the textbox.</param>
        /// <returns>The textbox cursor insert index to reach an apennd.</returns>
        private int GetInsertCursorIndexForAppend(string text)
        {
            // Null or empty text puts the caret at 0.
            if (string.IsNullOrEmpty(text))
                return 0;

            return text.Length;
        }
        #endregion
    }
}

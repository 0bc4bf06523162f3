/*
 * Builds the text box a transfer-module grid cell uses to edit a bit offset, filled with the row's
 * stored value as "byte.bit" text. It takes the row's TransferModuleGridItem and the column name
 * from the associated cell, and asks the item whether that column may be edited. It then gets the
 * column's number from GetValueByGridColumnId. Dummy rows and read-only cells get no editor
 * control.
 */
using System.Globalization;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Controls.Grid;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using TextBox = Siemens.Automation.UI.Controls.TextBox;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    /// <summary>
    /// Grid cell editor class for the source and target offset fields.
    /// </summary>
    internal class TransferModuleDotSeparatedOffsetStringCellEditor : StringCellEditor
    {
        #region Method

        /// <summary>
        /// CreateEditorControl method.
        /// </summary>
        /// <returns>the editor control for the cell.</returns>
        protected override Control CreateEditorControl()
        {
            TransferModuleGridItem item = (TransferModuleGridItem)AssociatedCell.AssociatedRow.Identifier;
            TextBox editControl = (TextBox)base.CreateEditorControl();
            string columnId = AssociatedCell.CellData.Content.MemberName;
            if (!item.IsDummy && (item.IsCellEditable(columnId) != Editable.ReadOnly))
            {
                // Numeric-only mode is turned off and all input is accepted, because the text
                // holds a dot between the byte and bit parts.
                editControl.NumericOnly = false;
                editControl.InputMode = InputMode.AllValid;
                int offsetInBits = item.GetValueByGridColumnId(columnId);
                // The bit count is split into whole bytes and the bit within the byte, so 21
                // becomes "2.5". Invariant culture keeps the output free of locale-specific number
                // formatting.
                editControl.Text = string.Format(CultureInfo.InvariantCulture,
                                                 "{0}.{1}",
                                                 offsetInBits / 8,
                                                 offsetInBits & 7);

                return editControl;
            }

            return null;
        }

        #endregion Method
    }
}

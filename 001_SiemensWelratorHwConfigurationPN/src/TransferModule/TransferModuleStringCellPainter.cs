/*
 * Paints string cells of the transfer-module grid from the row's TransferModuleGridItem. Each draw
 * applies the item's editability for the column to the cell's restriction and the painter's
 * Editable; dummy rows get light blue centred text and invalid rows a red background.
 */
using System.Drawing;
using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    /// <summary>
    /// StringCellPainter for dummy handling within a Listbox cell
    /// </summary>
    internal class TransferModuleStringCellPainter : StringCellPainter
    {
        #region Overrides of StringCellPainter

        protected override void DrawCenterArea()
        {
            // The row identifier must be a TransferModuleGridItem; any other type makes this cast
            // throw InvalidCastException.
            var gridItem = (TransferModuleGridItem)AssociatedCell.AssociatedRow.Identifier;
            string columnName = AssociatedCell.CellData.Content.MemberName;
            Editable cellEditable = gridItem.IsCellEditable(columnName);
            // Only these two editability values change the cell. For any other value nothing is
            // reset, so a restriction and Editable set by an earlier draw stay as they were.
            if (cellEditable == Editable.EditableSynchronized)
            {
                AssociatedCell.CellData.CellRestriction = CellRestrictions.FixedSize;
                Editable = Editable.EditableSynchronized;
            }
            else if (cellEditable == Editable.ReadonlyRestrictedEdit)
            {
                AssociatedCell.CellData.CellRestriction = CellRestrictions.EditFromDialog;
                Editable = Editable.ReadonlyRestrictedEdit;
            }

            if (gridItem.IsDummy)
            {
                ForeColor = Color.LightBlue;
                TextAlignment = Alignment.MiddleCenter;
            }
            base.DrawCenterArea();
        }

        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            var gridItem = (TransferModuleGridItem)AssociatedCell.AssociatedRow.Identifier;
            // A false result from IsCellValid paints the cell red; only otherwise is the grey
            // read-only colour applied.
            if (!gridItem.IsCellValid())
            {
                AssociatedCell.Painter.BackColor = Color.Red;
            }
            else
            {
                string columnName = AssociatedCell.CellData.Content.MemberName;
                // Grey replaces the background only for ReadonlyRestrictedEdit columns; other
                // valid cells keep the back colour the painter already has.
                if (gridItem.IsCellEditable(columnName) == Editable.ReadonlyRestrictedEdit)
                    AssociatedCell.Painter.BackColor = Color.FromArgb(220, 220, 230);
            }

            return base.OnPaint(sender, e);
        }
        #endregion
    }
}

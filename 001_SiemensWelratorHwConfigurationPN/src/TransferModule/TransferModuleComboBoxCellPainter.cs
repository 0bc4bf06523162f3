/*
 * Draws combo box cells of the transfer module grid, switching a cell to drop-down editing before
 * the base painting whenever its row's grid item reports that cell's member as editable.
 */
using Siemens.Automation.UI.Controls.Grid;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule
{
    class TransferModuleComboBoxCellPainter : ComboBoxCellPainter
    {
        public TransferModuleComboBoxCellPainter() : base()
        {
         }

        protected override void DrawCenterArea()
        {
            // The row identifier must be a TransferModuleGridItem; any other type makes this cast
            // throw.
            TransferModuleGridItem gridItem = (TransferModuleGridItem)this.AssociatedCell.AssociatedRow.Identifier;
            GridCell cell = this.AssociatedCell;
            string memberName = AssociatedCell.CellData.Content.MemberName;

            if (gridItem.IsCellEditable(memberName) == Editable.Editable)
            {
                cell.CellData.CellRestriction = CellRestrictions.DropDown;
                Editable = Editable.Editable;
                
            }
            base.DrawCenterArea();

        }
    }
}

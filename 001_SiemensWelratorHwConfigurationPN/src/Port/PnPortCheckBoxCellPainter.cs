using Siemens.Automation.UI.Controls.Grid;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// Overrides the DrawCenterArea method of the CheckBoxCellPainter.
    /// We paint the checkbox in the each row which is created by the user by overriding
    /// this method and does not paint the checkbox in Addpartnerrow by checking its name.
    /// </summary>
    class PnPortCheckBoxCellPainter : CheckBoxCellPainter
    {
        /// <summary>
        /// Constructor of PnPortCheckBoxCellPainter
        /// </summary>
        public PnPortCheckBoxCellPainter()
            : base()
        {
        }

        /// <summary>
        /// Overrided base method , so the checkbox will not appear in Addpartnerrow.
        /// </summary>
        protected override void DrawCenterArea()
        {
            // The row identifier must be a PnPortGridItem, or this cast throws.
            PnPortGridItem item = (PnPortGridItem)AssociatedCell.AssociatedRow.Identifier;
            // The add-partner row is recognised only by its heading text, so any row with that
            // name gets no check box.
            if (item.Name != PNFunctions.Heading_AddPartnerRow)
                base.DrawCenterArea();
        }
    }
}

/*
 * Paints a bool cell value as a 13-pixel check box in the middle of the cell's usable area.
 * OnPaint first lets the base painter prepare the Graphics. ReadCellDataToBoolean then walks from
 * the cell to its description to its content to get the value, and ControlPaint draws the box in
 * the state given by that value and the cell restriction. UpdateButtonState is a virtual hook that
 * lets subclasses change the final state; here it returns the state unchanged.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.DataBinding;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.GridControl.Plugins
{
    /// <summary>
    /// draws a checkboxctrl into the Cell
    /// </summary>
    public class CheckBoxCellPainter : CellPainter
    {
        #region Methods

        /// <summary>
        /// Returns false when the cell, its description or its content is null, or when the stored
        /// value is not a bool, so a cell without bool data paints unchecked.
        /// </summary>
        protected virtual bool ReadCellDataToBoolean()
        {
            bool cellBooleanData = false;
            try
            {
                Cell cell = this.AssociatedCell;
                if (cell != null)
                {
                    CellDescription cellDescription = cell.CellData;
                    if (cellDescription != null)
                    {
                        ObjectAttribute cellContent = cellDescription.Content;
                        if (cellContent != null)
                        {
#pragma warning disable CA1806
                            object cellData = cellContent.ReadAttribute();
#pragma warning restore CA1806
                            if (cellData is bool)
                            {
                                cellBooleanData = (bool) cellData;
                            }
                        }
                    }
                }
            }
            catch (OutOfMemoryException)
            {
                // Out-of-memory passes through as it is. Every other failure is wrapped in a
                // GridException with CellDataReadFailed.
                throw;
            }
            catch
            {
                throw new GridException("Reading the Cell data in CheckBoxCellPainter failed",
                                        GridException.ReasonID.CellDataReadFailed);
            }
            return cellBooleanData;
        }

        protected virtual ButtonState UpdateButtonState(ButtonState state)
        {
            return state;
        }

        /// <summary>
        /// Draws a checkbox into the Cell
        /// </summary>
        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            Graphics paintedGraphic = base.OnPaint(sender, e);

            // The value is read before the null check on the cell below. With no cell the helper
            // returns false and nothing is drawn.
            bool cellData = this.ReadCellDataToBoolean();
            Cell cell = AssociatedCell;
            // The bounds use (0,0) and only the usable area's size, not its X and Y. For a 40 by
            // 20 area the centre is (20,10), and with boxSpan/2 = 6 the box starts at (12,3),
            // which is 2 pixels left of and 1 pixel above a true centre.
            if (cell != null)
            {
                // the style describes drawing parameters
                Cell.CellStyles cellStyle = cell.CellStyle;
                // Width and Height of the Box needed for clough
                const int boxSpan = 13;

                // Create a Point that indicates the center of the Cell
                Point cellCenter = new Point(UsableRectangle.Width / 2, UsableRectangle.Height / 2);
                // now create a rectangle representing our Control
                Rectangle controlBounds = new Rectangle(cellCenter.X  -  boxSpan/2 - 2,
                                                        cellCenter.Y - boxSpan/2 - 1, boxSpan, boxSpan);
                // supply the State of the Control
                ButtonState checkBoxState;
                if (cellData)
                {
                    checkBoxState = ButtonState.Checked;
                }
                else
                {
                    // Zero is ButtonState.Normal, which draws an unchecked, enabled box.
                    checkBoxState = 0;
                }

                CellDescription cellDescription = cell.CellData;
                if (cellDescription != null)
                {
                    // Any restriction flag at all greys the box by adding Inactive, which can
                    // combine with Checked.
                    if (cellDescription.CellRestriction != 0)
                    {
                        checkBoxState |= ButtonState.Inactive;
                    }
                }

                // add painted graphics our to checkbox represntation
                ControlPaint.DrawCheckBox(paintedGraphic, controlBounds, UpdateButtonState(checkBoxState));
            }

            // Returns the same Graphics the base painter returned, now with the box drawn on it.
            return paintedGraphic;
        }

        /// <summary>
        /// Describes the grid this painter is attached to, or returns a fixed text when none is
        /// set.
        /// </summary>
        public override string ToString()
        {
            if (AssociatedGrid == null)
            {
                return "There is no Control instance";
            }
            return AssociatedGrid.ToString();
        }

        #endregion
    }
}

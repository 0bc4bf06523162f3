/*
 * Paints a bool cell value as a 13-pixel radio button in the middle of the usable area. OnPaint
 * lets the base painter prepare the Graphics. Only when the cell and its description exist does it
 * read the value through ReadCellDataToBoolean and draw the button with ControlPaint. The Inactive
 * restriction flag greys the button, and the virtual UpdateButtonState hook lets subclasses change
 * the final state; here it returns it unchanged.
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
    public class RadioBoxCellPainter :CellPainter
    {
        #region Methods

        /// <summary>
        /// Returns false when any link from the cell to its content is null or when the value is
        /// not a bool. Failures other than out-of-memory become a GridException.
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
                throw;
            }
            catch
            {
                throw new GridException("Reading the cell data in CheckBoxCellPainter failed", GridException.ReasonID.CellDataReadFailed);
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
            Cell cell = AssociatedCell;

            // Without a cell or a description nothing is drawn, and the value is not read at all.
            if(cell != null)
            {
                CellDescription cellDescription = cell.CellData;
                if(cellDescription != null)
                {
                    // The frame uses (0,0) and only the usable area's size. A 40 by 20 area gives
                    // the centre (20,10), and with boxSpan/2 = 6 the bounds start at (13,4), one
                    // pixel left of a true centre.
                    bool cellData=ReadCellDataToBoolean();
                    // the style describes drawing parameters
                    Cell.CellStyles cellStyle = cell.CellStyle;
                    // Width and Height of the Box needed for clough
                    const int boxSpan = 13;

                    // Create a Point that indicates the center of the Cell
                    Point cellCenter = new Point(UsableRectangle.Width / 2, UsableRectangle.Height / 2);
                    // Compute the frame. -1 added for pleasent Aesthetics
                    Rectangle controlBounds = new Rectangle(cellCenter.X - boxSpan / 2 - 1,
                                                            cellCenter.Y - boxSpan / 2, boxSpan, boxSpan);
                    // supply the State of the Control
                    ButtonState radioButtonState = cellData ? ButtonState.Checked : 0;

                    // Only the Inactive flag is tested, so other restriction flags leave the
                    // button drawn as enabled.
                    if ((cellDescription.CellRestriction & CellDescription.CellRestrictions.Inactive) == CellDescription.CellRestrictions.Inactive)
                    {
                        radioButtonState |= ButtonState.Inactive;
                    }
                    // add painted graphics our to checkbox represntation
                    ControlPaint.DrawRadioButton(paintedGraphic, controlBounds, UpdateButtonState(radioButtonState));
                }
            }

            return paintedGraphic;
        }

        /// <summary>
        /// Describes the grid this painter belongs to, or returns a fixed text when there is none.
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

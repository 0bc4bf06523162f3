using System;
using System.Drawing;
using Siemens.Automation.UI.Controls.Grid;
using System.Windows.Forms;
using Siemens.Automation.Basics.DataBinding;
using ScrollButton = System.Windows.Forms.ScrollButton;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Port
{
    /// <summary>
    /// Provides methods for painting cells of grids.For our requirement we paint the table cells by overriding the base methods of Cellpainter.
    /// </summary>
    public class PnDropDownCellPainter : CellPainter
    {
        /// <summary>
        /// Width in pixels shared by the browse button and the drop-down arrow, so both take the
        /// same strip at the right edge of the cell.
        /// </summary>
        const int m_DropDownButtonWidth = 16;

        /// <summary>
        /// Constructor for PnDropDownCellPainter
        /// </summary>
        public PnDropDownCellPainter()
            : base()
        {
        }

        /// <summary>
        /// Overrides base implementaton of OnPaint
        /// </summary>
        public override Graphics OnPaint(object sender, CellPaintEventArgs e)
        {
            return base.OnPaint(sender, e);
        }

        /// <summary>
        /// Overrides the base implementation
        /// </summary>
        protected override void DrawCenterArea()
        {
            // Without a grid there is nothing to draw, and the font and colour fallbacks below
            // read from the grid.
            if (AssociatedGrid == null)
                return;
            StringDecorator stringDecorator;
            string cellText = string.Empty;
            // Alignment depends on the value of the property Alignment in the Cell.
            Alignment textAlignment = TextAlignment;

            if (AssociatedCell != null && AssociatedCell.CellData != null)
            {
                // The cell text is the Name of the PnPortGridItem that the cell data refers to.
                PnPortGridItem item = AssociatedCell.CellData.Content.ReferringObject as PnPortGridItem;
                cellText = item.Name;
            }

            // Check whether requried values are set.
            if (cellText == null || Graphics == null)
                return;
            bool paintDropDownCellButton = false;

            // A button is painted only when the cell style carries the Combo flag. Other cells get
            // plain text.
            if (AssociatedCell != null && (AssociatedCell.CellStyle & GridCellStyles.Combo) != 0)
                paintDropDownCellButton = true;


            // The text decorator is built first so that the arrow can be attached to it as a
            // component.
            stringDecorator = SetStringDecorator(cellText, textAlignment);

            if (paintDropDownCellButton)
            {
                Decorator drawingarea = null;

                if (AssociatedCell != null && AssociatedCell.Editor != null)
                {
                    // For paiting table cells we use Combobox or button based on the requirement.
                    PnDropDownCellEditor editor = AssociatedCell.Editor as PnDropDownCellEditor;
                    if (editor != null && editor.BrowseButton)
                    {
                        // The browse button is drawn right away on its own, before the text, over
                        // the rightmost strip of the cell.
                        drawingarea = SetButtonDecorator();
                        drawingarea.DrawOperation();
                        drawingarea.DrawArea = UsableRectangle;
                    }
                    else
                    {
                        // The arrow is not drawn here. It is attached to the text decorator and
                        // drawn together with the text.
                        drawingarea = SetArrowButtonDecorator();
                        stringDecorator.SetComponent(drawingarea);
                    }
                }
            }

            stringDecorator.DrawOperation();


            // CellTipText reads this flag, so a tip can only appear once the cell has been painted
            // at least once.
            this.CellTip = stringDecorator.ShowCellTip;
        }

        /// <summary>
        /// Returns whether the CellTipText is to be shown
        /// </summary>
        public override bool CellTipText(ref string cellText)
        {
            // Text is supplied only when the last paint asked for a tip. Otherwise cellText is
            // left untouched.
            if (CellTip == true)
            {
                cellText = string.Empty;

                if (AssociatedCell?.CellData != null)
                {
                    var item = AssociatedCell.CellData.Content.ReferringObject as PnPortGridItem;
                    cellText = item.Name;
                }
            }

            return CellTip;
        }

        /// <summary>
        /// This method sets the propeties of the StringDecorator.
        /// </summary>
        /// <param name="cellText">index of column.</param>
        /// <param name="textAlignment">index of row.</param>
        /// <returns>String Decorator</returns>
        StringDecorator SetStringDecorator(string cellText, Alignment textAlignment)
        {
            StringDecorator stringDecorator = new StringDecorator();
            stringDecorator.Graphics = Graphics;
            stringDecorator.ThemeManager = ThemeManager;
            stringDecorator.TextColor = GetFontColor();
            stringDecorator.Font = GetFont();
            stringDecorator.DrawArea = UsableRectangle;
            stringDecorator.String = cellText;
            // The text sits 2 pixels closer to the left border than the theme's usual offset.
            stringDecorator.Indent = ThemeManager.ThemeMatrices.TextOffsetFromLeft - 2;
            // This changes the painter's own StringFormat, so the NoWrap flag stays set for every
            // later paint.
            StringFormat.FormatFlags |= StringFormatFlags.NoWrap;
            stringDecorator.StringFormat = StringFormat;
            stringDecorator.TextAlignment = textAlignment;
            // The baseline is measured from the top. For example, a height of 20 with 5 from the
            // bottom gives 15.
            stringDecorator.BaseLine = UsableRectangle.Height - ThemeManager.ThemeMatrices.TextBaselineFromBottom;
            stringDecorator.AssociatedCell = AssociatedCell;
            return stringDecorator;
        }

        /// <summary>
        /// This method sets the propeties of the Browse button Decorator.
        /// </summary>
        /// <returns>Button Decorator</returns>
        Decorator SetButtonDecorator()
        {
            int buttonWidth = m_DropDownButtonWidth;
            Decorator buttonDecorator = DecoratorFactory.Instance.CreateButtonDecoratorForComboBox(this);
            buttonDecorator.Graphics = Graphics;
            // If the usable right edge is at 200, the button covers x 184 to 200 at full cell
            // height.
            buttonDecorator.DrawArea = new Rectangle(UsableRectangle.Right - buttonWidth, UsableRectangle.Y, buttonWidth, UsableRectangle.Height);
            return buttonDecorator;
        }

        /// <summary>
        /// This method sets the propeties of the ArrowButton Decorator.
        /// </summary>
        /// <returns>ArrowButton Decorator</returns>
        ArrowButtonDecorator SetArrowButtonDecorator()
        {
            ArrowButtonDecorator arrowDecorator = new ArrowButtonDecorator();
            arrowDecorator.Graphics = Graphics;
            arrowDecorator.DrawArea = UsableRectangle;
            arrowDecorator.ThemeInstance = ThemeManager.ThemeColor.Theme;
            arrowDecorator.ScrollButtonType = ScrollButton.Down;
            // The arrow looks normal only when the grid is enabled and the cell has data with
            // neither the DropDown nor the ReadOnly restriction. Otherwise it is drawn pressed.
            arrowDecorator.ButtonState = AssociatedGrid.Enabled &&
                AssociatedCell.CellData != null && ((AssociatedCell.CellData.CellRestriction & CellRestrictions.DropDown) == 0 && (AssociatedCell.CellData.CellRestriction & CellRestrictions.ReadOnly) == 0) ? Automation.UI.Controls.ButtonState.Normal : Automation.UI.Controls.ButtonState.Pressed;
            arrowDecorator.ButtonWidth = m_DropDownButtonWidth;
            return arrowDecorator;
        }

        /// <summary>
        /// Get the FontColor for painting the cell.
        /// </summary>
        /// <returns></returns>
        Color GetFontColor()
        {
            // An empty colour means none was set on the painter, so the grid's colour is used.
            if (!ForeColor.IsEmpty)
                return ForeColor;
            return AssociatedGrid.ForeColor;
        }

        /// <summary>
        /// Get the Font for painting the cell.
        /// </summary>
        /// <returns></returns>
        Font GetFont()
        {
            if (Font != null)
                return Font;

            return AssociatedGrid.Font;
        }
    }
}

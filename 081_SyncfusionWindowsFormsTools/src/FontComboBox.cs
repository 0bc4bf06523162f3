using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Represents a ComboBox to display fonts.
    /// </summary>
    [ToolboxBitmap(typeof(FontComboBox), "ToolboxIcons.FontComboBox.bmp")]
    public class FontComboBox : ComboBox
    {
        #region Fields & Constructor
        /// <summary>
        /// Represents the item's maximum width.
        /// </summary>
        private int maxItemWidth = 0;

        /// <summary>
        /// Initializes a new instance of the <see cref="FontComboBox"/> class.
        /// </summary>
        public FontComboBox()
            : base()
        {
            // OwnerDrawVariable routes every item through OnMeasureItem and OnDrawItem, so rows
            // can differ in height and show their own typeface.
            DrawMode = DrawMode.OwnerDrawVariable;
            base.Sorted = false;
            // DropDownList allows only a listed font to be chosen, never typed text.
            base.DropDownStyle = ComboBoxStyle.DropDownList;
            // The list is filled on construction; Items is hidden from designer serialization so
            // the form is not saved with this machine's fonts.
            this.Fill();
        }
        #endregion

        #region Properties
        /// <summary>
        /// Gets a collection of items in the combobox
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ComboBox.ObjectCollection Items
        {
            get
            {
                return base.Items;
            }
        }
        #endregion

        #region Methods

        /// <summary>
        /// Adds the fonts into the combobox.
        /// </summary>
        public void Fill()
        {
            // Clearing first lets Fill be called again to refresh without duplicating names.
            this.Items.Clear();
            foreach (FontFamily fnt in FontFamily.Families)
            {
                // Families without a regular style are left out.
                if (fnt.IsStyleAvailable(FontStyle.Regular))
                {
                    this.Items.Add(fnt.Name);
                }
            }
        }
        #endregion

        #region Overrides
        /// <summary>
        /// Raises the <see cref="ComboBox.MeasureItem"/> event and measures the item's geometry in owner-drawn ComboBox.
        /// </summary>
        /// <param name="e">A <see cref="MeasureItemEventArgs"/> that contains the event data</param>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                string strFont = this.Items[e.Index].ToString();
                Graphics g = this.CreateGraphics();
                Font measureFont = FontUtil.CreateFont(strFont, 10);
                // Each row is measured in its own typeface at size 10 and capped at 20 pixels
                // high; the width feeds maxItemWidth for the drop-down.
                e.ItemHeight = (int)g.MeasureString(strFont, measureFont).Height;
                int width = (int)g.MeasureString(strFont, measureFont).Width;
                measureFont.Dispose();
                g.Dispose();
                if (width > maxItemWidth)
                {
                    maxItemWidth = width;
                }
                if (e.ItemHeight > 20)
                {
                    e.ItemHeight = 20;
                }
            }

            base.OnMeasureItem(e);
        }

        /// <summary>
        /// Raises the <see cref="ComboBox.DrawItem"/> event or draws the item in owner-drawn ComboBox.
        /// </summary>
        /// <param name="e">A <see cref="DrawItemEventArgs"/> that contains the event data</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                string strFont = Items[e.Index].ToString();

                Font font = FontUtil.CreateFont(strFont, 10);

                Font defFont = FontUtil.CreateFont("Arial", 10);

                Color bcolor = this.BackColor;
                Color fcolor = this.ForeColor;
                if ((e.State & DrawItemState.Selected) > 0)
                {
                    bcolor = SystemColors.Highlight;
                    fcolor = SystemColors.HighlightText;
                }

                using (SolidBrush backBrush = new SolidBrush(bcolor))
                using (SolidBrush foreBrush = new SolidBrush(fcolor))
                {
                    e.Graphics.FillRectangle(backBrush, e.Bounds.X,
                        e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                    e.Graphics.DrawString(strFont, font, foreBrush,
                                          e.Bounds.X, e.Bounds.Y);
                }
                font.Dispose();
                defFont.Dispose();
            }

            base.OnDrawItem(e);
        }

        /// <summary>
        /// Raises the <see cref="ComboBox.DropDown"/> event.
        /// </summary>
        /// <param name="e">A <see cref="EventArgs"/> that contains the event data.</param>
        protected override void OnDropDown(EventArgs e)
        {
            // The drop-down widens to the widest measured name plus 5 pixels, e.g. 180 becomes
            // 185.
            this.DropDownWidth = this.maxItemWidth + 5;
            base.OnDropDown(e);
        }
        #endregion

    }//class
}//namespace

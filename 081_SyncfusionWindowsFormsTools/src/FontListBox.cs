using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Syncfusion.Drawing;

namespace Syncfusion.Windows.Forms.Tools
{
    /// <summary>
    /// Represents a ListBox to display fonts.
    /// </summary>
    [ToolboxBitmap(typeof(FontListBox), "ToolboxIcons.FontListBox.bmp")]
    public class FontListBox : ListBox
    {
        #region Constructor
        /// <summary>
        ///  Initializes a new instance of the <see cref="FontListBox"/> class.
        /// </summary>
        public FontListBox()
            : base()
        {
            // Variable owner draw lets each row be measured and drawn in its own typeface.
            base.DrawMode = DrawMode.OwnerDrawVariable;
            base.Sorted = false;
            // Filled on construction; Items is hidden from designer serialization so installed
            // fonts are not saved into the form.
            this.Fill();
        } 
        #endregion

        #region Properties
        /// <summary>
        /// Gets a collection of items in the combobox
        /// </summary>
        [DesignerSerializationVisibility(DesignerSerializationVisibility.Hidden)]
        public new ListBox.ObjectCollection Items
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
            // Clearing first makes repeated Fill calls refresh instead of duplicating names;
            // families without a regular style are skipped.
            this.Items.Clear();
            foreach (FontFamily fnt in FontFamily.Families)
            {
                if (fnt.IsStyleAvailable(FontStyle.Regular))
                {
                    this.Items.Add(fnt.Name);
                }
            }
        }

        #endregion

        #region Overrides
        /// <summary>
        /// Raises the <see cref="ListBox.MeasureItem"/> event and measures the item's geometry in owner-drawn ListBox.
        /// </summary>
        /// <param name="e">A <see cref="MeasureItemEventArgs"/> that contains the event data</param>
        protected override void OnMeasureItem(MeasureItemEventArgs e)
        {
            // A negative index has no item and goes straight to base.
            if (e.Index >= 0)
            {
                string strItem = Items[e.Index].ToString();

                using (Graphics g = this.CreateGraphics())
                using (Font font = FontUtil.CreateFont(strItem, 10))
                {
                // Height comes from the name measured in its own font at size 10, capped at 20
                // pixels, e.g. 27 becomes 20.
                e.ItemHeight = (int)g.MeasureString(strItem, font).Height;
                }
                if (e.ItemHeight > 20)
                {
                    e.ItemHeight = 20;
                }
            }

            base.OnMeasureItem(e);
        }

        /// <summary>
        /// Raises the <see cref="ListBox.DrawItem"/> event or draws the item in owner-drawn ListBox.
        /// </summary>
        /// <param name="e">A <see cref="DrawItemEventArgs"/> that contains the event data</param>
        protected override void OnDrawItem(DrawItemEventArgs e)
        {
            if (e.Index >= 0)
            {
                string strItem = Items[e.Index].ToString();

                using (Font font = FontUtil.CreateFont(strItem, 10))
                using (Font defFont = FontUtil.CreateFont("Arial", 10))
                {

                Color bcolor = this.BackColor;
                Color fcolor = this.ForeColor;
                // Selected rows use the system highlight colors; others use the control's colors.
                if ((e.State & DrawItemState.Selected) > 0)
                {
                    bcolor = SystemColors.Highlight;
                    fcolor = SystemColors.HighlightText;
                }

                using (SolidBrush bbrush = new SolidBrush(bcolor))
                using (SolidBrush fbrush = new SolidBrush(fcolor))
                {
                    e.Graphics.FillRectangle(bbrush, e.Bounds.X,
                        e.Bounds.Y, e.Bounds.Width, e.Bounds.Height);
                    e.Graphics.DrawString(strItem, font, fbrush,
                                          e.Bounds.X, e.Bounds.Y);
                }
                }
            }

            base.OnDrawItem(e);
        }

        #endregion


    }//c
}//n

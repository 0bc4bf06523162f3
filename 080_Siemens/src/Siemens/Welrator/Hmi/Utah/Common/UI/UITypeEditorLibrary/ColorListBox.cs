/*
 * Draws each list entry as a color swatch followed by its text, where each entry is a color name
 * string. ColorArray fills the items, and every item repaint goes from OnDrawItem to
 * DrawListBoxItem. That method maps the text to a color with Color.FromName and paints the
 * background, swatch, outline and label in that order.
 */
using System;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Welrator.Hmi.Utah.SystemDiagnosis;

namespace Siemens.Welrator.Hmi.Utah.Common.UI.UITypeEditorLibrary
{
    public class ColorListBox : System.Windows.Forms.ListBox
    {
        private string[] colorArray;

        public ColorListBox() : base()
        {
            this.DrawMode = System.Windows.Forms.DrawMode.OwnerDrawFixed;
            //Si la hauteur de la ligne est trop petite, on augmente un peu
            //celle des couleurs par défaut
            this.ItemHeight = this.ItemHeight + 1;
        }

        public string[] ColorArray
        {
            get { return this.colorArray; }
            set 
            { 
                // Items are appended rather than replaced, so assigning a second array leaves the
                // first array's names in the list as well.
                this.colorArray = value;
                this.Items.AddRange(value);
            }
        }

        //De la classe ListBox
        protected override void OnDrawItem(DrawItemEventArgs e) 
        {
            Graphics g = e.Graphics;
            Rectangle rect = e.Bounds;
            bool selected = (e.State & DrawItemState.Selected) > 0;
            bool editSel = (e.State & DrawItemState.ComboBoxEdit) > 0;

            // An index of -1 means there is no item to draw, so nothing is painted.
            if (e.Index != -1)
            {
                DrawListBoxItem(g,rect,e.Index,selected,editSel);
            }

        }

        private void DrawListBoxItem(Graphics g, Rectangle bounds, int Index, bool selected, bool editSel)
        {

            if (Index != -1)
            {

                if ((selected) && (!editSel))
                {
                    g.FillRectangle(SystemBrushes.Highlight, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
                }
                else
                {
                    g.FillRectangle(SystemBrushes.Window, bounds.Left, bounds.Top, bounds.Width, bounds.Height);
                }

                // The cast requires every item to be a string; any other item type throws here.
                string itemText = (string)this.Items[Index];

                Color color = Color.FromName(itemText);

                Brush textBrush;

                if (selected)
                {
                    textBrush = SystemBrushes.HighlightText;
                }
                else
                {
                    textBrush = SystemBrushes.MenuText;
                }
                using (SolidBrush swatchBrush = new SolidBrush(color))
                {
                    // The swatch is 20 px wide and inset 2 px. The 21 px wide outline starting 1
                    // px in frames it, and the text starts at 28 px so it clears both.
                    g.FillRectangle(swatchBrush, bounds.Left + 2, bounds.Top + 2, 20, bounds.Height - 4);
                }

                Pen penBlack = Pens.Black;
                g.DrawRectangle(penBlack, new Rectangle(bounds.Left + 1, bounds.Top + 1, 21, bounds.Height - 3));

                g.DrawString(itemText, System.Windows.Forms.SystemInformation.MenuFont, textBrush, new Point(bounds.Left + 28, bounds.Top));

            }
        }
    }
}

// Stand-in for the host framework: Siemens.Automation.UI.Controls class DefaultListBoxItemRenderer, the owner drawing of a
// list box item: where its icon and text go (after the list box measurements) and its text drawn in the list box's font;
// a derived renderer changes the text or its place.
using System;
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class DefaultListBoxItemRenderer
    {
        public IListBoxMeasurements ListBoxMeasurements { get; set; }

        /// <summary>How many pixels the control's font is higher than the default font.</summary>
        protected int CalculateFontHeightDeviationToDefaultFont(Control control, ListBoxDrawItemHint hint, Graphics graphics, object item)
        {
            return (int)Math.Round(control.Font.GetHeight(graphics) - SystemFonts.DefaultFont.GetHeight(graphics));
        }

        /// <summary>The place of the item's icon: at the icon offset, as wide and high as an icon.</summary>
        protected Rectangle CalculateImageRectangle(Control control, ListBoxDrawItemHint hint, DrawItemEventArgs e, IListBoxMeasurements listboxMeasurements, int fontHeightDeviation)
        {
            int top = e.Bounds.Top + Math.Max(0, (e.Bounds.Height - listboxMeasurements.IconWidth) / 2);
            return new Rectangle(e.Bounds.Left + listboxMeasurements.LeftIconOffset, top, listboxMeasurements.IconWidth, listboxMeasurements.IconWidth);
        }

        /// <summary>The place of the item's text: from the text offset to the right edge of the item.</summary>
        protected virtual Rectangle CalculateTextRectangle(Control control, ListBoxDrawItemHint hint, DrawItemEventArgs e, object item, IListBoxMeasurements listboxMeasurements, int fontHeightDeviation)
        {
            int left = e.Bounds.Left + listboxMeasurements.LeftTextOffsetWithIcon;
            return new Rectangle(left, e.Bounds.Top, Math.Max(0, e.Bounds.Right - left), e.Bounds.Height + Math.Max(0, fontHeightDeviation));
        }

        /// <summary>Draws the item's text in the list box's font.</summary>
        protected virtual void DrawText(System.Windows.Forms.ListBox listbox, ListBoxDrawItemHint hint, DrawItemEventArgs e, object item, Rectangle destinationRectangle)
        {
            using (StringFormat stringFormat = new StringFormat(StringFormat.GenericTypographic))
            {
                stringFormat.FormatFlags = StringFormatFlags.NoWrap;
                stringFormat.Trimming = StringTrimming.EllipsisCharacter;
                DrawText(listbox, hint, e, item, destinationRectangle, listbox.Font, stringFormat);
            }
        }

        /// <summary>Draws the item's text in the font and format.</summary>
        protected void DrawText(System.Windows.Forms.ListBox listbox, ListBoxDrawItemHint hint, DrawItemEventArgs e, object item, Rectangle destinationRectangle, Font font, StringFormat stringFormat)
        {
            using (Brush brush = new SolidBrush(e.ForeColor))
            {
                e.Graphics.DrawString(listbox.GetItemText(item), font, brush, destinationRectangle, stringFormat);
            }
        }
    }
}

// Stands in for the host framework's Siemens.Automation.UI.Controls control ComboBox, as the PLC languages name it.
using System.Drawing;
using System.Windows.Forms;

namespace Siemens.Automation.UI.Controls
{
    public class ComboBox : System.Windows.Forms.ComboBox
    {
        /// <summary>Whether typed text is completed from the items.</summary>
        public bool IsAutoCompleteSupported { get; set; } = true;

        /// <summary>Whether the combo box only shows its value: the user can't type or choose another.</summary>
        public bool ReadOnly { get; set; }

        public ComboBoxDropDownListWidth ComoBoxDropDownListWidth { get; set; }

        public bool DisplayContextMenu { get; set; }

        /// <summary>Whether the combo box reacts to the mouse resting over it (the designer sets it off).</summary>
        public new bool MouseHover { get; set; }

        public ImageList ImageList { get; set; }


        /// <summary>Whether the items show the icons of <see cref="ImageList"/>.</summary>

        public bool DisplayIcons { get; set; }

        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageText { get; set; }

        /// <summary>The text shown while nothing is chosen (with ShowPromptText).</summary>
        public string PromptText { get; set; }

        public bool ShowPromptText { get; set; }

        public string UnitText { get; set; }

        public bool ShowUnitText { get; set; }

        /// <summary>The indexes of the items a separator line is drawn after.</summary>
        public System.Collections.Generic.IList<int> SeparatorsList { get; set; }

        /// <summary>Shows the image of the image list at imageIndex before the item at itemIndex; the stand-in draws no item images.</summary>
        public void AddImageToItem(int imageIndex, int itemIndex)
        {
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            if (ReadOnly)
                e.Handled = true;
            base.OnKeyPress(e);
        }

        protected override void OnDropDown(System.EventArgs e)
        {
            if (ReadOnly)
                DroppedDown = false;
            base.OnDropDown(e);
        }

        /// <summary>Paints one item (in the open list or the edit portion): background, icon and text.</summary>
        protected virtual void PaintComboBoxItem(Graphics graphics, Rectangle bounds, int index, bool selected, bool editSelection, Font font, string text, int textOffset, Color textColor, Color backColor, bool isDroppedDown, bool displayIcons, Image image, Rectangle textBounds, Rectangle selectionBounds)
        {
            using (var background = new SolidBrush(backColor))
            {
                graphics.FillRectangle(background, bounds);
            }
            if (displayIcons && image != null)
            {
                graphics.DrawImage(image, bounds.Left, bounds.Top + (bounds.Height - image.Height) / 2);
            }
            TextRenderer.DrawText(graphics, text, font, new Rectangle(textBounds.Left + textOffset, textBounds.Top, textBounds.Width - textOffset, textBounds.Height), textColor, TextFormatFlags.VerticalCenter | TextFormatFlags.Left);
        }
    }
}

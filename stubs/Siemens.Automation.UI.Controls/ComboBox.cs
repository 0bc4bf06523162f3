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

        private bool m_DisplayContextMenu = true;

        /// <summary>Whether a right click shows the context menu; without it the combo box shows an empty one (none).</summary>
        public bool DisplayContextMenu
        {
            get { return m_DisplayContextMenu; }
            set
            {
                m_DisplayContextMenu = value;
                ContextMenu = value ? null : new ContextMenu();
            }
        }

        /// <summary>Whether the items show the icons of <see cref="ImageList"/>.</summary>
        public bool DisplayIcons { get; set; }

        /// <summary>The items' icons, by item index.</summary>
        public ImageList ImageList { get; set; }

        /// <summary>The indices of the items after which a separator line is drawn.</summary>
        public System.Collections.Generic.List<int> SeparatorsList { get; } = new System.Collections.Generic.List<int>();

        public ComboBoxDropDownListWidth ComoBoxDropDownListWidth { get; set; }

        /// <summary>The text shown while nothing is chosen, if <see cref="ShowPromptText"/>.</summary>
        public string PromptText { get; set; }

        public bool ShowPromptText { get; set; }

        /// <summary>The unit shown after the value, if <see cref="ShowUnitText"/>.</summary>
        public string UnitText { get; set; }

        public bool ShowUnitText { get; set; }

        private Siemens.Automation.Basics.MultiLanguageString m_MultiLanguageText;

        /// <summary>The text in all languages; setting it shows it as the control's text.</summary>
        public Siemens.Automation.Basics.MultiLanguageString MultiLanguageText
        {
            get { return m_MultiLanguageText; }
            set
            {
                m_MultiLanguageText = value;
                Text = value?.ToString() ?? string.Empty;
            }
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

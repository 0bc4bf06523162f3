/*
 * A combo box that, while its list is open, draws each item that is an ISelectableInstance by its
 * DisplayName instead of the text passed in, and paints every item in the theme's font color. Each
 * key press first decides whether auto completion is active: with AutoCompleteOnlyOnDropdown set,
 * completion works only while the list is dropped down.
 */
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.UI.Controls;
using Siemens.Automation.UI.Theming;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Services.CallHandling
{
    internal class InstanceNameCombobox : Siemens.Automation.UI.Controls.ComboBox
    {
        public bool AutoCompleteOnlyOnDropdown { get; set; }
        protected override void PaintComboBoxItem(Graphics graphics, Rectangle bounds, int index, bool selected, bool editSelection, Font font, string text, int textOffset, Color textColor, Color backColor, bool isDroppedDown, bool displayIcons, Image image, Rectangle textBounds, Rectangle selectionBounds)
        {
            // Only the open list is affected; the closed edit part keeps the text the base
            // supplies.
            if (isDroppedDown) //do not consider Selected/editSelection here
            {
                var selectableInstance = Items[index] as ISelectableInstance;
                if (selectableInstance != null)
                {
                    text = selectableInstance.DisplayName;
                }
            }
            // Replaces whatever color the base passed, including the one for selected items.
            textColor = ThemeManager.Instance.GetTheme().Color.Font;
            base.PaintComboBoxItem(graphics, bounds, index, selected, editSelection, font, text, textOffset, textColor, backColor, isDroppedDown, displayIcons, image, textBounds, selectionBounds);
        }

        protected override void OnKeyPress(KeyPressEventArgs e)
        {
            // Recomputed on every key press, so opening or closing the list takes effect at the
            // next key.
            IsAutoCompleteSupported = !AutoCompleteOnlyOnDropdown || DroppedDown;
            base.OnKeyPress(e);
        }
    }
}

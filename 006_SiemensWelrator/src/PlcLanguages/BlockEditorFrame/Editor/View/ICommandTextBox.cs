/*
 * Defines a windowless text box element that sits in a UIElement tree. It exposes its text,
 * selection, prompt, border, multiline and read-only settings, and can activate itself or pass the
 * selection to a neighbouring element.
 */
using System.Drawing;
using Siemens.Automation.Basics;
using Siemens.Automation.UI.Controls.NCPaintSupport;
using Siemens.Automation.UI.Controls.WindowlessFramework;
using Siemens.Automation.UI.Controls.NCPaintSupport;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The command text box of the PLC languages (implemented by CollapsableTextBoxElement, CommandTextBoxElement).
    /// </summary>
    public interface ICommandTextBox : ITextBoxElement
    {
        string AccessibleName { get; set; }

        UIElement Parent { get; }

        void Activate();

        Color BorderColor { get; set; }

        MultiLanguageString PromptText { get; set; }

        /// <summary>
        /// The forward flag sets the direction; false moves backwards from the given element.
        /// </summary>
        bool SelectNextUIElement(UIElement uiElt, bool forward);

        string SelectedText { get; set; }

        bool ShowPromptText { get; set; }

        string Text { get; set; }

        BorderWidth BorderWidth { get; set; }

        bool Multiline { get; set; }

        bool ReadOnly { get; set; }

        int SelectionStart { get; set; }

        int SelectionLength { get; set; }

        /// <summary>
        /// The type is written with its full name because this file imports no System namespace.
        /// </summary>
        event System.EventHandler<PageScrollEventArgs> PageScroll;
    }
}

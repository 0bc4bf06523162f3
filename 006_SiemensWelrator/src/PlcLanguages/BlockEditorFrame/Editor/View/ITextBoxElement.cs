using System.ComponentModel;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// provides basic operations for common WinForm text boxes
    /// </summary>
    public interface ITextBoxElement : IUIControl
    {
        /// <summary>
        /// gets/sets the texts content
        /// </summary>
        string Text { get; set; }

        /// <summary>
        /// gets/sets the font of the text box
        /// </summary>
        Font Font { get; set; }

        /// <summary>
        /// gets/sets selection start index
        /// </summary>
        int SelectionStart { get; set; }

        /// <summary>
        /// gets/sets selection end index
        /// </summary>
        int SelectionLength { get; set; }

        /// <summary>
        /// returns true, if text is multiline
        /// </summary>
        bool Multiline { get; set; }

        /// <summary>
        /// Occurs when size changes
        /// </summary>
        event System.EventHandler SizeChanged;
    }
}

using System;
using System.ComponentModel;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// this is the interface for the tag comment control.
    /// </summary>
    public interface ITagCommentControl : IUIControl
    {
        /// <summary>
        /// is true if the tag comment control is in collapsed mode or false if it is in expanded mode.
        /// </summary>
        bool Collapsed { get; set; }

        /// <summary>
        /// is the grids background color.
        /// </summary>
        Color GridBackColor { get; set; }

        /// <summary>
        /// is the grids grid color.
        /// </summary>
        Color GridColor { get; set; }

        /// <summary>
        /// is the default fore color.
        /// </summary>
        Color ForeColor { get; set; }

        /// <summary>
        /// is the color of the beauty line.
        /// </summary>
        Color BeautyLineColor { get; set; }

        /// <summary>
        /// is the fail safety color.
        /// </summary>
        Color FailsafeColor { get; set; }

        /// <summary>
        /// is the dummy text color.
        /// </summary>
        Color DummyTextColor { get; set; }

        /// <summary>
        /// is the font to use.
        /// </summary>
        Font Font { get; set; }

        /// <summary>
        /// is the address color.
        /// </summary>
        Color AdressColor { get; set; }

        /// <summary>
        /// initializes the tag comment control.
        /// </summary>
        void Initialize();

        /// <summary>
        /// this event is raised when the collapsed property is changed. The bool value contains the value of the collapsed 
        /// property.
        /// </summary>
        event EventHandler<bool> CollapsedChanged;
    }
}

using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame
{
    /// <summary>
    /// Provides common functionality for editor frame controls. e.g. FLG, STL, BRIVOBEX
    /// Use it to avoid dependencies on neighbour layers.
    /// </summary>
    public interface ILanguageControl : ILanguageComponent
    {
        /// <summary>
        /// Raised after the control has been resized.
        /// </summary>
        event ControlResizedEventHandler ControlResized;
        bool ReadOnly { get; set; }
        void PositCaret(Point newPosition);
        string TargetContext { get; set; }
        /// <summary>
        /// Returns the ident that currently has the focus.
        /// </summary>
        int GetFocusedIdent();
    }
}

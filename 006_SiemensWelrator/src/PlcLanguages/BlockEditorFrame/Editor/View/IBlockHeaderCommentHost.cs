using System;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The host control of a block header comment (implemented by BlockHeaderCommentHost): its size changes
    /// and its screen coordinates.
    /// </summary>
    public interface IBlockHeaderCommentHost
    {
        event EventHandler SizeChanged;

        Rectangle RectangleToScreen(Rectangle rect);
    }
}

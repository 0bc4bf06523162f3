using System;
using System.Drawing;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The host control of a block header comment (implemented by BlockHeaderCommentHost): its size changes
    /// and its screen coordinates.
    /// </summary>
    public interface IBlockHeaderCommentHost : IUIControl
    {
        event EventHandler SizeChanged;

        Rectangle RectangleToScreen(Rectangle rect);

        /// <summary>The text box the comment is edited in.</summary>
        ICollapsableTextBox CommentTextBox { get; }

        /// <summary>The host as the element it is drawn as.</summary>
        object Instance { get; }

        string Text { get; set; }

        Rectangle Bounds { get; }

        Size Size { get; set; }

        int Height { get; set; }

        bool Focus();

        void SetCommentText(string comment);
    }
}

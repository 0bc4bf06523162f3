/*
 * Defines the text box in which a block header comment is edited (see
 * IBlockHeaderCommentHost.CommentTextBox). It carries the current text, an OldText copy and a
 * Modified flag, a multilingual prompt, selection, read-only state and geometry. Its events report
 * focus, size, dragging, keys, mouse moves over the inner box, text changes and page scrolling.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.PlcLanguages.BlockEditorFrame.Editor.View
{
    /// <summary>
    /// The collapsable text box of the PLC languages (named by BlockHeaderCommentHost, BlockHeaderPaletteElement, CollapsableTextBoxElement).
    /// </summary>
    public interface ICollapsableTextBox
    {
        string Text { get; set; }

        string OldText { get; set; }

        bool Modified { get; set; }

        bool ReadOnly { get; set; }

        MultiLanguageString PromptText { get; set; }

        int SelectionStart { get; set; }

        int SelectionLength { get; set; }

        Point Location { get; set; }

        Size Size { get; set; }

        int Width { get; set; }

        int Height { get; set; }

        bool Focus();

        void Invalidate();

        void ForceVisible();

        void PositCaret(Point newPosition);

        event EventHandler GotFocus;

        event EventHandler SizeChanged;

        event DragEventHandler DragOver;

        event KeyEventHandler KeyDown;

        event MouseEventHandler ContainedTextBoxMouseMove;

        /// <summary>
        /// The handler receives CancelEventArgs, so a subscriber can set Cancel to refuse the
        /// pending text change.
        /// </summary>
        event CancelEventHandler TextChanging;

        event EventHandler TextValidated;

        /// <summary>
        /// This uses the same PageScrollEventArgs as ICommandTextBox.PageScroll.
        /// </summary>
        event EventHandler<PageScrollEventArgs> PageScroll;
    }
}

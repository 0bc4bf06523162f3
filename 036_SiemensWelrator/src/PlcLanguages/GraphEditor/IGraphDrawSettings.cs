using System.Drawing;
using Siemens.Welrator.PlcLanguages.BlockEditorFrame;

namespace Siemens.Welrator.PlcLanguages.GraphEditor
{
    /// <summary>
    /// Colours, pens and brushes for drawing the graph editor, each pen or brush paired with a
    /// colour.
    /// </summary>
    public interface IGraphDrawSettings : IDrawSettings
    {
        /// <summary>
        /// Framecolor of the selektion box for monitoring.
        /// </summary>
        Color SelectionBoxFrameColor { get; }

        /// <summary>
        /// Forecolor of the interior complement rectangle.
        /// </summary>
        Color SelectionBoxInsideColor { get; }

        /// <summary>
        /// Color of all jumplines.
        /// </summary>
        Color JumpLineColor { get; }

        /// <summary>
        /// Color of connectable branches
        /// </summary>
        Color ConnectableBranchColor { get; }

        /// <summary>
        /// Color of not connectable branches
        /// </summary>
        Color NotConnectableBranchColor { get; }

        /// <summary>
        /// Gets the Brush for the interior complement rectangle.
        /// </summary>
        Brush SelectionBoxInsideBrush { get; }

        /// <summary>
        /// Gets the Pen for the selection box for monitoring.
        /// </summary>
        Pen SelectionBoxFramePen { get; }

        /// <summary>
        /// Gets the Pen for the jumpline drawing.
        /// </summary>
        Pen JumpLinePen { get; }

        /// <summary>
        /// The wire pen when showing online connected branches. (eg. not permitted branches)
        /// </summary>
        Pen ConnectableBranchPen { get; }

        /// <summary>
        /// The wire pen when showing online connected branches. (ie. permitted branches)
        /// </summary>
        Pen NotConnectableBranchPen { get; }
    }
}

// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLITextView, as the PLC languages name it: a text view over a PL tree.
using System.Drawing;
using System.Windows.Forms;
using Siemens.Automation.CommonServices.TextEditor.View;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLITextView
    {
        int Width { get; }

        Cursor Cursor { get; set; }

        /// <summary>The height of a line's text and of a line with its spacing, in pixels.</summary>
        int LineHeightPX { get; }

        int LineHeightTotalPX { get; }

        /// <summary>The size of one character, in pixels.</summary>
        Size CharSizePX { get; }

        float ScaleFactor { get; }

        /// <summary>The first shown column and visible line, and how many the view shows.</summary>
        Point VisibleLocationRC { get; }

        Size VisibleSizeRC { get; }

        Point CaretPositionRC { get; }

        bool HasActiveCursorLine { get; }

        Color ActiveCursorLineColor { get; }

        bool CompareMode { get; }

        IPLICaretHandler CaretHandler { get; }

        SelectionHandling SelectionHandler { get; }

        PLIDrawSettings DrawSettings { get; }

        OverlayManager OverlayManager { get; }

        PLIViewLogic ViewLogic { get; }

        IPLIMergeSupport MergeSupport { get; }

        ICommandProcessor CommandProcessor { get; }

        ICommandTarget CommandTarget { get; }

        void HandleResizeMode(bool resizing);

        void Invalidate();

        void Invalidate(Rectangle rectangle);

        Graphics CreateGraphics();
    }
}

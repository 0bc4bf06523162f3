// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLICaretHandler: the
// caret of a text editor; tells when it moved.
using System;
using System.Drawing;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLICaretHandler
    {
        event EventHandler<PLICaretEventArgs> CaretMoved;

        /// <summary>The caret's column and visible line.</summary>
        Point CaretPositionRC { get; set; }

        /// <summary>The node and offset the caret stands at.</summary>
        ChangeNode CaretRangeNode { get; }

        /// <summary>The pixel position of a column and visible line.</summary>
        Point VirtualRCToPX(Point positionRC);

        void AdjustCaret();

        void CenterVisibleAreaToCaret();

        void SetCaretToLine(int visibleLineNo);
    }
}

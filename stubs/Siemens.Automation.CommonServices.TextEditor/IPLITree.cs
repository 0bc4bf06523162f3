// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IPLITree, as the PLC languages name it: the tree of nodes a text view shows.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IPLITree
    {
        /// <summary>The number of lines the view can show (folded lines left out).</summary>
        int MaxVisibleLines { get; }

        /// <summary>The line of the text that is shown as the given visible line.</summary>
        int GetLogicalLineNo(int visibleLineNo);

        /// <summary>The visible line that shows the given line of the text.</summary>
        int GetVisibleLineNo(int logicalLineNo);

        IPLINode FirstVisibleNodeOfLine(int visibleLineNo);

        IPLINode LastVisibleNodeOfLine(int visibleLineNo);

        /// <summary>The column (from 0) of the position at the offset in the node, on the node's line.</summary>
        int LinePosOfElement(IPLINode node, int offset);

        /// <summary>The first node of the text.</summary>
        IPLINode Root { get; }

        /// <summary>Makes the positions in the tree for rows and columns of its text.</summary>
        IChangeNodeFactory ChangeNodeFactory { get; }

        /// <summary>The tree written as XML.</summary>
        string XML { get; }

        /// <summary>The visible line nearest to the given one that shows content (gaps left out).</summary>
        int GetActiveVisibleLine(int visibleLineNo, bool upwards);

        /// <summary>The first breakpoint node on the visible line; null for none.</summary>
        IPLINode GetBreakpointOfLine(int visibleLineNo, bool visibleOnly);

        /// <summary>The breakpoint node after the given one on its line; null for none.</summary>
        IPLINode GetNextBreakpointOfLine(IPLINode breakpointNode, bool visibleOnly);

        /// <summary>The node of the language element with the id, searched from the start node (the root when null).</summary>
        IPLINode GetNodeFromUID(int uId, IPLINode startNode, bool visibleOnly);

        /// <summary>The row and column of the node position; the position of the line's start goes to lineStart.</summary>
        System.Drawing.Point GetPositionRCFromRangeNode(ChangeNode rangeNode, bool visibleOnly, ref ChangeNode lineStart);
    }
}

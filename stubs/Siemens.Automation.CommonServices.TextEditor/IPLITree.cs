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
    }
}

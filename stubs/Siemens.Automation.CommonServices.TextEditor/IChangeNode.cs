// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor interface IChangeNode, as the PLC languages name it:
// a position in the text tree of an editor, where a change starts or ends.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public interface IChangeNode
    {
        /// <summary>The node of the position.</summary>
        IPLINode Node { get; }

        /// <summary>The offset of the position in the node's text.</summary>
        int NodeOffset { get; }
    }
}

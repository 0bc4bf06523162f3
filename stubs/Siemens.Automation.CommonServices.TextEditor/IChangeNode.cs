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

        /// <summary>Whether the position is at the end of its node's text.</summary>
        bool IsAtEndOfNode { get; }

        /// <summary>Less than 0 where the position comes before the other, 0 at the same place, more than 0 after it.</summary>
        int CompareTo(IChangeNode other);

        /// <summary>The node edited after the position's node; null at the end.</summary>
        IPLINode NextEditNode();

        /// <summary>The node edited before the position's node; null at the start.</summary>
        IPLINode PrevEditNode();
    }
}

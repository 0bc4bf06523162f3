// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class ChangeNode, as the PLC languages name it:
// a position in the text tree of an editor.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class ChangeNode : IChangeNode
    {
        public ChangeNode()
        {
        }

        /// <summary>A position at the given one.</summary>
        public ChangeNode(IChangeNode node, ChangeNodeOrientation orientation, ChangeNodeGranularity granularity)
        {
            Node = node?.Node;
            NodeOffset = node?.NodeOffset ?? 0;
        }

        /// <summary>The position at the offset in the node.</summary>
        public ChangeNode(IPLINode node, int nodeOffset, ChangeNodeOrientation orientation, ChangeNodeGranularity granularity)
        {
            Node = node;
            NodeOffset = nodeOffset;
        }

        public IPLINode Node { get; set; }

        public int NodeOffset { get; set; }

        public bool IsAtEndOfNode => Node != null && NodeOffset >= Node.TextLength;

        public IPLINode NextEditNode() => Node?.NextEditNode();

        public IPLINode PrevEditNode() => Node?.PrevEditNode();

        /// <summary>Compares by line, then (on one line) by the order of the nodes, then by the offset in the node.</summary>
        public int CompareTo(IChangeNode other)
        {
            if (other?.Node == null || Node == null)
            {
                return (Node == null ? 0 : 1) - (other?.Node == null ? 0 : 1);
            }
            if (Node.LineNumber != other.Node.LineNumber)
            {
                return Node.LineNumber.CompareTo(other.Node.LineNumber);
            }
            if (!Equals(Node, other.Node))
            {
                for (IPLINode next = Node.NextEditNode(); next != null && next.LineNumber == Node.LineNumber; next = next.NextEditNode())
                {
                    if (Equals(next, other.Node))
                    {
                        return -1;
                    }
                }
                return 1;
            }
            return NodeOffset.CompareTo(other.NodeOffset);
        }
    }
}

// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class ChangeRange, as the PLC languages name it:
// a range of the text tree of an editor, from a start node to an end node, e.g. a selection or the target of an edit.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class ChangeRange
    {
        public ChangeRange(IChangeNode startNode, IChangeNode endNode, ChangeNodeGranularity granularity)
        {
            StartNode = startNode;
            EndNode = endNode;
            Granularity = granularity;
        }

        /// <summary>
        /// A copy of the given range.
        /// </summary>
        public ChangeRange(ChangeRange range, bool copy)
            : this(range.StartNode, range.EndNode, range.Granularity)
        {
        }

        /// <summary>
        /// A range over the nodes of the given range, in the given granularity.
        /// </summary>
        public ChangeRange(ChangeRange range, bool copyBeginningNode, bool copyEndingNode,
            ChangeNodeOrientation beginningOrientation, ChangeNodeOrientation endingOrientation, ChangeNodeGranularity granularity)
            : this(range.StartNode, range.EndNode, granularity)
        {
        }

        public IChangeNode StartNode { get; }

        public IChangeNode EndNode { get; }

        public ChangeNodeGranularity Granularity { get; }

        /// <summary>
        /// True when the range covers text: its start and end nodes differ.
        /// </summary>
        public bool HasRange
        {
            get { return !Equals(StartNode, EndNode); }
        }
    }
}

// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class ChangeRange, as the PLC languages name it:
// a range of the text tree of an editor, from a start node to an end node, e.g. a selection or the target of an edit.
namespace Siemens.Automation.CommonServices.TextEditor
{
    public class ChangeRange
    {
        public ChangeRange(IChangeNode startNode, IChangeNode endNode, ChangeNodeGranularity granularity)
        {
            Start = AsChangeNode(startNode, granularity);
            End = AsChangeNode(endNode, granularity);
            Granularity = granularity;
        }

        /// <summary>
        /// A copy of the given range.
        /// </summary>
        public ChangeRange(ChangeRange range, bool copy)
            : this(range.Start, range.End, range.Granularity)
        {
        }

        /// <summary>
        /// A range over the nodes of the given range, in the given granularity.
        /// </summary>
        public ChangeRange(ChangeRange range, bool copyBeginningNode, bool copyEndingNode,
            ChangeNodeOrientation beginningOrientation, ChangeNodeOrientation endingOrientation, ChangeNodeGranularity granularity)
            : this(range.Start, range.End, granularity)
        {
        }

        private static ChangeNode AsChangeNode(IChangeNode node, ChangeNodeGranularity granularity) =>
            node == null ? null : node as ChangeNode ?? new ChangeNode(node, ChangeNodeOrientation.Before, granularity);

        /// <summary>The positions where the range starts and ends.</summary>
        public ChangeNode Start { get; }

        public ChangeNode End { get; }

        /// <summary>The nodes the range starts and ends in.</summary>
        public IPLINode StartNode => Start?.Node;

        public IPLINode EndNode => End?.Node;

        public ChangeNodeGranularity Granularity { get; }

        /// <summary>The offset of the start in its node's text.</summary>
        public int StartOffset => Start?.NodeOffset ?? 0;

        /// <summary>Whether an edit changed the text the range covers since it was taken.</summary>
        public bool IsDisturbed { get; set; }

        /// <summary>The text from the start to the end (following the nodes' order of editing).</summary>
        public string Text
        {
            get
            {
                if (StartNode == null || EndNode == null)
                {
                    return string.Empty;
                }
                var text = new System.Text.StringBuilder();
                int offset = Start.NodeOffset;
                for (IPLINode node = StartNode; node != null; node = node.NextEditNode())
                {
                    string nodeText = node.Text ?? string.Empty;
                    int from = System.Math.Min(System.Math.Max(offset, 0), nodeText.Length);
                    if (Equals(node, EndNode))
                    {
                        int to = System.Math.Min(System.Math.Max(End.NodeOffset, from), nodeText.Length);
                        text.Append(nodeText, from, to - from);
                        break;
                    }
                    text.Append(nodeText, from, nodeText.Length - from);
                    offset = 0;
                }
                return text.ToString();
            }
        }

        /// <summary>The text the range shows (the stand-in shows all of it).</summary>
        public string VisibleText => Text;

        /// <summary>
        /// True when the range covers text: its start and end nodes differ.
        /// </summary>
        public bool HasRange
        {
            get { return !Equals(Start, End); }
        }
    }
}

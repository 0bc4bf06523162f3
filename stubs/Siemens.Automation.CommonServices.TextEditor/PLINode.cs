// Stands in for the host framework's Siemens.Automation.CommonServices.TextEditor class PLINode, as the PLC languages name it: a node of a PL tree.
using Siemens.Automation.CommonServices.TextEditor.Compare;

namespace Siemens.Automation.CommonServices.TextEditor
{
    public class PLINode : PLIObject, IPLINode
    {
        public PLINode Parent { get; set; }

        public PLINode FirstChild { get; set; }

        public PLINode NextSib { get; set; }

        public PLINode PrevSib { get; set; }

        /// <summary>The logic of the tree the node belongs to.</summary>
        public PLLogic.PLLogicBase PLLogic { get; set; }

        public int UId { get; set; }

        public string Text { get; set; }

        public int TextLength => Text == null ? 0 : Text.Length;

        /// <summary>As a change node: the position at the node's start.</summary>
        IPLINode IChangeNode.Node => this;

        int IChangeNode.NodeOffset => 0;

        bool IChangeNode.IsAtEndOfNode => TextLength == 0;

        int IChangeNode.CompareTo(IChangeNode other) => new ChangeNode { Node = this }.CompareTo(other);

        public bool IsRoot => Parent == null;

        public bool IsBlank => string.IsNullOrWhiteSpace(Text);

        public bool IsWhitespace => TextLength > 0 && string.IsNullOrWhiteSpace(Text);

        public bool IsPlaceHolder { get; set; }

        public bool IsEoT { get; set; }

        /// <summary>Whether the node's text was changed since the tree was last formatted.</summary>
        public bool IsDisturbed { get; set; }

        /// <summary>The first node of this node's line.</summary>
        public PLINode LineStart
        {
            get
            {
                PLINode first = this;
                for (PLINode previous = PrevEditNode() as PLINode; previous != null && previous.LineNumber == LineNumber; previous = previous.PrevEditNode() as PLINode)
                {
                    first = previous;
                }
                return first;
            }
        }

        /// <summary>The last node of this node's line.</summary>
        public PLINode LineEnd => LastLineNode() as PLINode;

        public int LineNumber { get; set; }

        public int VisibleLineNumber { get; set; }

        public bool HasGap => GapLines > 0;

        public int GapLines { get; set; }

        public CompareStatus LineStatus { get; set; }

        public bool CompareModified { get; set; }

        public virtual string TestNodeSignature => GetType().Name + ":" + Text;

        public virtual string TestTreeString => TestNodeSignature;

        public bool IsChildOf(IPLINode parent)
        {
            for (PLINode node = Parent; node != null; node = node.Parent)
            {
                if (ReferenceEquals(node, parent))
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>The next node in text order (children first, then siblings, then the parents' siblings).</summary>
        public IPLINode NextEditNode()
        {
            if (FirstChild != null)
            {
                return FirstChild;
            }
            for (PLINode node = this; node != null; node = node.Parent)
            {
                if (node.NextSib != null)
                {
                    return node.NextSib;
                }
            }
            return null;
        }

        /// <summary>The previous node in text order.</summary>
        public IPLINode PrevEditNode()
        {
            if (PrevSib == null)
            {
                return Parent;
            }
            PLINode node = PrevSib;
            while (node.FirstChild != null)
            {
                node = node.FirstChild;
                while (node.NextSib != null)
                {
                    node = node.NextSib;
                }
            }
            return node;
        }

        public IPLINode NextEditVisibleNode()
        {
            return NextEditNode();
        }

        /// <summary>The last node on this node's line.</summary>
        public IPLINode LastLineNode()
        {
            IPLINode last = this;
            for (IPLINode next = NextEditNode(); next != null && next.LineNumber == LineNumber; next = next.NextEditNode())
            {
                last = next;
            }
            return last;
        }
    }
}

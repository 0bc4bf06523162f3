/*
 * Base node of the calculation tree, linking each node to its parent, its left and right siblings,
 * and its first and last child. Insert, append, replace and cut-out operations rewrite these links
 * so that each child's Parent is the node whose First..Last list holds it. CheckTree verifies
 * this, and ReduceTree also removes single-child ParenthesisResultNode wrappers at the ends of
 * child lists. Nodes get sequential ids from a static counter. The tree can be dumped as indented
 * XML, with a printed tree in a CDATA section, or as a one-line string.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer;
using System;
using System.IO;
using System.Xml;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes
{
    internal class UrNode  // Ur means the original. this Class is the origin of all the Nodes and does all the tree stuff.
    {
        public UrNode()
        {
            NodeId = m_NodeCount++;
        }
        /// <summary>
        /// Shared by all instances; ids are unique only between calls to Init.
        /// </summary>
        private static int m_NodeCount = 0;

        public int NodeId { get; }
        public UrNode Left { get; set; }
        public UrNode Right { get; set; }
        public UrNode First { get; set; }
        public UrNode Last { get; set; }
        public UrNode Parent { get; set; }

        public static void Init()
        {
            m_NodeCount = 0;
        }

        public virtual string Info()
        {
            return "NodeId=" + NodeId.ToString();
        }

        /// <summary>
        /// Puts node between this node and all of its children: node takes over the First and Last
        /// links and becomes their parent, and this node keeps node as its only child. The sibling
        /// links of node are not touched.
        /// </summary>
        public void InsertChild(UrNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            node.First = First;
            node.Last = Last;
            node.Parent = this;
            var son = First;
            while (son != null)
            {
                son.Parent = node;
                son = son.Right;
            }
            First = Last = node;
        }

        /// <summary>
        /// Wraps this node in newParentNode. Without siblings, the parent's InsertChild places
        /// newParentNode between the two, and nothing happens if there is no parent. With siblings,
        /// newParentNode takes this node's place in the sibling list and this node becomes its last
        /// child.
        /// </summary>
        public void InsertParent(UrNode newParentNode)
        {
            if (newParentNode == null)
            {
                throw new ArgumentNullException("newParentNode");
            }

            if (Right == null && Left == null)
            {
                if (Parent != null)
                {
                    Parent.InsertChild(newParentNode);
                }
            }
            else
            {
                newParentNode.Replace(this);
                newParentNode.AppendChild(this);
            }
        }

        /// <summary>
        /// Links node directly after this node and gives it the same parent, moving the parent's
        /// Last to node when this node was last. Returns false when node is this node itself.
        /// </summary>
        public bool InsertRight(UrNode node)
        {
            bool retval = true;
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (this == node)
            {
                retval = false;
            }
            node.Right = Right;
            node.Left = this;
            if (Right != null)
            {
                Right.Left = node;
            }
            Right = node;
            node.Parent = Parent;
            if (Parent != null && Parent.Last == this)
            {
                Parent.Last = node;
            }

            return retval;
        }

        /// <summary>
        /// When the child list is empty, node becomes the sole child with its sibling links
        /// cleared. Otherwise it is linked after Last, unless node already has this node as parent,
        /// in which case nothing changes and false is returned.
        /// </summary>
        public bool AppendChild(UrNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            bool retval = true;
            if (Last != null)
            {
                if (!(node.Parent == null && node.Left == null) && (node.Parent == this))
                {
                    retval = false;
                }

                if (retval)
                {
                    Last.InsertRight(node);
                }
            }
            else
            {
                First = Last = node;
                node.Parent = this;
                node.Left = null;
                node.Right = null;
            }

            return retval;
        }

        /// <summary>
        /// Moves this node into the position of node: the sibling links and the parent's First and
        /// Last now point here, and node is detached from its parent and siblings. Children are not
        /// moved in either direction.
        /// </summary>
        public UrNode Replace(UrNode node)
        {
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }

            if (node.Left != null)
            {
                node.Left.Right = this;
            }
            if (node.Right != null)
            {
                node.Right.Left = this;
            }
            if (node.Parent != null)
            {
                if (node.Parent.First == node)
                {
                    node.Parent.First = this;
                }
                if (node.Parent.Last == node)
                {
                    node.Parent.Last = this;
                }
            }
            Left = node.Left;
            Right = node.Right;
            Parent = node.Parent;
            node.Parent = null;
            node.Right = node.Left = null;

            return this;
        }

        /// <summary>
        /// Removes a node that has a single child by putting that child in its place; with several
        /// children nothing changes.
        /// </summary>
        public void Cutout()
        {
            if (Last == First)
            {
                Last.Replace(this);
            }
        }

        public string DebugXmlSubTree
        {
            get { return this.WriteDebugXmlToString(); }
        }

        public string WriteDebugXmlToString(bool printTree = true)
        {
            using (var sw = new StringWriter())
            using (var writer = new XmlTextWriter(sw) { Formatting = Formatting.Indented, Indentation = 2 })
            {
                writer.WriteStartElement("NodeTree");
                WriteXml(writer);
                if (printTree)
                {
                    string calcTree = PrintTree.GetPrintedCalcTree(this);
                    if (!string.IsNullOrWhiteSpace(calcTree))
                    {
                        // Indents each line of the printed tree by four spaces and surrounds it
                        // with blank lines, so it reads as a block inside the CDATA section.
                        var cTree = "\r\n\r\n    " + calcTree.Trim().Replace("\r\n", "\r\n    ") + "\r\n";
                        writer.WriteCData(cTree);
                    }
                }
                writer.WriteEndElement();
                writer.Flush();
                return sw.ToString();
            }
        }

        /// <summary>
        /// Writes this node with its children nested under Sons, then its right sibling as a
        /// following element, so one call on First writes the whole child list recursively.
        /// </summary>
        public void WriteXml(XmlTextWriter writer)
        {
            if (writer == null)
            {
                throw new ArgumentNullException("writer");
            }

            writer.WriteStartElement("Node");
            writer.WriteAttributeString("info", Info());
            if (First != null)
            {
                writer.WriteStartElement("Sons");
                First.WriteXml(writer);
                writer.WriteEndElement();
            }
            writer.WriteEndElement();
            UrNode sub = this;
            if (sub.Right != null)
            {
                sub = sub.Right;
                sub.WriteXml(writer);
            }
        }

        /// <summary>
        /// Returns true when the right sibling links back through Left, each child's Parent is this
        /// node, every subtree passes, and a list of two or more children has distinct First and
        /// Last. The scan stops at the first failure.
        /// </summary>
        public bool CheckTree()
        {
            bool error = (Right == null || Right.Left == this);
            var sub = First;
            int count = 0;
            while (sub != null && error == true)
            {
                error &= (sub.Parent == this);
                error &= sub.CheckTree();
                sub = sub.Right;
                ++count;
            }
            if (count > 1)
            {
                error &= (First != Last);
            }

            return error;
        }

        /// <summary>
        /// Runs the same checks, reducing each subtree first. Afterwards, a ParenthesisResultNode
        /// with a single child in the First or Last position is cut out so that its child takes its
        /// place; only those two end positions are examined.
        /// </summary>
        public virtual bool ReduceTree()
        {
            bool error = (Right == null || Right.Left == this);
            var sub = First;
            int count = 0;
            while (sub != null && error == true)
            {
                error &= (sub.Parent == this);
                error &= sub.ReduceTree();
                sub = sub.Right;
                ++count;
            }
            if (First as ParenthesisResultNode != null && First.Last == First.First)
            {
                First.Cutout();
            }
            if (Last as ParenthesisResultNode != null && Last.Last == Last.First)
            {
                Last.Cutout();
            }
            if (count > 1)
            {
                error &= (First != Last);
            }

            return error;
        }

        public override string ToString()
        {
            return ToString(100);
        }

        public virtual string StrOut()
        {
            return string.Empty;
        }

        /// <summary>
        /// Any positive mode appends the parent, right sibling and children; zero or less gives
        /// only Info and StrOut. ToString() uses 100.
        /// </summary>
        public string ToString(int mode)
        {
            string msg = Info() + " " + StrOut();
            if (mode > 0)
            {
                if (Parent != null)
                {
                    msg += "," + string.Format(" - Parent({0}) = {1}", Parent.Info(), Parent.StrOut());
                }
                if (Right != null)
                {
                    msg += ", Right = " + Right.StrOut();
                }
                if (First != null)
                {
                    if (Last == null || Last == First)
                    {
                        msg += ", Son = " + First.StrOut();
                    }
                    else
                    {
                        msg += ", First = " + First.StrOut();
                        msg += ", Last = " + Last.StrOut();
                    }
                }
            }

            return msg;
        }
    }
}

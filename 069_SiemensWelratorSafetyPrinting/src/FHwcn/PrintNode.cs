/*
 * A tree node for printed hardware data that combines its own element list, inherited from
 * PrintMap and read through IPrintMap.List, with child nodes and a parent link. AddPrintNode
 * attaches a child and sets the child's back-link to this node. The navigators resolve index
 * paths, given either as int arrays or as space-separated strings. The node navigator follows
 * every index through the children. The element navigator follows all indices but the last through
 * the children and uses the last one to pick an element from the reached node's list. Discard
 * tears down the whole subtree and leaves the node with no child list, so later adds are ignored.
 */
using System;
using System.Collections.Generic;
using System.Text;

using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety.Printing;

namespace Siemens.Welrator.Safety.Printing.FHwcn
{
    public class PrintNode : PrintMap, IPrintNode, IPrintElementNavigator, IPrintNodeNavigator
    {
        #region Memberdefinitions
        /// <summary>
        /// Child nodes in insertion order, with index positions used by the routing paths. The list
        /// is null after Discard, and AddPrintNode and GetChildPrintNodes check for that.
        /// </summary>
        private List<IPrintNode> m_ListPrintNode;
        private string m_PrintNodeType;
        private string m_Id;
        /// <summary>
        /// Starts at 0 and is set to -1 by Discard. Callers can also set it through
        /// IPrintNode.CreationNumber.
        /// </summary>
        private int m_CreationNumber;
        private IPrintNode m_Parent;
        #endregion

        #region Ctor/Dtor
        public PrintNode(string printNodeType, string id)
        {
            InitInternal(printNodeType, id);
        }
        #endregion

        #region private functions
        private void SetParentPrintNode(IPrintNode node)
        {
            m_Parent = node;
        }
        #endregion

        #region Initialization
        /// <summary>
        /// The parameterless InitInternal runs first. An existing child list is cleared and reused;
        /// otherwise a new list with capacity 4 is created.
        /// </summary>
        private void InitInternal(string printNodeType, string id)
        {
            InitInternal();
            m_PrintNodeType = printNodeType;
            m_CreationNumber = 0;
            m_Parent = null;
            m_Id = id;
            if (null == m_ListPrintNode)
            {
                m_ListPrintNode = new List<IPrintNode>(4);
            }
            else
            {
                m_ListPrintNode.Clear();
            }
        }

        /// <summary>
        /// Works depth-first: each child discards its own subtree before its slot is nulled. The
        /// node is then reset to the Undefined type, creation number -1 and an empty id, and
        /// finally base.Discard runs.
        /// </summary>
        public override void Discard()
        {
            m_PrintNodeType = "Undefined";
            m_CreationNumber = -1;
            m_Parent = null;
            m_Id = string.Empty;
            if (null != m_ListPrintNode)
            {
                for (int index = 0; index < m_ListPrintNode.Count; index++)
                {
                    m_ListPrintNode[index].Discard();
                    m_ListPrintNode[index] = null;
                }

                m_ListPrintNode.Clear();
                m_ListPrintNode = null;
            }
            base.Discard();
        }
        #endregion

        #region Type support

        public override string ToString()
        {
            StringBuilder data = new StringBuilder();
            // Writes a header line followed by one line per element of this node's own list. Child
            // nodes are not included.
            data.AppendLine(string.Format("PrintNode Id={0};Type={1};Nr={2}", m_Id ?? "Null", m_PrintNodeType ?? "Null", m_CreationNumber));
            foreach (IPrintElement element in ((IPrintMap)this).List)
            {
                data.AppendLine(element.ToString());
            }
            return data.ToString();
        }

        /// <summary>
        /// Two nodes are equal when their ids, their types and their own element lists match, with
        /// the elements compared pairwise in order. Children, parent and creation number are not
        /// compared.
        /// </summary>
        public override bool Equals(object obj)
        {
            IPrintNode other = obj as IPrintNode;
            if (null == other)
            {
                return false;
            }
            if (m_Id != other.Id)
            {
                return false;
            }
            if (m_PrintNodeType != other.Type)
            {
                return false;
            }
            if (((IPrintMap)this).List.Count != other.List.Count)
            {
                return false;
            }
            for (int index = 0; index < ((IPrintMap)this).List.Count; index++)
            {
                if (!((IPrintMap)this).List[index].Equals(other.List[index]))
                {
                    return false;
                }
            }
            return true;
        }

        public override int GetHashCode()
        {
            return base.GetHashCode();
        }
        #endregion

        #region IPrintNode Members

        /// <summary>
        /// A null node is ignored. If this node has been discarded, the new node is ignored too.
        /// The node must be a PrintNode because its parent link is set through a cast.
        /// </summary>
        void IPrintNode.AddPrintNode(IPrintNode node)
        {
            if (null == node)
            {
                return;
            }
            if (null == m_ListPrintNode)
            {
                return;
            }
            m_ListPrintNode.Add(node);
            ((PrintNode)node).SetParentPrintNode(this);
        }

        /// <summary>
        /// Returns a new array on each call, so changing it does not change the tree. Returns null
        /// after Discard.
        /// </summary>
        IPrintNode[] IPrintNode.GetChildPrintNodes()
        {
            if (null != m_ListPrintNode)
            {
                return m_ListPrintNode.ToArray();
            }
            return null;
        }

        IPrintNode IPrintNode.GetParentPrintNode()
        {
            return m_Parent;
        }

        string IPrintNode.Id
        {
            get { return m_Id; }
        }

        int IPrintNode.CreationNumber
        {
            get { return m_CreationNumber; }
            set { m_CreationNumber = value; }
        }

        /// <summary>
        /// Every read builds a fresh array through GetChildPrintNodes. GetPrintElement and
        /// GetPrintNode read this property several times per step.
        /// </summary>
        IPrintNode[] IPrintNode.Children
        {
            get { return ((IPrintNode)this).GetChildPrintNodes(); }
        }

        IPrintNode IPrintNode.Parent
        {
            get { return ((IPrintNode)this).GetParentPrintNode(); }
        }

        string IPrintNode.Type
        {
            get { return m_PrintNodeType; }
        }
        #endregion
        
        #region IPrintElementNavigator Members
        /// <summary>
        /// The string is split on single spaces. A part that does not parse becomes 0, because
        /// TryParse writes 0 on failure. For example, "1 x 2" becomes [1, 0, 2], and a double space
        /// produces an empty part that also becomes 0.
        /// </summary>
        IPrintElement IPrintElementNavigator.this[string routingInfoString]
        {
            get
            {
                if (null == routingInfoString)
                {
                    return null;
                }

                string[] routingInfoParts = routingInfoString.Split(' ');
                if (null == routingInfoParts)
                {
                    return null;
                }
                if (0 == routingInfoParts.Length)
                {
                    return null;
                }

                int[] routingInfo = new int[routingInfoParts.Length];
                for (int index = 0; index < routingInfoParts.Length; index++)
                {
                    int.TryParse(routingInfoParts[index], out routingInfo[index]);
                }

                return GetPrintElement(routingInfo);
            }
        }

        IPrintElement IPrintElementNavigator.this[int[] routingInfo]
        {
            get
            {
                return GetPrintElement(routingInfo);
            }
        }

        /// <summary>
        /// Parses the path exactly like the element indexer, then resolves it to a node instead of
        /// an element.
        /// </summary>
        IPrintNode IPrintNodeNavigator.this[string routingInfoString]
        {
            get
            {
                if (null == routingInfoString)
                {
                    return null;
                }

                string[] routingInfoParts = routingInfoString.Split(' ');
                if (null == routingInfoParts)
                {
                    return null;
                }
                if (0 == routingInfoParts.Length)
                {
                    return null;
                }

                int[] routingInfo = new int[routingInfoParts.Length];
                for (int index = 0; index < routingInfoParts.Length; index++)
                {
                    int.TryParse(routingInfoParts[index], out routingInfo[index]);
                }

                return GetPrintNode(routingInfo);
            }
        }

        IPrintNode IPrintNodeNavigator.this[int[] routingInfo]
        {
            get
            {
                return GetPrintNode(routingInfo);
            }
        }

        /// <summary>
        /// Every entry except the last selects a child; the last selects an element in the reached
        /// node's list. For example, [2, 0] goes to child 2 and returns that child's element 0,
        /// while [3] returns element 3 of this node's own list. A negative index, an out-of-range
        /// index or a missing list yields null.
        /// </summary>
        private IPrintElement GetPrintElement(int[] routingInfo)
        {
            if (null == routingInfo || 0 == routingInfo.Length)
            {
                return null;
            }

            IPrintNode current = this;

            // The index is declared outside the loop so that after the loop it points at the last
            // path entry, which the element lookup below uses.
            int index = 0;
            for (; index < routingInfo.Length - 1; index++)
            {
                if (null == current.Children)
                {
                    return null;
                }
                if (0 == current.Children.Length)
                {
                    return null;
                }
                if (routingInfo[index] < 0)
                {
                    return null;
                }
                if (current.Children.Length <= routingInfo[index])
                {
                    return null;
                }

                current = current.Children[routingInfo[index]];
            }

            if (null == current)
            {
                return null;
            }
            if (null == current.List)
            {
                return null;
            }
            if (0 == current.List.Count)
            {
                return null;
            }
            if (routingInfo[index] < 0)
            {
                return null;
            }
            if (current.List.Count <= routingInfo[index])
            {
                return null;
            }

            return current.List[routingInfo[index]];
        }

        /// <summary>
        /// Every entry selects a child. For example, [1, 0] returns child 0 of child 1. An empty
        /// path returns null rather than this node.
        /// </summary>
        private IPrintNode GetPrintNode(int[] routingInfo)
        {
            if (null == routingInfo)
            {
                return null;
            }
            if (0 == routingInfo.Length)
            {
                return null;
            }

            IPrintNode current = this;

            for (int index = 0; index < routingInfo.Length; index++)
            {
                if (null == current)
                {
                    return null;
                }
                if (null == current.Children)
                {
                    return null;
                }
                // An index at or past the child count, or a negative index, stops the walk with
                // null.
                if (current.Children.Length <= routingInfo[index])
                {
                    return null;
                }
                if (0 > routingInfo[index])
                {
                    return null;
                }

                current = current.Children[routingInfo[index]];
            }

            return current;
        }
        #endregion
    }
}

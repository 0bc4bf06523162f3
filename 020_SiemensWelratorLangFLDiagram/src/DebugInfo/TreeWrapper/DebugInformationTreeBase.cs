/*
 * Builds a parallel graph of debug-information nodes over a diagram tree and keeps one wrapper per
 * source node in a dictionary. The recursive WrapTree visits parents before sons, looks up or
 * creates each wrapper, sets its Parent, and links the sons through First, Last, Left and Right.
 * The constructor does not wrap, so Root stays null until a derived class calls WrapTree() or
 * UpdateTree runs. UpdateTree clears the links of every known wrapper and then rewraps the new
 * tree, reusing the wrappers of source nodes that were already seen. Derived classes choose the
 * wrapper type by overriding CreateNodeObject.
 */
using System.Collections.Generic;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DebugInfo.NetWrapper;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using DOLPrivate = Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{
    internal abstract class DebugInformationTreeBase : IDebugInformationTree
    {
        private readonly DebugInformationNetBase m_DebugInformationNet;
        private DOLPrivate.FLDInterface.IFLDTree m_Tree;
        private DebugInformationNodeBase m_Root;
        /// <summary>
        /// Keyed by source node; entries are only ever added, so a wrapper stays attached to its
        /// source node across UpdateTree calls.
        /// </summary>
        private readonly IDictionary<DOLPrivate.FLDInterface.IFLDNode, DebugInformationNodeBase> m_NodeToDINode = new PEDictionary<DOLPrivate.FLDInterface.IFLDNode, DebugInformationNodeBase>();

        protected DebugInformationTreeBase(DebugInformationNetBase debugInformationNet, DOLPrivate.FLDInterface.IFLDTree tree)
        {
            if (debugInformationNet == null)
                throw new System.ArgumentNullException("debugInformationNet");

            m_DebugInformationNet = debugInformationNet;
            m_Tree = tree;
        }

        /// <summary>
        /// Wraps the tree given to the constructor; it does nothing when that tree or its root is
        /// null.
        /// </summary>
        protected void WrapTree()
        {
            if ((m_Tree != null) && (m_Tree.Root != null))
            {
                m_Root = WrapTree(m_Tree.Root);
            }
        }

        protected DOLPrivate.FLDInterface.IFLDTree Tree
        {
            get { return m_Tree; }
        }

        /// <summary>
        /// Builds a new serializer on each read and returns indented XML with relative references,
        /// because absoluteReferences defaults to false.
        /// </summary>
        protected string DebugXmlFromTree
        {
            get
            {
                var serializer = new DebugInformationTreeSerializer();
                return serializer.WriteDebugXmlToString(this);
            }
        }

        public DebugInformationNodeBase Root
        {
            get { return m_Root; }
        }

        public DebugInformationNetBase DebugInformationNet
        {
            get { return m_DebugInformationNet; }
        }

        /// <summary>
        /// Depth-first recursion, so the memory use grows with the depth of the tree and a parent's
        /// wrapper exists before any of its sons are wrapped.
        /// </summary>
        private DebugInformationNodeBase WrapTree(DOLPrivate.FLDInterface.IFLDNode nodeCurrent)
        {
            DebugInformationNodeBase dINodeCurrent = null;

            if (nodeCurrent != null)
            {
                DebugInformationNodeBase dINodeParent = null;
                if (nodeCurrent.Parent != null)
                {
                    // For the root, or for a parent that has never been wrapped, no entry is found
                    // and the wrapper gets a null Parent.
                    m_NodeToDINode.TryGetValue(nodeCurrent.Parent, out dINodeParent);
                }

                if (m_NodeToDINode.TryGetValue(nodeCurrent, out dINodeCurrent) == false)
                {
                    dINodeCurrent = CreateNodeObject(nodeCurrent, dINodeParent);
                    m_NodeToDINode.Add(nodeCurrent, dINodeCurrent);
                }
                else
                {
                    dINodeCurrent.Parent = dINodeParent;
                }

                DebugInformationNodeBase leftDINode = null;
                foreach (DOLPrivate.FLDInterface.IFLDNode treeNodeSon in nodeCurrent.GetSonNodes())
                {
                    DebugInformationNodeBase dINodeSon = WrapTree(treeNodeSon);
                    // The son without a left sibling becomes First and the son without a right
                    // sibling becomes Last; a node with one son gets that son as both.
                    if (treeNodeSon.Left == null)
                    {
                        dINodeCurrent.First = dINodeSon;
                    }

                    if (treeNodeSon.Right == null)
                    {
                        dINodeCurrent.Last = dINodeSon;
                    }

                    // Chains the wrappers in GetSonNodes order, so the wrapper Left and Right
                    // links follow the enumeration order and not the source nodes' own links.
                    if ((leftDINode != null) && (dINodeSon != null))
                    {
                        leftDINode.Right = dINodeSon;
                        dINodeSon.Left = leftDINode;
                    }

                    leftDINode = dINodeSon;
                }
            }

            return dINodeCurrent;
        }

        /// <summary>
        /// Override point for version-specific wrapper types; it receives the parent wrapper so the
        /// new node is linked up from the start.
        /// </summary>
        protected virtual DebugInformationNodeBase CreateNodeObject(
            DOLPrivate.FLDInterface.IFLDNode nodeCurrent,
            DebugInformationNodeBase dINodeParent)
        {
            return new DebugInformationNodeBase(this, nodeCurrent, dINodeParent);
        }

        private void UnlinkDebugInformationNodes()
        {
            if (m_NodeToDINode != null)
            {
                foreach (DebugInformationNodeBase debugInformationNode in m_NodeToDINode.Values)
                {
                    // Clears all five links on every wrapper so that links from the previous tree
                    // cannot survive into the new one; the wrappers stay in the map for reuse.
                    debugInformationNode.Parent = debugInformationNode.Left = debugInformationNode.Right = debugInformationNode.First = debugInformationNode.Last = null;
                }
            }
        }

        public bool TryGetDINode(
            DOLPrivate.FLDInterface.IFLDNode node,
            out DebugInformationNodeBase debugInformationNode)
        {
            return m_NodeToDINode.TryGetValue(node, out debugInformationNode);
        }

        public DebugInformationNodeBase GetOrCreateDINode(DOLPrivate.FLDInterface.IFLDNode node)
        {
            DebugInformationNodeBase debugInformationNode;
            if (TryGetDINode(node, out debugInformationNode) == false)
            {
                // Created without a parent; a later WrapTree that reaches this source node reuses
                // the wrapper and sets its Parent.
                debugInformationNode = CreateNodeObject(node, null);
                m_NodeToDINode.Add(node, debugInformationNode);
            }

            return debugInformationNode;
        }

        /// <summary>
        /// Returns false and changes nothing when tree is null.
        /// </summary>
        public virtual bool UpdateTree(DOLPrivate.FLDInterface.IFLDTree tree)
        {
            if (tree != null)
            {
                // Links are cleared only when a root was built, before Root is rebuilt from the
                // new tree.
                if (m_Root != null)
                {
                    m_Root = null;
                    UnlinkDebugInformationNodes();
                }

                m_Tree = tree;
                m_Root = WrapTree(tree.Root);
            }

            return tree != null;
        }
    }
}

/*
 * Holds, for one son position of a debug-information tree, the direct son, a deeper son that is
 * kept, and the superfluous AND nodes between them. The second constructor maps a generator-side
 * son container onto debug-information nodes through the tree's lookup and throws when either
 * mapping is missing. It then walks the parent chain upward from the kept son and collects the
 * superfluous AND nodes it passes, in top-down order.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.FLDiagram.DebugInfo.TreeWrapper
{
    internal class DebugInformationSonNodeContainer
    {
        /// <summary>
        /// Son that sits directly below the parent node.
        /// </summary>
        private DebugInformationNodeBase m_FirstLevelSon;
        /// <summary>
        /// Son that may lie several levels below FirstLevelSon; the nodes between the two are the
        /// candidates for SuperflousNodes.
        /// </summary>
        private DebugInformationNodeBase m_NoneSuperflousSonNode;
        /// <summary>
        /// Only set by the mapping constructor, and only when both sons exist and differ; otherwise
        /// SuperflousNodes returns null.
        /// </summary>
        private IList<DebugInformationNodeBase> m_SuperflousNodes;

        /// <summary>
        /// Leaves the superfluous list unset, so SuperflousNodes is null for containers built here.
        /// </summary>
        public DebugInformationSonNodeContainer(
            DebugInformationNodeBase firstLevelSon = null,
            DebugInformationNodeBase noneSuperflousSonNode = null)
        {
            m_FirstLevelSon = firstLevelSon;
            m_NoneSuperflousSonNode = noneSuperflousSonNode;
        }

        public DebugInformationSonNodeContainer(DebugInformationTreeBase tree, DOL.ClassicGenerator.SonNodeContainer sonNodeContainer)
        {
            if (tree == null)
                throw new ArgumentNullException("tree");

            m_FirstLevelSon = null;
            m_NoneSuperflousSonNode = null;
            if (sonNodeContainer != null)
            {
                // Both sons must already have wrappers in the tree, so the tree has to be wrapped
                // before this constructor runs.
                if (!tree.TryGetDINode(sonNodeContainer.FirstLevelSon, out m_FirstLevelSon))
                {
                    throw new InvalidOperationException("No debug information node exists for this tree node.");
                }

                if (!tree.TryGetDINode(sonNodeContainer.NoneSuperflousSonNode, out m_NoneSuperflousSonNode))
                {
                    throw new InvalidOperationException("No debug information node exists for this tree node.");
                }

                if ((m_FirstLevelSon != null) && (m_NoneSuperflousSonNode != null) &&
                    (ReferenceEquals(m_FirstLevelSon, m_NoneSuperflousSonNode) == false))
                {
                    m_SuperflousNodes = new List<DebugInformationNodeBase>();
                    // Walks upward from the kept son's parent and stops at FirstLevelSon's parent,
                    // so FirstLevelSon itself is visited when it is an ancestor; the walk also
                    // stops at the root.
                    for (var superfluousNode = m_NoneSuperflousSonNode.Parent;
                         (superfluousNode != null) && !ReferenceEquals(m_FirstLevelSon.Parent, superfluousNode);
                         superfluousNode = superfluousNode.Parent)
                    {
                        if (superfluousNode.IsSuperflousANDNode())
                        {
                            // Inserting at the front while walking upward leaves the nodes nearest
                            // FirstLevelSon first; for the chain FirstLevelSon, A, B, kept son,
                            // the list ends up as FirstLevelSon, A, B, filtered to the AND nodes.
                            SuperflousNodes.Insert(0, superfluousNode);
                        }
                    }
                }
            }
        }

        public DebugInformationNodeBase FirstLevelSon
        {
            get
            {
                return m_FirstLevelSon;
            }

            set
            {
                m_FirstLevelSon = value;
            }
        }

        public DebugInformationNodeBase NoneSuperflousSonNode
        {
            get
            {
                return m_NoneSuperflousSonNode;
            }

            set
            {
                m_NoneSuperflousSonNode = value;
            }
        }

        public IList<DebugInformationNodeBase> SuperflousNodes
        {
            get
            {
                return m_SuperflousNodes;
            }
        }
    }
}

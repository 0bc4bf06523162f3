/*
 * Wraps every node reachable from a diagram tree's root in a NodePrinter, giving each a depth
 * level and a column. It also keeps the node-to-printer map those printers use to find their
 * neighbours. The map is rebuilt on every WrapTreeReturnRootNode call and is null until the first
 * one.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Default
{
    internal class TreePrinter : BaseTreePrinter
    {
        private readonly IFLDTree m_Tree;
        private IDictionary<IFLDNode, INodePrinter> m_NodeToPrinterNode;


        #region CTor
        /// <summary>
        /// Instances come from GetInstance, and a null tree is rejected here.
        /// </summary>
        protected TreePrinter(IFLDTree tree)
        {
            if (tree == null)
            {
                throw new ArgumentNullException(nameof(tree));
            }

            m_Tree = tree;
        }
        #endregion

        public IDictionary<IFLDNode, INodePrinter> NodeToPrinterNode
        {
            get { return m_NodeToPrinterNode; }
        }

        #region Methods
        protected override INodePrinter WrapTreeReturnRootNode(int level, ref int column)
        {
            m_NodeToPrinterNode = new Dictionary<IFLDNode, INodePrinter>();
            if (m_Tree?.Root == null)
            {
                return null;
            }

            return WrapNode(m_Tree.Root, level, ref column);
        }

        /// <summary>
        /// Depth-first: level grows by one per generation, while column is shared by reference and
        /// grows by one for every son except a first son. Example: root with sons A and B, where A
        /// has sons A1 and A2, gives root, A and A1 column 0, A2 column 1 and B column 2. A node
        /// already in the map is returned without revisiting its sons, though its column step was
        /// already taken.
        /// </summary>
        private INodePrinter WrapNode(IFLDNode node, int level, ref int column)
        {
            if (m_NodeToPrinterNode.ContainsKey(node))
            {
                return m_NodeToPrinterNode[node];
            }

            var newNodePrinter = new NodePrinter(this, node, level, column);
            m_NodeToPrinterNode.Add(node, newNodePrinter);

            var sonNodes = node.GetSonNodes();
            foreach (var sonNode in sonNodes)
            {
                if (sonNode != node.First)
                {
                    ++column;
                }

                WrapNode(sonNode, level + 1, ref column);
            }

            return newNodePrinter;
        }

        public static ITreePrinter GetInstance(IFLDTree tree)
        {
            var printer = new TreePrinter(tree);
            return printer;
        }
        #endregion
    }
}

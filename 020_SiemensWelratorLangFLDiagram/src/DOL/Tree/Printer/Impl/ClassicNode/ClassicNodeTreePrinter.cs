/*
 * Builds the printer-node tree for a classic diagram by wrapping each node reachable from the root
 * in a ClassicNodePrinter and storing it in a map that those printers use to find their
 * neighbours. Only GetInstance creates instances, since the constructor is protected.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.ClassicNode
{
    internal class ClassicNodeTreePrinter : BaseTreePrinter
    {
        #region Fields

        private readonly IClassicNode m_Root;
        private IDictionary<IClassicNode, INodePrinter> m_NodeToPrinterNode;
        #endregion

        #region Constructor

        protected ClassicNodeTreePrinter(IClassicNode root)
        {
            if (root == null)
            {
                throw new ArgumentNullException("root");
            }
            m_Root = root;
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// NodeToPrinterNode. Dictinary which maps the FLDNodes to their PrinterNodes
        /// </summary>
        public IDictionary<IClassicNode, INodePrinter> NodeToPrinterNode
        {
            // Null until WrapTreeReturnRootNode has run; afterwards it holds the map from the
            // latest wrap.
            get {
                return m_NodeToPrinterNode;
            }
        }

        protected override INodePrinter WrapTreeReturnRootNode(int level, ref int column)
        {
            // Replaced on each wrap, so printers from an earlier pass are dropped.
            m_NodeToPrinterNode = new Dictionary<IClassicNode, INodePrinter>();
            if (m_Root == null) {
                return null;
            }
            return WrapNode(m_Root, level, ref column);
        }

        private INodePrinter WrapNode(IClassicNode node, int level, ref int column)
        {
            // Returning the stored printer keeps a node reachable twice from being wrapped again.
            if (m_NodeToPrinterNode.ContainsKey(node)) {
                // Node was already wrapped
                return m_NodeToPrinterNode[node];
            }
            // wrap node
            var wrappedNode = new ClassicNodePrinter(this, node, level, column);
            m_NodeToPrinterNode.Add(node, wrappedNode);
            foreach (var son in node.GetSonNodes()) {
                // Only sons after FirstSon move one column right, and the ref column carries each
                // subtree's width on to later siblings, so a first son always starts in its
                // parent's column.
                if (son != node.FirstSon) {
                    ++column;
                }
                WrapNode(son, level + 1, ref column);
            }
            return wrappedNode;
        }

        public static ITreePrinter GetInstance(IClassicNode root)
        {
            return new ClassicNodeTreePrinter(root);
        }        
        #endregion
    }

}

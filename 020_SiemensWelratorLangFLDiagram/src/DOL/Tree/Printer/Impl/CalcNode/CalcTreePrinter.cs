/*
 * Builds the printer-node tree for a calculation tree by wrapping every node reachable from the
 * root in a CalcNodePrinter and recording each in NodeToPrinterNode, which those printers then use
 * to find their neighbours. Instances come only from GetInstance because the constructor is
 * protected.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Base = Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base;
using Interface = Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.CalcNode
{
    internal class CalcTreePrinter : Base.BaseTreePrinter
    {
        #region Fields

        private readonly UrNode m_Root;
        #endregion

        #region Constructor

        protected CalcTreePrinter(UrNode root)
        {
            m_Root = root ?? throw new ArgumentNullException("root");
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// NodeToPrinterNode. Dictinary which maps the CalcNodes to their PrinterNodes
        /// </summary>
        public IDictionary<UrNode, Interface.INodePrinter> NodeToPrinterNode { get; private set; }

        protected override Interface.INodePrinter WrapTreeReturnRootNode(int level, ref int column)
        {
            // A fresh map on each call, so a repeated wrap never reuses printers from an earlier
            // pass.
            NodeToPrinterNode = new Dictionary<UrNode, Interface.INodePrinter>();
            if (m_Root == null)
            {
                return null;
            }
            return WrapNode(m_Root, level, ref column);
        }

        private Interface.INodePrinter WrapNode(UrNode node, int level, ref int column)
        {
            // A node met again keeps its first printer, and its sons are not wrapped a second
            // time.
            if (NodeToPrinterNode.ContainsKey(node))
            {
                // Node was already wrapped
                return NodeToPrinterNode[node];
            }

            // wrap node
            var wrappedNode = new CalcNodePrinter(this, node, level, column);
            NodeToPrinterNode.Add(node, wrappedNode);
            foreach (var son in node.GetSonNodes())
            {
                // Depth-first: a first son shares its parent's column, each later son moves one
                // column right, and column is passed by ref so a subtree's width pushes later
                // siblings; root A with sons B (sons C, D) and E, starting at column 0, puts B and
                // C at 0, D at 1 and E at 2.
                if (son != node.First)
                {
                    ++column;
                }
                WrapNode(son, level + 1, ref column);
            }
            return wrappedNode;
        }

        public static Interface.ITreePrinter GetInstance(UrNode root)
        {
            return new CalcTreePrinter(root);
        }
        #endregion
    }
}

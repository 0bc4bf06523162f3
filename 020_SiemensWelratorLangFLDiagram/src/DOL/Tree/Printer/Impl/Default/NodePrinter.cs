/*
 * Renders one diagram node as the text lines of a tree printout and links its printout node to its
 * neighbours. GenerateOutputText builds the lines from the node's gate type, id, tree reference
 * and part ids. The First, Last, Left, Right and Parent properties keep no links of their own.
 * Each takes the matching relation of the wrapped node and looks it up in the owning TreePrinter's
 * node-to-printer map, so they resolve only after that printer has wrapped the tree.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Default
{
    internal class NodePrinter : BaseNodePrinter
    {
        private readonly IFLDNode m_Node;
        /// <summary>
        /// Owner whose NodeToPrinterNode map turns neighbour nodes into their printers.
        /// </summary>
        private readonly TreePrinter m_TreePrinter;

        public NodePrinter(TreePrinter treePrinter, IFLDNode node, int level, int column)
            : base(level, column)
        {
            if (treePrinter == null)
            {
                throw new ArgumentNullException(nameof(treePrinter));
            }

            if (node == null)
            {
                throw new ArgumentNullException(nameof(node));
            }

            m_TreePrinter = treePrinter;
            m_Node = node;
        }

        #region Methods     
        protected override IList<string> GenerateOutputText()
        {
            // A Joker gate prints as Gate=??, and any other type prints its enum name, e.g.
            // Gate=Contact.
            var gateType = m_Node.GateType != GateTypeInternal.Joker ? m_Node.GateType.ToString() : "??";
            var nodeText = new List<string> { "Gate=" + gateType, String.Format("NodeId={0}", m_Node.NodeId) };


            // A missing reference or ident yields null through the null-conditional chain.
            // GetValueOrDefault turns that into 0, so both a missing RefId and a RefId of 0 leave
            // the line out.
            var refID = m_Node?.TreeReference?.Ident?.RefId;
            if (refID.GetValueOrDefault() != 0)
            {
                nodeText.Add(string.Format("RefId={0}", m_Node.TreeReference.Ident.RefId));
            }

            // Ids are joined with ", ", so parts 3 and 7 give the line UIds=3, 7. With no ids the
            // line is omitted.
            if (m_Node.FldParts.UIds.Any())
            {
                var uidString = new StringBuilder();
                foreach (var uId in m_Node.FldParts.UIds)
                {
                    if (uidString.Length != 0)
                    {
                        uidString.Append(", ");
                    }

                    uidString.Append(String.Format("{0}", uId));
                }

                nodeText.Add("UIds=" + uidString);
            }

            return nodeText;
        }

        /// <summary>
        /// Returns null both for a missing relation and for a node the owning printer has not
        /// wrapped, such as one not reachable from the root.
        /// </summary>
        private INodePrinter GetPrinterNodeForFLDNode(IFLDNode first)
        {
            if (first == null)
            {
                return null;
            }

            if (m_TreePrinter.NodeToPrinterNode.ContainsKey(first))
            {
                return m_TreePrinter.NodeToPrinterNode[first];
            }

            return null;
        }
        #endregion

        #region Properties

        public IFLDNode FLDNode
        {
            get { return m_Node; }
        }

        public override INodePrinter First
        {
            get { return GetPrinterNodeForFLDNode(m_Node.First); }
        }

        public override INodePrinter Last
        {
            get { return GetPrinterNodeForFLDNode(m_Node.Last); }
        }

        public override INodePrinter Left
        {
            get { return GetPrinterNodeForFLDNode(m_Node.Left); }
        }

        public override INodePrinter Right
        {
            get
            {
                return GetPrinterNodeForFLDNode(m_Node.Right);
            }
        }

        public override INodePrinter Parent
        {
            get
            {
                return GetPrinterNodeForFLDNode(m_Node.Parent);
            }
        }
        #endregion
    }
}

/*
 * Turns one classic diagram node into printable key=value lines and exposes its FirstSon, LastSon,
 * Left, Right and Parent nodes as printer nodes. GenerateOutputText always writes GateType and
 * adds the other fields only when they carry a value. The neighbour properties look nodes up in
 * the owning ClassicNodeTreePrinter's map, so they give null for any node that map does not hold.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using FLDEdgeType = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.ClassicNode
{
    internal class ClassicNodePrinter : BaseNodePrinter
    {
        #region Fields

        private readonly ClassicNodeTreePrinter m_TreePrinter;
        private readonly IClassicNode m_Node;

        #endregion

        #region Constructor

        public ClassicNodePrinter(ClassicNodeTreePrinter treePrinter, IClassicNode node, int level, int column) :
            base(level, column)
        {
            // Both arguments are required; a null throws ArgumentNullException before any field is
            // set.
            if (treePrinter == null)
            {
                throw new ArgumentNullException("treePrinter");
            }
            if (node == null)
            {
                throw new ArgumentNullException("node");
            }
            m_TreePrinter = treePrinter;
            m_Node = node;
        }
        #endregion

        #region Methods

        protected override IList<string> GenerateOutputText()
        {
            var node = m_Node;
            var outputText = new List<string>();
            outputText.Add(string.Format("{0}={1}", "GateType", node.GateType));
            if (node.Ident != null) { outputText.Add("Ident=" + Print(node.Ident)); }
            if (node.XRefLocation != null) { outputText.Add("XRefLocation=" + Print(node.XRefLocation)); }
            // Negated appears only when true, and SrcType and DestType only when not Unknown.
            if (node.Negated) { outputText.Add(string.Format("{0}={1}", "Negated", node.Negated)); }
            if (node.SrcType != FLDEdgeType.Unknown) { outputText.Add(string.Format("{0}={1}", "SrcType", node.SrcType)); }
            if (node.DestType != FLDEdgeType.Unknown) { outputText.Add(string.Format("{0}={1}", "DestType", node.DestType)); }
            if (node.GenericInterface != null) { outputText.Add("GenericInterface=" + Print(node.GenericInterface)); }
            if (node.BlockInterface != null) { outputText.Add("BlockInterface=" + Print(node.BlockInterface)); }
            return outputText;
        }

        /// <summary>
        /// Writes the runtime type name of the identifier followed by its RefId, so a type named
        /// Foo with RefId 7 gives "Foo (RefId: 7)"; null gives an empty string.
        /// </summary>
        private string Print(IIdent ident)
        {
            if (ident == null)
            {
                return string.Empty;
            }

            var T = ident.GetType().Name;
            return T + string.Format(" (RefId: {0})", ident.RefId);
        }

        /// <summary>
        /// AccessKind, NetID and UID are always written; LineNo and OperationID are left out when
        /// zero, Name when null or empty, and XRefHidden unless true. Each written part except
        /// XRefHidden ends in ", ", so AccessKind K, NetId 2, UId 5 and nothing else give
        /// "AccessKind=K, NetID=2, UID=5, ".
        /// </summary>
        private string Print(CrossRefLocation? xRefLocation)
        {
            if (xRefLocation == null)
            {
                return string.Empty;
            }
            var c = xRefLocation.Value;
            return string.Format("AccessKind={0}, ", c.AccessKind)
                + (c.LineNo == 0 ? string.Empty : string.Format("LineNo={0}, ", c.LineNo))
                + (string.IsNullOrEmpty(c.Name) ? string.Empty : "Name=" + c.Name + ", ")
                + string.Format("NetID={0}, ", c.NetId)
                + (c.OperationId == 0 ? string.Empty : string.Format("OperationID={0}, ", c.OperationId))
                + string.Format("UID={0}, ", c.UId)
                + (!c.Hidden ? string.Empty : string.Format("XRefHidden={0}", c.Hidden));
        }

        /// <summary>
        /// Null for a null node or one missing from the tree printer's map; that map is created
        /// when the tree printer wraps its tree, so this lookup needs that step to have run.
        /// </summary>
        private INodePrinter GetPrinterNodeForFLDNode(IClassicNode first)
        {
            if (first == null) {
                return null;
            }
            if (m_TreePrinter.NodeToPrinterNode.ContainsKey(first)) {
                return m_TreePrinter.NodeToPrinterNode[first];
            }
            return null;
        }
        #endregion

        #region Properties

        /// <summary>
        /// FirstSon and LastSon resolve through the same map, so a son that was never wrapped
        /// yields null.
        /// </summary>
        public override INodePrinter First
        {
            get
            {
                return GetPrinterNodeForFLDNode(m_Node.FirstSon);                
            }
        }

        public override INodePrinter Last
        {
            get
            {
                return GetPrinterNodeForFLDNode(m_Node.LastSon);                
            }
        }

        public override INodePrinter Left
        {
            get
            {
                return GetPrinterNodeForFLDNode(m_Node.Left);
            }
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

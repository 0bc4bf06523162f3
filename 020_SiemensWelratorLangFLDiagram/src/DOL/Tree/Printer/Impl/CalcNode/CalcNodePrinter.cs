/*
 * Turns one calculation-tree node into printable text lines and exposes its First, Last, Left,
 * Right and Parent nodes as printer nodes. GenerateOutputText builds the lines from the node's
 * runtime type name, its NodeId, the space-separated tokens of Info() and, for input or storage
 * nodes, formatted identifiers; the base class calls it once, lazily, for OutputText. The
 * neighbour properties create no printers: they look the related node up in the owning
 * CalcTreePrinter's NodeToPrinterNode map, so they need that tree printer to have wrapped the tree
 * first and give null for nodes it never reached.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.FLDiagram.DOL.CalcCompiler.Nodes;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Base = Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.Base;
using Interface = Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Interface;


namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.Printer.Impl.CalcNode
{
    internal class CalcNodePrinter : Base.BaseNodePrinter
    {
        #region Fields

        /// <summary>
        /// Owning tree printer; its map is the only source the neighbour properties use.
        /// </summary>
        private readonly CalcTreePrinter m_TreePrinter;

        #endregion

        #region Constructor

        public CalcNodePrinter(CalcTreePrinter treePrinter, UrNode node, int level, int column) :
            base(level, column)
        {
            m_TreePrinter = treePrinter ?? throw new ArgumentNullException("treePrinter");
            CalcNode = node ?? throw new ArgumentNullException("node");
        }

        #endregion

        #region Methods

        protected override IList<string> GenerateOutputText()
        {
            var outputText = new List<string> {
                    "NodeType=" + CalcNode.GetType().Name,
                    string.Format("NodeId={0}", CalcNode.NodeId)
            };
            var parts = CalcNode.Info().Split(' ');

            if (parts != null)
            {
                foreach (var item in parts)
                {
                    // Tokens of Info() are added in order, skipping exact duplicates of earlier
                    // lines and any token found as a substring of the NodeType line; with type
                    // AddNode, for example, the token "Add" is dropped because "NodeType=AddNode"
                    // contains it.
                    if (!outputText.Contains(item) && !outputText[0].Contains(item))
                    {
                        outputText.Add(item);
                    }
                }
            }

            if (InputNode != null)
            {
                // Takes the identifier of the first reference on the input wire; when the wire has
                // no references no Input line is added.
                var input = InputNode.InConnection.Wire.AccessHelper.GetReferences().FirstOrDefault()?.Ident;
                if (input != null)
                {
                    outputText.Add("Input=" + GetStringForIdent(input));
                }

                if (InputNode.Output != null)
                {
                    outputText.Add("Output=" + GetStringForIdent(InputNode.Output));
                }
            }

            // Null when the node is not a StorageNode or has no slot, so no StorageSlot line is
            // written.
            if (StorageNode?.StorageSlot != null)
            {
                outputText.Add("StorageSlot=" + GetStringForIdent(StorageNode.StorageSlot));
            }

            return outputText;
        }
        /// <summary>
        /// Returns null for null; otherwise formats scope-location-number with RefId in
        /// parentheses, so scope S, location 3, number 1 and RefId 42 give "S-3-1 (42)".
        /// </summary>
        private string GetStringForIdent(Lang.IdentManager.DOLExternal.Ident.IIdent ident)
        {
            if (ident == null)
            {
                return null;
            }

            if (ident is Lang.IdentManager.DOLExternal.Ident.IVirtualResource virtualResource)
            {
                string externalTypeStr;

                // A zero scope is printed as the word virtual instead of its value.
                if (virtualResource.Scope != 0)
                {
                    var externalType = virtualResource.Scope;
                    externalTypeStr = externalType.ToString();
                }
                else
                {
                    externalTypeStr = "virtual";
                }

                return string.Format("{0}-{1}-{2} ({3})",
                        externalTypeStr, virtualResource.Location, virtualResource.Number, ident.RefId);
            }
            else if (ident is Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeIdent)
            {
                return string.Format("{0}-{1}-{2} ({3})",
                        nativeIdent.Scope, nativeIdent.Location, nativeIdent.Number, ident.RefId);
            }
            else
            {
                // Identifiers that are neither virtual resources nor native idents use their
                // Display() text.
                return string.Format("{0} ({1})", ident.Display(), ident.RefId);
            }
        }

        /// <summary>
        /// Returns null both for a null node and for one with no entry in the tree printer's map.
        /// </summary>
        private Interface.INodePrinter GetPrinterNodeForCalcNode(UrNode first)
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

        private StorageNode StorageNode => CalcNode as StorageNode;
        private InputNode InputNode => CalcNode as InputNode;
        public UrNode CalcNode { get; }
        public override Interface.INodePrinter First
        {
            get
            {
                return GetPrinterNodeForCalcNode(CalcNode.First);
            }
        }
        public override Interface.INodePrinter Last
        {
            get
            {
                return GetPrinterNodeForCalcNode(CalcNode.Last);
            }
        }
        public override Interface.INodePrinter Left
        {
            get
            {
                return GetPrinterNodeForCalcNode(CalcNode.Left);
            }
        }
        public override Interface.INodePrinter Right
        {
            get
            {
                return GetPrinterNodeForCalcNode(CalcNode.Right);
            }
        }
        public override Interface.INodePrinter Parent
        {
            get
            {
                return GetPrinterNodeForCalcNode(CalcNode.Parent);
            }
        }
        #endregion
    }
}

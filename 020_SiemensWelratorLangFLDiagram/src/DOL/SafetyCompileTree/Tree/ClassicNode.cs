/*
 * Mirrors one node of an FLD tree as a classic node that links to other classic nodes and copies
 * gate type, ident, types, negation and interfaces from its source. Nodes are built in two phases.
 * Create makes an empty node bound to its tree. Init runs once every node of the tree is in the
 * FLD-to-classic map, resolves the parent, son and sibling links through that map, and fills the
 * data. All properties have private setters, so Init is where they change. The explicit
 * IClassicNode counting methods read the son links and the block interface that Init sets.
 */
using System;
using System.Collections.Generic;

using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.Diagnostics;
using Siemens.Welrator.Lang.Diagnostics.Processing;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLD;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.Helper;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.SafetyCompileTree.Tree {
    [System.Diagnostics.DebuggerDisplay("GateType={GateType}, SrcType={SrcType}, DestType={DestType}, Negated={Negated}, Ident={Ident?.Display()}, GenericInterface={GenericInterface?.Display()}, BlockInterface={BlockInterface?.Display()}")]
    internal class ClassicNode : IClassicNodeInternal, IClassicNode {
        #region properties

        public IClassicTreeInternal Tree => m_Tree;
        readonly IClassicTreeInternal m_Tree;

        public IClassicNode FirstSon { get; private set; }
        public IClassicNode LastSon { get; private set; }
        public IClassicNode Left { get; private set; }
        public IClassicNode Parent { get; private set; }
        public IClassicNode Right { get; private set; }
        public IBlockInterfaceInfo BlockInterface { get; private set; }
        public TypeClass DestType { get; private set; }
        public GateType GateType { get; private set; }
        public IInstruction GenericInterface { get; private set; }
        public IIdent Ident { get; private set; }
        public bool Negated { get; private set; }
        public TypeClass SrcType { get; private set; }
        public CrossRefLocation? XRefLocation { get; private set; }

        #endregion

        #region constructors

        public ClassicNode(IClassicTreeInternal tree) {
            if (tree == null) {
                throw new ArgumentNullException(nameof(tree));
            }

            m_Tree = tree;
        }

        public static IClassicNodeInternal Create(IClassicTreeInternal tree) {
            return new ClassicNode(tree);
        }

        #endregion

        #region methods

        /// <summary>
        /// The four-value overload receives the count of return parameters, and this form discards
        /// it.
        /// </summary>
        bool IClassicNode.CountSections(out int ins, out int outs, out int inouts) {
            return ((IClassicNode)this).CountSections(out ins, out outs, out inouts, out _);
        }

        bool IClassicNode.CountSections(out int ins, out int outs, out int inouts, out int rets) {
            return CountSections(out ins, out outs, out inouts, out rets);
        }

        /// <summary>
        /// Counts the nodes from GetSonNodes and stops before a son whose Right points back to
        /// FirstSon. The guard throws OverflowException instead of letting the count wrap past
        /// int.MaxValue.
        /// </summary>
        int IClassicNode.CountSons() {
            int count = 0;

            foreach (var son in this.GetSonNodes()) {
                if (son.Right == FirstSon)
                    break;

                if (count == int.MaxValue)
                    throw new OverflowException("Node.CountSons: The count exceedet the maximum value!");

                count++;
            }

            return count;
        }

        /// <summary>
        /// A null link maps to null. Any other node must already be a key in the map, otherwise the
        /// dictionary indexer throws KeyNotFoundException.
        /// </summary>
        private IClassicNode GetNode(IFLDNode node, IDictionary<IFLDNode, IClassicNodeInternal> fldToClassicNodes) {
            if (node == null) {
                return null;
            }

            return fldToClassicNodes[node];
        }

        /// <summary>
        /// All counts start at zero, so without a block interface the method returns false with
        /// four zeros. Each parameter adds one to the counter of its section. For example, inputs A
        /// and B plus one return give ins 2, outs 0, inouts 0 and rets 1. Parameters in other
        /// sections are not counted.
        /// </summary>
        private bool CountSections(out int ins, out int outs, out int inouts, out int rets) {
            ins = 0;
            outs = 0;
            inouts = 0;
            rets = 0;

            var blockInterface = BlockInterface;
            if (blockInterface == null) {
                return false;
            }

            foreach (var param in blockInterface.BlockParameterInfos) {
                if (param.Section == Section.Input) {
                    ins++;
                }

                if (param.Section == Section.Output) {
                    outs++;
                }

                if (param.Section == Section.InOut) {
                    inouts++;
                }

                if (param.Section == Section.Return) {
                    rets++;
                }
            }

            return true;
        }

        public void Init(IFLDNode source, IDictionary<IFLDNode, IClassicNodeInternal> fldToClassicNodes) {
            if (source == null) {
                throw new ArgumentNullException(nameof(source));
            }

            if (fldToClassicNodes == null) {
                throw new ArgumentNullException(nameof(fldToClassicNodes));
            }

            var fldNet = source.Tree.Net;

            // Every link is looked up in the shared map, so each linked FLD node must have been
            // wrapped before Init runs.
            Parent = GetNode(source.Parent, fldToClassicNodes);
            FirstSon = GetNode(source.First, fldToClassicNodes);
            LastSon = GetNode(source.Last, fldToClassicNodes);
            Left = GetNode(source.Left, fldToClassicNodes);
            Right = GetNode(source.Right, fldToClassicNodes);

            // The FLD gate type is translated through the mapper of the net that owns the source
            // tree.
            GateType = fldNet.AccessHelper.GateTypeMapper.GetGateType(source.GateType);
            Ident = source.TreeReference?.Ident;

            // Types come from the source only when it has a part or part attributes. A plain node
            // gets Unknown for both.
            if (source.Part != null || source.PartAttributes != null) {
                SrcType = source.SrcType;
                DestType = source.DestType;
            } else {
                SrcType = TypeClass.Unknown;
                DestType = TypeClass.Unknown;
            }

            GenericInterface = source.PartAttributes?.GenericInterface;

            // Ident is non-null here only when TreeReference is, so this check also covers the
            // read of FLDRefID. When there are no locations, XRefLocation stays null.
            if (Ident?.Locations != null) {
                XRefLocation = fldNet.Dependency.IdentInfo.GetXRefLocationFromIdent(Ident, fldNet.Dependency.CompileUnit.RefID, source.TreeReference.FLDRefID);
            }
            
            Negated = source.Negated;
            BlockInterface = source.PartAttributes?.BlockIF;
        }

        #endregion
    }
}

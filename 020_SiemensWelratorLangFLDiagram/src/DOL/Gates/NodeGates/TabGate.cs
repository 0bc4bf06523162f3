/*
 * Implements the gate for TAB comparator nodes on top of the son-by-son Parse loop inherited from
 * MultiRootNodeGate. The sanity check needs at least three sons and as many sons as the node's
 * wire has connections. The first son must be a set box node or a leaf. No other son may be a set
 * node, a set leaf, a compare or a trigger element. While parsing, the two preprocess hooks can
 * give the wire's plus generator data a fresh compiler bit reference. Once a reference exists,
 * they load the debug RLO stored for this TAB wire before each later son.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.Extension;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates
{
    // Gate for TAB comparators.
    internal class TabGate : MultiRootNodeGate, IFLDTabGate
    {
        public TabGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) { }

        // Exactly three sons, two rungs and a destination box.
        public override int NoOfNodes(IFLDPartAttributes partAttributes)
        {
            return 3;
        }

        // Check that the number of sons is working and equal to the number of connections.
        protected override bool NodeCountOK(IFLDNode parent, int nSon)
        {
            if (parent == null)
            {
                throw new ArgumentNullException("parent");
            }
            if (parent.Wire == null)
            {
                throw new ArgumentException("parent.Wire can't be null.", "parent");
            }

            // For example, four sons on a wire with four connections pass; three sons with four
            // connections fail, and so do two sons with two connections.
            int nConnections = parent.Wire.AccessHelper.ConnectionCount;
            if (nSon < this.NoOfNodes(parent.PartAttributes))
            {
                return false;
            }
            if (nSon != nConnections)
            {
                return false;
            }

            return true;
        }

        // Additional sanity check related to comparator specific sons.
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            int n = current.CountSons();
            var gateType = current.GateType;
            if (!NodeCountOK(current, n))
            {
                return new ErrorMessage(null, ErrorCode.AST_TOO_FEW_SONS_FOR_NODE, gateType.ToString());
            }

            // The walk starts at Last and steps Left once per son, so when n reaches 1 it stands
            // on the first son: with sons A, B and C, C is checked at n = 3, B at n = 2 and A at n
            // = 1.
            IFLDNode lastNode = current.Last;
            while (n > 0)
            {
                if (n == 1)
                {
                    if (!lastNode.IsSetBoxNodeOrLeaf())
                    {
                        return new ErrorMessage(null, ErrorCode.LNCT_INVALID_LAST_ELEMENT_OF_TAB_COMP, lastNode.GateType.ToString(), gateType.ToString());
                    }
                }
                else if (lastNode.IsSetNode() || lastNode.IsSetLeaf() || lastNode.FamilyType == FamilyType.Compare
                    || lastNode.FamilyType == FamilyType.TriggerBox || lastNode.FamilyType == FamilyType.TriggerContact)
                {
                    return new ErrorMessage(null, ErrorCode.LNCT_GATETYPE_NOT_VALID_FOR_PARENT, lastNode.GateType.ToString(), gateType.ToString());
                }

                lastNode = lastNode.Left;
                n = n - 1;
            }

            // The sons' own subnodes are checked only after every direct son passed; the first
            // failing son ends the check.
            return current.Gate.CheckSubNodes(current);
        }

        // Sanity checks for the gate.
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            return factory.GetTabGateChecks();
        }

        // Prepare the New Identifier
        protected override void FirstSonLogicPreprocess(IFLDNode node, IFLDPlusFragment frag)
        {
            // Set a new compiler bit reference for the Tab at the first son
            if (node.Determined)
            {
                // Parse calls this only when the first son is not a set leaf; a node that is not
                // Determined gets no new reference here.
                node.Wire.PlusGeneratorWireData().Reference = node.Tree.Net.TempIdentContainer.NewCompilerBitReference(node.TreeReference.Ident);
            }
        }

        // Prepare the RLO for all nodes except the first one
        protected override void LatterSonPreprocess(IFLDNode current, IFLDPlusFragment frag, IFLDNode son)
        {
            // Set a new compiler bit reference for the destination box
            if (this.IsFirstRungRightOfTab(current, son) && Node.NeedTabAssignment(current))
            {
                current.Wire.PlusGeneratorWireData().Reference = current.Tree.Net.TempIdentContainer.NewCompilerBitReference(current.TreeReference.Ident);
            }

            // This test comes after the assignment, so a reference set just above or by
            // FirstSonLogicPreprocess makes the RLO at this TAB wire the debug RLO for the son
            // parsed next; with no reference, the debug RLO is left unchanged.
            if (current.Wire.PlusGeneratorWireData().Reference != null)
            {
                frag.DebugLogic.Rlo = frag.DebugLogic.GetRloAtTab(current.Wire.UId);
            }   
        }
    }
}

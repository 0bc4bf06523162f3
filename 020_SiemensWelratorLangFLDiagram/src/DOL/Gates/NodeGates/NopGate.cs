/*
 * Supplies the gate for NOP nodes: it hands out the NOP check from the factory and, in CheckNode,
 * adds no condition of its own beyond rejecting a null node.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates
{
    // Gate for nodes with a NOP.
    internal class NopGate : NodeGate
    {
        public NopGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) { }

        // Get the checks for a node with this gate.
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            return factory.GetNopGateCheck();
        }

        // Check the node for special conditions.
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage result = null;
            // A null node is thrown as an exception rather than reported as an ErrorMessage.
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            if (result == null)
            {
                // The result is whatever CheckSubNodes reports for the sons; null means no error.
                result = current.Gate.CheckSubNodes(current);
            }
            return result;
        }
    }
}

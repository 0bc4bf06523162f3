/*
 * Supplies the gate for openbranch nodes: it hands out the openbranch check from the factory, and
 * in CheckNode it requires the node's parent to be an O gate before checking the sons.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates
{
    // Gate for a openbranch node
    internal class OpenbranchGate : NodeGate
    {
        public OpenbranchGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type) { }

        // Gets the checks for a node with this gate.
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            // A null factory is thrown as an exception before it is asked for the check.
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }
            return factory.GetOpenbranchGateCheck();
        }

        // Additional sanity check: an openbranch can only
        // be located below an OR node.
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage result = null;
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            // Only the parent's gate type is compared, so any gate of type O passes, while a
            // parent of any other type yields the openbranch error naming this node's gate type.
            if (current.Parent.Gate.Type != GateTypeInternal.O)
            {
                result = new ErrorMessage(null, ErrorCode.AST_OPENBRANCH_BELOW_WRONG_NODE, current.GateType.ToString());
            }
            // The sons are checked only when the parent test passed, so the first error found is
            // the one returned.
            if (result == null)
            {
                result = current.Gate.CheckSubNodes(current);
            }
            return result;
        }
    }
}

/*
 * Supplies the gate for TAB openbranch nodes: it hands out the TAB openbranch checks from the
 * factory. In CheckNode it rejects a null node and reports an error when the parent's gate is a
 * Tab, and it checks the sons only when neither case applies.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates
{
    // Gate for node under a TAB comparator.
    internal class TabOpenbranchGate: NodeGate
    {
        public TabOpenbranchGate(IFLDFamily family, GateTypeInternal type):base(family, type) { }

        // Sanity checks for the TAB.
        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            return factory.GetTabOpenbranchGateChecks();
        }

        // TAB open branches cannot be located below a TAB.
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage result = null;
            if (current == null)
            {
                throw new ArgumentNullException("current");
            }
            // This is the inverse of OpenbranchGate's test: a parent gate of any type other than
            // Tab passes, and a Tab parent yields the openbranch error with this node's gate type.
            if (current.Parent.Gate.Type == GateTypeInternal.Tab)
            {
                result = new ErrorMessage(null, ErrorCode.AST_OPENBRANCH_BELOW_WRONG_NODE, current.GateType.ToString());
            }

            // CheckSubNodes runs only when the parent test passed, so the parent error takes
            // precedence over errors in the sons.
            if (result == null)
            {
                result = current.Gate.CheckSubNodes(current);
            }
            return result;
        }
    }
}

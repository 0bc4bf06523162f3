/*
 * Provides the node gate for tab operands. It installs a tab-operand part selector, takes its
 * sanity check from the factory, and adds one structural rule to node checking before the generic
 * sub-node check runs. A tab operand whose parent gate is itself a Tab fails with error 12;
 * otherwise the result of CheckSubNodes is returned.
 */
using System;
using Siemens.Welrator.Lang.FLDiagram.DOL.ClassicGenerator;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.FldPartsVector;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Gates.NodeGates
{
    internal class TabOperandGate : NodeGate, IFLDTabOperandGate, IFLDGate
    {
        public TabOperandGate(IFLDFamily family, GateTypeInternal type)
            : base(family, type)
        {
            PartSelector = new PartSelectorTabOperandPart();
        }

        public override INodeCheck GetSanityCheckForNode(ICheckImplFactory factory)
        {
            if (factory == null)
            {
                throw new ArgumentNullException("factory");
            }

            return factory.GetTabOperandGateChecks();
        }

        /// <summary>
        /// A null node throws ArgumentNullException instead of producing an error message.
        /// Current.Parent is read without a check, so this check expects a node that has a parent.
        /// </summary>
        public override ErrorMessage CheckNode(IFLDNode current)
        {
            ErrorMessage errorMessage = null;

            if (current == null)
            {
                throw new ArgumentNullException("current");
            }

            // Only the direct parent's gate type is compared; higher ancestors are not examined.
            if (current.Parent.Gate.Type == GateTypeInternal.Tab)
            {
                errorMessage = new ErrorMessage(null, 12, current.GateType.ToString());
            }

            if (errorMessage == null)
            {
                // Sub-nodes are checked only when the parent rule passed, so at most one error is
                // returned.
                errorMessage = current.Gate.CheckSubNodes(current);
            }

            return errorMessage;
        }
    }
}

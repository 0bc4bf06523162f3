/*
 * Sanity check that passes a node only when node, gate and tree exist and its first son is present
 * with gate type Contact.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class TriggerContactGateCheck : BaseCheck
    {
        public TriggerContactGateCheck(ISanityCheckImplDependeny dependency): base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            if (node == null || node.Gate == null || node.Tree == null)
            {
                isValid = false;
            }
            else if (node.First == null)
            {
                // A node without sons fails here, before its first son's type is read.
                isValid = false;
            }
            else if (node.First.GateType != GateTypeInternal.Contact)
            {
                // Any first son other than a Contact, for example a TabOperand, fails.
                isValid = false;
            }

            return isValid;
        }
    }
}

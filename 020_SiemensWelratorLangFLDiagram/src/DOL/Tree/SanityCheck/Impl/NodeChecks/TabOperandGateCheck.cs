/*
 * Sanity check that passes a node only when node, gate and tree exist and it has a parent whose
 * gate type is anything other than Tab.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class TabOperandGateCheck : BaseCheck
    {
        public TabOperandGateCheck(ISanityCheckImplDependeny dependency) : base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            if (node == null || node.Gate == null || node.Tree == null)
            {
                isValid = false;
            }
            else if (node.Parent == null || node.Parent.GateType == GateTypeInternal.Tab)
            {
                // Both a node without a parent and a node under a Tab end up here.
                isValid = false;
            }

            return isValid;
        }
    }
}

/*
 * Sanity check that passes a node with gate and tree present when First is null or First and Last
 * are the same node.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class TriggerBoxGateCheck : BaseCheck
    {
        public TriggerBoxGateCheck(ISanityCheckImplDependeny dependency): base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            if (node == null || node.Gate == null || node.Gate.Family.Type != node.Gate.Family.Type || node.Tree == null)
            {
                isValid = false;
            }
            else if (node.First != null && node.First != node.Last)
            {
                // Example: sons X and Y give First X and Last Y, so the node fails. A lone son is
                // both First and Last and passes.
                isValid = false;
            }

            return isValid;
        }
    }
}

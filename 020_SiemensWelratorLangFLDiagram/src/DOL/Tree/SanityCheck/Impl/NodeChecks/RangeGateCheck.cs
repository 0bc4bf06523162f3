/*
 * Sanity check that passes a node only when the node, its gate and its tree are present and it has
 * exactly three sons.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class RangeGateCheck : BaseCheck
    {
        public RangeGateCheck(ISanityCheckImplDependeny dependency): base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            // A missing node, gate or tree counts as a failure rather than causing an exception.
            if (node == null || node.Gate == null || node.Tree == null)
            {
                isValid = false;
            }
            else if (node.CountSons() != 3)
            {
                string msg = "We found a " + node.Gate.Family.Type.ToString() + " (" + node.Gate.Type.ToString() +
                             ") that does not have three sons. That's not okay! Aborting node sanity check!";
                // Two or four sons both fail here, and only a count of exactly three leaves
                // isValid true.
                isValid = false;
            }

            return isValid;
        }
    }
}

/*
 * Sanity check on where a node may sit. With node, gate and tree present, it passes when the node
 * has no parent or its parent's gate type is Tab or MultiRungRoot.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class SuperCoilGateCheck : BaseCheck
    {
        public SuperCoilGateCheck(ISanityCheckImplDependeny dependency): base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            // A missing node, gate or tree fails the check instead of throwing.
            if (node == null || node.Gate == null || node.Tree == null)
            {
                isValid = false;
            }
            else if (node.Parent != null &&
                     (node.Parent.GateType != GateTypeInternal.Tab && node.Parent.GateType != GateTypeInternal.MultiRungRoot))
            {
                string problem = "This SuperCoil (Gate: " + node.GateType + ") has a parent (Parent gate type: " +
                                 node.Parent.GateType + ") whos not a TAB or MultiRungRoot. That's not okay!";

                string msg = problem + " Aborting node sanity check.";
                // Example: a parent of gate type Contact fails here, while a node with no parent
                // passes.
                isValid = false;
            }

            return isValid;
        }
    }
}

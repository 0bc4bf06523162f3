/*
 * Sanity check that passes a node only when node, gate and tree exist, its parent is a Tab and its
 * first son is a TabOperand.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class TabOpenbranchGateCheck : BaseCheck
    {
        public TabOpenbranchGateCheck(ISanityCheckImplDependeny dependency) : base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            bool isValid = true;
            if (node == null || node.Gate == null || node.Tree == null)
            {
                isValid = false;
            }
            else if (node.Parent == null || node.Parent.GateType != GateTypeInternal.Tab)
            {
                // A node with no parent fails as well, because a Tab parent is required.
                isValid = false;
            }
            else if (node.First == null || node.First.GateType != GateTypeInternal.TabOperand)
            {
                // A node without sons fails here, since First is null then.
                isValid = false;
            }

            return isValid;
        }
    }
}

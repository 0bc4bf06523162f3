/*
 * Sanity check that fails every node handed to it. CheckInternal returns false whatever the node
 * holds, so each node routed here is reported invalid.
 */
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.FLDInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.DOLPrivate.GateInterface;
using Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.Interfaces;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.Tree.SanityCheck.Impl.NodeChecks
{
    internal class UndefGateCheck : BaseCheck
    {
        public UndefGateCheck(ISanityCheckImplDependeny dependency) :
            base(dependency)
        {
        }

        protected override bool CheckInternal(IFLDNode node)
        {
            GateTypeInternal? gateType = node.Gate.Type;
            return false;
        }
    }
}

/*
 * Compares an online member with its offline counterpart and classifies the difference, with one
 * method per member kind: plain, struct and multi-instance.
 */
using Siemens.Automation.OMSPlus.Managed;

namespace Siemens.Welrator.Lang.BlockInterface.Compile.Output.OMSp.Comparer.KeepValueComparer
{
    internal interface IKeepValueEvaluator
    {
        EvaluationResult EvaluatePlainMember(IPlainMember onlineMember, IPlainMember offlineMember);
        EvaluationResult EvaluateStructMember(IStructMember onlineMember, IStructMember offlineMember);
        EvaluationResult EvaluateMultiInstanceMember(IMultiInstanceMember onlineMember, IMultiInstanceMember offlineMember);
    }
}

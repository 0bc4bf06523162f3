using Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser.DomainObjects;
namespace Siemens.Welrator.Lang.FLD.Text.DOLInternal.Parser
{
    /// <summary>
    /// The network element visitor, as its users call it.
    /// </summary>
    public interface INetworkElementVisitor
    {
        void VisitLabel(ILabel label, int uId);

        void VisitPart(IPart part, int uId);

        void VisitCallPart(ICallPart callPart, int uId);

        void VisitInstructionPart(IInstructionPart instructionPart, int uId);

        void VisitOperandReference(IOperandReference operandReference, int uId);
    }
}

/*
 * Claims every macro and accepts it without touching the state, so any macro it receives leaves
 * the signature unchanged and lets the walk continue.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  internal class DefaultCodedPropagationCalculationElement : ICodedPropagationCalculationElement
  {
    public bool Handles(IMacroInstruction macro)
    {
      return true;
    }

    public bool Calculate(ICodedPropagationCalculationState data, IMacroInstruction macro)
    {
      return true;
    }
  }
}

/*
 * Claims every macro with the break-iteration lookup id and returns false for it. This stops the
 * coded walk without changing the state, so the block value reached so far becomes the result.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class PrbeDetectorBreakIterationElement : ICodedPropagationCalculationElement
  {
    public bool Handles(IMacroInstruction macro)
    {
      return macro.Macro.CompilerMacroInformation.LookupId == MacroLookupIds.FBreakIteration;
    }

    public bool Calculate(ICodedPropagationCalculationState data, IMacroInstruction macro)
    {
      if (!Handles(macro))
      {
        throw new FunctionalSignatureException("Cannot Calculate, because i do not handle this macro: " + macro.Macro.DisplayName);
      }

      return false;
    }
  }
}

/*
 * Adds a term to the block signature for each simple-propagation macro, which must occur inside an
 * open cluster.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class CodedPropagationSimplePropagationCalculationElement : ICodedPropagationCalculationElement
  {
    public bool Handles(IMacroInstruction macro)
    {
      var macroContent = macro.Macro;
      // A macro is claimed only when it carries the propagation flag, has the propagation lookup
      // id and uses the default selector.
      return macroContent.Flags.HasFlag(MacroFlags.PropagationMacro) &&
         macroContent.CompilerMacroInformation.LookupId == MacroLookupIds.FPropagation &&
         macroContent.CompilerMacroInformation.SelectorId == MacroSelectorIds.Default;
    }

    public bool Calculate(ICodedPropagationCalculationState data, IMacroInstruction macro)
    {
      if (!Handles(macro))
      {
        throw new FunctionalSignatureException("Cannot Calculate, because i do not handle this macro: " + macro.Macro.DisplayName);
      }

      // Outside an open cluster, the block signature is set to -1 and false stops the walk.
      if (!data.ClusterIsOpen)
      {
        data.InvalidateBlockSignature();
        return false;
      }

      // The term is 19991 times the current basic-block factor; with a factor of 3 it is 59973.
      data.AddSimplePropagation();
      return true;
    }
  }
}

/*
 * Opens a cluster in the calculation state for cluster-init macros that use the default selector.
 */
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class CodedPropagationClusterInitMacroElement : ICodedPropagationCalculationElement
  {
    public bool Handles(IMacroInstruction macro)
    {
      var macroContent = macro.Macro;
      return macroContent.CompilerMacroInformation.LookupId == MacroLookupIds.FClusterInit
        && macroContent.CompilerMacroInformation.SelectorId == MacroSelectorIds.Default;
    }

    public bool Calculate(ICodedPropagationCalculationState data, IMacroInstruction macro)
    {
      if (!Handles(macro))
      {
        throw new FunctionalSignatureException("Cannot Calculate, because i do not handle this macro: " + macro.Macro.DisplayName);
      }

      // A second init while a cluster is still open sets the block signature to -1 and returns
      // false, which stops the walk.
      if (data.ClusterIsOpen)
      {
        data.InvalidateBlockSignature();
        return false;
      }

      // The new cluster value is seeded from the current basic-block factor.
      data.SetClusterOpen();
      return true;
    }
  }
}

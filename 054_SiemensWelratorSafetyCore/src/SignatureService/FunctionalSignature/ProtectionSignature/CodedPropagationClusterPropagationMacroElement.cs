/*
 * Closes the current cluster for any macro whose gate type is spread propagation, and folds the
 * cluster into the block signature.
 */
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ProtectionSignature
{
  [SuppressMessage("Microsoft.Design", "CA1812:AvoidUninstantiatedInternalClasses", Justification = "Instantiated via IOC")]
  internal class CodedPropagationClusterPropagationMacroElement : ICodedPropagationCalculationElement
  {
    public bool Handles(IMacroInstruction macro)
    {
      return macro.Macro.CompilerMacroInformation.FGateType == FGateType.SpreadPropagation;
    }

    public bool Calculate(ICodedPropagationCalculationState data, IMacroInstruction macro)
    {
      if (!Handles(macro))
      {
        throw new FunctionalSignatureException("Cannot Calculate, because i do not handle this macro: " + macro.Macro.DisplayName);
      }
      // The order matters. The closing term is added first, then the block value is multiplied by
      // the finished cluster value. Finally the cluster is reset to -1 so that a following init
      // can open a new one.
      data.AddClusterClosed();
      data.MultiplyClusterOnBlock();
      data.ResetClusterSignatureValue();
      return true;
    }
  }
}

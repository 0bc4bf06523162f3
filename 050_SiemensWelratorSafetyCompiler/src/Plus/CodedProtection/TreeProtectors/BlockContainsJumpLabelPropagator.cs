/*
 * Walks the instruction tree of a block whose ContainsJumpLabel flag is set, carrying true as
 * data. For each call it meets to a coded callable, it marks that callable with
 * MarkAlwaysNeedsDCorr. Macro instructions are accepted with true and are not inspected.
 */
using System;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
  internal class BlockContainsJumpLabelPropagator : TreeProtectorRecursiveVisitorBase<bool>
  {
    protected override void ProtectInitialBlock(IInstructionBlock instructionBlock)
    {
      if (instructionBlock == null)
      {
        throw new ArgumentNullException("instructionBlock");
      }

      if (instructionBlock.ContainsJumpLabel)
      {
        instructionBlock.Visit(this, true);
      }
    }

    protected override bool Accept(bool data, IMacroInstruction macro)
    {
      return true;
    }

    protected override bool Accept(bool data, IGenericInstruction generic)
    {
      if (generic == null)
      {
        throw new ArgumentNullException("generic");
      }

      // All three conditions must hold, so a call without a callable, or to a non-coded one, is
      // left unmarked; the base visit continues in both cases.
      if (generic.IsCall && generic.CallParameter.Value.HasCallable && generic.CallParameter.Value.Callable.IsCoded)
      {
        generic.CallParameter.Value.Callable.MarkAlwaysNeedsDCorr();
      }

      return base.Accept(data, generic);
    }
  }
}

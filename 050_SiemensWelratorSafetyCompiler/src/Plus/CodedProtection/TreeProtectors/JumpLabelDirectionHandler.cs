/*
 * Links each jump or return macro with its label macro during a basic block detection pass and
 * sets the jump's direction. Labels are registered in the detector data as they are met. A jump
 * whose label is already registered is therefore BACKWARD; otherwise the label is searched in the
 * current block and the jump is FORWARD. Each link is made in both directions, and the block start
 * and finish hooks do nothing.
 */
using System;
using System.Linq;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
  internal class JumpLabelDirectionHandler : IBasicBlockHandler
  {
    private readonly IJumpLabelMacroDetector m_JumpLabelDetector;

    public JumpLabelDirectionHandler(IJumpLabelMacroDetector jumpLabelMacroDetector)
    {
      if (jumpLabelMacroDetector == null)
      {
        throw new ArgumentNullException("jumpLabelMacroDetector");
      }

      this.m_JumpLabelDetector = jumpLabelMacroDetector;
    }

    public void HandleMacro(IBlockDetectorData data, IMacroInstruction macro)
    {
      if (this.m_JumpLabelDetector.IsJumpOrReturn(macro))
      {
        var tracerCheck = (ITracerCheckMacroInstruction)macro;
        var name = this.GetLabelValue(tracerCheck);
        ITracerCheckMacroInstruction labelPosition;
        var isWarnings = data.TryGetLableFromName(name, out labelPosition);
        // Example: label L, then a jump to L finds L registered, so BACKWARD. A jump placed before
        // L finds nothing yet, so FORWARD.
        tracerCheck.Direction = isWarnings ? JumpLabelDirection.BACKWARD : JumpLabelDirection.FORWARD;
        if (!isWarnings)
        {
          labelPosition = this.FindLabel(data, name);
        }

        labelPosition.AddLinkedTarget(tracerCheck);
        tracerCheck.AddLinkedTarget(labelPosition);
      }
      else if (this.m_JumpLabelDetector.IsLabel(macro))
      {
        data.AddLabel(this.GetLabelValue(macro), (ITracerCheckMacroInstruction)macro);
      }
    }

    private ITracerCheckMacroInstruction FindLabel(IBlockDetectorData data, string labelName)
    {
      // Single throws unless data.CurrentBlock holds exactly one label macro with this name, so a
      // forward jump to a label outside the current block fails here.
      return data.CurrentBlock.OfType<ITracerCheckMacroInstruction>().Single(t => t.AdditionalGateType == FGateType.LABEL && this.GetLabelValue(t).Equals(labelName));
    }

    private string GetLabelValue(IMacroInstruction macro)
    {
      // Expects exactly one Label parameter whose value is an ILabelValue; otherwise Single or the
      // cast throws.
      return ((ILabelValue)macro.InterfaceParameters.Single(InterfaceParameterDefinitions.Label).Value).Label;
    }

    public void ProtectInitialBlock(IBlockDetectorData data, IInstructionBlock instructionBlock)
    {
    }

    public void FinishBlock(IBlockDetectorData data, IInstructionBlock instructionBlock)
    {
    }
  }
}

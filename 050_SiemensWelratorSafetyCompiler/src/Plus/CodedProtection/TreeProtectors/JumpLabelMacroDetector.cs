/*
 * Classifies macro instructions for jump label protection. Labels are recognised by the additional
 * gate type, and jumps and returns by a gate type of conditional, negative or leave. The combined
 * check is true when either holds.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagram;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors
{
    internal class JumpLabelMacroDetector : IJumpLabelMacroDetector
    {
        #region Implementation of interface IJumpLabelMacroDetector

        public bool IsLabel(IMacroInstruction macro)
        {
            return macro.AdditionalGateType == FGateType.Label;
        }

        public bool IsJumpOrReturn(IMacroInstruction macro)
        {
            return macro.GateType == GateType.Conditional 
                || macro.GateType == GateType.Negative 
                || macro.GateType == GateType.Leave;
        }

        public bool IsJumpOrReturnOrLabel(IMacroInstruction macro)
        {
            return IsJumpOrReturn(macro) || IsLabel(macro);
        }

        #endregion
    }
}

using System;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler
{
    /// <summary>
    /// The operands of a binary instruction that are negated before it is calculated.
    /// </summary>
    [Flags]
    public enum OperandNegationFlags
    {
        None = 0,
        Op1 = 1,
        Op2 = 2
    }
}

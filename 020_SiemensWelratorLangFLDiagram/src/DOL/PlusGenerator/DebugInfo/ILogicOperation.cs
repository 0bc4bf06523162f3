/*
 * One logic operation: operands are added with optional CalculationFlags such as Negated, an RLO
 * can be set, and CalculateResult returns the combined operand.
 */
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator.DebugInfo
{
    internal interface ILogicOperation
    {
        IDebugOperand AddOperand(IDebugOperand operand, CalculationFlags calculationFlags = CalculationFlags.None);
        void SetRlo(IDebugOperand rlo);
        bool IsFirstLogic { get; }
        IDebugOperand CalculateResult();
    }
}

/*
 * Walks operands: GotoNextOperand takes a position, and CurrentOperand holds the result as an
 * operand info.
 */
using Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface IOperandScanner
    {
        INextOperandInfo CurrentOperand { get; }
        void GotoNextOperand(int position);
    }
}

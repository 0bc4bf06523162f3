/*
 * Names two macro operations: printing text and printing an operand.
 */
namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal enum MacroOperationType
    {
        PrintText,
        PrintOperand
    }

}

/*
 * A next-element info that carries a BRIVOBEX operand adapter and its text.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface INextOperandInfo : INextElementInfo
    {
        IBrivobexOperandAdapter Operand { get; }
        string Text { get; }
    }
}

/*
 * Creates the three next-element info kinds from validity, position and length, plus fragment
 * text, an operand adapter with text, or a statement with deep text.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface INextElementInfoFactory
    {
        INextFragmentInfo CreateFragmentInfo(bool isValid, int pos, int len, string text);

        INextOperandInfo CreateOperandInfo(bool isValid, int pos, int len, IBrivobexOperandAdapter operand, string text);

        INextStatementInfo CreateStatementInfo(bool isValid, int pos, int len,
            IFailsafeBrivobexStatementAdapter statement, string deepText);
    }
}

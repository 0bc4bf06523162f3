/*
 * A next-element info that carries a failsafe BRIVOBEX statement adapter and its deep text.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface INextStatementInfo : INextElementInfo
    {
        IFailsafeBrivobexStatementAdapter Statement { get; }
        string DeepText { get; }
    }
}

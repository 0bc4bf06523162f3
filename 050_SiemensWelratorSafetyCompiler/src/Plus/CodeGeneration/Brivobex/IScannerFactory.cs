/*
 * Creates the adapter scanner, plus operand and statement scanners that each take a deep text and
 * its base failsafe statement.
 */
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface IScannerFactory
    {
        IBrivobexStatementAdapterScanner CreateAdapterScanner();

        IOperandScanner CreateOperandScanner(string deepText, IFailsafeBrivobexStatementAdapter baseStatement);
        IStatementScanner CreateStatementScanner(string deepText, IFailsafeBrivobexStatementAdapter baseStatement);
    }
}

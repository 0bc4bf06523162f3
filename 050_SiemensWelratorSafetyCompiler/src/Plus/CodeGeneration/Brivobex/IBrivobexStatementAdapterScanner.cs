/*
 * Yields next-element infos for a failsafe BRIVOBEX statement and its deep text;
 * IScannerFactory.CreateAdapterScanner returns instances.
 */
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.PLInterface.BRIVOBEXExternalInterfaces;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodeGeneration.Brivobex
{
    internal interface IBrivobexStatementAdapterScanner
    {
        IEnumerable<INextElementInfo> GetElements(IFailsafeBrivobexStatementAdapter brivobexStatement, string deepText);
    }
}

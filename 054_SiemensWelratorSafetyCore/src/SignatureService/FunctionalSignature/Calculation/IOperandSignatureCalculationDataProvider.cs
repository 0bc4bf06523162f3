/*
 * Provides an operand's field text and its instance numbers for signature calculation, plus debug
 * information.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IOperandSignatureCalculationDataProvider : IFSignatureCalculationDataProvider, IDebugDataProvider
    {
        IEnumerable<uint> GetOperandInstances();

        string GetOperandField();
    }
}

/*
 * Operand provider contract extending the FE provider with the operand's instances as uint values,
 * its field as a string, and a debug text.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IOperandSignatureCalculationDataProvider : IFEFSignatureCalculationDataProvider, IFSignatureCalculationDataProvider
    {
        IEnumerable<uint> GetOperandInstances();
        string GetOperandField();
        string GetDebugInfo();
    }
}

/*
 * Base contract extended by the FE, F-program, FOB, runtime group, jump, operand and operator
 * providers: a name, the functional element type, and the signatures relevant to a given type
 * group.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    internal interface IFSignatureCalculationDataProvider
    {
        string Name { get; }
        FunctionalElementType FEType { get; }
        IEnumerable<IFSignature> GetRelevantSignatures(FSignatureTypeGroup signatureTypeGroup);
    }
}

/*
 * Contract classifying a source element into a FunctionalElementType, the same enum that data
 * providers report through FEType.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Components;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IFunctionalElementDetection
    {
        FunctionalElementType DetectFunctionalElementType(ISourceElement sourceElement);
    }
}

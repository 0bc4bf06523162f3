/*
 * Shared base of the element data providers: a name, the functional element type, and the
 * signatures relevant to a given type group.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities.Components;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IFSignatureCalculationDataProvider
    {
        string Name { get; }
        FunctionalElementType FEType { get; }

        IEnumerable<IFSignature> GetRelevantSignatures(FSignatureTypeGroup signatureTypeGroup);
    }
}

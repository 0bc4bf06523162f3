/*
 * Extends the functional element data provider with access to an ISourceElement.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    internal interface IAttributedFEFSignatureCalculationDataProvider : IFEFSignatureCalculationDataProvider
    {
        ISourceElement SourceElement { get; }
    }
}

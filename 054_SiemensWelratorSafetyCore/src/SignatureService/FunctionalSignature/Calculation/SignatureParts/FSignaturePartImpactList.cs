/*
 * Makes the impact list of an element a signature part by adding the element's impact signature
 * part as a sub-part at construction. It does not override PerformCalculatePart, so the
 * calculation comes entirely from the base class.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartImpactList : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartImpactList(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ImpactList))
    {
      // The cast is unchecked; an element that is not an IFSignatureCalculationPartProvider throws
      // InvalidCastException during construction.
      AddSignaturePart(((IFSignatureCalculationPartProvider)fElement).GetImpactSignaturePart());
    }
    #endregion    
  }
}

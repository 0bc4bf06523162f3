/*
 * Computes the identity-value part of a functional signature by adding the element's functional
 * identity part, when present, as a sub-part and then running the base calculation. If the element
 * has no such part, the base calculation runs without it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartIdentityValue : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartIdentityValue(IFSignaturePartFactory signaturePartFactory,
                                       IFSignatureFactory fSignatureFactory, 
                                       IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.IdentityValue))
    {
    }

    #endregion

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // ConcerningElement is cast without a type check, so an element that is not an
      // IFSignatureCalculationPartProvider throws InvalidCastException here.
      if (((IFSignatureCalculationPartProvider)ConcerningElement).HasIdentityPart(IdentityType.Functionaldentity))
      {
        AddSignaturePart(((IFSignatureCalculationPartProvider)ConcerningElement).GetIdentityPart(IdentityType.Functionaldentity));
      }

      // Called after AddSignaturePart, so the base calculation includes the identity part that was
      // just added.
      return base.PerformCalculatePart(calculatorFactory, signatureTypeGroup);
    }
  }
}

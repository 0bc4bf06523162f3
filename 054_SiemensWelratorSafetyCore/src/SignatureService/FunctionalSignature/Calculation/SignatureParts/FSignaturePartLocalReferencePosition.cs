/*
 * Supplies the local reference-position part of a functional signature, built from the element's
 * first usage position. It derives from FSignaturePartSubPartCreator and does not calculate
 * anything itself: the value is made in the PartSignature getter through the signature factory.
 * HasPartSignature is always true.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartLocalReferencePosition : FSignaturePartSubPartCreator
  {
    #region CTOR

    public FSignaturePartLocalReferencePosition(IFSignaturePartFactory signaturePartFactory,
                                                IFSignatureFactory fSignatureFactory, 
                                                IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LocalRefPosition))
    {
    }

    #endregion

    /// <summary>
    /// Always true, even before any calculation, because the value is derived directly from the
    /// element whenever it is requested.
    /// </summary>
    public override bool HasPartSignature
    {
      get
      {
        return true;
      }
    }

    public override IFSignatureValue PartSignature
    {
      get
      {
        // A new signature value is created on every read and nothing is cached, so a changed first
        // usage position shows up on the next read.
        return SignatureFactory.CreateFSignatureValue(ConcerningElement.GetFirstUsagePosition());
      }
    }
  }
}

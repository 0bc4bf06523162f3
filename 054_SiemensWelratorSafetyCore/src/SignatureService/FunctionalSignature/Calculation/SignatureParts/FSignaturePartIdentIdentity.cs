/*
 * Provides the identity part of a functional signature for ident-based elements. The value is not
 * computed here: PerformCalculatePart copies the identity value from the element's ident data
 * access. The constructor parameter is already typed as
 * IIdentBasedFSignatureCalculationDataProvider, so the cast back from ConcerningElement matches
 * what was passed in.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartIdentIdentity : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartIdentIdentity(IFSignaturePartFactory signaturePartFactory,
                                       IFSignatureFactory fSignatureFactory, 
                                       IIdentBasedFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.IdentIdentity))
    {
    }

    #endregion

    /// <summary>
    /// Reports a signature only when the stored value has one, so an identity value without a value
    /// leaves the part empty.
    /// </summary>
    public override bool HasPartSignature
    {
      get
      {
        return m_SignatureValue.HasValue;
      }
    }

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // Uses no CRC and ignores both parameters; the result depends only on the ident data.
      m_SignatureValue = ((IIdentBasedFSignatureCalculationDataProvider)ConcerningElement).GetIdentDataAccess().GetIdentityValue();

      return true;
    }
  }
}

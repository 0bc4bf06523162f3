using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature part handling the restoration of a system identity value from a import stream
  /// </summary>
  internal class FSignaturePartRestoredSystemIdentityValue : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartRestoredSystemIdentityValue
    /// </summary>
    /// <param name="signaturePartFactory">Signature part factory</param>
    /// <param name="fSignatureFactory">Signature factory</param>
    /// <param name="fElement">Restored element signature calculation data provider</param>
    public FSignaturePartRestoredSystemIdentityValue(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IRestoredElementSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory, 
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.RestoredSystemIdentity))
    {
    }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.HasPartSignature"/>
    public override bool HasPartSignature
    {
      get { return m_SignatureValue.HasValue; }
    }

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartToCalculate.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // Like the restored identity part, but reads the stored system identity value.
      m_SignatureValue = SignatureFactory.CreateFSignatureValue(((IRestoredElementSignatureCalculationDataProvider)ConcerningElement).FunctionalSignatureElementStorage.SystemIdentityValue);
      return true;
    }
    #endregion

  }
}

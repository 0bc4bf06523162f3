/*
 * Computes the element-name part of a functional signature by running the element's Name alone
 * through a fresh CRC. Unlike the communication parts, it accepts any
 * IFEFSignatureCalculationDataProvider, since only Name is read. It reports a part signature only
 * once a value has been stored.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartFElementName : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartFElementName(IFSignaturePartFactory signaturePartFactory,
                                      IFSignatureFactory fSignatureFactory, 
                                      IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.FElementName))
    {
    }

    #endregion

    /// <summary>
    /// True only after a calculation has stored a value; before that the part reports no signature.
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
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

      // The name is the only input, so two elements with the same name produce the same part
      // value.
      crc.CalcFuncSigCRC_NextValue(ConcerningElement.Name);

      m_SignatureValue = crc.CalcFuncSigCRC_End(false);

      return true;
    }
  }
}

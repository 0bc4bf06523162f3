/*
 * Computes the jump-properties part of a functional signature by feeding only the target label
 * name of a jump element into a fresh CRC. There is no constructor check, so the element's type is
 * first tested by the cast in PerformCalculatePart.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{

  internal class FSignaturePartJumpTarget : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartJumpTarget(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.JumpProperties))
    {
    }

    #endregion

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

      // An element that is not an IJumpFSignatureCalculationDataProvider throws
      // InvalidCastException here, at calculation time, not at construction.
      crc.CalcFuncSigCRC_NextValue(((IJumpFSignatureCalculationDataProvider)ConcerningElement).TargetLabelName);

      // Two jumps to the same label name therefore get the same part value.
      m_SignatureValue = crc.CalcFuncSigCRC_End(false);

      return true;
    }

  }
}

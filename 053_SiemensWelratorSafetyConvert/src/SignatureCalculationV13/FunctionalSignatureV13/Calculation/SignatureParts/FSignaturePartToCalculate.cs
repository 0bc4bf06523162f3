/*
 * Base for signature parts whose value is calculated once and cached in m_SignatureValue, which
 * starts as the factory's empty signature value. PerformCalculatePart fills the cache through the
 * part calculator chosen by OrderAlgorithm. AddCalculationValue first calculates and then feeds
 * the cached value into the caller's CRC. ReInitializeValues replaces the cache.
 */
using System.Collections.Generic;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal abstract class FSignaturePartToCalculate : FSignaturePartSubPartCreator
  {
    /// <summary>
    /// Derived classes assign this field directly in their own PerformCalculatePart overrides.
    /// </summary>
    protected IFSignatureValue m_SignatureValue;

    protected FSignaturePartToCalculate(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, string typeSuffix) : base(signaturePartFactory, fSignatureFactory, fElement, typeSuffix) => m_SignatureValue = SignatureFactory.GetEmptySignatureValue();

    public override bool HasPartSignature => true;

    public override IFSignatureValue PartSignature => m_SignatureValue;

    public override bool NeedsCalculation => true;

    public override bool IsCalculated => m_SignatureValue.HasValue;

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // In this class NeedsCalculation is always true, so a value that already exists is never
      // recalculated here.
      if (NeedsCalculation && !IsCalculated)
        m_SignatureValue = calculatorFactory.GetPartCalculator(OrderAlgorithm).Calculate((IFSignaturePart) this, signatureTypeGroup);
      return true;
    }

    public override bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
    {
      bool calculationValue = PerformCalculatePart(calculatorFactory, signatureTypeGroup);
      if (HasPartSignature)
        crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
      return calculationValue;
    }

    public override void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue)
    {
      // A null initial value falls back to the factory's empty signature value, the same state the
      // constructor sets.
      m_SignatureValue = initialValue ?? SignatureFactory.GetEmptySignatureValue();
      base.ReInitializeValues(partsResetted, bitWidth, initialValue);
    }
  }
}

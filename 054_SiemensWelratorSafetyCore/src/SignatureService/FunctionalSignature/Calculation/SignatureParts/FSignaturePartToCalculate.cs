/*
 * Base for signature parts that hold one computed signature value, kept in m_SignatureValue and
 * shared with every subclass. The value starts empty. PerformCalculatePart fills it once through
 * the part calculator chosen by the order algorithm, unless a subclass overrides it to compute the
 * value directly. AddCalculationValue is how a parent folds this part into its own CRC: it
 * triggers calculation first and then adds the value only when HasPartSignature allows it.
 * ReInitializeValues replaces the value, which also decides whether IsCalculated reports true
 * afterwards.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Base class for signature parts that need calculation
  /// </summary>
  internal abstract class FSignaturePartToCalculate : FSignaturePartSubPartCreator
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartToCalculate
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IFEFSignatureCalculationDataProvider, the function element the signature part is concerning</param>
    /// <param name="typeSuffix">String containing the type suffix</param>
    protected FSignaturePartToCalculate(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement,
      string typeSuffix)
      : base(signaturePartFactory, fSignatureFactory, fElement, typeSuffix)
    {
      // Starts with the empty value so that IsCalculated stays false until a calculation assigns a
      // value.
      m_SignatureValue = SignatureFactory.GetEmptySignatureValue();
    }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.HasPartSignature"/>
    public override bool HasPartSignature
    {
      // Subclasses whose value can stay empty override this with m_SignatureValue.HasValue.
      get { return true; }
    }

    /// <see cref="Process.Calculation.SignatureParts.BaseFSignaturePart.PartSignature"/>
    public override IFSignatureValue PartSignature
    {
      get { return m_SignatureValue; }
    }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.NeedsCalculation"/>
    public override bool NeedsCalculation
    {
      get { return true; }
    }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.IsCalculated"/>
    public override bool IsCalculated
    {
      get { return m_SignatureValue.HasValue; }
    }

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartSubPartCreator.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // Caches the result: once a value is held, later calls skip the calculator. NeedsCalculation
      // is always true in this class, so only IsCalculated decides.
      if (NeedsCalculation && !IsCalculated)
      {
        // The part calculator is looked up by OrderAlgorithm, and FSignaturePartSubPartCreator
        // passes OrderInvariant to its base.
        m_SignatureValue = calculatorFactory.GetPartCalculator(OrderAlgorithm).Calculate(this, signatureTypeGroup);
      }
      return true;
    }

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartSubPartCreator.AddCalculationValue"/>
    public override bool AddCalculationValue(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup, ref IFSignatureCrc crcCalculator)
    {
      bool result = PerformCalculatePart(calculatorFactory, signatureTypeGroup);
      // Calculation must come before this test, since subclasses base HasPartSignature on the
      // value just computed.
      if (HasPartSignature)
      {
        crcCalculator.CalcFuncSigCRC_NextValue(PartSignature);
      }
      // The calculation result is returned even when no value was added to the CRC.
      return result;
    }
    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.ReInitializeValues"/>
    public override void ReInitializeValues(HashSet<IFSignaturePart> partsResetted, FSignatureBitWidth bitWidth, IFSignatureValue initialValue)
    {
      // Assigned before the base call; if initialValue has no value, the part is calculated again
      // on the next PerformCalculatePart.
      m_SignatureValue = initialValue;
      base.ReInitializeValues(partsResetted, bitWidth, initialValue);
    }
    #endregion

    #region Protected members

    /// <see cref="FSignaturePartSubPartCreator.DataForVisualization"/>
    protected override string DataForVisualization
    {
      get
      {
        // Example: content pieces "A" and "B" are shown as "A/B".
        return string.Join("/", ((IFSignatureContent)m_SignatureValue).ContentVisualization);
      }
    }

    /// <see cref="FSignaturePartSubPartCreator.HasDataForVisualization"/>
    protected override bool HasDataForVisualization
    {
      get
      {
        return true;
      }
    }
    #endregion

    #region Private members
    /// <summary>
    /// The calculated signature value
    /// </summary>
    protected IFSignatureValue m_SignatureValue;

    #endregion

  }
}

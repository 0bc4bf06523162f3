/*
 * Computes the system part of a runtimegroup signature from its disable-safety-mode timeout value,
 * which enters a fresh CRC only when the runtimegroup has the disable safety mode support block.
 * Unlike the other CRC-based parts, it declares that a zero value is allowed and passes that flag
 * when ending the CRC. Whether the part counts in a parent CRC depends on the safety mode timeout
 * being active or the computed value being non-zero.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature part for runtimegroup timeout system properties
  /// </summary>
  internal class FSignaturePartRuntimegroupSystemProperties : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartRuntimegroupSystemProperties
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IRuntimegroupFSignatureCalculationDataProvider, the runtimegroup the signature part is concerning to get the propagation signature requested</param>
    public FSignaturePartRuntimegroupSystemProperties(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.RuntimegroupSystemProperties))
    {
      // The runtimegroup casts in HasPartSignature and PerformCalculatePart depend on this check.
      if (!(fElement is IRuntimegroupFSignatureCalculationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartRuntimegroupSystemProperties needs a runtimegroup as source element");
      }
    }
    #endregion

    #region Protected members
    

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.MayHaveZeroValue"/>
    public override bool MayHaveZeroValue { get { return true; } }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.HasPartSignature"/>
    public override bool HasPartSignature 
    { 
      get 
      { 
        // Read after calculation: with an inactive timeout and a value of 0, the part reports no
        // signature, and the base AddCalculationValue then leaves it out of the parent CRC.
        return
          ((IRuntimegroupFSignatureCalculationDataProvider)ConcerningElement).IsSafetyModeTimoutActive
            || PartSignature.GetValue<uint>() != 0;
      } 
    }

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartToCalculate.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IRuntimegroupFSignatureCalculationDataProvider runtimegroup = (IRuntimegroupFSignatureCalculationDataProvider)ConcerningElement;
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
      // Without the support block no value enters the CRC, and the result is whatever ending an
      // empty CRC yields under the zero-value flag.
      if (runtimegroup.HasDisableSafetyModeSupportBlock)
      {
        crc.CalcFuncSigCRC_NextValue(runtimegroup.DisableSafetyModeTimoutValue);
      }

      // MayHaveZeroValue is always true here, while the other parts shown pass false.
      m_SignatureValue = crc.CalcFuncSigCRC_End(MayHaveZeroValue);

      return true;
    }
    #endregion
  }
}

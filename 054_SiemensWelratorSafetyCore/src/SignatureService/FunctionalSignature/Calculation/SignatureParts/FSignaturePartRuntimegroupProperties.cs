using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature part for runtimegroup properties
  /// </summary>
  internal class FSignaturePartRuntimegroupProperties : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartRuntimegroupProperties
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IRuntimegroupFSignatureCalculationDataProvider, the runtimegroup the signature part is concerning to get the propagation signature requested</param>
    public FSignaturePartRuntimegroupProperties(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.RuntimegroupProperties))
    {
      // Guards the cast in PerformCalculatePart, which assumes a runtime group provider.
      if (!(fElement is IRuntimegroupFSignatureCalculationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartRuntimegroupProperties needs a runtimegroup as source element");
      }
    }
    #endregion

    #region Protected members

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartToCalculate.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IRuntimegroupFSignatureCalculationDataProvider runtimegroup =
        (IRuntimegroupFSignatureCalculationDataProvider)ConcerningElement;
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
      // Both cycle times are truncated to uint before entering the CRC; warn time comes before
      // maximum time.
      crc.CalcFuncSigCRC_NextValue((uint)runtimegroup.WarnCycleTime);
      crc.CalcFuncSigCRC_NextValue((uint)runtimegroup.MaximumCycleTime);
      // The marker constant is added only when the support block exists, so adding or removing
      // that block changes the signature.
      if (runtimegroup.HasDisableSafetyModeSupportBlock)
      {
        crc.CalcFuncSigCRC_NextValue(DISABLESAFETYMODE_SIGNATURE);
      }

      m_SignatureValue = crc.CalcFuncSigCRC_End(false);

      return true;
    }
    #endregion

    #region Private members
    /// <summary>
    /// Signature value added when the disable safety mode support block is present
    /// </summary>
    private const uint DISABLESAFETYMODE_SIGNATURE = 53819u;
    #endregion
  }
}

/*
 * Computes the module-driver init-data part of a functional signature from an
 * IFModuleInitDataProvider. The constructor rejects other element types, so the later casts cannot
 * fail on type. PerformCalculatePart feeds the BaseIdDelayed flag as an unsigned number and then
 * the designated cycle time into a fresh CRC, then stores the result. The visualization properties
 * pass on the provider's debug text.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartFModuleInitData : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartFModuleInitData(IFSignaturePartFactory signaturePartFactory, 
                                         IFSignatureFactory fSignatureFactory, 
                                         IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ModuleDriverInitData))
    {
      if (!(fElement is IFModuleInitDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartFModuleInitData needs an IFModuleInitDataProvider as source element");
      }
    }

    #endregion

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

      IFModuleInitDataProvider dataProvider = (IFModuleInitDataProvider)ConcerningElement;
      // The flag is mapped to 1U or 0U so that it enters the CRC as a fixed-width unsigned value
      // rather than as a bool.
      crc.CalcFuncSigCRC_NextValue(dataProvider.BaseIdDelayed ? 1U : 0U);
      // The cycle time is fed after the flag; changing this order changes the signature.
      crc.CalcFuncSigCRC_NextValue(dataProvider.DesignatedCycleTime);

      m_SignatureValue = crc.CalcFuncSigCRC_End(false);

      return true;
    }

    #region DataPane

    protected override string DataForVisualization
    {
      get
      {
        return ((IFModuleInitDataProvider)ConcerningElement).GetDebugInfo().DebugInfo;
      }
    }


    protected override bool HasDataForVisualization
    {
      get
      {
        // Tests the type before casting, so the property is false rather than throwing for another
        // element type.
        return ConcerningElement is IFModuleInitDataProvider && ((IFModuleInitDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
      }
    }

    #endregion
  }
}

/*
 * Computes the communication system-properties part of a functional signature for an element that
 * provides communication data. As in the other communication parts, the constructor rejects
 * elements that are not an IFCommunicationDataProvider. PerformCalculatePart feeds the
 * communication name, the RTG number and the communication structure CRC into a fresh CRC in that
 * order, then stores the finished value. The visualization properties pass on the provider's debug
 * text.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartFCommSystemPropertiesData : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartFCommSystemPropertiesData(IFSignaturePartFactory signaturePartFactory,
                                                   IFSignatureFactory fSignatureFactory, 
                                                   IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.CommunicationSystemPropertiesData))
    {
      // Rejecting other element types here is what makes the unchecked cast in
      // PerformCalculatePart hold.
      if (!(fElement is IFCommunicationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartFCommPropertiesData needs an IFCommunicationDataProvider as source element");
      }
    }

    #endregion

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
      IFCommunicationDataProvider dataProvider = ((IFCommunicationDataProvider)ConcerningElement);

      crc.CalcFuncSigCRC_NextValue(dataProvider.CommunicationName);
      // RtgNumber is cast to uint to select the unsigned-integer overload; the structure CRC on
      // the next line is fed with its own type.
      crc.CalcFuncSigCRC_NextValue((uint)dataProvider.RtgNumber);
      crc.CalcFuncSigCRC_NextValue(dataProvider.CommunicationStructureCrc);

      m_SignatureValue = crc.CalcFuncSigCRC_End(false);

      return true;
    }

    #region DataPane

    protected override string DataForVisualization
    {
      get
      {
        return ((IFCommunicationDataProvider)ConcerningElement).GetDebugInfo().DebugInfo;
      }
    }


    protected override bool HasDataForVisualization
    {
      get
      {
        // The type test comes before the cast, so this is false, not an exception, for a foreign
        // element.
        return ConcerningElement is IFCommunicationDataProvider && ((IFCommunicationDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
      }
    }

    #endregion


  }
}

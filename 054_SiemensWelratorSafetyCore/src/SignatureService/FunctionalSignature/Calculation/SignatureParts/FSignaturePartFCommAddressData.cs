/*
 * Computes the communication-address part of a functional signature for an element that supplies
 * communication data. The constructor rejects any element that is not an
 * IFCommunicationDataProvider, which is why the later casts of ConcerningElement are unchecked.
 * PerformCalculatePart feeds the communication name and then the communication GUID into a fresh
 * CRC from the signature factory and stores the finished value. The visualization properties pass
 * on the provider's debug text.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartFCommAddressData : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartFCommAddressData(IFSignaturePartFactory signaturePartFactory,
                                          IFSignatureFactory fSignatureFactory, 
                                          IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.CommunicationAddressData))
    {
      // The check runs after the base constructor, so a wrong element type fails here, before any
      // calculation can reach the casts below.
      if (!(fElement is IFCommunicationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartFCommAddressData needs an IFCommunicationDataProvider as source element");
      }

    }

    #endregion

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

      // The name is fed before the GUID, so reordering these two calls yields a different
      // signature value for the same data.
      crc.CalcFuncSigCRC_NextValue(((IFCommunicationDataProvider)ConcerningElement).CommunicationName);
      crc.CalcFuncSigCRC_NextValue(((IFCommunicationDataProvider)ConcerningElement).CommunicationGuid);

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
        // The type test comes before the cast, so this returns false instead of throwing for an
        // element of another type.
        return ConcerningElement is IFCommunicationDataProvider && ((IFCommunicationDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
      }
    }

    #endregion


  }
}

/*
 * Computes the properties part of a functional signature for a fob element. The constructor
 * accepts only an IFobFSignatureCalculationDataProvider, and PerformCalculatePart relies on that
 * for its unchecked casts. The event class, cycle time, phase shift and priority are fed into a
 * fresh CRC in that order, and the finished value is stored as the part signature.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartFobProperties : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartFobProperties(IFSignaturePartFactory signaturePartFactory,
                                       IFSignatureFactory fSignatureFactory, 
                                       IFEFSignatureCalculationDataProvider fElement)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.FOBProperties))
    {
      if (!(fElement is IFobFSignatureCalculationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartFobProperties needs a fob as source element");
      }
    }

    #endregion

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

      // EventClass is fed with its own type; the three numeric properties that follow are cast to
      // uint before feeding.
      crc.CalcFuncSigCRC_NextValue(((IFobFSignatureCalculationDataProvider)ConcerningElement).EventClass);
      crc.CalcFuncSigCRC_NextValue((uint)((IFobFSignatureCalculationDataProvider)ConcerningElement).CycleTime);
      crc.CalcFuncSigCRC_NextValue((uint)((IFobFSignatureCalculationDataProvider)ConcerningElement).PhaseShift);
      // Priority is the last input; adding a property after it or reordering these lines changes
      // every fob signature.
      crc.CalcFuncSigCRC_NextValue((uint)((IFobFSignatureCalculationDataProvider)ConcerningElement).Priority);

      m_SignatureValue = crc.CalcFuncSigCRC_End(false);

      return true;
    }
  }
}

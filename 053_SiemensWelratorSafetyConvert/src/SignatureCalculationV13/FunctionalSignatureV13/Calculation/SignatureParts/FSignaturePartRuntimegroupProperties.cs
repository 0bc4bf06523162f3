/*
 * Calculates a runtime group's part signature as a CRC over its warning cycle time followed by its
 * maximum cycle time. The constructor rejects any element that is not a runtime group data
 * provider, which the unchecked casts in PerformCalculatePart rely on.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartRuntimegroupProperties : FSignaturePartToCalculate
  {
    public FSignaturePartRuntimegroupProperties(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.RuntimegroupProperties))
    {
      IRuntimegroupFSignatureCalculationDataProvider flag = fElement as IRuntimegroupFSignatureCalculationDataProvider;
      if (flag == null)
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartRuntimegroupProperties needs a runtimegroup as source element");
    }

    /// <summary>
    /// This override recomputes on every call. It ignores IsCalculated and the part calculator that
    /// the base method would use, and it always returns true.
    /// </summary>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc fsignatureCrc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
      // Both cycle times are cast to uint before they are fed into the CRC, warning time first.
      fsignatureCrc.CalcFuncSigCRC_NextValue((uint) ((IRuntimegroupFSignatureCalculationDataProvider) ConcerningElement).WarnCycleTime);
      fsignatureCrc.CalcFuncSigCRC_NextValue((uint) ((IRuntimegroupFSignatureCalculationDataProvider) ConcerningElement).MaximumCycleTime);
      m_SignatureValue = fsignatureCrc.CalcFuncSigCRC_End();
      return true;
    }
  }
}

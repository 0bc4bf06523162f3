/*
 * Computes an operand's part signature by running a fresh CRC over each of its operand instance
 * values and then its operand field, and shows the operand's debug text when visualized. The
 * constructor rejects any element that is not an operand data provider. That check is what lets
 * the calculation and visualization members cast ConcerningElement without checking it again.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartOperandData : FSignaturePartToCalculate
  {
    public FSignaturePartOperandData(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.OperandData))
    {
      IOperandSignatureCalculationDataProvider flag = fElement as IOperandSignatureCalculationDataProvider;
      // The type is checked only here; every later member casts ConcerningElement to the operand
      // provider directly.
      if (flag == null)
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartOperandData needs an operand as source element");
    }

    /// <summary>
    /// This override replaces the base version, so it recomputes on every call and never uses the
    /// part calculator or IsCalculated.
    /// </summary>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IFSignatureCrc fsignatureCrc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);
      // The operand instances are fed into the CRC before the operand field, in the order
      // GetOperandInstances returns them.
      foreach (uint operandInstance in ((IOperandSignatureCalculationDataProvider) ConcerningElement).GetOperandInstances())
        fsignatureCrc.CalcFuncSigCRC_NextValue(operandInstance);
      fsignatureCrc.CalcFuncSigCRC_NextValue(((IOperandSignatureCalculationDataProvider) ConcerningElement).GetOperandField());
      m_SignatureValue = fsignatureCrc.CalcFuncSigCRC_End();
      return true;
    }

    protected override string DataForVisualization => ((IOperandSignatureCalculationDataProvider) ConcerningElement).GetDebugInfo();

    protected override bool HasDataForVisualization => true;
  }
}

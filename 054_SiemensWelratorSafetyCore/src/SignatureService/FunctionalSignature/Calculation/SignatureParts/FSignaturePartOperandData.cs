/*
 * Computes a signature part for an operand by running a fresh CRC over each operand instance
 * number and then the operand field, keeping the CRC end result as the part value. The constructor
 * accepts only elements implementing IOperandSignatureCalculationDataProvider, which the casts
 * during calculation depend on. HasPartSignature is inherited and always true, so a parent reading
 * this part through AddCalculationValue always includes its value.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for the data of a operand
  /// </summary>
  internal class FSignaturePartOperandData : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartOperandData
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IOperandSignatureCalculationDataProvider, the operand the signature part is concerning on</param>
    public FSignaturePartOperandData(
      IFSignaturePartFactory signaturePartFactory, 
      IFSignatureFactory fSignatureFactory, 
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.OperandData))
    {
      // A type mismatch is reported here at construction rather than as a cast failure during
      // calculation.
      if (!(fElement is IOperandSignatureCalculationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartOperandData needs an operand as source element");
      }
    }

    #endregion

    #region Protected members

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartToCalculate.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // A CRC is created on each call, so a repeated calculation starts from the CRC's initial
      // state instead of continuing an earlier run.
      IFSignatureCrc crcCalculator = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

      // Instances are fed in the order the provider enumerates them, and a different order gives a
      // different CRC. With no instances, only the operand field below enters the CRC.
      foreach (uint operandInstance in ((IOperandSignatureCalculationDataProvider)this.ConcerningElement).GetOperandInstances())
      {
        crcCalculator.CalcFuncSigCRC_NextValue(operandInstance);
      }

      // The field goes in after all instances; moving it before them changes every operand
      // signature.
      crcCalculator.CalcFuncSigCRC_NextValue(((IOperandSignatureCalculationDataProvider)this.ConcerningElement).GetOperandField());

      // False is passed as the zero-value flag, as in the other CRC-based parts here, except the
      // runtimegroup system part, which passes its MayHaveZeroValue.
      m_SignatureValue = crcCalculator.CalcFuncSigCRC_End(false);

      return true;
    }
    #endregion

    #region Visualization members
    /// <see cref="Process.Calculation.FSTree.FSignaturePartNodeTreeViewModel.Tag"/>
    protected override string DataForVisualization
    {
      get
      {
        return ((IDebugDataProvider)this.ConcerningElement).GetDebugInfo().DebugInfo;
      }
    }

    /// <see cref="Process.Calculation.FSTree.FSignaturePartNodeTreeViewModel.Tag"/>
    protected override bool HasDataForVisualization
    {
      get
      {
        return this.ConcerningElement is IDebugDataProvider && ((IDebugDataProvider)this.ConcerningElement).GetDebugInfo().HasDebugInfo;
      }
    }
    #endregion
  }
}

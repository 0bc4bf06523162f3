/*
 * Derives the signature part of an operator element in one of two ways, chosen by
 * TypeIdentifiersAreRelevant on the element. When type identifiers count, a fresh CRC runs over
 * the related macro interface identifier, the operator identifier, the source type identifier and
 * the destination type identifier, in that order. Otherwise the operator identifier alone becomes
 * the value, without a CRC. The constructor rejects elements that are not operators, and debug
 * text is exposed for display when the element supplies it.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for a operator function
  /// </summary>
  internal class FSignaturePartOperator : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartOperator
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IOperatorSignatureCalculationDataProvider, the operator the signature part is concerning</param>
    public FSignaturePartOperator(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory, 
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.Operator))
    {
      // Guarantees that the cast at the start of PerformCalculatePart succeeds for any instance
      // that was constructed.
      if (!(fElement is IOperatorSignatureCalculationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartOperator needs an operator as source element");
      }
    }

    #endregion

    #region Protected members

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartToCalculate.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      IOperatorSignatureCalculationDataProvider operatorElement = (IOperatorSignatureCalculationDataProvider)ConcerningElement;

      // Two operators with the same operator identifier but different source or destination types
      // get equal values in the else branch and differing values in this branch.
      if (operatorElement.TypeIdentifiersAreRelevant)
      {
        IFSignatureCrc crc = SignatureFactory.CreateFSignatureCrc(signatureTypeGroup);

        // The four values enter the CRC in a fixed order; swapping any two changes the resulting
        // signature, so existing signatures depend on this sequence.
        crc.CalcFuncSigCRC_NextValue(operatorElement.GetRelatedMacroInterfaceIdentifier());
        crc.CalcFuncSigCRC_NextValue(operatorElement.GetOperatorIdentifier());
        crc.CalcFuncSigCRC_NextValue(operatorElement.SourceTypeIdentifier);
        crc.CalcFuncSigCRC_NextValue(operatorElement.DestinationTypeIdentifier);

        m_SignatureValue = crc.CalcFuncSigCRC_End(false);
      }
      else
      {
         // The raw identifier is wrapped as it is, so this value is not a CRC result.
         m_SignatureValue = SignatureFactory.CreateFSignatureValue(operatorElement.GetOperatorIdentifier());
      }

      return true;
    }
    #endregion

    #region Visualization members
    /// <see cref="Process.Calculation.FSTree.FSignaturePartNodeTreeViewModel.Tag"/>
    protected override string DataForVisualization
    {
      get
      {
        return ((IDebugDataProvider)ConcerningElement).GetDebugInfo().DebugInfo;
      }
    }

    /// <see cref="Process.Calculation.FSTree.FSignaturePartNodeTreeViewModel.Tag"/>
    protected override bool HasDataForVisualization
    {
      get
      {
        return ConcerningElement is IDebugDataProvider && ((IDebugDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
      }
    }
    #endregion
  }
}

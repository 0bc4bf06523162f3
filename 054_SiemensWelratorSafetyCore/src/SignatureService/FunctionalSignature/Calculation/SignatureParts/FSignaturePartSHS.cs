using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for the system HW signature of a library macro or a project FB/FC
  /// </summary>
  internal class FSignaturePartSHS : FSignaturePartToCalculate, IFSignaturePartVisualizable
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartSHS
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IShsDataProvider, the Block the signature part is concerning to get the shs requested</param>
    public FSignaturePartSHS(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.SystemHardwareSignature))
    {
      // Guards the cast in PerformCalculatePart, which assumes an SHS provider.
      if (!(fElement is IShsDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartSHS needs an IShsDataProvider as source element");
      }
    }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.HasPartSignature"/>
    public override bool HasPartSignature
    {
      get
      {
        return m_SignatureValue.HasValue;
      }
    }

    #endregion

    #region Protected members

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartToCalculate.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // The system hardware signature is wrapped directly; no CRC is built in this part.
      m_SignatureValue = SignatureFactory.CreateFSignatureValue(((IShsDataProvider)ConcerningElement).GetSystemHardwareSignature());
      return true;
    }
    #endregion

    #region IFSignaturePartVisualizable members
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

    /// <see cref = "Process.Calculation.SignatureParts.XmlTreeView.ElementToVisualize.Label"/>
    string IFSignaturePartVisualizable.ElementName
    {
      get
      {
        return ConcerningElement.Name + " - " + Identifier;
      }
    }
    #endregion
  }
}

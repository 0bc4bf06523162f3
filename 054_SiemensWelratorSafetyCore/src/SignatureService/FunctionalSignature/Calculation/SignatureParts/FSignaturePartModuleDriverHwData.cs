/*
 * Supplies a signature part whose value is the hardware data signature of a module driver element,
 * wrapped as a signature value without any CRC step. The constructor rejects elements that do not
 * implement IModuleDriverHwDataProvider, so the cast during calculation can rely on that type. The
 * value stays empty until PerformCalculatePart runs, and until then HasPartSignature reports
 * false, which keeps the part out of a parent CRC fed through AddCalculationValue. For display,
 * the element's debug text and a label of its name plus the part identifier are offered.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for the module driver hw data
  /// </summary>
  internal class FSignaturePartModuleDriverHwData : FSignaturePartToCalculate, IFSignaturePartVisualizable
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartModuleDriverHwData
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IModuleDriverHwDataProvider, the module driver the signature part is concerning</param>
    public FSignaturePartModuleDriverHwData(
      IFSignaturePartFactory signaturePartFactory, 
      IFSignatureFactory fSignatureFactory, 
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ModuleDriverHWData))
    {
      // The parameter has the general provider type, so the narrower interface is checked at run
      // time; a mismatch fails here at construction instead of at the cast during calculation.
      if (!(fElement is IModuleDriverHwDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartModuleDriverHwData needs an IModuleDriverHwDataProvider as source element");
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
      // Replaces the cached calculation of the base: the value is taken straight from the provider
      // on every call, so no part calculator or order algorithm is involved.
      m_SignatureValue = 
        SignatureFactory.CreateFSignatureValue(
        	((IModuleDriverHwDataProvider)ConcerningElement).GetHwDataSignature());
      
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
        // Tests the type before casting, so an element without debug support reports no data
        // instead of throwing; DataForVisualization casts without that test.
        return ConcerningElement is IDebugDataProvider && ((IDebugDataProvider)ConcerningElement).GetDebugInfo().HasDebugInfo;
      }
    }

    /// <see cref = "Process.Calculation.FSTree.FSignaturePartNodeTreeViewModel.Label"/>
    string IFSignaturePartVisualizable.ElementName
    {
      get
      {
        // Example: an element named M1 gives the label "M1 - " followed by this part's identifier.
        return ConcerningElement.Name + " - " + Identifier;
      }
    }
    #endregion
  }
}

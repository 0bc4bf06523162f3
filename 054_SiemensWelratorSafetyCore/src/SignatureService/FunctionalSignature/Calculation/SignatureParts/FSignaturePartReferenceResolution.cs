using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Visualization;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part to handle the resolution of a referenced function element
  /// </summary>
  internal class FSignaturePartReferenceResolution : FSignaturePartToCalculate, IVisualizable
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartReferenceResolution
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IFEFSignatureCalculationDataProvider, the function element the signature part is concerning</param>
    /// <param name="resolutionSignaturePartType">Resolution signature part type</param>
    public FSignaturePartReferenceResolution(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement, FSignaturePartType resolutionSignaturePartType)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ReferenceResolution))
    {
      // Sub-parts are created at construction, so the referenced set is fixed once this part
      // exists; the element is expected to be a reference handler.
      AddResolvedReferencesAsPart(fElement as IReferenceHandler, resolutionSignaturePartType);
    }
    #endregion

    #region IVisualizable members
    /// <see cref="Process.Calculation.Visualization.IVisualizable.Visualize"/>
    void IVisualizable.Visualize(IVisualizer visualizer, int level)
    {
      visualizer.Visualize(this, level);
    }
    #endregion

    #region Private members
    /// <summary>
    /// Adds signature parts for all referenced elements of the reference handler
    /// </summary>
    private void AddResolvedReferencesAsPart(IReferenceHandler referenceHandler, FSignaturePartType resolutionSignaturePartType)
    {
      // One sub-part per referenced element, in the handler's enumeration order; each gets the
      // parent handler so positions resolve against the parent.
      foreach (IFunctionalElement refecencedElement in referenceHandler.ReferencedElements)
      {
        AddSignaturePart(
          SignaturePartFactory.GetFSignaturePart(
          resolutionSignaturePartType, 
          refecencedElement, 
          ((IReferenceHandler)ConcerningElement).ParentReferenceHandler));
      }
    }
    #endregion

  }
}

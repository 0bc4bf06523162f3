/*
 * Builds a reference-resolution part with one child signature part per element that the source
 * element references. Each child is created through the part factory with the requested part type.
 * All children are added in the constructor, and visualization hands this part to the visualizer.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Visualization;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartReferenceResolution : FSignaturePartToCalculate, IVisualizable
  {
    public FSignaturePartReferenceResolution(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, FSignaturePartType resolutionSignaturePartType) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ReferenceResolution))
    {
      // An element that is not an IReferenceHandler arrives here as null, and the loop then throws
      // NullReferenceException.
      this.AddResolvedReferencesAsPart(fElement as IReferenceHandler, resolutionSignaturePartType);
    }

    void IVisualizable.Visualize(IVisualizer visualizer, int level) => visualizer.Visualize(this, level);

    private void AddResolvedReferencesAsPart(
      IReferenceHandler referenceHandler,
      FSignaturePartType resolutionSignaturePartType)
    {
      foreach (IFunctionalElement referencedElement in referenceHandler.ReferencedElements)
        AddSignaturePart(SignaturePartFactory.GetFSignaturePart(resolutionSignaturePartType, referencedElement, ((IReferenceHandler) ConcerningElement).ParentReferenceHandler));
    }
  }
}

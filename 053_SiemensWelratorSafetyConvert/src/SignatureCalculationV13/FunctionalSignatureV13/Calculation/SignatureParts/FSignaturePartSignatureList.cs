/*
 * Wraps the list signature part that the element supplies, adding it in the constructor as this
 * calculated part's only child. The element is cast directly to
 * IFSignatureCalculationPartProvider, so any other element throws InvalidCastException during
 * construction.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartSignatureList : FSignaturePartToCalculate
  {
    public FSignaturePartSignatureList(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.SignatureList)) => AddSignaturePart(((IFSignatureCalculationPartProvider) fElement).GetListSignaturePart());
  }
}

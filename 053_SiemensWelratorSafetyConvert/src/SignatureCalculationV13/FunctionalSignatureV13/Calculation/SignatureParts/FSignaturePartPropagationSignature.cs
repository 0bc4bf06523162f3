/*
 * Uses the propagation signature that a code block element already holds as this part's signature,
 * without calculating anything. Construction throws FunctionalSignatureCalculationException for
 * any element that is not a code block data provider, and that check covers the unchecked cast in
 * PartSignature.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartPropagationSignature : FSignaturePartSubPartCreator
  {
    public FSignaturePartPropagationSignature(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.PropagationSignature))
    {
      ICodeBlockFSignatureCalculationDataProvider flag = fElement as ICodeBlockFSignatureCalculationDataProvider;
      if (flag == null)
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartPropagationSignature needs a codeblock as source element");
    }

    public override bool HasPartSignature => true;

    /// <summary>
    /// The value is fetched from the element on every read rather than stored in this part.
    /// </summary>
    public override IFSignatureValue PartSignature => ((ICodeBlockFSignatureCalculationDataProvider) ConcerningElement).GetPropagationSignature();
  }
}

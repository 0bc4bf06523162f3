using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for the propagation signature element from a plain block (code or driver)
  /// </summary>
  internal class FSignaturePartPropagationSignature : FSignaturePartSubPartCreator
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartPropagationSignature
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">ICodeBlockFSignatureCalculationDataProvider, the codeblock the signature part is concerning to get the propagation signature requested</param>
    public FSignaturePartPropagationSignature(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.PropagationSignature))
    {
      // Guards the cast in PartSignature, which assumes a code block provider.
      if (!(fElement is ICodeBlockFSignatureCalculationDataProvider))
      {
        throw new FunctionalSignatureCalculationException("An instance of FSignaturePartPropagationSignature needs a codeblock as source element");
      }
    }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.HasPartSignature"/>
    public override bool HasPartSignature
    {
      get { return true; }
    }

    /// <see cref="Process.Calculation.SignatureParts.BaseFSignaturePart.PartSignature"/>
    public override IFSignatureValue PartSignature
    {
      // The propagation signature is passed through as the code block supplies it, uncalculated.
      get { return ((ICodeBlockFSignatureCalculationDataProvider)ConcerningElement).GetPropagationSignature(); }
    }
    #endregion
  }
}

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for the negation property
  /// </summary>
  internal class FSignaturePartNegationProperty : FSignaturePartSubPartCreator
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartNegationProperty
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IConnectionFSignatureCalculationDataProvider, the operand the signature part is concerning on</param>
    public FSignaturePartNegationProperty(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.NegationProperty))
    {
    }

    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.HasPartSignature"/>
    public override bool HasPartSignature
    {
      // Always contributes, so a negation value of zero still enters the parent CRC instead of
      // being skipped.
      get { return true; }
    }

    /// <see cref="Process.Calculation.SignatureParts.BaseFSignaturePart.PartSignature"/>
    public override IFSignatureValue PartSignature
    {
      // Computed on every read from the element's current negation value; nothing is stored.
      get { return SignatureFactory.CreateFSignatureValue(ConcerningElement.NegationValue); }
    }

    #endregion
  }
}

using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for a list signature
  /// </summary>
  internal class FSignaturePartSignatureList : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartSignatureList
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IFSignatureCalculationPartProvider, the list the signature part is concerning</param>
    /// <param name="mayHaveZeroValue">Boolean, that determines whether a zero value of the signature is allowed</param>
    public FSignaturePartSignatureList(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement,
      bool mayHaveZeroValue)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.SignatureList))
    {
      // Stored before the sub-part is added so the flag is set whatever the list part does.
      m_MayHaveZeroValue = mayHaveZeroValue;
      // The element must be a part provider; its list part becomes the single sub-part whose value
      // feeds this one.
      AddSignaturePart(((IFSignatureCalculationPartProvider)fElement).GetListSignaturePart());
    }
    #endregion

    #region Protected members
    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.MayHaveZeroValue"/>
    public override bool MayHaveZeroValue { get { return m_MayHaveZeroValue; } }
    #endregion

    #region Private members
    /// <summary>
    /// Used to store information whether or not the part may have a zero value
    /// </summary>
    private readonly bool m_MayHaveZeroValue;
    #endregion

  }
}

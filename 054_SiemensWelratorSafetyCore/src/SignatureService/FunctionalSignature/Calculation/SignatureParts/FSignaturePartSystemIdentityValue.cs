using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// The system identity is the identity of some FB5xxx and all macros in their general and version specific parts.
  /// The reason is that IEC structs (i.e. functions) are defined with a specific version. Therefore it is allowed to have instances of functions with different versions in one project.
  /// The system identities are ensured to be unique by assigning a hash-value based on the IDENTITYSYSTEM to the system identity.
  /// </summary>
  internal class FSignaturePartSystemIdentityValue : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartSystemIdentityValue
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IFEFSignatureCalculationDataProvider, the fOperator the signature part is concerning</param>
    public FSignaturePartSystemIdentityValue(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.SystemIdentityValue))
    {
    }

    /// <see cref="Process.Calculation.SignatureParts.FSignaturePartToCalculate.PerformCalculatePart"/>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // The system identity sub-part is added only when the element has one; without it, the base
      // calculation runs over the remaining sub-parts only.
      if (((IFSignatureCalculationPartProvider)ConcerningElement).HasIdentityPart(IdentityType.SystemIdentity))
      {
        AddSignaturePart(((IFSignatureCalculationPartProvider)ConcerningElement).GetIdentityPart(IdentityType.SystemIdentity));
      }
      // The base call is made after the sub-part is added so the new part is included in the
      // calculation.
      return base.PerformCalculatePart(calculatorFactory, signatureTypeGroup);
    }
    #endregion

  }
}

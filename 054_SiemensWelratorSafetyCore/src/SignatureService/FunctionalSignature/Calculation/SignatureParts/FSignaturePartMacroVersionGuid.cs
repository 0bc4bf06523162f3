using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for a macro version guid
  /// </summary>
  internal class FSignaturePartMacroVersionGuid : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartMacroVersionGuid
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IAttributedFEFSignatureCalculationDataProvider, the macro the signature part is concerning</param>
    /// <param name="libIdentifierAccessor">Accessor to the lib gateway getting the macro system version guid</param>
    public FSignaturePartMacroVersionGuid(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IAttributedFEFSignatureCalculationDataProvider fElement,
      ILibIdentifierAccessor libIdentifierAccessor)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.MacroVersionGuid))
    {
      // Rejected here so a missing accessor fails at construction instead of during calculation.
      if (null == libIdentifierAccessor)
      {
        throw new ArgumentNullException("libIdentifierAccessor");
      }

      m_LibIdentifierAccessor = libIdentifierAccessor;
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
      // Same pattern as the functional identifier part, but reads the system version identifier,
      // so a macro version change alters only this part.
      m_SignatureValue = m_LibIdentifierAccessor.GetMacroSystemVersionIdentifier(((IAttributedFEFSignatureCalculationDataProvider)ConcerningElement).SourceElement);

      // If the accessor returns an empty value, HasPartSignature becomes false and the part
      // contributes nothing to the parent.
      return true;
    }

    #endregion

    #region Private members
    /// <summary>
    /// Needed to access the macro version guid from the lib
    /// </summary>
    private readonly ILibIdentifierAccessor m_LibIdentifierAccessor;
    #endregion
  }
}

using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for a macro functional identifier
  /// </summary>
  internal class FSignaturePartMacroFunctionalSignature : FSignaturePartToCalculate
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartMacroFunctionalSignature
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IAttributedFEFSignatureCalculationDataProvider, the macro the signature part is concerning</param>
    /// <param name="libIdentifierAccessor">Accessor to the lib gateway getting the function signature identifier</param>
    public FSignaturePartMacroFunctionalSignature(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IAttributedFEFSignatureCalculationDataProvider fElement,
      ILibIdentifierAccessor libIdentifierAccessor)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.MacroFunctionalSignature))
    {
      // The accessor is only used later in PerformCalculatePart, so a null one is rejected here
      // rather than surfacing as a NullReferenceException during calculation.
      if (null == libIdentifierAccessor)
      {
        throw new ArgumentNullException("libIdentifierAccessor");
      }

      // The accessor is kept for the lifetime of the part; the identifier is fetched on each
      // calculation, not cached at construction.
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
      // The value comes straight from the lib gateway, not from a CRC; the cast assumes the
      // element passed in is still the attributed provider given to the constructor.
      m_SignatureValue = m_LibIdentifierAccessor.GetMacroFunctionalIdentifier(((IAttributedFEFSignatureCalculationDataProvider)ConcerningElement).SourceElement);

      // HasPartSignature follows whatever the accessor returned, so an empty value from the lib
      // leaves this part out of the parent CRC.
      return true;
    }

    #endregion

    #region Private members
    /// <summary>
    /// Needed to access the macro functional signature from the lib
    /// </summary>
    private readonly ILibIdentifierAccessor m_LibIdentifierAccessor;
    #endregion
  }
}

/*
 * Provides the library-block version-GUID part of a functional signature for ident-based elements.
 * PerformCalculatePart asks the injected library identifier accessor for the system version
 * identifier of the element's ident data access and stores it, without any CRC. The part reports a
 * signature only once a value has been stored.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartLibBlockVersionGuid : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartLibBlockVersionGuid(IFSignaturePartFactory signaturePartFactory,
                                             IFSignatureFactory fSignatureFactory, 
                                             IIdentBasedFSignatureCalculationDataProvider fElement,
                                             ILibIdentifierAccessor libIdentifierAccessor)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LibBlockVersionGuid))
    {
      // The null check comes after the assignment, but a null accessor still throws
      // ArgumentNullException and no instance is created.
      m_LibIdentifierAccessor = libIdentifierAccessor;

      if (libIdentifierAccessor == null)
      {
        throw new ArgumentNullException("libIdentifierAccessor");
      }
    }

    #endregion

    /// <summary>
    /// False until a calculation has stored a value that has one.
    /// </summary>
    public override bool HasPartSignature
    {
      get
      {
        return m_SignatureValue.HasValue;
      }
    }

    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      // Every call repeats the lookup and overwrites the stored value; both parameters are
      // ignored.
      m_SignatureValue = m_LibIdentifierAccessor.GetLibCallSystemVersionIdentifier(((IIdentBasedFSignatureCalculationDataProvider)ConcerningElement).
                                                                            GetIdentDataAccess());

      return true;
    }

    private readonly ILibIdentifierAccessor m_LibIdentifierAccessor;
  }
}

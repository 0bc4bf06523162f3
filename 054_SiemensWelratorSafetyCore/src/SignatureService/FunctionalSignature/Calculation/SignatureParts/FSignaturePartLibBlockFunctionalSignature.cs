/*
 * Provides the library-block functional-signature part of a functional signature for ident-based
 * elements. The value comes from the injected library identifier accessor, which maps the
 * element's ident data access to a functional identifier. The part reports a signature only once a
 * value has been stored.
 */
using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartLibBlockFunctionalSignature : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartLibBlockFunctionalSignature(IFSignaturePartFactory signaturePartFactory, 
                                                     IFSignatureFactory fSignatureFactory, 
                                                     IIdentBasedFSignatureCalculationDataProvider fElement,
                                                     ILibIdentifierAccessor libIdentifierAccessor)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LibBlockFunctionalSignature))
    {
      // The field is assigned before the null check, but a null accessor still throws before
      // construction completes, so a built instance always holds one.
      m_LibIdentifierAccessor = libIdentifierAccessor;

      if (libIdentifierAccessor == null)
      {
        throw new ArgumentNullException("libIdentifierAccessor");
      }
    }

    #endregion

    /// <summary>
    /// Stays false until PerformCalculatePart has stored a value that has one.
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
      // Ignores both parameters and uses no CRC; each call asks the accessor again and overwrites
      // the stored value.
      m_SignatureValue = m_LibIdentifierAccessor.GetLibCallFunctionalIdentifier(((IIdentBasedFSignatureCalculationDataProvider)ConcerningElement).GetIdentDataAccess());

      return true;
    }

    private readonly ILibIdentifierAccessor m_LibIdentifierAccessor;
  }
}

/*
 * Provides the library-block functional-signature part for block-based elements, looking the value
 * up by the library part display name of the element's F block. The lookup goes through the
 * injected library identifier accessor and can be triggered in two ways: explicitly by
 * PerformCalculatePart, or lazily the first time PartSignature is read without a value. Both paths
 * go through SetFSFromLib, so they give the same result for the same library state.
 */
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.Calculators.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.LibAccess;
using System;

using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  internal class FSignaturePartLibBlockFunctionalSignatureBlockBased : FSignaturePartToCalculate
  {
    #region CTOR

    public FSignaturePartLibBlockFunctionalSignatureBlockBased(IFSignaturePartFactory signaturePartFactory, 
                                                               IFSignatureFactory fSignatureFactory, 
                                                               IBlockFSignatureCalculationDataProvider fElement,
                                                               ILibIdentifierAccessor libIdentifierAccessor)
      : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LibBlockFunctionalSignatureByDisplayName))
    {
      m_LibIdentifierAccessor = libIdentifierAccessor;

      if (libIdentifierAccessor == null)
      {
        throw new ArgumentNullException("libIdentifierAccessor");
      }
    }

    #endregion

    /// <summary>
    /// Reading PartSignature before any calculation fills the value from the library on demand;
    /// later reads return the stored value without a new lookup.
    /// </summary>
    public override IFSignatureValue PartSignature
    {
      get
      {
        if (!m_SignatureValue.HasValue)
        {
          SetFSFromLib();
        }

        return m_SignatureValue;
      }
    }

    public override bool HasPartSignature
    {
      get
      {
        return m_SignatureValue.HasValue;
      }
    }

    /// <summary>
    /// Unlike the lazy getter, this always repeats the lookup and replaces any value already
    /// stored.
    /// </summary>
    public override bool PerformCalculatePart(IFSignatureCalculatorFactory calculatorFactory, FSignatureTypeGroup signatureTypeGroup)
    {
      SetFSFromLib();

      return true;
    }

    /// <summary>
    /// Path: element, then its F block, then the block's IFLibraryBlock extension, then
    /// LibraryPartDisplayName, which the accessor maps to the functional identifier.
    /// </summary>
    private void SetFSFromLib()
    {
      m_SignatureValue = m_LibIdentifierAccessor.GetLibCallFunctionalIdentifier(((IBlockFSignatureCalculationDataProvider)ConcerningElement).
                                                                      GetFBlock().
                                                                      GetFBlockExtension<Interface.FOM.FBlockExtensions.IFLibraryBlock>().LibraryPartDisplayName);
    }

    private readonly ILibIdentifierAccessor m_LibIdentifierAccessor;
  }
}

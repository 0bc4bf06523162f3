using System;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Entities;
using Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
  /// <summary>
  /// Signature Part for the position of the referenced element in an entry for the parent reference
  /// </summary>
  internal class FSignaturePartParentReferencePosition : FSignaturePartSubPartCreator
  {
    #region Public members

    /// <summary>
    /// Creates an instance of type FSignaturePartParentReferencePosition
    /// </summary>
    /// <param name="signaturePartFactory">FSignaturePartFactory needed to create associated parts</param>
    /// <param name="fSignatureFactory">IFSignatureFactory needed to calculate the signature part value</param>
    /// <param name="fElement">IFEFSignatureCalculationDataProvider, the function element the signature part is concerning</param>
    /// <param name="referenceHandler">The reference handler providing other referenced elements to access calculation info from</param>
    public FSignaturePartParentReferencePosition(
      IFSignaturePartFactory signaturePartFactory,
      IFSignatureFactory fSignatureFactory,
      IFEFSignatureCalculationDataProvider fElement,
      IReferenceHandler referenceHandler)
      : base(
        signaturePartFactory,
        fSignatureFactory,
        fElement,
        FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ParentRefPosition))
    {
      // The handler is needed every time PartSignature is read, so a null one is rejected at
      // construction.
      if (null == referenceHandler)
      {
        throw new ArgumentNullException("referenceHandler");
      }

      m_ReferenceHandler = referenceHandler;
    }
    
    /// <see cref="Process.Calculation.SignatureParts.IFSignatureCalculationPart.HasPartSignature"/>
    public override bool HasPartSignature
    {
      // Always contributes, so position zero still enters the parent CRC.
      get { return true; }
    }

    /// <see cref="Process.Calculation.SignatureParts.BaseFSignaturePart.PartSignature"/>
    public override IFSignatureValue PartSignature
    {
      get 
      {
        // The entry position is looked up by element name on each read; the cast to uint assumes a
        // non-negative position.
        return SignatureFactory.CreateFSignatureValue((uint) m_ReferenceHandler.GetEntryPosition(ConcerningElement.Name));
      }
    }
    #endregion

    #region Private members
    /// <summary>
    /// Needed to access other referenced elements
    /// </summary>
    private readonly IReferenceHandler m_ReferenceHandler;
    #endregion
  }
}

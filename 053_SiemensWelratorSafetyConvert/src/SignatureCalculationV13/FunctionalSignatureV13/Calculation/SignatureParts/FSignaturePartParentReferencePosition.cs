/*
 * Produces a part signature from the position of the concerning element's name within a reference
 * handler that is passed in, not from the element itself. The handler is required at construction,
 * and the position is looked up again on each read of PartSignature.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartParentReferencePosition : FSignaturePartSubPartCreator
  {
    private readonly IReferenceHandler m_ReferenceHandler;

    public FSignaturePartParentReferencePosition(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement, IReferenceHandler referenceHandler) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ParentRefPosition))
    {
      if (referenceHandler == null)
        throw new ArgumentNullException(nameof (referenceHandler));
      this.m_ReferenceHandler = referenceHandler;
    }

    public override bool HasPartSignature => true;

    /// <summary>
    /// The entry position is converted to uint before it is wrapped into a signature value.
    /// </summary>
    public override IFSignatureValue PartSignature => SignatureFactory.CreateFSignatureValue((uint) this.m_ReferenceHandler.GetEntryPosition(ConcerningElement.Name));
  }
}

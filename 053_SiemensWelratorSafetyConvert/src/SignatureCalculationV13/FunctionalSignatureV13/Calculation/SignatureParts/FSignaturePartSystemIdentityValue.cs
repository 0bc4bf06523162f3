/*
 * Uses the concerning element's system identity value directly as this part's signature. There is
 * no type check on the element and no calculation of its own, and the value is requested from the
 * element each time PartSignature is read.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
  internal class FSignaturePartSystemIdentityValue : FSignaturePartSubPartCreator
  {
    public FSignaturePartSystemIdentityValue(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.SystemIdentityValue))
    {
    }

    public override bool HasPartSignature => true;

    public override IFSignatureValue PartSignature => ConcerningElement.GetSystemIdentityValue();
  }
}

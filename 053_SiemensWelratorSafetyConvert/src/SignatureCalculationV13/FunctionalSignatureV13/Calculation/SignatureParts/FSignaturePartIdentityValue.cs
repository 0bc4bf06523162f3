/*
 * Contributes the element's identity value unchanged as this part's signature. HasPartSignature is
 * true, so the base AddCalculationValue passes the value to the CRC after any subparts.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the element identity value
	/// </summary>
	internal class FSignaturePartIdentityValue : FSignaturePartSubPartCreator
	{
		public FSignaturePartIdentityValue(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.IdentityValue))
		{
		}

		public override bool HasPartSignature { get { return true; } }

		public override IFSignatureValue PartSignature
		{
			// The value is read from the element on every access and is not cached here.
			get { return ConcerningElement.GetIdentityValue(); }
		}
	}
}

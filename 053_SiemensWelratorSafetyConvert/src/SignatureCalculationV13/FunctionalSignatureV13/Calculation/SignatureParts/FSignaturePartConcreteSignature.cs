/*
 * Wraps the element's own element-signature part as the single subpart, so that part is sorted and
 * calculated before this one. This part's own contribution is an empty signature value.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the Element signature
	/// </summary>
	internal class FSignaturePartConcreteSignature : FSignaturePartSubPartCreator
	{
		public FSignaturePartConcreteSignature(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ConcreteSignature))
		{
			// The cast to IFSignatureCalculationPartProvider is unchecked, so an element without
			// it throws InvalidCastException during construction.
			AddSignaturePart(((IFSignatureCalculationPartProvider) fElement).GetFSignaturePart(FSignatureType.ElementSignature));
		}

		public override IFSignatureValue PartSignature
		{
			// The empty value is obtained from the factory on every read.
			get { return SignatureFactory.GetEmptySignatureValue(); }
		}
	}
}

/*
 * Contributes the element's negation value as this part's signature. Because HasPartSignature is
 * true, the base AddCalculationValue passes the value to the CRC after any subparts.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the negation property
	/// </summary>
	internal class FSignaturePartNegationProperty : FSignaturePartSubPartCreator
	{
		public FSignaturePartNegationProperty(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.NegationProperty))
		{
		}

		public override bool HasPartSignature { get { return true; } }

		public override IFSignatureValue PartSignature
		{
			// The value is created through the factory on every access and is not stored, so a
			// change to NegationValue shows up at the next calculation.
			get { return SignatureFactory.CreateFSignatureValue(ConcerningElement.NegationValue); }
		}
	}
}

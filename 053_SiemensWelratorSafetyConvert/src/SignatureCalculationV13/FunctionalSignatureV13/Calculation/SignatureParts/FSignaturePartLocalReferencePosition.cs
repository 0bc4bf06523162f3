/*
 * Contributes the position where the element is first used as this part's signature value.
 * HasPartSignature is true, so the base AddCalculationValue feeds the value to the CRC after any
 * subparts.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the reference position
	/// </summary>
	internal class FSignaturePartLocalReferencePosition : FSignaturePartSubPartCreator
	{
		public FSignaturePartLocalReferencePosition(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.LocalRefPosition))
		{
		}

		public override bool HasPartSignature { get { return true; } }

		public override IFSignatureValue PartSignature
		{
			// The value is built anew from GetFirstUsagePosition on each read, so it follows the
			// element's current first usage.
			get { return SignatureFactory.CreateFSignatureValue(ConcerningElement.GetFirstUsagePosition()); }
		}
	}
}

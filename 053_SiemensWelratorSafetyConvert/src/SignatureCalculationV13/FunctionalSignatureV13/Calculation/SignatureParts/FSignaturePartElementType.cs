/*
 * Contributes the element's element type, converted to a 32-bit unsigned number, as this part's
 * signature value. The base AddCalculationValue adds it to the CRC because HasPartSignature is
 * true.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the element type
	/// </summary>
	internal class FSignaturePartElementType : FSignaturePartSubPartCreator
	{
		public FSignaturePartElementType(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement) 
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ElementType))
		{
		}

		public override bool HasPartSignature { get { return true; } }

		public override IFSignatureValue PartSignature
		{
			// System.Convert.ToUInt32 throws OverflowException for a value below zero or above
			// UInt32.MaxValue, so such an element type fails here.
			get { return SignatureFactory.CreateFSignatureValue(System.Convert.ToUInt32(ConcerningElement.FEType)); }
		}
	}
}

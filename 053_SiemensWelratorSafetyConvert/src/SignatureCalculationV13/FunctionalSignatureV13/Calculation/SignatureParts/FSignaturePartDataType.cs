/*
 * Contributes the element's operation type as a signature value. Because HasPartSignature is true,
 * the base AddCalculationValue feeds this value into the CRC after any subparts.
 */
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts.Factories;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Factories;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation.SignatureParts
{
    /// <summary>
	/// A signature part that holds the element data type
	/// </summary>
	internal class FSignaturePartDataType : FSignaturePartSubPartCreator
	{
		public FSignaturePartDataType(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.DataType))
		{
		}

		public override bool HasPartSignature { get { return true; } }

		public override IFSignatureValue PartSignature
		{
			// A new value object is built from OpType on every read, so it reflects the element's
			// current operation type.
			get { return SignatureFactory.CreateFSignatureValue(ConcerningElement.OpType); }
		}
	}
}

/*
 * Signature part whose value is the element's FEType as an unsigned integer, which is always
 * contributed to the CRC.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using System;
    using Entities;
    using Factories;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartElementType : FSignaturePartSubPartCreator
    {
        public FSignaturePartElementType(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ElementType))
        {
        }

        public override bool HasPartSignature
        {
            get { return true; }
        }

        public override IFSignatureValue PartSignature
        {
            // Convert.ToUInt32 turns FEType into its numeric value; it throws OverflowException if
            // that value is negative or too large for uint.
            get { return SignatureFactory.CreateFSignatureValue(Convert.ToUInt32(ConcerningElement.FEType)); }
        }
    }
}

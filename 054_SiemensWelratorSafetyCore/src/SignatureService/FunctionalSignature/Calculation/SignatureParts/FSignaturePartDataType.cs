/*
 * Signature part whose value is the element's OpType wrapped as a signature value.
 * HasPartSignature is always true, so the base AddCalculationValue feeds this value after any
 * children.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using Factories;
    using Entities;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartDataType : FSignaturePartSubPartCreator
    {
        public FSignaturePartDataType(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.DataType))
        {
        }

        public override bool HasPartSignature
        {
            get { return true; }
        }

        public override IFSignatureValue PartSignature
        {
            // Read on each access, so the value reflects OpType at the time the CRC is fed.
            get { return SignatureFactory.CreateFSignatureValue(ConcerningElement.OpType); }
        }
    }
}

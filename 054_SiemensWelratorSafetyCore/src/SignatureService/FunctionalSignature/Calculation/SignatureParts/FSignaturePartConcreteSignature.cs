/*
 * Signature part that wraps the element's own element signature as its only child. PartSignature
 * is empty and HasPartSignature keeps its false default, so through the base AddCalculationValue
 * only the child contributes to the CRC.
 */
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using Factories;
    using Entities;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartConcreteSignature : FSignaturePartSubPartCreator
    {
        public FSignaturePartConcreteSignature(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement, FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.ConcreteSignature))
        {
            // fElement must implement IFSignatureCalculationPartProvider; the cast throws
            // InvalidCastException otherwise.
            AddSignaturePart(((IFSignatureCalculationPartProvider)fElement).GetFSignaturePart(FSignatureType.ElementSignature));
        }

        public override IFSignatureValue PartSignature
        {
            get
            {
                return SignatureFactory.GetEmptySignatureValue();
            }
        }
    }
}

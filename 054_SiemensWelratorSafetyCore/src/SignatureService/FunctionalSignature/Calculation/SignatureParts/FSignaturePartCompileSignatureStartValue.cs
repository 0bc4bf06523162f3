/*
 * Signature part whose value is the stored compile signature start value of a code block.
 * PartSignature is evaluated on each access. It requires the element's block to be a code block
 * and switches to the plain block when the block's extension is a coded system block that has one.
 * It then wraps the value the compiler storage holds for that block.
 */
using IFCodeBlock = global::Siemens.Welrator.Safety.Interface.FOM.IFCodeBlock;
namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation.SignatureParts
{
    using FBlockExtensions;
    using FOM;
    using Interface.FOM.FBlockExtensions;
    using Factories;
    using Entities;
    using Interface.SignatureService;
    using SignatureService.Factories;
    using IFSignatureFactory = global::Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Factories.IFSignatureFactory;

    internal class FSignaturePartCompileSignatureStartValue : FSignaturePartSubPartCreator
    {
        public FSignaturePartCompileSignatureStartValue(IFSignaturePartFactory signaturePartFactory, IFSignatureFactory fSignatureFactory, IFEFSignatureCalculationDataProvider fElement)
            : base(signaturePartFactory, fSignatureFactory, fElement
                , FSignaturePartTypeAbbreviations.GetAbbreviation(FSignaturePartType.CompileSignatureStartValue))
        {
        }

        public override bool HasPartSignature
        {
            // Always true, so the base AddCalculationValue always feeds this value into the CRC,
            // reading the storage at that moment.
            get { return true; }
        }

        public override IFSignatureValue PartSignature
        {
            get
            {
                var codeBlock = ((IBlockFSignatureCalculationDataProvider)ConcerningElement).GetFBlock() as IFCodeBlock;
                if (codeBlock == null)
                {
                    // A block that is not a code block is reported as a
                    // FunctionalSignatureCalculationException rather than returning a value.
                    throw new FunctionalSignatureCalculationException("Tried to get a compilesignaturestartvalue from a block which is not of type codeblock");
                }

                var startValueElement = codeBlock;

                var elreViatemBlockExtension = codeBlock.FBlockExtension as IFCodedSystemBlock;
                // When a coded system block has a plain block, the start value is looked up for
                // the plain block instead of the coded one.
                if (elreViatemBlockExtension != null && elreViatemBlockExtension.HasPlainBlock)
                {
                    startValueElement = elreViatemBlockExtension.PlainBlock.FBlock as IFCodeBlock;
                }

                return SignatureFactory.CreateFSignatureValue(SignatureFactory.FunctionalSignatureCompilerStorage.GetValueFor(startValueElement));
            }
        }
    }
}

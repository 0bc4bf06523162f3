/*
 * Fills in properties specific to a station upload after the common CRC and signature copy. Code
 * blocks also get their compile and propagation signatures, and every block gets the CRC buffer
 * length and the 64-bit functional signature.
 */
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal class CommonBlockPropertiesTransformerStationUpload : CommonBlockPropertiesTransformer
    {
        public CommonBlockPropertiesTransformerStationUpload(IFailsafeObjectFactory fObjectFactory) : base(fObjectFactory)
        {
        }

        protected override void UploadTypeSpecificUploadActions(IFBlock fBlock, IFOnlineBlock onlineBlock)
        {
            // Only code blocks carry compile and propagation signatures, so other block kinds skip
            // this step.
            var fCodeBlock = fBlock as IFCodeBlock;
            if (fCodeBlock != null)
            {
                fCodeBlock.CompileSignature = onlineBlock.CompileSignature;
                fCodeBlock.PropagationSignature = onlineBlock.PropagationSignature;
            }

            fBlock.BlockCrc.BufferLenForCrcCalculation = onlineBlock.BufferLenForCrcCalculation;
            fBlock.GetSupplement<IBlockSignatureSupplement>().FunctionalSignature64.Value = onlineBlock.FunctionalSignature64;
        }
    }
}

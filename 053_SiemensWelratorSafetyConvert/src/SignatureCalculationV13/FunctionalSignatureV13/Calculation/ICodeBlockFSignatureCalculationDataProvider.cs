/*
 * Extends the block data provider for code blocks with access to their propagation signature.
 */
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Calculation
{
    interface ICodeBlockFSignatureCalculationDataProvider : IBlockFSignatureCalculationDataProvider
    {
        IFSignatureValue GetPropagationSignature();
    }
}

using Siemens.Welrator.Safety.Interface.SignatureService;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// Code block provider that can supply a propagation signature.
    /// </summary>
    interface ICodeBlockFSignatureCalculationDataProvider : IBlockFSignatureCalculationDataProvider
    {
        /// <summary>
        /// Pseudo sig for code blocks to placeholder unimplemented sig parts
        /// </summary>
        /// <returns></returns>
        IFSignatureValue GetPropagationSignature();
    }
}

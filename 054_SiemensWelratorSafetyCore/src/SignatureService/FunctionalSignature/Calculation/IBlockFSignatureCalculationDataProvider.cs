/*
 * Combines the block interface and functional element providers, adding access to the F block and
 * to a separate plain block.
 */
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    interface IBlockFSignatureCalculationDataProvider : IBlockInterfaceFSignatureCalculationDataProvider, IFEFSignatureCalculationDataProvider
    {
        IFBlock GetFBlock();
        IFBlock GetPlainBlock();
    }
}

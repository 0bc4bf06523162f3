using Siemens.Welrator.Safety.Interface.FOM;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.Calculation
{
    /// <summary>
    /// An interface for calculating the functional signatures
    /// for Blocks with interface
    /// </summary>
    interface IBlockInterfaceFSignatureCalculationDataProvider
    {
        /// <summary>
        /// DataMembers are only accessible if IFBlock.DataMembers or IFBlock.StartValues
        /// has been set previously to IFBlock
        /// Therefore to perform calculation correctly asure that these methods has been called before
        /// IFBlockExtensions.ResolveStorages
        /// IFBlockExtensions.ResolveStartAndCommentValues
        /// </summary>
        /// <returns></returns>
        IFBlock GetFBlockWithInterface();
    }
}

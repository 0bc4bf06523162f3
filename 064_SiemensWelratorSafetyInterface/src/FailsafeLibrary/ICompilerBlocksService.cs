using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using IFBlock = global::Siemens.Welrator.Safety.Interface.FOM.IFBlock;

namespace Siemens.Welrator.Safety.Interface.FailsafeLibrary
{
    /// <summary>
    /// Provides the plain, coded, source and acknowledgement blocks that the compiler needs.
    /// </summary>
    internal interface ICompilerBlocksService
    {
        /// <summary>
        /// Gets the block with displaySafetyVersion = Issued FPlain
        /// </summary>
        IFPlainBlock GetPlainBlock(PlainBlockInformation plainBlockInformation);

        /// <summary>
        /// Gets a coded FC block for the given plain FC block, including model processing.
        /// </summary>
        /// <param name="plainLibraryBlock">A plain library block.</param>
        /// <returns>The requested Coded Block.</returns>
        IFCodedLibraryBlock GetCodedLibraryBlock(IFPlainLibraryBlock plainLibraryBlock);

        /// <summary>
        /// Determines if a coded block exists for the given plain block.
        /// </summary>
        /// <param name="libBlockInfo">Description of the requested Lib-Block</param>
        /// <returns>
        /// True if the corresponding coded block exists, otherwise false.
        /// </returns>
        bool HasCodedLibraryBlock(PlainLibBlockInformation libBlockInfo);

        /// <summary>
        /// The resolver is used to resolve the block references of the plain source block.
        /// </summary>
        IFBlock GetPlainLibrarySourceSourceBlock(IFPlainSourceBlock fPlainLibrarySourceBlock, Welrator.Safety.Interface.TreeBuilder.IBlockReferenceResolver blockReferenceResolver);
    
        /// <summary>
        /// Gets the FPlain block for the ack operation
        /// </summary>
        /// <returns>FCAckOperation</returns>
        IFPlainBlock GetAckOp(AckOpBlockInformation ackOpBlockInformation);
    }
}

/*
 * Looks up compiler-related failsafe blocks through the blocks provider, reached via the factory
 * held by the base class, and casts each result to the expected block interface. The plain-block
 * and acknowledgement lookups throw when the provider returns null. The coded-library lookup
 * builds its own key from a plain library block and passes the provider's result through
 * unchanged, null included. HasCodedLibraryBlock chains the lookups: it resolves the plain library
 * block first and then asks for its coded counterpart.
 */
using System;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.TreeBuilder;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    internal class CompilerBlocksService : FailsafeLibraryElementServiceBase, ICompilerBlocksService
    {
        public CompilerBlocksService(IFailsafeLibraryBlFactory failsafeLibraryBlFactory)
            : base(failsafeLibraryBlFactory)
        {
        }

        public IFPlainBlock GetPlainBlock(PlainBlockInformation plainBlockInformation)
        {
            var block = FailsafeLibraryBlFactory.BlocksProvider.GetBlock(plainBlockInformation)
                     ?? throw new InvalidOperationException("The BlockProvider cannot get the plain block.");

            // Throws InvalidCastException if the provider returns a block that is not an
            // IFPlainBlock.
            return (IFPlainBlock)block;
        }

        public IFCodedLibraryBlock GetCodedLibraryBlock(IFPlainLibraryBlock plainLibraryBlock)
        {
            if (plainLibraryBlock == null)
            {
                throw new ArgumentNullException(nameof(plainLibraryBlock));
            }

            // The key takes the plain block's version guid, its source and destination types (0
            // when the block has none) and the F-CPU of its owning block.
            var codedLibLibInformation = new CodedLibBlockInformation(plainLibraryBlock.VersionGuid,
                plainLibraryBlock.HasSourceType ? plainLibraryBlock.SourceType : 0,
                plainLibraryBlock.HasDestinationType ? plainLibraryBlock.DestinationType : 0,
                plainLibraryBlock.FBlock.FCpu);

            // There is no null check here, so a null from the provider comes back as null, and
            // HasCodedLibraryBlock relies on that.
            return (IFCodedLibraryBlock)FailsafeLibraryBlFactory.BlocksProvider.GetBlock(codedLibLibInformation);
        }

        public bool HasCodedLibraryBlock(PlainLibBlockInformation libBlockInfo)
        {
            // Returns false when the provider yields null or a block that is not a plain library
            // block; the pattern match also keeps null away from GetCodedLibraryBlock, which would
            // throw on it.
            return FailsafeLibraryBlFactory.BlocksProvider.GetBlock(libBlockInfo) is IFPlainLibraryBlock plainLibraryBlock && GetCodedLibraryBlock(plainLibraryBlock) != null;
        }

        public IFBlock GetPlainLibrarySourceSourceBlock(IFPlainSourceBlock fPlainLibrarySourceBlock,
            IBlockReferenceResolver blockReferenceResolver)
        {
            return FailsafeLibraryBlFactory.PlainLibrarySourceSourceProvider.GetPlainLibrarySourceSourceBlock(fPlainLibrarySourceBlock, blockReferenceResolver);
        }

        public IFPlainBlock GetAckOp(AckOpBlockInformation ackOpBlockInformation)
        {
            var block = FailsafeLibraryBlFactory.BlocksProvider.GetBlock(ackOpBlockInformation)
                           ?? throw new InvalidOperationException("BlockProvider does not yield a block of type IFPlainBlock for argument PlainLibBlockInformation.");
            // The result is cast to IFBlock and the plain-block view is taken from its extensions,
            // rather than cast directly to IFPlainBlock as GetPlainBlock does.
            return ((IFBlock)block).GetFBlockExtension<IFPlainBlock>();
        }
    }
}

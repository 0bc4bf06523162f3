using System;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    /// <summary>
    /// Base of the block providers of the failsafe library: a provider answers for one kind of block information.
    /// A block given once is kept in the factory's blocks cache while it stays valid; otherwise the library block of
    /// the same version already in the CPU's safety resources is taken, and only when there is none the library
    /// element is copied into the PLC through the loader. A named block information's block number is given to the
    /// block.
    /// </summary>
    internal abstract class BlockProviderBase : IBlockProvider
    {
        protected const string FEngineCompiler = "Siemens.Welrator.FPlus.FEngine";

        /// <summary>
        /// The compiler of plain library blocks, as the loader copies them.
        /// </summary>
        protected const string PlainCompiler = "Siemens.Simatic.IECPL";

        protected BlockProviderBase(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
        {
            FailsafeObjectFactory = failsafeObjectFactory ?? throw new ArgumentNullException(nameof(failsafeObjectFactory));
            BlockService = blockService;
            FailsafeKnowHowFactory = failsafeKnowHowFactory ?? throw new ArgumentNullException(nameof(failsafeKnowHowFactory));
            FailsafeLibraryBlFactory = failsafeLibraryBlFactory ?? throw new ArgumentNullException(nameof(failsafeLibraryBlFactory));
            FailsafeLibraryLoader = failsafeLibraryLoader ?? throw new ArgumentNullException(nameof(failsafeLibraryLoader));
            CompileFeedbackProvider = compileFeedbackProvider;
        }

        protected IFailsafeObjectFactory FailsafeObjectFactory { get; }
        protected IBlockService BlockService { get; }
        protected IFailsafeKnowHowFactory FailsafeKnowHowFactory { get; }
        protected IFailsafeLibraryBlFactory FailsafeLibraryBlFactory { get; }
        protected IFailsafeLibraryLoader FailsafeLibraryLoader { get; }
        protected ICompileFeedbackProvider CompileFeedbackProvider { get; }

        public abstract bool ResponsibleFor(BlockInformationBase blockInformationBase);

        public IFObject GetBlock(BlockInformationBase blockInformationBase)
        {
            if (blockInformationBase == null)
            {
                throw new ArgumentNullException(nameof(blockInformationBase));
            }
            if (!blockInformationBase.HasAllRequiredData())
            {
                throw new ArgumentException("The block information is incomplete.", nameof(blockInformationBase));
            }

            var cache = FailsafeLibraryBlFactory.BlocksCache;
            if (cache.TryGetValue(blockInformationBase, out IFObject cachedBlock))
            {
                if (cachedBlock.IsValid)
                {
                    return cachedBlock;
                }
                cache.Remove(blockInformationBase);
            }

            var versionGuid = GetVersionGuid(blockInformationBase);
            var fBlock = FindBlockInProgram(blockInformationBase, versionGuid) ?? LoadLibraryBlock(blockInformationBase, versionGuid);
            if (fBlock == null)
            {
                return null;
            }

            if (blockInformationBase is NamedBlockInformationBase named && named.BlockNumber > 0 && fBlock.BlockNumber != named.BlockNumber)
            {
                fBlock.BlockNumber = named.BlockNumber;
            }

            var block = SelectResult(fBlock);
            if (block != null)
            {
                cache.AddWithGroupIDAndMarkForDelete(blockInformationBase, block, 0);
            }
            return block;
        }

        /// <summary>
        /// The version guid of the library element the block information stands for.
        /// </summary>
        protected abstract Guid GetVersionGuid(BlockInformationBase blockInformation);

        /// <summary>
        /// Copies the library element into the PLC; null when it gives no failsafe block.
        /// </summary>
        protected abstract IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid);

        protected IFBlock ToFBlock(IIECPLObject libraryBlock)
        {
            return libraryBlock != null && FailsafeObjectFactory.TryCreate(libraryBlock.CoreObject, out IFBlock fBlock) ? fBlock : null;
        }

        /// <summary>
        /// What the callers of this kind of block get: the block's failsafe extension by default.
        /// </summary>
        protected virtual IFObject SelectResult(IFBlock fBlock)
        {
            return fBlock.FBlockExtension;
        }

        /// <summary>
        /// The version guid of a system block of that name (driver, control and communication blocks) for the CPU's
        /// target family and safety system version.
        /// </summary>
        protected Guid GetSystemBlockVersionGuid(IFCpu fCpu, string blockName)
        {
            var versionGuid = FailsafeKnowHowFactory.LibraryKnowHowPlus.GetSystemBlockVersionGuid(fCpu, blockName);
            if (string.IsNullOrEmpty(versionGuid))
            {
                throw new InvalidOperationException("The library knows no block " + blockName + " for this CPU.");
            }
            return new Guid(versionGuid);
        }

        private IFBlock FindBlockInProgram(BlockInformationBase blockInformation, Guid versionGuid)
        {
            var resources = blockInformation.FCpu.ProgamBlockFolder?.SafetyResourcesFolder;
            if (resources == null)
            {
                return null;
            }

            var number = (blockInformation as NamedBlockInformationBase)?.BlockNumber ?? 0;
            return resources.FailsafeBlocksDeep.FirstOrDefault(b => b.FBlockExtension is IFLibraryBlock libraryBlock
                && libraryBlock.VersionGuid.Equals(versionGuid)
                && IsBlockOfKind(b)
                && (number <= 0 || b.BlockNumber == number));
        }

        /// <summary>
        /// Whether a block of the right version in the program is of the kind this provider gives.
        /// </summary>
        protected virtual bool IsBlockOfKind(IFBlock fBlock)
        {
            return SelectResult(fBlock) != null;
        }
    }
}

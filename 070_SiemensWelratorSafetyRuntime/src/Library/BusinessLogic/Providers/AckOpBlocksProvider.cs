/*
 * Supplies the operator acknowledgement block within the base provider's GetBlock flow. It
 * recognises an AckOpBlockInformation and parses the version guid string that the information
 * carries. The block is then looked up in the CPU's safety resources, or copied through the loader
 * with the plain compiler. Callers and the cache get the failsafe block itself rather than its
 * extension, while a block found in the program is accepted only if it has a plain extension.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    /// <summary>
    /// Gives the F_ACK_OP block (the operator acknowledgement) of the version its information read from the know-how;
    /// the block itself is given, its callers take its plain extension.
    /// </summary>
    internal class AckOpBlocksProvider : BlockProviderBase
    {
        public AckOpBlocksProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            // A type test, so a null information yields false and types derived from
            // AckOpBlockInformation are claimed as well.
            return blockInformationBase is AckOpBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            // The cast relies on ResponsibleFor having chosen this provider, as BlocksProvider
            // does; new Guid throws on a null or malformed version string before any search or
            // copy.
            return new Guid(((AckOpBlockInformation)blockInformation).VersionGuid);
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            return ToFBlock(FailsafeLibraryLoader.GetBlockWithTypeOfCompiler(versionGuid.ToString(), blockInformation.FCpu, PlainCompiler));
        }

        protected override IFObject SelectResult(IFBlock fBlock)
        {
            return fBlock;
        }

        protected override bool IsBlockOfKind(IFBlock fBlock)
        {
            // Needed because SelectResult returns the block itself, which is never null, so the
            // base check would accept any library block of the right version.
            return fBlock.GetFBlockExtension<IFPlainBlock>() != null;
        }
    }
}

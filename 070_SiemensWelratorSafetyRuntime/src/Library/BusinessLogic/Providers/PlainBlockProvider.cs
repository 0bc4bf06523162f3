/*
 * Supplies the plain block of a PlainBlockInformation within the base provider's GetBlock flow.
 * The version guid comes from the information, and a block missing from the safety resources is
 * copied through the loader's GetPlainBlock. The failsafe block's plain extension is what gets
 * cached and returned.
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
    /// Gives the plain block of an instruction; the plain library blocks (a derived information) have their own provider.
    /// </summary>
    internal class PlainBlockProvider : BlockProviderBase
    {
        public PlainBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            // An exact type comparison instead of is, so an information of a type derived from
            // PlainBlockInformation is never claimed here, whatever the order of the providers.
            return blockInformationBase != null && blockInformationBase.GetType() == typeof(PlainBlockInformation);
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            return ((PlainBlockInformation)blockInformation).VersionGuid;
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            // The loader gets the whole plain information, not a guid string and a compiler.
            return ToFBlock(FailsafeLibraryLoader.GetPlainBlock((PlainBlockInformation)blockInformation));
        }

        protected override IFObject SelectResult(IFBlock fBlock)
        {
            // Null when the block has no plain extension; GetBlock then returns null without
            // caching, and the program search skips such blocks.
            return fBlock.FBlockExtension as IFPlainBlock;
        }
    }
}

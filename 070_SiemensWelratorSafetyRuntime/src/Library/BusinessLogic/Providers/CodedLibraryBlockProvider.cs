/*
 * Supplies the coded library block for a CodedLibBlockInformation within the base provider's
 * GetBlock flow. The version guid is taken directly from the information, and a block missing from
 * the safety resources is copied through the loader's GetCodedBlock. The failsafe block is reduced
 * to its coded library extension, which is what gets cached and returned.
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
    /// Gives the coded library block (the F-engine implementation) of a plain library block.
    /// </summary>
    internal class CodedLibraryBlockProvider : BlockProviderBase
    {
        public CodedLibraryBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            // A type test, so null is not claimed.
            return blockInformationBase is CodedLibBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            return ((CodedLibBlockInformation)blockInformation).VersionGuid;
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            // The loader gets the whole information, not a guid string and a compiler.
            return ToFBlock(FailsafeLibraryLoader.GetCodedBlock((CodedLibBlockInformation)blockInformation));
        }

        protected override IFObject SelectResult(IFBlock fBlock)
        {
            // Null when the extension is not coded; GetBlock then caches and returns nothing, and
            // the base IsBlockOfKind skips such blocks in the program search.
            return fBlock.FBlockExtension as IFCodedLibraryBlock;
        }
    }
}

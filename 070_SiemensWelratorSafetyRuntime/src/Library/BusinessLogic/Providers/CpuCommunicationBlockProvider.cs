/*
 * Supplies the communication block of a CpuCommunicationBlockInformation within the base
 * provider's GetBlock flow. Its version guid comes straight from the information. A block missing
 * from the safety resources is copied through the loader with the plain compiler, and the failsafe
 * block itself, not an extension, is cached and returned.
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
    /// Gives the communication block of a CPU-CPU communication instruction (its version), as a plain block.
    /// </summary>
    internal class CpuCommunicationBlockProvider : BlockProviderBase
    {
        public CpuCommunicationBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            return blockInformationBase is CpuCommunicationBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            return ((CpuCommunicationBlockInformation)blockInformation).VersionGuid;
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            // The same plain compiler as the acknowledgement block, with the guid passed in its
            // string form.
            return ToFBlock(FailsafeLibraryLoader.GetBlockWithTypeOfCompiler(versionGuid.ToString(), blockInformation.FCpu, PlainCompiler));
        }

        protected override IFObject SelectResult(IFBlock fBlock)
        {
            // Since this result is never null, the base IsBlockOfKind accepts any library block of
            // the right version in the program, whatever its extension.
            return fBlock;
        }
    }
}

/*
 * Supplies the module driver block of a classic F-CPU within the base provider's GetBlock flow. It
 * asks the library know-how for F_IO_CGP, then F_IO_BOI, and takes the first with a version guid.
 * The same search runs again when copying, to get the name that belongs to that version. The copy
 * goes through the factory's classic service, whose result the object factory turns into a
 * failsafe block, and callers get the base default, the block's failsafe extension.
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
    /// Gives the module driver of a classic F-CPU: the library's F_IO_CGP, or F_IO_BOI where the library has no F_IO_CGP
    /// (the order the classic F-call searches them in), copied through the classic library service.
    /// </summary>
    internal class ClassicModuleDriverBlockProvider : BlockProviderBase
    {
        public ClassicModuleDriverBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        /// <summary>
        /// Search order: the first name the know-how has a version for wins.
        /// </summary>
        private static readonly string[] s_DriverBlockNames = { "F_IO_CGP", "F_IO_BOI" };

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            return blockInformationBase is ClassicModuleDriverBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            // GetDriverBlock throws before parsing when neither name is known; otherwise the
            // tuple's guid string is parsed.
            return new Guid(GetDriverBlock(blockInformation.FCpu).VersionGuid);
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            // GetDriverBlock is called again for the name, and it matches versionGuid as long as
            // the know-how gives the same answers as in GetVersionGuid.
            var offlineBlock = FailsafeLibraryBlFactory.ClassicService.FindAndCopyLibraryPart(versionGuid, GetDriverBlock(blockInformation.FCpu).Name,
                blockInformation.FCpu);
            // A null from the service or a failed conversion gives null, which GetBlock returns
            // without caching.
            return offlineBlock != null && FailsafeObjectFactory.TryCreate(offlineBlock, out IFBlock fBlock) ? fBlock : null;
        }

        private (string Name, string VersionGuid) GetDriverBlock(IFCpu fCpu)
        {
            foreach (var blockName in s_DriverBlockNames)
            {
                var versionGuid = FailsafeKnowHowFactory.LibraryKnowHow.GetVersionGuid(fCpu, blockName);
                // Null or empty means no such block for this CPU; with only F_IO_BOI known, the
                // first pass skips F_IO_CGP and the second returns F_IO_BOI.
                if (!string.IsNullOrEmpty(versionGuid))
                {
                    return (blockName, versionGuid);
                }
            }
            throw new InvalidOperationException("The library knows no classic module driver for this CPU.");
        }
    }
}

/*
 * Turns SystemBlockInformation into a safety system block. The selector string and the CPU give
 * the version guid, and the block is loaded with the compiler the information names. The wrapped
 * block itself is returned rather than an extension. SfbSystemBlockProvider derives from it and
 * only narrows ResponsibleFor to compilers other than the F-engine.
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
    /// Gives a safety system block (F_CTRL_1, F_ET_LI, ...) by its selector, compiled by the compiler its information
    /// names; the block itself is given (callers take it as function or function block).
    /// </summary>
    internal class SystemBlockProvider : BlockProviderBase
    {
        public SystemBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            // This also accepts all the information that SfbSystemBlockProvider claims, since that
            // subclass only adds a compiler test.
            return blockInformationBase is SystemBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            var systemBlockInformation = (SystemBlockInformation)blockInformation;
            // The selector string serves as the block name, for example F_CTRL_1.
            return GetSystemBlockVersionGuid(systemBlockInformation.FCpu, systemBlockInformation.SelectorString);
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            var systemBlockInformation = (SystemBlockInformation)blockInformation;
            // Unlike the module driver provider, this takes the compiler from the information, so
            // blocks of the standard compiler load as well.
            return ToFBlock(FailsafeLibraryLoader.GetBlockWithTypeOfCompiler(versionGuid.ToString(), systemBlockInformation.FCpu,
                systemBlockInformation.TypeOfCompiler));
        }

        protected override IFObject SelectResult(IFBlock fBlock)
        {
            // No extension is taken, so a non-null loaded block always gives a non-null result.
            return fBlock;
        }
    }
}

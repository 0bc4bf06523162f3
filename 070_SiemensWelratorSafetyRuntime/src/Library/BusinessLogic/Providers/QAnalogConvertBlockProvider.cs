using System;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Runtime.Library.Factories;

namespace Siemens.Welrator.Safety.Runtime.Library.BusinessLogic
{
    /// <summary>
    /// Gives the Q analog convert block (the library's F_Q_ANALOG system block, a module driver block of the compiler's
    /// frame make) that a cover places once per started group of eight INT or DINT channels; its driver schema is the
    /// cover's qualifier convert schema. The block information's block number is given to the block.
    /// </summary>
    internal class QAnalogConvertBlockProvider : BlockProviderBase
    {
        private const string QAnalogConvertBlockName = "F_Q_ANALOG";

        public QAnalogConvertBlockProvider(IFailsafeObjectFactory failsafeObjectFactory, IBlockService blockService,
            IFailsafeKnowHowFactory failsafeKnowHowFactory, IFailsafeLibraryBlFactory failsafeLibraryBlFactory,
            IFailsafeLibraryLoader failsafeLibraryLoader, ICompileFeedbackProvider compileFeedbackProvider)
            : base(failsafeObjectFactory, blockService, failsafeKnowHowFactory, failsafeLibraryBlFactory, failsafeLibraryLoader,
                compileFeedbackProvider)
        {
        }

        public override bool ResponsibleFor(BlockInformationBase blockInformationBase)
        {
            return blockInformationBase is QAnalogConvertBlockInformation;
        }

        protected override Guid GetVersionGuid(BlockInformationBase blockInformation)
        {
            return GetSystemBlockVersionGuid(blockInformation.FCpu, QAnalogConvertBlockName);
        }

        protected override IFBlock LoadLibraryBlock(BlockInformationBase blockInformation, Guid versionGuid)
        {
            return ToFBlock(FailsafeLibraryLoader.GetBlockWithTypeOfCompiler(versionGuid.ToString(), blockInformation.FCpu, FEngineCompiler));
        }
    }
}

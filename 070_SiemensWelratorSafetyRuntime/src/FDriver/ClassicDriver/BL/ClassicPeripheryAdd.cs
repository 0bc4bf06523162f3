/*
 * Supplies the classic driver concept's way of adding periphery blocks on top of the shared add
 * logic in PeripheryBlocksAddBase. LoadSchemaBlock takes the module's next FB number, maps module
 * and number to driver block information through the driver factory, and asks the failsafe
 * library's driver block store for that block. CreateModuleDriverIdb lets the base class create
 * the instance data block and then compiles it when its block is valid. Classic modules have no
 * non-user-relevant blocks, so that creation path throws.
 */
namespace Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.BL
{
    using System;

    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Common.BlockGeneration;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FDriver;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.Entities.Blocks;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.Factories;

    internal class ClassicPeripheryAdd : PeripheryBlocksAddBase<IClassicModule, IFClassicDriverBlocksModel>
    {
        /// <summary>
        /// Library whose driver block store LoadSchemaBlock queries with the mapped driver block
        /// information.
        /// </summary>
        private readonly IFailsafeLibraryService m_FailsafeLibraryService;

        /// <summary>
        /// Provides the criteria mapping that turns a module and a block number into driver block
        /// information.
        /// </summary>
        private readonly IFDriverFactory m_FDriverFactory;

        public ClassicPeripheryAdd(ISupplementCachingFailsafeObjectFactory fomFactory, IFailsafeLibraryService failsafeLibraryService, IFClassicDriverBlocksModel driverBlocksModel,
                                IFCpu fCpu,
                                ICompileFeedbackProvider compileFeedbackProvider,
                                IBlockGenerationService blockGenerationService,
                                IPeripheryBlocksRemove peripherBlocksRemove,
                                IFDriverFactory fDriverFactory, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator) : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, blockGenerationService, peripherBlocksRemove, hwcnInfo, blockService, peripheryBlockNameGenerator)
        {
            this.m_FailsafeLibraryService = failsafeLibraryService;
            this.m_FDriverFactory = fDriverFactory;
        }

        /// <summary>
        /// Fixed at true for the classic concept, so instance data blocks here may carry a
        /// user-defined name.
        /// </summary>
        protected override bool CanHaveUserDefinedIdbName
        {
            get { return true; }
        }

        public override void DoCreationOfNonUserRelevantModuleDriverIdb<T>(T periphery)
        {
            // Every call ends in NotSupportedException, whatever the periphery type, because the
            // classic concept defines no such blocks.
            throw new NotSupportedException("There are no non userrelevant blocks in classic");
        }


        protected override void LoadSchemaBlock(IClassicModule fModule, bool isSoftwareCompile)
        {
            // The argument is checked before any block number is taken, so a null module consumes
            // no number.
            if (fModule == null)
            {
                throw new ArgumentNullException("fModule");
            }

            //There is no concept for classic blocknumbers only DrivirBlock
            var nr = this.GetNextBlockNumber(fModule.Module, BlockClass.FB);
            // The number is taken first so that the mapped driver block information already
            // carries it.
            var driverBlockInformation = this.m_FDriverFactory.DriverBlockCriteriaMapping.MapModuleDriver(fModule.Module, nr);

            this.m_FailsafeLibraryService.DriverBlocks.GetDriverBlock(driverBlockInformation);
        }


        protected override IDriverInstance CreateModuleDriverIdb(IDriverConceptSchema driverBlock,IDriverConceptModule fConceptModule, string idbOriginName,
                                                            int idbNr, bool isShadow, bool isInSystemBlocksFolder = false)
        {
            var driverInstance = base.CreateModuleDriverIdb(driverBlock, fConceptModule, idbOriginName, idbNr, isShadow, isInSystemBlocksFolder);

            // A null result from the base is returned unchanged, and an instance whose block is
            // not valid is returned without being compiled.
            if (driverInstance != null && driverInstance.FBlock.IsValid)
            {
                driverInstance.FBlock.Compile();
            }

            return driverInstance;
        }
    }
}

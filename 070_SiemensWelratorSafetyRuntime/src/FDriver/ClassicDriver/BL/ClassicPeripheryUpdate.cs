/*
 * Classic concept's update step, supplying the hooks PeripheryBlocksUpdateBase needs. A module's
 * driver needs a refresh when the failsafe library reports its schema block's safety version as
 * anything other than valid. Each classic module yields exactly one driver schema and one driver
 * instance, taken from its user-relevant blocks as FBlock extensions. The base class keeps these,
 * deletes every other driver block and renumbers the kept ones.
 */
namespace Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.BL
{
    using System;
    using System.Collections.Generic;

    using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
    using Siemens.Welrator.PlcLanguages.BlockLogic;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FDriver;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Classic;
    using Siemens.Welrator.Safety.Interface.Feedback;
    using Siemens.Welrator.Safety.Runtime.FDriver.ClassicDriver.Entities.Blocks;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;

    internal class ClassicPeripheryUpdate : PeripheryBlocksUpdateBase<IClassicModule, IFClassicDriverBlocksModel, IPeripheryBlocksRemove>
    {
        /// <summary>
        /// Library whose common services judge a driver block's safety version.
        /// </summary>
        private readonly IFailsafeLibraryService m_LibraryService;

        /// <summary>
        /// Fixed at true for the classic concept, as in the add and remove steps.
        /// </summary>
        protected override bool CanHaveUserDefinedIdbName
        {
            get { return true; }
        }

        public ClassicPeripheryUpdate(ISupplementCachingFailsafeObjectFactory fomFactory, IFClassicDriverBlocksModel driverBlocksModel, IFailsafeLibraryService libraryService, IFCpu fCpu,
                                IPeripheryBlocksAdd blocksAdd, IPeripheryBlocksRemove blocksRemove, ICompileFeedbackProvider compileFeedbackProvider, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator) : base(fomFactory, driverBlocksModel, fCpu, blocksAdd,
                                    blocksRemove, compileFeedbackProvider, hwcnInfo, blockService, peripheryBlockNameGenerator)
        {
            this.m_LibraryService = libraryService;
        }

        /// <summary>
        /// A true result makes the base update re-create the module's driver FB and instance DB.
        /// </summary>
        protected override bool DriverOfModuleNeedsRefreshForModule(IClassicModule tModule)
        {
            if (tModule == null)
            {
                throw new ArgumentNullException("tModule");
            }
            return !this.BlockHasCorrectSafetySystemVersion(tModule.DriverSchema.Block);
        }

        protected override IEnumerable<IDriverInstance> GetAllDriverInstancesOf(IClassicModule conceptModule)
        {
            if (conceptModule == null)
            {
                throw new ArgumentNullException("conceptModule");
            }

            // A one-element list; the base gathers these lists to decide which instance blocks
            // survive deletion and which get new numbers.
            return new List<IDriverInstance>()
            {
                conceptModule.UserRelevantInstance.Block.GetFBlockExtension<IDriverInstance>()
            };
        }

        protected override IEnumerable<IDriverSchema> GetAllDriverSchemasOf(IClassicModule conceptModule)
        {
            if (conceptModule == null)
            {
                throw new ArgumentNullException("conceptModule");
            }

            // Likewise one schema per module; a schema missing from every module's list is deleted
            // by the base update.
            return new List<IDriverSchema>()
            {
                conceptModule.UserRelevantSchema.Block.GetFBlockExtension<IDriverSchema>()
            };
        }

        private bool BlockHasCorrectSafetySystemVersion(IFBlock driverBlock)
        {
            // Any status other than BlockSafetyVersionStatus.Valid counts as an incorrect version
            // and triggers a refresh.
            return this.m_LibraryService.CommonServices.IsSafetyVersionValid(driverBlock) == BlockSafetyVersionStatus.Valid;
        }
    }
}

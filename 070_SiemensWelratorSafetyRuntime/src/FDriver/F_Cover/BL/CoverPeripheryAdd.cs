/*
 * Adds the F-Blocks for a periphery that uses the cover driver by overriding two steps of the
 * shared add base class. DoCreationOfNonUserRelevantModuleDriverIdb builds the shadow instance
 * data block from the module's shadow schema under the default IDB name and the next free instance
 * number. It then locks that block with know-how protection and links it to the module in the
 * cover driver model. LoadSchemaBlock picks a direction from whether the module is an input, has a
 * cover generator get or create the schema and generate its user interface, and records that
 * schema as the module's user-relevant function block.
 */
using System;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FDriver;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL
{
    /// <summary>
    /// Used to add the F-Blocks of a new periphery with cover driver
    /// </summary>
    internal class CoverPeripheryAdd : PeripheryBlocksAddBase<ICoverModule, ICoverDriverBlocksModel>
    {
        /// <summary>
        /// Creates a disposable cover generator for each LoadSchemaBlock call.
        /// </summary>
        private readonly ICoverGeneratorFactory m_CoverGeneratorFactory;
        /// <summary>
        /// Locks the shadow instance data block once it has been created.
        /// </summary>
        private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
        /// <summary>
        /// Handed unchanged to each cover generator the factory creates.
        /// </summary>
        private readonly IDriverBlocksService m_DriverBlocksService;

        /// <summary>
        /// Creates a new instance of CoverPeripheryAdd
        /// </summary>
        public CoverPeripheryAdd(ISupplementCachingFailsafeObjectFactory fomFactory, ICoverDriverBlocksModel driverBlocksModel, IFCpu fCpu,
            ICompileFeedbackProvider compileFeedbackProvider, IBlockGenerationService blockGenerationService, IPeripheryBlocksRemove peripherBlocksRemove,
            IDriverBlocksService driverBlocksService,
            ICoverGeneratorFactory coverGeneratorFactory, IFailsafeKnowHowProtection failsafeKnowHowProtection, IHwcnInfo hwcnInfo, IBlockService blockService, IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
            : base(fomFactory, driverBlocksModel, fCpu, compileFeedbackProvider, blockGenerationService, peripherBlocksRemove, hwcnInfo, blockService, peripheryBlockNameGenerator)
        {
            m_DriverBlocksService = driverBlocksService;
            m_CoverGeneratorFactory = coverGeneratorFactory;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
        }

        /// <summary>
        /// see documentation
        /// </summary>
        public override void DoCreationOfNonUserRelevantModuleDriverIdb<T>(T periphery)
        {
            var idbName = PeripheryBlockNameGenerator.CreateDefaultIdbName(periphery.Module, true);
            // The shadow IDB is numbered after the instance data blocks already present for this
            // module.
            int shadowInstanceNoOfSameModuleClass = GetNextBlockNumber(periphery.Module, BlockClass.InstanceDataBlock);
            IDriverInstance shadowModuleDriverIdb = null;
            // Locking sits in the finally block so a created IDB is locked even if the rest of the
            // try fails. If CreateModuleDriverIdb throws, the variable stays null, nothing is
            // locked, and the exception skips the linking step below.
            try

            {
                shadowModuleDriverIdb = CreateModuleDriverIdb(periphery.ShadowSchema, periphery, idbName, shadowInstanceNoOfSameModuleClass, true, true);
            }
            finally
            {
                if (shadowModuleDriverIdb != null)
                {
                    m_FailsafeKnowHowProtection.LockBlock(shadowModuleDriverIdb.FBlock);
                }

            }

            // Only a created IDB is linked. A null result leaves the model unchanged.
            if (shadowModuleDriverIdb != null)
            {
                // The model links the IDB's block info through the second-cover-instance relation,
                // the one CoverInstanceRemoveModuleShadowBiDirectional clears.
                DriverBlocksModel.CoverInstanceAddModuleShadowBiDirectional(periphery.Module, shadowModuleDriverIdb.GetFBlock<IFInstanceDataBlock>());
            }

        }

        /// <summary>
        /// see documentation
        /// </summary>
        protected override void LoadSchemaBlock(ICoverModule fModule, bool isSoftwareCompile)
        {
            if (fModule == null)
            {
                throw new ArgumentNullException("fModule");
            }

            // Input modules load with F_Rx and all others with F_GlobalTx. The direction is fixed
            // when the generator is created.
            Direction direction = GetDirectionForPrimaryLoad(fModule.Module);

            // The generator is disposed when the block ends, so it serves only this one load.
            using (var coverGenerator = m_CoverGeneratorFactory.CreateDriverCoverGenerator(direction, fModule, DriverBlocksModel, m_DriverBlocksService, isSoftwareCompile))
            {
                // The schema is fetched before the user interface is generated, and it is
                // registered in the model only after both steps succeed.
                IDriverCoverSchema coverSchema = coverGenerator.GetOrCreateCoverSchema();
                coverGenerator.GenerateUserInterface();
                DriverBlocksModel.CoverSchemaAddModuleUserRelevant(fModule.Module, coverSchema.Block);
            }

        }

        /// <summary>
        /// A module whose IsInput is true maps to F_Rx. Every other module, outputs included, maps
        /// to F_GlobalTx.
        /// </summary>
        private Direction GetDirectionForPrimaryLoad(IFModule fModule)
        {
            if (fModule.IsInput)
            {
                return Direction.F_Rx;
            }
            return Direction.F_GlobalTx;
        }
    }
}

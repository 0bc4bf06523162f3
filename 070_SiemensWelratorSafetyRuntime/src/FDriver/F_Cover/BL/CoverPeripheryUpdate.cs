/*
 * Brings the F-Cover driver blocks of a module up to date after its user-relevant data changed or
 * during a software compile. The constructor starts a bulk operation that OnDispose stops, so the
 * whole update runs inside one bulk operation for as long as the instance lives.
 * AfterUserRelevantUpdate first checks that the module is supported, then updates the
 * user-relevant schema and instance, and after that any shadow schema and instance. Both paths
 * share m_UpdatedCoverSchemata, so each cover schema gets its system and coded interface generated
 * at most once per updater instance, even when several modules or both paths use it.
 */
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Factories;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.Feedback;
using Siemens.Welrator.HwConfiguration.FHwcn.Safety;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL
{
    /// <summary>
    /// Cover implementation for the update of <see cref="ICoverModule"/>s.
    /// </summary>
    internal class CoverPeripheryUpdate : PeripheryBlocksUpdateBase<ICoverModule, ICoverDriverBlocksModel, ICoverPeripheryRemove>
    {
        #region Fields

        /// <summary>
        /// Creates a generator for each update, using the direction taken from the cover criteria
        /// that apply.
        /// </summary>
        private readonly ICoverGeneratorFactory m_CoverGeneratorFactory;
        /// <summary>
        /// Started in the constructor and stopped in OnDispose.
        /// </summary>
        private readonly IBulkService m_BulkService;
        /// <summary>
        /// Handed to every generator this class creates.
        /// </summary>
        private readonly IDriverBlocksService m_CachedDriverBlocksService;

        #endregion

        protected override void OnDispose()
        {
            // The base class is disposed first; only then is the bulk operation stopped.
            base.OnDispose();
            m_BulkService.StopBulkOperation();
        }

        /// <summary>
        /// Holds the schemata whose system and coded interface this updater has already generated;
        /// the HashSet uses the equality of IDriverCoverSchema to detect repeats.
        /// </summary>
        private readonly HashSet<IDriverCoverSchema> m_UpdatedCoverSchemata = new HashSet<IDriverCoverSchema>();

        #region Constructor

        /// <summary>
        /// Creates an instance of <see cref="CoverPeripheryUpdate"/>
        /// </summary>
        /// <param name="fomFactory">The failsafe object factory.</param>
        /// <param name="driverBlocksModel">Collection of F modular I/O driver building blocks of the controller object.</param>
        /// <param name="cachedDriverBlocksService">Failsafe library building block service.</param>
        /// <param name="fCpu">The failsafe CPU.</param>
        /// <param name="blocksAdd">The add blocks.</param>
        /// <param name="blocksRemove">The remove blocks.</param>
        /// <param name="compileFeedbackProvide">The feedback provider.</param>
        /// <param name="coverGeneratorFactory">Factory for creation of code generators.</param>
        /// <param name="hwcnInfo">The hardware configuration infos.</param>
        /// <param name="blockService">The block provider.</param>
        /// <param name="bulkService">Bulk service</param>
        /// <param name="peripheryBlockNameGenerator">The block name generator.</param>
        public CoverPeripheryUpdate(
            ISupplementCachingFailsafeObjectFactory fomFactory,
            ICoverDriverBlocksModel driverBlocksModel,
            IDriverBlocksService cachedDriverBlocksService,
            IFCpu fCpu,
            IPeripheryBlocksAdd blocksAdd,
            ICoverPeripheryRemove blocksRemove,
            ICompileFeedbackProvider compileFeedbackProvide,
            ICoverGeneratorFactory coverGeneratorFactory,
            IHwcnInfo hwcnInfo,
            IBlockService blockService,
            IBulkService bulkService,
            IPeripheryBlockNameGenerator peripheryBlockNameGenerator)
            : base(fomFactory, driverBlocksModel, fCpu, blocksAdd, blocksRemove, compileFeedbackProvide, hwcnInfo, blockService, peripheryBlockNameGenerator)
        {
            m_CachedDriverBlocksService = cachedDriverBlocksService;
            m_BulkService = bulkService;
            // The bulk operation begins here, so an instance that is never disposed never stops
            // it.
            m_BulkService.StartBulkOperation();
            m_CoverGeneratorFactory = coverGeneratorFactory;
        }

        #endregion

        #region Implemented abstract methods

        protected override bool DriverOfModuleNeedsRefreshForModule(ICoverModule coverModule)
        {
            if (coverModule == null)
            {
                throw new ArgumentNullException("coverModule");
            }
            // A refresh is needed when the module's current user-relevant criteria no longer equal
            // the criteria stored with its user-relevant schema.
            return !coverModule.UserRelevantCriteria.Equals(coverModule.UserRelevantSchema.CoverCriteria);
        }

        protected override IEnumerable<IDriverInstance> GetAllDriverInstancesOf(ICoverModule conceptModule)
        {
            if (conceptModule == null)
            {
                throw new ArgumentNullException("conceptModule");
            }
            // The null check runs when the method is called, but the query is deferred: each
            // instance block is mapped to its IDriverInstance extension only when the result is
            // enumerated.
            return from t in conceptModule.Instances select t.Block.GetFBlockExtension<IDriverInstance>();
        }

        protected override IEnumerable<IDriverSchema> GetAllDriverSchemasOf(ICoverModule conceptModule)
        {
            if (conceptModule == null)
            {
                throw new ArgumentNullException("conceptModule");
            }
            // Covers all schemata of the module, which includes shadow schemata as well as the
            // user-relevant one.
            return from t in conceptModule.AllSchemata select t.Block.GetFBlockExtension<IDriverSchema>();
        }

        protected override bool AfterUserRelevantUpdate(ICoverModule coverModule, bool fbOfModuleChanged, bool isSoftwareCompile)
        {
            if (coverModule == null)
            {
                throw new ArgumentNullException("coverModule");
            }
            var modeChangeCriteriaGlobalizedFcpu = coverModule.CoverFCpu.FCpu;
            var plcSafetySystemVersion = modeChangeCriteriaGlobalizedFcpu.FProgramSettings.SafetySystemVersion;
            // Both checks use the safety system version set in the F-program settings of the
            // module's F-CPU.
            bool supportedBySafetySystemVersion = coverModule.IsSupportedBySafetySystemVersion(plcSafetySystemVersion);
            bool supportedByChannelStructure = coverModule.IsChannelStructureSupported(plcSafetySystemVersion);
            var supported = supportedBySafetySystemVersion && supportedByChannelStructure;
            // An unsupported module, or a call where neither flag is set, changes nothing and
            // returns false.
            if (supported && (fbOfModuleChanged || isSoftwareCompile))
            {
                UpdateUserRelevantCover(coverModule, fbOfModuleChanged, isSoftwareCompile);
                // Runs after the user-relevant update, so a schema already generated there is not
                // generated a second time for the shadow.
                UpdatePotentialShadowMultiinstances(coverModule, isSoftwareCompile);
                return true;
            }
            return false;
        }
        #endregion

        #region Init user relevant schema

        /// <summary>
        /// Update the F-Cover and create new only if not existing.
        /// </summary>
        /// <param name="coverModule">The fCover represented by <see cref="ICoverModule"/></param>
        /// <param name="fbOfModuleChanged">A value indicating whether the driver of the module had to be updated.</param>
        /// <param name="isSoftwareCompile">whether the update is triggered by software compile</param>
        private void UpdateUserRelevantCover(ICoverModule coverModule, bool fbOfModuleChanged, bool isSoftwareCompile = false)
        {
            // The generator is disposed when the block ends; its direction comes from the criteria
            // of the user-relevant schema.
            using (IDriverCoverGenerator driverCoverGenerator = CreateCoverGeneratorForUserRelevantSchemata(coverModule, isSoftwareCompile))
            {
                IDriverCoverSchema schema = coverModule.UserRelevantSchema;
                if (!m_UpdatedCoverSchemata.Contains(schema))
                {
                    // The user interface is generated only when fbOfModuleChanged is false; when
                    // it is true, only the system and coded interface are generated.
                    if (!fbOfModuleChanged)
                    {
                        driverCoverGenerator.GenerateUserInterface();
                    }
                    GenerateSystemAndCodedInterface(driverCoverGenerator, schema);
                    m_UpdatedCoverSchemata.Add(schema);
                }

                // Chosen before the links are set so that only these channels are attached to the
                // user-relevant instance.
                var channelsForUserRelevantSchema = GetChannelsRelevantForUserRelevantSchema(coverModule, schema);
                // The module is linked to its instance before the schema and channel links are
                // set.
                DriverBlocksModel.SetLinkFromCoverInstanceToModule(coverModule.Module, coverModule.UserRelevantInstance.Block);
                SetDriverAndChannelSchemaLinksFromCoverSchemaToModule(coverModule, schema, coverModule.UserRelevantInstance, channelsForUserRelevantSchema);
            }
        }

        private IDriverCoverGenerator CreateCoverGeneratorForUserRelevantSchemata(ICoverModule coverModule, bool forSoftwareCompile)
        {
            return m_CoverGeneratorFactory.CreateDriverCoverGenerator(
                coverModule.UserRelevantSchema.CoverCriteria.Direction,
                coverModule,
                DriverBlocksModel,
                m_CachedDriverBlocksService,
                forSoftwareCompile);
        }

        private void SetDriverAndChannelSchemaLinksFromCoverSchemaToModule(
            ICoverModule coverModule,
            IDriverCoverSchema schema,
            IDriverCoverInstance coverInstance,
            IEnumerable<ICoverChannel> coverChannels)
        {
            // The module joins every module driver schema the cover schema contains.
            foreach (var moduleDriverSchema in schema.ModuleDriverSchemata)
            {
                DriverBlocksModel.AddModuleToModuleDriverSchema(coverModule, moduleDriverSchema);
            }

            foreach (var coverChannel in coverChannels)
            {
                IChannelDriverSchema channelDriverSchema;
                // The lookup uses the channel number in the channel's own direction; when no
                // channel schema exists for it, a link the channel already has is removed, so no
                // link to a non-matching schema is left.
                if (schema.TryGetChannelDriverSchemaFor(coverChannel.ChannelNumberOfMyDirection, out channelDriverSchema))
                {
                    DriverBlocksModel.AddChannelToChannelDriverSchema(coverChannel, channelDriverSchema);
                }
                else if (coverChannel.HasSchema)
                {
                    DriverBlocksModel.RemoveChannelFromChannelDriverSchema(coverChannel);
                }
                // Every passed channel is attached to the instance, whether or not it found a
                // channel driver schema.
                DriverBlocksModel.AddChannelToCoverInstance(coverChannel, coverInstance);

                if (coverChannel.CoverChannelCriteria.QAnalogConvertNeeded)
                {
                    // Taken from the same cover schema, so the convert schema matches the schema
                    // being linked.
                    IQualifierConvertSchema driverQAnalogConvertSchema = schema.GetQAnalogConvertSchemaFor(coverChannel);
                    DriverBlocksModel.AddChannelToQAnalogConvertSchema(coverChannel, driverQAnalogConvertSchema);
                }
            }
        }
        #endregion

        #region Init shadow multiinstance if necessary

        private void UpdatePotentialShadowMultiinstances(ICoverModule coverModule, bool isSoftwareCompile)
        {
            // Modules without shadow user criteria get no shadow schema or instance.
            if (coverModule.HasShadowUserCriteria)
            {
                var shadowCriteria = coverModule.ShadowCriteria;
                using (var driverCoverGenerator = m_CoverGeneratorFactory.CreateDriverCoverGenerator(
                    shadowCriteria.Direction,
                    coverModule,
                    DriverBlocksModel,
                    m_CachedDriverBlocksService,
                    isSoftwareCompile))
                {
                    IDriverCoverSchema schema;
                    // The existing shadow schema is reused only when its stored criteria equal the
                    // module's current shadow criteria; otherwise the old shadow IDB and schema
                    // link are dropped and the generator supplies a schema that fits.
                    if (coverModule.HasShadowSchema && coverModule.ShadowCriteria.Equals(coverModule.ShadowSchema.CoverCriteria))
                    {
                        schema = coverModule.ShadowSchema;
                    }
                    else
                    {
                        if (coverModule.HasShadowInstance)
                        {
                            // The shadow IDB is deleted before the module is unlinked from the old
                            // shadow schema.
                            BlocksRemove.DeleteShadowModuleDriverIdb(coverModule);
                        }
                        DriverBlocksModel.CoverSchemaRemoveModuleShadow(coverModule.Module);
                        schema = driverCoverGenerator.GetOrCreateCoverSchema();
                    }
                    // Runs on both branches, so the module is always linked to the chosen shadow
                    // schema.
                    DriverBlocksModel.CoverSchemaAddModuleShadow(coverModule.Module, schema.Block);

                    // A shadow IDB is created when none is present, for example when none existed
                    // yet or the old one was deleted above.
                    if (!coverModule.HasShadowInstance)
                    {
                        BlocksAdd.DoCreationOfNonUserRelevantModuleDriverIdb(coverModule);
                    }

                    // Uses the same set as the user-relevant path, so a schema shared by both is
                    // generated only once.
                    if (!m_UpdatedCoverSchemata.Contains(schema))
                    {
                        GenerateSystemAndCodedInterface(driverCoverGenerator, schema);
                        m_UpdatedCoverSchemata.Add(schema);
                    }

                    // Only output channels go to the shadow instance.
                    var channelsRelevantForShadowInstance = coverModule.Channels.Where(t => t.Channel.IsOutput);
                    DriverBlocksModel.SetLinkFromCoverShadowInstanceToModule(coverModule.Module, coverModule.ShadowInstance.Block);
                    SetDriverAndChannelSchemaLinksFromCoverSchemaToModule(coverModule, schema, coverModule.ShadowInstance, channelsRelevantForShadowInstance);
                }
            }
        }
        #endregion

        #region Common methods

        private IEnumerable<ICoverChannel> GetChannelsRelevantForUserRelevantSchema(ICoverModule coverModule, IDriverCoverSchema userRelevantSchema)
        {
            // For an in/out module only input channels belong to the user-relevant schema; a
            // module with two inputs and two outputs yields the two inputs here, and its outputs
            // are handled by the shadow instance. In every other case all channels are used.
            return userRelevantSchema.CoverCriteria.IsInOut
                ? coverModule.Channels.Where(t => t.Channel.IsInput)
                : coverModule.Channels;
        }

        private void GenerateSystemAndCodedInterface(
            IDriverCoverGenerator driverCoverGenerator,
            IDriverCoverSchema schema)
        {
            // Passes this updater to the generator along with the schema.
            driverCoverGenerator.GenerateSystemAndCodedInterface(this, schema);
        }

        #endregion
    }
}

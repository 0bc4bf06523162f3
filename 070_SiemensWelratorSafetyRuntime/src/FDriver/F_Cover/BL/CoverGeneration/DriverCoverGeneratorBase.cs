/*
 * Builds the driver-style cover function block for one cover module and direction, along with the
 * multi-instances it holds. GetOrCreateCoverSchema either reuses a schema the F-CPU already has,
 * unlocking its know-how protection, or creates an empty function block, saves the cover criteria
 * on it and wraps it as a schema. GenerateSystemAndCodedInterface then fills that block's
 * interface in a fixed order: system and coded members, then module-driver, qualifier-convert and
 * channel-driver multi-instances. Block numbers of existing drivers are reused when they lie in
 * the system FB range. OnDispose ends the interface edit, updates the instance DBs and relocks the
 * block, but not for a software compile.
 */
namespace Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.Safety.Common.BlockGeneration;
    using Siemens.Welrator.Safety.Interface;
    using Siemens.Welrator.Safety.Interface.Common;
    using Siemens.Welrator.Safety.Interface.CompileInterface;
    using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
    using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
    using Siemens.Welrator.Safety.Interface.FDriver;
    using Siemens.Welrator.Safety.Interface.FOM;
    using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation;
    using Siemens.Welrator.Safety.Interface.FOM.Supplements.F_Cover;
    using Siemens.Welrator.Safety.Interface.KnowHow;
    using Siemens.Welrator.Safety.Interface.KnowHowProtection;
    using Siemens.Welrator.Safety.Runtime.Cover;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.BL;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.Entities;
    using Siemens.Welrator.Safety.Runtime.FDriver.Common.Factories;
    using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.Entities.Blocks;

    /// <summary>
    /// Derived classes choose which channels get channel drivers and how channel numbers shift into
    /// instance names. They also create the module-driver multi-instances.
    /// </summary>
    internal abstract class DriverCoverGeneratorBase : CoverGeneratorBase, IDriverCoverGenerator
    {
        protected readonly ICoverBlockNameGenerator m_BlockNameGenerator;
        protected readonly ICoverModule m_CoverModule;

        private readonly ICoverCriteria m_CoverCriteria;
        private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
        private readonly ICoverDriverBlocksModel m_CoverDriverBlocksModel;

        private readonly IBlockGenerationService m_BlockGenerationService;
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;
        private readonly ICoverCriteriaPersistence m_CoverCriteriaPersistence;
        private readonly IFDriverFactory m_DriverFactory;
        private readonly IDriverBlocksService m_DriverBlocksService;

        private readonly IFCpu m_FCpu;
        private readonly bool m_IsSoftwareCompile;
        /// <summary>
        /// Lazily filled cache that GetOrCreateCoverSchema sets on its first call. OnDispose reads
        /// it afterwards.
        /// </summary>
        private IDriverCoverSchema m_CoverSchema;

        /// <summary>
        /// Channels that FinishChannelCreation turns into channel-driver multi-instances.
        /// </summary>
        protected abstract IEnumerable<ICoverChannel> DirectionRelevantChannels { get; }

        /// <summary>
        /// Subtracted from each channel number before the channel-driver instance name is built.
        /// </summary>
        protected abstract uint ChannelOffset { get; }

        protected DriverCoverGeneratorBase(
            ICoverCriteria coverCriteria,
            IEnumerable<IMemberInfo> memberInfos,
            IFCpu fCpu,
            ICoverBlockNameGenerator blockNameGenerator,
            ICoverCriteriaPersistence coverCriteriaPersistence,
            IFDriverFactory driverFactory,
            IDriverBlocksService driverBlocksService,
            IBlockGenerationService blockGenerationService,
            IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            ICoverModule coverModule,
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
            ICoverVariableInitialize coverVariableInitialize,
            ICoverDriverBlocksModel coverDriverBlocksModel,
            IDataMemberResolver dataMemberResolver,
            bool isSoftwareCompile,
            IFailsafeLibraryService libraryService,
            ICompileBlockNumbersFinder blockNumbersFinder)
            : base(memberInfos, memberSectionToBlockSectionMap, dataMemberResolver, coverVariableInitialize, libraryService, blockNumbersFinder)
        {
            m_BlockNameGenerator = blockNameGenerator;
            m_CoverModule = coverModule;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
            m_CoverDriverBlocksModel = coverDriverBlocksModel;
            m_IsSoftwareCompile = isSoftwareCompile;

            m_BlockGenerationService = blockGenerationService;
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            m_CoverCriteriaPersistence = coverCriteriaPersistence;
            m_DriverFactory = driverFactory;
            m_DriverBlocksService = driverBlocksService;
            m_CoverCriteria = coverCriteria;
            m_FCpu = fCpu;

            // These three handlers size PDU-dependent arrays. They differ only in how much they
            // subtract from the module PDU length: nothing, 4 or 5.
            Algorithms.Add(AlgorithmAttributeType.SndAndRcvDataLength, CreateArrayWithPDULength);
            Algorithms.Add(AlgorithmAttributeType.SndAndRcvDataLengthWithoutCoded, CreateArrayWithPDUCodedLength);
            Algorithms.Add(AlgorithmAttributeType.SndAndRcvDataLengthWithoutCrossCoded, CreateArrayWithPDUUserDataLength);
        }

        /// <summary>
        /// The F-CPU lookup runs only while the cache is empty, so later calls return the same
        /// schema without unlocking or notifying again.
        /// </summary>
        public IDriverCoverSchema GetOrCreateCoverSchema()
        {
            if (m_CoverSchema == null)
            {
                // The lookup is keyed by this cover module and the criteria's direction.
                if (!m_CoverModule.CoverFCpu.TryGetCoverSchema(m_CoverModule, m_CoverCriteria.Direction, out m_CoverSchema))
                {
                    // A new block gets its criteria saved before it is wrapped. The model is then
                    // told a schema was created for this F-CPU.
                    m_CoverSchema = GenerateBlock();
                    m_CoverDriverBlocksModel.CoverSchemaCreated(m_CoverSchema, m_CoverModule.CoverFCpu);
                }
                else
                {
                    // A reused block is protected, so it is unlocked here to allow interface
                    // edits. OnDispose locks it again.
                    m_FailsafeKnowHowProtection.UnlockBlock(m_CoverSchema.Block);
                }
            }

            return m_CoverSchema;
        }

        protected override IFFunctionBlock GetOrCreateCoverSchemaInternal()
        {
            return GetOrCreateCoverSchema().Block;
        }

        /// <summary>
        /// The caller must pass the schema from GetOrCreateCoverSchema, because the codeds are
        /// initialized from that block's compile interface. Each step adds to the same edit
        /// session, in this order: members not plain for the user, coded initialization, module
        /// drivers, optional qualifier converters, channel drivers.
        /// </summary>
        public void GenerateSystemAndCodedInterface(IDriverBlockNumbersFinder blockNumbersFinder, IDriverCoverSchema coverSchema)
        {
            AddMembersFor(MemberInfos.Where(t => !IsPlainForUser(t)));
            
            InitializeCodeds(coverSchema.Block.CompileInterface.Children);
            
            CreateModuleDriversMultiInstances(blockNumbersFinder);

            if (QAnalogConvertNeeded)
            {
                // An existing qualifier-convert schema on the module keeps its block number.
                // Otherwise the next free DB number for the module is taken.
                int qAnalogConvertNumber = m_CoverModule.TryGetQAnalogConvertSchema(out var qAnalogConvertSchema)
                    ? qAnalogConvertSchema.Block.BlockNumber
                    : blockNumbersFinder.GetNextBlockNumber(m_CoverModule.Module, BlockClass.DB);

                CreateQAnalogConvertMultiInstances(qAnalogConvertNumber);
            }

            FinishChannelCreation(blockNumbersFinder);
        }

        /// <summary>
        /// A software compile skips all three steps. When the edit session was not disposed, only
        /// the relock runs.
        /// </summary>
        protected override void OnDispose(bool cachededitsessiondisposed)
        {
            if (cachededitsessiondisposed && !m_IsSoftwareCompile)
            {
                // The interface edit is closed before the instance DBs are refreshed, so the IDBs
                // pick up the final interface.
                m_CoverSchema.Block.CompileInterface.EndEdit();
                UpdateIdbs(m_CoverSchema.Instances);
            }

            if (m_CoverSchema != null && !m_IsSoftwareCompile)
            {
                m_FailsafeKnowHowProtection.LockBlock(m_CoverSchema.Block);
            }
        }

        /// <summary>
        /// Decides whether a member with the given creation condition is created, based on every
        /// cover criterion of the module. F holds only when no criterion uses ProfisafeV2Mode, and
        /// Fplus only when none uses ProfisafeV1Mode. With no criteria at all, both hold.
        /// </summary>
        protected override bool CreateConditionFulfilled(CreationConditionEnum creationCondition)
        {
            switch (creationCondition)
            {
                case CreationConditionEnum.Always:
                    return true;
                case CreationConditionEnum.F:
                    return m_CoverModule.CoverCriterias.All(coverCriteria => coverCriteria.PsMode != ProfisafeMode.ProfisafeV2Mode);
                case CreationConditionEnum.Fplus:
                    return m_CoverModule.CoverCriterias.All(coverCriteria => coverCriteria.PsMode != ProfisafeMode.ProfisafeV1Mode);
                default:
                    throw new InvalidOperationException("Unknown MemberCreationCondition.");
            }
        }
        
        protected abstract void CreateModuleDriversMultiInstances(IDriverBlockNumbersFinder blockNumbersFinder);

        /// <summary>
        /// Adds the driver's block to the cover interface as an IDB-typed InOut multi-instance
        /// under the given name, through the edit session's GetOrCreate.
        /// </summary>
        protected void PlaceMultiInstance(IDriverConceptSchema<ICoverModule> driverSchema, string multiinstanceName)
        {
            IVariableDefinition variableDefinition = VariableDefinition.CreateMultiInstance(multiinstanceName, driverSchema.Block, TypeClass.IDB, Section.InOut, VariableSettings.None);
            CompileInterfaceEditSession.GetOrCreate(variableDefinition);
        }

        /// <summary>
        /// Maps this cover module and direction to module-driver block information. It keeps the
        /// block number of an existing module driver where possible, then asks the driver service
        /// for the block's module-driver schema.
        /// </summary>
        protected IModuleDriverSchema GetModuleDriverForDirection(Direction direction, IDriverBlockNumbersFinder blockNumbersFinder)
        {
            IDriverBlockCriteriaMapping moduleDriverMapping = m_DriverFactory.DriverBlockCriteriaMapping;
            int blockNumber = GetModuleDriverBlockNumberFor(direction, blockNumbersFinder);
            PlusModuleDriverBlockInformation moduleDriverBlockInformation = moduleDriverMapping.MapModuleDriver(m_CoverModule, blockNumber, direction);

            return m_DriverBlocksService.GetDriverBlock(moduleDriverBlockInformation).GetDriverConceptSchema<IModuleDriverSchema>();
        }

        /// <summary>
        /// Refreshes the block interface of each instance DB of the cover schema, passing false.
        /// </summary>
        private void UpdateIdbs(IEnumerable<IDriverConceptInstance> driverConceptInstances)
        {
            foreach (IFInstanceDataBlock instanceDataBlock in driverConceptInstances.Select(t => t.Block))
            {
                instanceDataBlock.BlockInterface.UpdateBlockInterface(false);
            }
        }

        /// <summary>
        /// Reuses the existing module driver's number only when three things hold: an existing
        /// cover schema is found for the direction, it exposes a module driver of the matching
        /// schema type (looked up on the schema first, then through its block interface), and that
        /// number is in the system FB range. In every other case a new DB number is taken.
        /// </summary>
        private int GetModuleDriverBlockNumberFor(Direction direction, IDriverBlockNumbersFinder blockNumbersFinder)
        {
            if (TryGetExistingCoverSchema(direction, out IDriverCoverSchema coverSchema, out SchemaType schemaType))
            {
                if (coverSchema.TryGetModuleDriverSchema(schemaType, out IModuleDriverSchema existingModuleDriverSchema) || coverSchema.TryGetModuleDriverSchemaFromBlockInterface(schemaType, out existingModuleDriverSchema))
                {
                    if (ExtractAndCheckBlockNumberOfModuleDriverSendSchema(blockNumbersFinder, existingModuleDriverSchema, out var blockNumber))
                    {
                        return blockNumber;
                    }
                }
            }

            return blockNumbersFinder.GetNextBlockNumber(m_CoverModule.Module, BlockClass.DB);
        }

        /// <summary>
        /// The block is created and its criteria persisted before the caching factory wraps it. The
        /// wrapped schema therefore sees the saved criteria.
        /// </summary>
        private IDriverCoverSchema GenerateBlock()
        {
            IFFunctionBlock emptyFb = CreateEmptyFb();
            m_CoverCriteriaPersistence.Save(m_CoverCriteria, emptyFb);

            return m_SupplementCachingFailsafeObjectFactory.Create<IDriverCoverSchema>(emptyFb);
        }

        /// <summary>
        /// Channel passivation is computed once and shared by all channels. Each channel gets its
        /// own driver block information, block number and instance name. For example, with offset
        /// 8, channel 10 gets the instance name for 2.
        /// </summary>
        private void FinishChannels(IEnumerable<ICoverChannel> channels, IDriverBlockNumbersFinder blockNumbersFinder, uint offset = 0)
        {
            var passivation = GetNeedsChannelPassivation();

            foreach (ICoverChannel coverChannel in channels)
            {
                var channelDriverBlockInformation = new ChannelDriverBlockInformation(
                    coverChannel.Channel,
                    m_CoverModule.CoverFCpu.FCpu,
                    GetNextBlockNumberForChannel(blockNumbersFinder, coverChannel),
                    passivation);

                var driverConceptSchema = m_DriverBlocksService
                    .GetDriverBlock(channelDriverBlockInformation)
                    .GetDriverConceptSchema<IChannelDriverSchema>();

                var instanceName = m_BlockNameGenerator
                    .GetChannelDriverMultiInstanceNameFor(coverChannel.Channel.ChannelNumber - offset);

                PlaceMultiInstance(driverConceptSchema, instanceName);
            }
        }

        /// <summary>
        /// A channel whose schema block number lies in the system FB range keeps that number. A
        /// channel without a schema, or with a number outside the range, gets the next free DB
        /// number for the module.
        /// </summary>
        private int GetNextBlockNumberForChannel(IDriverBlockNumbersFinder blockNumbersFinder, ICoverChannel coverChannel)
        {
            if (coverChannel.HasSchema)
            {
                int blockNumber = coverChannel.Schema.Block.BlockNumber;

                if (blockNumbersFinder.IsInSystemFbRange(blockNumber))
                {
                    return blockNumber;
                }
            }

            return blockNumbersFinder.GetNextBlockNumber(m_CoverModule.Module, BlockClass.DB);
        }

        /// <summary>
        /// For In, only the user-relevant schema counts, as a Receive schema. For Out, the shadow
        /// schema is tried before the user-relevant one, and both count as Send. A failed lookup,
        /// including In without a user-relevant schema, returns null with Receive.
        /// </summary>
        private bool TryGetExistingCoverSchema(Direction direction,
            out IDriverCoverSchema coverSchema,
            out SchemaType schemaType)
        {
            if (direction == Direction.In && m_CoverModule.TryGetUserRelevantSchema(out coverSchema))
            {
                schemaType = SchemaType.Receive;
                return true;
            }
            if (direction == Direction.Out)
            {
                schemaType = SchemaType.Send;
                if (m_CoverModule.TryGetShadowSchema(out coverSchema))
                {
                    return true;
                }
                if (m_CoverModule.TryGetUserRelevantSchema(out coverSchema))
                {
                    schemaType = SchemaType.Send;
                    return true;
                }
            }

            schemaType = SchemaType.Receive;
            coverSchema = null;
            return false;
        }

        /// <summary>
        /// Returns true with the driver's block number when it lies in the system FB range.
        /// Otherwise it returns false and sets the out value to int.MaxValue, which the caller then
        /// does not use.
        /// </summary>
        private bool ExtractAndCheckBlockNumberOfModuleDriverSendSchema(IDriverBlockNumbersFinder blockNumbersFinder,
            IModuleDriverSchema driverSchema, out int oldBlockNumber)
        {
            oldBlockNumber = driverSchema.Block.BlockNumber;

            if (blockNumbersFinder.IsInSystemFbRange(oldBlockNumber))
            {
                return true;
            }

            oldBlockNumber = int.MaxValue;
            return false;
        }

        /// <summary>
        /// Passivation per channel applies only when the user-relevant criteria are not in
        /// ProfisafeV2Mode and request channel-granular passivation.
        /// </summary>
        private bool GetNeedsChannelPassivation()
        {
            var cover = m_CoverModule.UserRelevantCriteria;

            return cover.PsMode != ProfisafeMode.ProfisafeV2Mode && cover.ChannelGranularPassivation;
        }

        /// <summary>
        /// The block name comes from the cover criteria. The identity marks the block as a
        /// generated runtime F-Cover server block, and the schema type is Driver.
        /// </summary>
        private IFFunctionBlock CreateEmptyFb()
        {
            string blockName = m_BlockNameGenerator.GetFCoverNameFor(m_CoverCriteria);

            return m_BlockGenerationService.CreateEmptyCoverSchema(
                m_FCpu,
                blockName,
                new FBlockIdentity(
                    BlockMainRole.ServerFCover,
                    BlockOrigin.Generated,
                    BlockGroup.Runtime,
                    BlockName.GeneratorSupport),
                CoverSchemaType.Driver);
        }

        /// <summary>
        /// All instances share one block number but get indexed names starting at 0. The count is
        /// the number of Int plus Dint entries divided by 8, rounded up.
        /// </summary>
        private void CreateQAnalogConvertMultiInstances(int qAnalogNumber)
        {
            uint numBits = m_CoverCriteria.CountInt + m_CoverCriteria.CountDint;

            uint multiInstanceCount = GetQAnalogConvertCount(numBits);

            for (uint currentMultiInstance = 0; currentMultiInstance < multiInstanceCount; currentMultiInstance++)
            {
                var qAnalogConvertBlockInformation = new QAnalogConvertBlockInformation(m_CoverModule.CoverFCpu.FCpu, qAnalogNumber);

                var driverConceptSchema = m_DriverBlocksService
                    .GetDriverBlock(qAnalogConvertBlockInformation)
                    .GetDriverConceptSchema<IQualifierConvertSchema>();

                PlaceMultiInstance(driverConceptSchema, m_BlockNameGenerator.GetQAnalogConvertMultiInstanceNameFor(currentMultiInstance));
            }
        }

        /// <summary>
        /// Rounds up to whole groups of 8. For example, 17 gives 17 / 8 = 2 with remainder 1, so 3;
        /// 16 gives 2; 0 gives 0.
        /// </summary>
        private uint GetQAnalogConvertCount(uint qAnalogChannels)
        {
            uint qAnalogConvertFBCount = qAnalogChannels / 8;

            bool hasRemainingFb = qAnalogChannels % 8 != 0;
            return qAnalogConvertFBCount + (uint)(hasRemainingFb ? 1 : 0);
        }

        /// <summary>
        /// Needs RIO mode, ProfisafeV2Mode and at least one Int or Dint entry.
        /// GenerateSystemAndCodedInterface adds qualifier converters only when this holds.
        /// </summary>
        private bool QAnalogConvertNeeded => m_CoverCriteria.RioMode && m_CoverCriteria.PsMode == ProfisafeMode.ProfisafeV2Mode && (!(m_CoverCriteria.CountInt == 0) || !(m_CoverCriteria.CountDint == 0));

        private void FinishChannelCreation(IDriverBlockNumbersFinder blockNumbersFinder)
        {
            FinishChannels(DirectionRelevantChannels, blockNumbersFinder, ChannelOffset);
        }

        /// <summary>
        /// Sizes the array to the full module PDU length for the direction given by the member's
        /// algorithm attribute value.
        /// </summary>
        private void CreateArrayWithPDULength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            int length = m_CoverModule.ModulePDULength(GetDataDirection(memberInfo.AlgorithmAttribute.Value));
            CreateArrayWithLength(memberInfo, length);
        }

        private void CreateArrayWithPDUCodedLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            // Four less than the PDU length; for example, a PDU length of 12 gives 8 elements.
            int length = m_CoverModule.ModulePDULength(GetDataDirection(memberInfo.AlgorithmAttribute.Value)) - 4;
            CreateArrayWithLength(memberInfo, length);
        }

        private void CreateArrayWithPDUUserDataLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            // Five less than the PDU length; for example, a PDU length of 12 gives 7 elements.
            int length = m_CoverModule.ModulePDULength(GetDataDirection(memberInfo.AlgorithmAttribute.Value)) - 5;
            CreateArrayWithLength(memberInfo, length);
        }
        
        private Direction GetDataDirection(string direction)
        {
            // Only the exact value "RCV_DATA" maps to In. Every other value, including any other
            // spelling, maps to Out.
            return direction.Equals("RCV_DATA") ? Direction.In : Direction.Out;
        }

        private void CreateArrayWithLength(IMemberInfo memberInfo, int length)
        {
            // The upper bound is length - 1 + lower bound, except that when length + lower bound
            // is 0 the upper bound is 0. For example, lower 0 and length 10 give [0..9], lower 1
            // and length 4 give [1..4], and lower 0 and length 0 give [0..0].
            ArrayBounds[] arrayBounds =
            {
                new ArrayBounds(memberInfo.LowerBound, (length + memberInfo.LowerBound) == 0 ? 0 : length - 1 + memberInfo.LowerBound)
            };

            // The member's section and member type are mapped to the block section used for
            // creation.
            var variableDefinition = VariableDefinition.CreateArray(memberInfo.Name, memberInfo.DataType, arrayBounds,
                MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType),memberInfo.VariableSettings);

            UpdateComment(memberInfo, variableDefinition);

            // The comment is set on the definition before it is added to the edit session. The
            // default value is then applied to the variable that GetOrCreate returns.
            InitDefaultValue(memberInfo, CompileInterfaceEditSession.GetOrCreate(variableDefinition));
        }
    }
}

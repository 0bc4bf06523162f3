using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM.Internal;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.Common;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Factories;
using Siemens.Welrator.Safety.Model;

namespace Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER.Implementation
{
    /// <summary>
    /// The cover driver concept's view of an F-module (CoverModuleBuilder builds it for Plus CPUs). Its module info
    /// links the user relevant cover schema and instance (the input part of an in/out module, else the whole module),
    /// the shadow cover schema and instance of an in/out module's output part (through their block infos), and the
    /// module driver schemas (through their block infos), as 070's cover driver blocks model and 049's cover
    /// regeneration set them.
    /// </summary>
    internal class CoverModule : ModuleBase, ICoverModule
    {
        /// <summary>
        /// The F_CRC_Length parameter value of the 4 byte CRC (0 is the 3 byte CRC), which the PROFIsafe telegrams of
        /// up to 123 bytes of user data (XP 1-2-3) take.
        /// </summary>
        private const int FourByteCrcLength = 2;

        private readonly ICoverEntityFactory m_CoverEntityFactory;
        private readonly IFailsafeDevSetting m_FailsafeDevSetting;

        public CoverModule(IFModule fObject, ISupplementCachingFailsafeObjectFactory fomFactory,
            ICoverEntityFactory coverEntityFactory, IFailsafeDevSetting failsafeDevSetting)
            : base(fObject, fomFactory)
        {
            m_CoverEntityFactory = coverEntityFactory ?? throw new ArgumentNullException(nameof(coverEntityFactory));
            m_FailsafeDevSetting = failsafeDevSetting;
        }

        public IFModule Module => FObject;

        public IEnumerable<ICoverChannel> Channels => FObject.FChannels.Select(t => t.GetDriverConceptChannel());

        /// <summary>
        /// The PROFIsafe telegram length of the direction: the module's byte length with the failsafe data.
        /// </summary>
        public int ModulePDULength(Direction direction)
        {
            return direction == Direction.Input
                ? FObject.DataStructure.LengthByteInWithFailsafe
                : FObject.DataStructure.LengthByteOutWithFailsafe;
        }

        public bool IsXp123Module
        {
            get
            {
                return FObject.ModuleInformationExtension.F_CRC_Seed_Length == FourByteCrcLength
                       || (m_FailsafeDevSetting != null
                           && m_FailsafeDevSetting.IsDeveloperSettingActive(DevelopmentSettings.FPeripheryAlwaysInDynamicXPMode));
            }
        }

        public bool IsBaseIdSupported => FObject.ModuleInformationExtension.IsBaseIdSupported;

        #region User relevant schema and instance

        public bool HasUserRelevantSchema => TryGetLinkedBlockCore(FModuleInfo.FModuleInfoToCoverFunctionBlock, out _);

        public IDriverCoverSchema UserRelevantSchema =>
            FomFactory.Create<IDriverCoverSchema>(GetLinkedBlockCore(FModuleInfo.FModuleInfoToCoverFunctionBlock, "user relevant cover schema"));

        IDriverConceptSchema IDriverConceptModule.UserRelevantSchema => UserRelevantSchema;

        public bool TryGetUserRelevantSchema(out IDriverCoverSchema userRelevantSchema)
        {
            userRelevantSchema = HasUserRelevantSchema ? UserRelevantSchema : null;
            return userRelevantSchema != null;
        }

        public bool HasUserRelevantInstance => TryGetLinkedBlockCore(FModuleInfo.FModuleInfoToCoverInstanceDataBlock, out _);

        public IDriverCoverInstance UserRelevantInstance =>
            FomFactory.Create<IDriverCoverInstance>(GetLinkedBlockCore(FModuleInfo.FModuleInfoToCoverInstanceDataBlock, "user relevant cover instance"));

        IDriverConceptInstance IDriverConceptModule.UserRelevantInstance => UserRelevantInstance;

        #endregion

        #region Shadow schema and instance

        public bool HasShadowSchema => TryGetLinkedBlockCore(FModuleInfo.FModuleInfoToSecondCoverFunctionBlock, out _);

        public IDriverCoverSchema ShadowSchema =>
            FomFactory.Create<IDriverCoverSchema>(GetLinkedBlockCore(FModuleInfo.FModuleInfoToSecondCoverFunctionBlock, "shadow cover schema"));

        public bool TryGetShadowSchema(out IDriverCoverSchema shadowSchema)
        {
            shadowSchema = HasShadowSchema ? ShadowSchema : null;
            return shadowSchema != null;
        }

        public bool HasShadowInstance => TryGetLinkedBlockCore(FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock, out _);

        public IDriverCoverInstance ShadowInstance =>
            FomFactory.Create<IDriverCoverInstance>(GetLinkedBlockCore(FModuleInfo.FModuleInfoToSecondCoverInstanceDataBlock, "shadow cover instance"));

        public bool TryGetShadowInstance(out IDriverCoverInstance shadowCoverInstance)
        {
            shadowCoverInstance = HasShadowInstance ? ShadowInstance : null;
            return shadowCoverInstance != null;
        }

        #endregion

        #region Criteria

        /// <summary>
        /// The input part of a module with inputs, else its outputs.
        /// </summary>
        public ICoverCriteria UserRelevantCriteria => GetCoverCriteriaFor(FObject.IsInput ? Direction.Input : Direction.Output);

        /// <summary>
        /// An in/out module's output part is driven by the shadow cover.
        /// </summary>
        public bool HasShadowUserCriteria => FObject.IsInput && FObject.IsOutput;

        public ICoverCriteria ShadowCriteria => GetCoverCriteriaFor(Direction.Output);

        public IEnumerable<ICoverCriteria> CoverCriterias =>
            HasShadowUserCriteria ? new[] { UserRelevantCriteria, ShadowCriteria } : new[] { UserRelevantCriteria };

        public ICoverCriteria GetCoverCriteriaFor(Direction direction)
        {
            return m_CoverEntityFactory.CreateCoverCriteriaForModule(this, direction == Direction.Input);
        }

        #endregion

        public IEnumerable<IDriverCoverInstance> Instances
        {
            get
            {
                var instances = new List<IDriverCoverInstance>();
                if (HasUserRelevantInstance)
                {
                    instances.Add(UserRelevantInstance);
                }
                if (TryGetShadowInstance(out var shadowInstance))
                {
                    instances.Add(shadowInstance);
                }
                return instances;
            }
        }

        public IEnumerable<IDriverCoverSchema> CoverSchemata
        {
            get
            {
                var coverSchemata = new List<IDriverCoverSchema>();
                if (TryGetUserRelevantSchema(out var userRelevantSchema))
                {
                    coverSchemata.Add(userRelevantSchema);
                }
                if (TryGetShadowSchema(out var shadowSchema))
                {
                    coverSchemata.Add(shadowSchema);
                }
                return coverSchemata;
            }
        }

        public IEnumerable<IModuleDriverSchema> ModuleSchemata
        {
            get
            {
                var moduleInfo = ModuleInfoCore;
                if (moduleInfo == null)
                {
                    return Enumerable.Empty<IModuleDriverSchema>();
                }
                return moduleInfo.GetLinkedObjects(FModuleInfo.FModuleInfosToBlockInfoDriverSchema).ToListAndDispose()
                    .Where(t => !t.IsTRef)
                    .Select(t => FomFactory.Create<IModuleDriverSchema>(GetBlockCore(t)))
                    .ToList();
            }
        }

        public IEnumerable<IDriverConceptSchema<ICoverModule>> InnerSchemata =>
            CoverSchemata.SelectMany(t => t.InnerSchemata).Distinct().ToList();

        public IEnumerable<IDriverConceptSchema<ICoverModule>> AllSchemata =>
            CoverSchemata.Cast<IDriverConceptSchema<ICoverModule>>().Concat(InnerSchemata).Distinct().ToList();

        public ICoverFCpu CoverFCpu => FomFactory.Create<ICoverFCpu>(FCpu);

        /// <summary>
        /// An in/out module's output part is served by its shadow instance; everything else by the user relevant one.
        /// </summary>
        public IDriverCoverInstance GetDriverCoverInstanceFor(Direction direction)
        {
            return direction == Direction.Output && HasShadowUserCriteria ? ShadowInstance : UserRelevantInstance;
        }

        /// <summary>
        /// The Plus module drivers serve PROFIsafe V2 (with or without the 32 bit CRC seed); there is none for a
        /// PROFIsafe V1 module in any safety system version.
        /// </summary>
        public bool IsSupportedBySafetySystemVersion(string safetySystemVersion)
        {
            return CoverCriterias.All(t => t.PsMode != ProfisafeMode.V1);
        }

        /// <summary>
        /// A module with the XP 1-2-3 channel structure needs the dynamic XP driver, which some safety system versions
        /// lack (<see cref="CoverConstants.UnsupportedDynamicXpDriverSafetySystemVersions" />).
        /// </summary>
        public bool IsChannelStructureSupported(string safetySystemVersion)
        {
            return !IsXp123Module || !CoverConstants.UnsupportedDynamicXpDriverSafetySystemVersions.Contains(safetySystemVersion);
        }

        public bool TryGetQAnalogConvertSchema(out IQualifierConvertSchema qAnalogConvertSchema)
        {
            qAnalogConvertSchema = CoverSchemata.Where(t => t.HasQAnalogConvertSchema).Select(t => t.QAnalogConvertSchema).FirstOrDefault();
            return qAnalogConvertSchema != null;
        }

        /// <summary>
        /// Valid for as long as the CPU stays a Plus CPU (the builder's condition).
        /// </summary>
        protected override bool IsValidCachedFor(ITypeInformation cpuType)
        {
            return cpuType.IsPlus;
        }

        private bool TryGetLinkedBlockCore(Automation.ObjectFrame.Meta.RelationId relation, out ICoreObject blockCore)
        {
            blockCore = null;
            var moduleInfo = ModuleInfoCore;
            ICoreObject linked;
            if (moduleInfo != null && moduleInfo.TryGetLinkedObject(relation, out linked) && !linked.IsTRef)
            {
                blockCore = GetBlockCore(linked);
            }
            return blockCore != null;
        }

        private ICoreObject GetLinkedBlockCore(Automation.ObjectFrame.Meta.RelationId relation, string whatIsLinked)
        {
            if (!TryGetLinkedBlockCore(relation, out var blockCore))
            {
                throw new InvalidOperationException("The module " + FObject.Name + " has no " + whatIsLinked + ".");
            }
            return blockCore;
        }

        /// <summary>
        /// Some links reach the block itself, others its block info (the shadow cover, the module driver schemas):
        /// a block info leads on to its block.
        /// </summary>
        private static ICoreObject GetBlockCore(ICoreObject linked)
        {
            ICoreObject block;
            return linked.TryGetLinkedObject(FBlockInfo.BlockInfoToGeneralBlockSourceData, out block) ? block : linked;
        }
    }
}

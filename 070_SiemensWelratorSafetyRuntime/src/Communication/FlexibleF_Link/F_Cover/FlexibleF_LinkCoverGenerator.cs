/*
 * Builds and maintains the function block that acts as the cover for one flexible F-link
 * communication, filling its interface from member descriptions. The constructor binds each
 * algorithm attribute to a creator method. The system member goes to CreateCodedStructForUdt,
 * direction and cycle-time members are typed with the communication's UDT, and data-exchange and
 * protocol members become arrays sized from a UDT byte length. Callers either create a new schema
 * with CreateCoverSchema or pick up the existing one through GetUnlockedCoverSchema, which unlocks
 * its know-how protection. The schema is cached in a field shared by these methods, and OnDispose
 * relocks it unless a software compile is running.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FDriver;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.Runtime.Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;

namespace Siemens.Welrator.Safety.Runtime.Communication.FlexibleF_Link.F_Cover
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    internal class FlexibleF_LinkCoverGenerator : CoverGeneratorBase, IFlexibleF_LinkCoverGenerator
    {
        /// <summary>
        /// Taken from the communication passed in, so the cover is always created on that
        /// communication's CPU.
        /// </summary>
        private readonly IFCpu m_FCpu;
        private readonly IFCommunication m_FCommunication;
        private readonly IBlockGenerationService m_BlockGenerationService;
        private readonly ICoverBlockNameGenerator m_CoverBlockNameGenerator;
        private readonly ISupplementCachingFailsafeObjectFactory m_SupplementCachingFailsafeObjectFactory;
        private readonly IFailsafeKnowHowProtection m_FailsafeKnowHowProtection;
        /// <summary>
        /// When true, OnDispose skips both the instance data block refresh and the relocking of the
        /// cover block.
        /// </summary>
        private readonly bool m_IsSoftwareCompile;
        /// <summary>
        /// Cached cover schema. CreateCoverSchema or GetUnlockedCoverSchema sets it, and the block
        /// accessor and OnDispose read it.
        /// </summary>
        private ICommunicationCoverSchema m_CommunicationCoverSchema;

        /// <summary>
        /// Only fCommunication, blockGenerationService, coverBlockNameGenerator and
        /// supplementCachingFailsafeObjectFactory are checked for null before anything is stored.
        /// The other dependencies are handed to the base or stored as given.
        /// </summary>
        public FlexibleF_LinkCoverGenerator(IFCommunication fCommunication,
            IEnumerable<IMemberInfo> memberInfos,
            IBlockGenerationService blockGenerationService,
            ICoverBlockNameGenerator coverBlockNameGenerator,
            IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap,
            IDataMemberResolver dataMemberResolver,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IFailsafeKnowHowProtection failsafeKnowHowProtection, 
            ICoverVariableInitialize coverVariableInitialize,
            bool isSoftwareCompile,
            IFailsafeLibraryService libraryService,
            ICompileBlockNumbersFinder blockNumbersFinder) :
            base(memberInfos,
                memberSectionToBlockSectionMap,
                dataMemberResolver, 
                coverVariableInitialize,
                libraryService,
                blockNumbersFinder) 
        {
            if (fCommunication == null)
            {
                throw new ArgumentNullException(nameof(fCommunication));
            }

            if (blockGenerationService == null)
            {
                throw new ArgumentNullException(nameof(blockGenerationService));
            }

            if (coverBlockNameGenerator == null)
            {
                throw new ArgumentNullException(nameof(coverBlockNameGenerator));
            }

            if (supplementCachingFailsafeObjectFactory == null)
            {
                throw new ArgumentNullException(nameof(supplementCachingFailsafeObjectFactory));
            }

            m_FCpu = fCommunication.FCpu;
            m_FCommunication = fCommunication;
            m_BlockGenerationService = blockGenerationService;
            m_CoverBlockNameGenerator = coverBlockNameGenerator;
            m_SupplementCachingFailsafeObjectFactory = supplementCachingFailsafeObjectFactory;
            m_FailsafeKnowHowProtection = failsafeKnowHowProtection;
            m_IsSoftwareCompile = isSoftwareCompile;
            // F_Direction and F_CycleTime share one creator, so both members get the
            // communication's UDT as their type.
            Algorithms.Add(AlgorithmAttributeType.F_System, CreateCodedStructForUdt);
            Algorithms.Add(AlgorithmAttributeType.F_Direction, CreateUdtFromFCommunication);
            Algorithms.Add(AlgorithmAttributeType.F_CycleTime, CreateUdtFromFCommunication);
            Algorithms.Add(AlgorithmAttributeType.F_DataExchange, CreateArrayWithUdtByteLength);
            Algorithms.Add(AlgorithmAttributeType.F_ProtocolData, CreateArrayWithUdtProtocolByteLength);
        }

        /// <summary>
        /// GetUnlockedCoverSchema is consulted first, so this throws both when a schema is already
        /// cached and when the communication already carries one; in the second case that call has
        /// also cached and unlocked the existing schema. Otherwise it creates an empty
        /// communication cover block under the generated name, wraps it, and copies the
        /// communication's direction and UDT onto it.
        /// </summary>
        public ICommunicationCoverSchema CreateCoverSchema()
        {
            if (GetUnlockedCoverSchema() != null)
            {
                throw new NotImplementedException("I already have a cover schema");
            }

            var coverName = m_CoverBlockNameGenerator.GetFCoverNameFor(m_FCommunication);
            var coverSchema = m_BlockGenerationService.CreateEmptyCoverSchema(m_FCpu,
                coverName,
                new FBlockIdentity(BlockName.F_Common_Functiondescription),
                CoverSchemaType.Communication);
            // Wrapping through the supplement caching factory gives the ICommunicationCoverSchema
            // view on which Direction and Udt are set next.
            m_CommunicationCoverSchema = m_SupplementCachingFailsafeObjectFactory.Create<ICommunicationCoverSchema>(coverSchema);
            m_CommunicationCoverSchema.Direction = m_FCommunication.Direction;
            m_CommunicationCoverSchema.Udt = m_FCommunication.Udt;
            return m_CommunicationCoverSchema;
        }

        /// <summary>
        /// Only the first call that finds a schema on the communication unlocks it. Later calls
        /// return the cached field without unlocking again. It returns null while the communication
        /// has no schema.
        /// </summary>
        public ICommunicationCoverSchema GetUnlockedCoverSchema()
        {
            if (m_CommunicationCoverSchema == null)
            {
                if (m_FCommunication.HasCommunicationCoverSchema)
                {
                    m_CommunicationCoverSchema = m_FCommunication.Schema;
                    UnLock(m_CommunicationCoverSchema);
                }
            }

            return m_CommunicationCoverSchema;
        }

        /// <summary>
        /// Adds only members that IsPlainForUser rejects, then initializes coded members over the
        /// block's compile interface children. coverSchema must be non-null because its FBlock is
        /// dereferenced.
        /// </summary>
        public void GenerateSystemAndCodedInterface(ICommunicationCoverSchema coverSchema)
        {
            AddMembersFor(MemberInfos.Where(t => !IsPlainForUser(t)));
            InitializeCodeds(coverSchema.FBlock.CompileInterface.Children);
        }

        public void UnLock(ICommunicationCoverSchema coverSchema)
        {
            if (coverSchema == null)
            {
                throw new ArgumentNullException(nameof(coverSchema));
            }

            m_FailsafeKnowHowProtection.UnlockBlock(coverSchema.FBlock);
        }

        /// <summary>
        /// When no schema exists, GetUnlockedCoverSchema returns null and reading FBlock throws.
        /// The cast requires the cover block to be a function block.
        /// </summary>
        protected override IFFunctionBlock GetOrCreateCoverSchemaInternal()
        {
            return (IFFunctionBlock) GetUnlockedCoverSchema().FBlock;
        }

        /// <summary>
        /// A member is plain only if it is Translatable and is an input, output or static. For
        /// example, a Translatable Var_Input is plain and skipped by
        /// GenerateSystemAndCodedInterface, while a non-Translatable Static, or a Translatable
        /// member of any other type, is generated there.
        /// </summary>
        protected override bool IsPlainForUser(IMemberInfo memberInfo)
        {
            return memberInfo.VariableSettings.HasFlag(VariableSettings.Translatable) &&
                   (memberInfo.MemberType == MemberTypeEnum.Var_Input ||
                    memberInfo.MemberType == MemberTypeEnum.Var_Output ||
                    memberInfo.MemberType == MemberTypeEnum.Static);
        }

        protected override void OnDispose(bool cachedEditSessionDisposed)
        {
            // cachedEditSessionDisposed = true --> needed in the case of a change of a communication udt:
            // Here we have to restore and update the bli of the instance dbs to make it possible to save the offline project
            // no need to do this during software compile as all instance dbs will be updated at the end of the cover update
            if (cachedEditSessionDisposed && !m_IsSoftwareCompile)
            {
                m_CommunicationCoverSchema.FBlock.CompileInterface.EndEdit();
                ((IFFunctionBlock)m_CommunicationCoverSchema.FBlock).InstanceDataBlocks.ForEach(t => t.BlockInterface.UpdateBlockInterface(false));
            }

            // Relocking pairs with the unlock in GetUnlockedCoverSchema. It happens only if a
            // schema was obtained, and never during software compile.
            if(m_CommunicationCoverSchema != null && !m_IsSoftwareCompile)
            {
                m_FailsafeKnowHowProtection.LockBlock(m_CommunicationCoverSchema.FBlock);
            }
        }

        /// <summary>
        /// The upper bound is the UDT byte count + 18 - 1, shifted by the member's lower bound. For
        /// example, a 10-byte UDT with lower bound 0 gives [0..27] (28 elements), and with lower
        /// bound 1 it gives [1..28].
        /// </summary>
        private void CreateArrayWithUdtByteLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            int byteCount = GetDataByteCount(memberInfo);
            var upperBound = byteCount + 18 - 1;

            var variableDefinition = VariableDefinition.CreateArray(
                memberInfo.Name,
                memberInfo.DataType,
                new List<ArrayBounds> { new ArrayBounds(memberInfo.LowerBound, upperBound + memberInfo.LowerBound) },
                MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType),
                memberInfo.VariableSettings);
             
            UpdateComment(memberInfo, variableDefinition);
            // Creates the member through the base's CompileInterfaceEditSession property rather
            // than the parameter passed in, then applies the member's default value.
            InitDefaultValue(memberInfo, CompileInterfaceEditSession.GetOrCreate(variableDefinition));
        }

        /// <summary>
        /// Same as CreateArrayWithUdtByteLength but with 22 instead of 18. For example, a 10-byte
        /// UDT with lower bound 0 gives [0..31] (32 elements).
        /// </summary>
        private void CreateArrayWithUdtProtocolByteLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            int byteCount = GetDataByteCount(memberInfo);
            var upperBound = byteCount + 22 - 1;

            var variableDefinition = VariableDefinition.CreateArray(
                memberInfo.Name,
                memberInfo.DataType,
                new List<ArrayBounds> { new ArrayBounds(memberInfo.LowerBound, upperBound + memberInfo.LowerBound) },
                MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType),
                memberInfo.VariableSettings);
            
            UpdateComment(memberInfo, variableDefinition);
            InitDefaultValue(memberInfo, CompileInterfaceEditSession.GetOrCreate(variableDefinition));
        }

        /// <summary>
        /// The type is always the communication's current UDT, not the member info's DataType.
        /// Unlike the array creators, this uses the passed edit session and sets no default value.
        /// </summary>
        private void CreateUdtFromFCommunication(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            var variableDefinition = VariableDefinition.CreateUdt(
                memberInfo.Name,
                m_FCommunication.Udt,
                MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType),
                memberInfo.VariableSettings);
            UpdateComment(memberInfo, variableDefinition);
            interfaceEditSession.GetOrCreate(variableDefinition);
        }

        /// <summary>
        /// Reads the UDT byte length of the block member named by the member's algorithm attribute
        /// value. Both array creators rely on it, so the largest data array has 1500 + 18 elements
        /// and the largest protocol array 1500 + 22.
        /// </summary>
        private int GetDataByteCount(IMemberInfo memberInfo)
        {            
            int byteCount = Convert.ToInt32(GetBlockMember(memberInfo.AlgorithmAttribute.Value).Udt.TypeInterface.GetUdtByteLength());
            // Exactly 1500 bytes is still accepted; 1501 throws before any array is defined.
            if (byteCount > 1500)
            {
                throw new InvalidOperationException($"Databytecount for {memberInfo.Name} with length of {byteCount} exceeds allowed range of {1500} byte.");
            }
            return byteCount;
        }
    }    
}

/*
 * Builds the interface of a fail-safe function block that acts as the response cover for an OPC UA
 * consumer. The constructor registers creation handlers in the inherited Algorithms table, keyed
 * by algorithm attribute. Each handler receives a member info and an edit session and adds the
 * matching variables. A caller either creates a new schema with CreateCoverSchema or reuses the
 * consumer's existing one, which GetUnlockedCoverSchema caches and unlocks.
 * GenerateCompleteInterface then adds all members, initializes coded values and writes the
 * response array length. On dispose the edit is ended and the block is locked again unless
 * KeepBlockEditable is set.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.FOM.Supplements.DriverConcepts.F_COVER;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Runtime.Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;

namespace Siemens.Welrator.Safety.OpcUa.Client.Compile {
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    using FBlockExtensions = global::Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
    /// <summary>
    /// Generator tied to one consumer; all schema access goes through the cached ConsumerSchema, so
    /// one instance handles at most one response block.
    /// </summary>
    internal class ConsumerResponseCoverGenerator : CoverGeneratorBase, IConsumerResponseCoverGenerator {
        private IFCpu FCpu { get; }

        private IFOpcUaConsumer Consumer { get; }

        private IBlockGenerationService BlockGenerationService { get; }

        private ISupplementCachingFailsafeObjectFactory SupplementFactory { get; }

        private IFailsafeKnowHowProtection FailsafeKnowHowProtection { get; }

        /// <summary>
        /// Null until CreateCoverSchema stores a new schema or GetUnlockedCoverSchema copies the
        /// consumer's existing one; after that the cached value is reused.
        /// </summary>
        private IFOpcConsumerResponseSchema ConsumerSchema { get; set; }

        /// <summary>
        /// When true, OnDispose neither ends the interface edit nor locks the block, leaving it
        /// open for further changes.
        /// </summary>
        private bool KeepBlockEditable { get; }

        private IFailsafeLibraryService LibraryService { get; }

        private IConsumerNameGenerator BlockNameGenerator { get; }

        /// <summary>
        /// The listed dependencies are null-checked here and throw ArgumentNullException;
        /// memberInfos and the map, resolver, initializer and finder go to the base constructor
        /// unchecked here. FCpu is read from the consumer only after the consumer check has passed.
        /// </summary>
        public ConsumerResponseCoverGenerator(IFOpcUaConsumer consumer, IEnumerable<IMemberInfo> memberInfos, IBlockGenerationService blockGenerationService, IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap, IDataMemberResolver dataMemberResolver, ISupplementCachingFailsafeObjectFactory supplementFactory, IFailsafeKnowHowProtection failsafeKnowHowProtection, ICoverVariableInitialize coverVariableInitialize, IFailsafeLibraryService libraryService, ICompileBlockNumbersFinder blockNumbersFinder, IConsumerNameGenerator blockNameGenerator, bool keepBlockEditable) : base(memberInfos, memberSectionToBlockSectionMap, dataMemberResolver, coverVariableInitialize, libraryService, blockNumbersFinder) {
            Consumer = consumer ?? throw new ArgumentNullException("consumer");
            BlockGenerationService = blockGenerationService ?? throw new ArgumentNullException("blockGenerationService");
            SupplementFactory = supplementFactory ?? throw new ArgumentNullException("supplementFactory");
            FailsafeKnowHowProtection = failsafeKnowHowProtection ?? throw new ArgumentNullException("failsafeKnowHowProtection");
            LibraryService = libraryService ?? throw new ArgumentNullException("libraryService");
            BlockNameGenerator = blockNameGenerator ?? throw new ArgumentNullException("blockNameGenerator");
            FCpu = consumer.FCpu;
            KeepBlockEditable = keepBlockEditable;
            // Each attribute type is bound to exactly one handler below; a member whose attribute
            // matches one of these keys is created by that handler instead of default creation.
            base.Algorithms.Add(AlgorithmAttributeType.UdtFromOpcUa, CreateUdtFromOpcUa);
            base.Algorithms.Add(AlgorithmAttributeType.GuidParameter, CreateGuidParameter);
            base.Algorithms.Add(AlgorithmAttributeType.UaResponseSPDU, CreateUaResponseSPDU);
            base.Algorithms.Add(AlgorithmAttributeType.UaRequestSPDU, CreateUaRequestSPDU);
            base.Algorithms.Add(AlgorithmAttributeType.CodedUdt, CreateCodedStructForUdt);
            base.Algorithms.Add(AlgorithmAttributeType.ArrayWithUdtByteLength, CreateArrayWithUdtByteLength);
            base.Algorithms.Add(AlgorithmAttributeType.ArrayWithUdtProtocolByteLength, CreateArrayWithUdtProtocolByteLength);
            base.Algorithms.Add(AlgorithmAttributeType.UdtFromSafetyData, CreateUdtFromSafetyData);
        }

        /// <summary>
        /// Throws when a schema is already cached or the consumer already has a response schema;
        /// the check itself also caches and unlocks that existing schema as a side effect.
        /// </summary>
        public IFOpcConsumerResponseSchema CreateCoverSchema() {
            if (GetUnlockedCoverSchema() != null) {
                throw new NotImplementedException("This instance of ConsumerResponseCoverGenerator already has a cover schema.");
            }
            string responseCoverSchemaName = BlockNameGenerator.GetConsumerResponseCoverSchemaName(Consumer);
            FBlockExtensions.FBlockIdentity identityByName = BlockIdentityConstants.GetIdentityByName(FBlockExtensions.BlockName.F_OPC_UA_CONSUMER_RESPONSE);
            // The empty block is named by the name generator and carries the fixed identity of the
            // consumer response block.
            IFFunctionBlock iFFunctionBlock = BlockGenerationService.CreateEmptyCoverSchema(FCpu, responseCoverSchemaName, identityByName, CoverSchemaType.Cover);
            ConsumerSchema = SupplementFactory.Create<IFOpcConsumerResponseSchema>(iFFunctionBlock);
            // Know-how protection is applied to the fresh block right away; OnDispose later locks
            // it unless KeepBlockEditable is set.
            FailsafeKnowHowProtection.SetKnowHowProtection(iFFunctionBlock);
            return ConsumerSchema;
        }

        /// <summary>
        /// Order matters: members must exist first, because InitializeCodeds walks the interface
        /// children and the length step looks up SAFETY_DATA and F_OPC_UA_CONSUMER_RESPONSE. Needs
        /// a schema; with none, GetUnlockedCoverSchema returns null and the call fails.
        /// </summary>
        public void GenerateCompleteInterface() {
            AddMembersFor(base.MemberInfos);
            InitializeCodeds(GetUnlockedCoverSchema().FBlock.CompileInterface.Children);
            GenerateCrcCalculationArrayLengthDefaultValue();
        }

        /// <summary>
        /// Only triggers the lazy fetch-and-unlock; does nothing if a schema is already cached or
        /// the consumer has none.
        /// </summary>
        public void UnLock() {
            GetUnlockedCoverSchema();
        }

        public void BeginEdit() {
            GetOrCreateCoverSchemaInternal().CompileInterface.BeginEdit();
        }

        /// <summary>
        /// Yields null when the schema's block is not a function block, because of the as cast.
        /// </summary>
        protected override IFFunctionBlock GetOrCreateCoverSchemaInternal() {
            return GetUnlockedCoverSchema().FBlock as IFFunctionBlock;
        }

        /// <summary>
        /// True only when NO_UNDEFINED is set and the type is DataMember, UdtWithComponents or
        /// UdtByteArray; for example a UdtByteArray without the flag gives false.
        /// </summary>
        protected override bool IsPlainForUser(IMemberInfo memberInfo) {
            if (memberInfo == null) {
                throw new ArgumentNullException("memberInfo");
            }
            return memberInfo.VariableSettings.HasFlag(VariableSettings.NO_UNDEFINED) && (memberInfo.MemberType == MemberTypeEnum.DataMember || memberInfo.MemberType == MemberTypeEnum.UdtWithComponents || memberInfo.MemberType == MemberTypeEnum.UdtByteArray);
        }

        protected override void OnDispose(bool cachedEditSessionDisposed) {
            // Skips all cleanup when no schema was ever created or fetched.
            if ((ConsumerSchema?.FBlock as IFFunctionBlock) is IFFunctionBlock iFFunctionBlock) {
                // The edit is closed only when the cached edit session was disposed; each instance
                // data block's interface is then updated so it reflects the edited function block
                // interface.
                if (cachedEditSessionDisposed && !KeepBlockEditable) {
                    iFFunctionBlock.CompileInterface.EndEdit();
                    iFFunctionBlock.InstanceDataBlocks.ForEach(delegate (IFInstanceDataBlock t) {
                        t.BlockInterface.UpdateBlockInterface(false);
                    });
                }
                if (!KeepBlockEditable) {
                    FailsafeKnowHowProtection.LockBlock(iFFunctionBlock);
                }
            }
        }

        /// <summary>
        /// Lazy load: the consumer's schema is unlocked only on the first fetch, while
        /// ConsumerSchema is still null. A schema made by CreateCoverSchema is already cached and
        /// never passes through UnlockBlock here. Returns null when neither exists.
        /// </summary>
        private IFOpcConsumerResponseSchema GetUnlockedCoverSchema() {
            if (ConsumerSchema == null && Consumer.HasResponseSchema) {
                ConsumerSchema = Consumer.ResponseSchema;
                FailsafeKnowHowProtection.UnlockBlock(ConsumerSchema.FBlock);
            }
            return ConsumerSchema;
        }

        /// <summary>
        /// The three safety names take the consumer's safety UDT, and the two non-safety names take
        /// its non-safety UDT only if one exists, otherwise no member is made. Any other name is
        /// ignored without error.
        /// </summary>
        private void CreateUdtFromOpcUa(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession) {
            if (memberInfo.Name == "SAFETY_DATA" || memberInfo.Name == "PASS_VALUES" || memberInfo.Name == "RECEIVED_SAFETY_DATA") {
                CreateSafetyDataUdt(memberInfo, interfaceEditSession, Consumer.SafetyDataUdt);
                return;
            }
            if (memberInfo.Name == "NON_SAFETY_DATA" || memberInfo.Name == "NON_SAFETY_DATA_FSV") {
                if (Consumer.HasNonSafetyDataUdt) {
                    CreateSafetyDataUdt(memberInfo, interfaceEditSession, Consumer.NonSafetyDataUdt);
                }
                return;
            }
        }

        /// <summary>
        /// Creates a quoted UDT variable in the block section mapped from the member's section and
        /// type; GetOrCreate reuses a matching member if present.
        /// </summary>
        private void CreateSafetyDataUdt(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession, IUdt udt) {
            IVariableDefinition variableDefinition = VariableDefinition.CreateUdtWithQuotes(memberInfo.Name, udt, MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType), memberInfo.VariableSettings);
            UpdateComment(memberInfo, variableDefinition);
            interfaceEditSession.GetOrCreate(variableDefinition);
        }

        /// <summary>
        /// The default member becomes the struct parent, and the response telegram fields are then
        /// nested inside it.
        /// </summary>
        private void CreateUaResponseSPDU(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession) {
            ICompileInterfaceMember asParent = GenerateDefaultMember(memberInfo, interfaceEditSession);
            AddOutputMembersTo(asParent, memberInfo, interfaceEditSession);
        }

        /// <summary>
        /// Fields are added in a fixed order: safety data UDT, flags byte, three SPDU ID words,
        /// consumer ID, monitoring number and CRC, then optional non-safety data. All inherit the
        /// parent's section and the member's variable settings.
        /// </summary>
        protected void AddOutputMembersTo(ICompileInterfaceMember compileInterfaceMember, IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession) {
            IVariableDefinition variableDefinition = VariableDefinition.CreateUdtWithParent("OutSafetyData", Consumer.SafetyDataUdt, compileInterfaceMember.Section, memberInfo.VariableSettings, compileInterfaceMember);
            interfaceEditSession.GetOrCreate(variableDefinition);
            AddVariable("OutFlags", TypeClass.BYTE, compileInterfaceMember, memberInfo);
            AddVariable("OutSPDU_ID_1", TypeClass.DWORD, compileInterfaceMember, memberInfo);
            AddVariable("OutSPDU_ID_2", TypeClass.DWORD, compileInterfaceMember, memberInfo);
            AddVariable("OutSPDU_ID_3", TypeClass.DWORD, compileInterfaceMember, memberInfo);
            AddVariable("OutSafetyConsumerID", TypeClass.DWORD, compileInterfaceMember, memberInfo);
            AddVariable("OutMonitoringNumber", TypeClass.DWORD, compileInterfaceMember, memberInfo);
            AddVariable("OutCRC", TypeClass.DWORD, compileInterfaceMember, memberInfo);
            // The placeholder has priority over a non-safety UDT: it becomes a byte array holding
            // a single BOOL child named Dummy. With neither, no OutNonSafetyData is added.
            if (Consumer.IsNonSafetyDataPlaceholderUsed) {
                IVariableDefinition variableDefinition2 = VariableDefinition.CreateWithParent("OutNonSafetyData", TypeClass.ARRAY_0_XBYTE, compileInterfaceMember.Section, compileInterfaceMember, memberInfo.VariableSettings);
                ICompileInterfaceMember parent = interfaceEditSession.GetOrCreate(variableDefinition2);
                IVariableDefinition variableDefinition3 = VariableDefinition.CreateWithParent("Dummy", TypeClass.BOOL, parent.Section, parent, memberInfo.VariableSettings);
                CompileInterfaceEditSession.GetOrCreate(variableDefinition3);
            }
            else if (Consumer.HasNonSafetyDataUdt) {
                IVariableDefinition variableDefinition4 = VariableDefinition.CreateUdtWithParent("OutNonSafetyData", Consumer.NonSafetyDataUdt, compileInterfaceMember.Section, memberInfo.VariableSettings, compileInterfaceMember);
                interfaceEditSession.GetOrCreate(variableDefinition4);
            }
        }

        /// <summary>
        /// Request telegram fields are consumer ID, monitoring number and flags, nested under the
        /// default member in that order.
        /// </summary>
        private void CreateUaRequestSPDU(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession) {
            ICompileInterfaceMember parent = GenerateDefaultMember(memberInfo, interfaceEditSession);
            AddVariable("InSafetyConsumerID", TypeClass.DWORD, parent, memberInfo);
            AddVariable("InMonitoringNumber", TypeClass.DWORD, parent, memberInfo);
            AddVariable("InFlags", TypeClass.BYTE, parent, memberInfo);
        }

        /// <summary>
        /// Creates the child through the inherited CompileInterfaceEditSession, not through a
        /// session passed by the caller.
        /// </summary>
        private void AddVariable(string name, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass type, ICompileInterfaceMember structMember, IMemberInfo memberInfo) {
            IVariableDefinition memberDefinition = VariableDefinition.CreateWithParent(name, type, structMember.Section, structMember, memberInfo.VariableSettings);
            CompileInterfaceEditSession.GetOrCreate(memberDefinition);
        }

        /// <summary>
        /// Subtracting one turns the byte count into the upper offset, so the array has exactly one
        /// element per UDT byte; a 6-byte UDT with lower bound 0 gives bounds 0..5.
        /// </summary>
        private void CreateArrayWithUdtByteLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession) {
            int dataByteCount = GetDataByteCount(memberInfo) - 1;
            CreateArrayWithLength(memberInfo, dataByteCount);
        }

        /// <summary>
        /// dataByteCount is the element count minus one; both bounds are shifted by the member's
        /// lower bound, so a lower bound of 1 with count 5 gives 1..6.
        /// </summary>
        private void CreateArrayWithLength(IMemberInfo memberInfo, int dataByteCount) {
            IVariableDefinition variableDefinition = VariableDefinition.CreateArray(memberInfo.Name, memberInfo.DataType, new List<ArrayBounds>
            {
                new ArrayBounds(memberInfo.LowerBound, dataByteCount + memberInfo.LowerBound)
            }, MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType), memberInfo.VariableSettings);
            UpdateComment(memberInfo, variableDefinition);
            InitDefaultValue(memberInfo, CompileInterfaceEditSession.GetOrCreate(variableDefinition));
        }

        private void CreateArrayWithUdtProtocolByteLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession) {
            // Adds a fixed 21 bytes to the UDT size before the minus one; a 6-byte UDT with lower
            // bound 0 gives 0..26, that is 27 elements.
            int dataByteCount = GetDataByteCount(memberInfo) + 21 - 1;
            CreateArrayWithLength(memberInfo, dataByteCount);
        }

        /// <summary>
        /// Same as CreateSafetyDataUdt but always uses the consumer's safety UDT, whatever the
        /// member name.
        /// </summary>
        private void CreateUdtFromSafetyData(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession) {
            IVariableDefinition variableDefinition = VariableDefinition.CreateUdtWithQuotes(memberInfo.Name, Consumer.SafetyDataUdt, MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType), memberInfo.VariableSettings);
            UpdateComment(memberInfo, variableDefinition);
            interfaceEditSession.GetOrCreate(variableDefinition);
        }

        /// <summary>
        /// The member's algorithm attribute value names the block member whose UDT is measured.
        /// Convert.ToInt32 throws OverflowException if the length exceeds int.MaxValue.
        /// </summary>
        private int GetDataByteCount(IMemberInfo memberInfo) {
            IInterfaceMember blockMember = GetBlockMember(memberInfo.AlgorithmAttribute.Value);
            ITypeInterface typeInterface = blockMember.Udt.TypeInterface;
            return Convert.ToInt32(GetUdtByteLength(typeInterface));
        }

        /// <summary>
        /// Sums whole bytes per member with no padding; a one-bit member counts as one full byte,
        /// and other sizes are divided down by integer division. For example BOOL, INT and DINT
        /// give 1 + 2 + 4 = 7.
        /// </summary>
        private uint GetUdtByteLength(ITypeInterface udtTypeInterface) {
            uint byteLength = 0u;
            foreach (IFDataMember item in from t in udtTypeInterface.AllMembers
                                          where t.AreYouNotA(DataMemberContext.Interface)
                                          select t) {
                uint bitSize = item.TypeData.BitSize;
                if (bitSize == 1) {
                    bitSize = 8u;
                }
                byteLength += bitSize / 8;
            }
            return byteLength;
        }

        /// <summary>
        /// Writes the safety data byte length plus the same 21 bytes into dnRESPONSE_ARRAY_LENGTH;
        /// a 7-byte safety UDT stores 28.
        /// </summary>
        private void GenerateCrcCalculationArrayLengthDefaultValue() {
            int safetyDataLength = GetSafetyDataLength();
            int responseArrayLength = safetyDataLength + 21;
            ICompileInterfaceMember responseArrayLengthMember = GetBlockMember("F_OPC_UA_CONSUMER_RESPONSE").GetChildByName("dnRESPONSE_ARRAY_LENGTH");
            GetDataMember(responseArrayLengthMember).SetValue(responseArrayLength);
        }

        /// <summary>
        /// Measures the UDT of the SAFETY_DATA member, so that member must already exist in the
        /// interface.
        /// </summary>
        private int GetSafetyDataLength() {
            IInterfaceMember blockMember = GetBlockMember("SAFETY_DATA");
            ITypeInterface typeInterface = blockMember.Udt.TypeInterface;
            return Convert.ToInt32(GetUdtByteLength(typeInterface));
        }
    }
}

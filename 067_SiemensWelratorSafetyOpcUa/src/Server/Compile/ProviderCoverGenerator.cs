/*
 * Builds and maintains the function block that serves as the failsafe OPC UA provider cover
 * schema. UpdateSchema either reuses the one schema on the CPU that matches the selector or
 * creates a new empty one, then unlocks it and brings its name, block number, interface and code
 * up to date. The constructor fills the inherited Algorithms table with routines that create
 * individual interface members. Byte lengths from the safety data UDT set array bounds and the CRC
 * array length, and both are capped at 1500 bytes. On dispose, the block is taken out of editing
 * and locked again unless it is meant to stay editable.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;


namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    // The part 053 namespace Siemens.Welrator.Safety.Convert, now in the same assembly, would hide System.Convert here.
    using Convert = global::System.Convert;
    /// <summary>
    /// Adds provider-specific member creation, schema lookup and schema creation to the shared
    /// cover generation in ProviderCoverGeneratorBase.
    /// </summary>
    internal class ProviderCoverGenerator : ProviderCoverGeneratorBase, IProviderCoverGenerator
    {
        public ProviderCoverGenerator(
            IFCpu fCpu,
            ISchemaSelector schemaSelector,
            IEnumerable<IMemberInfo> memberInfos,
            IBlockGenerationService blockGenerationService,
            IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap,
            IDataMemberResolver dataMemberResolver,
            ISupplementCachingFailsafeObjectFactory supplementCachingFailsafeObjectFactory,
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
            ICoverVariableInitialize coverVariableInitialize,
            IFailsafeLibraryService libraryService,
            ICompileBlockNumbersFinder blockNumbersFinder,
            IProviderNameGenerator blockNameLogic,
            ICodeBlockCleaner codeBlockCleaner,
            uint safetyDataSignature,
            bool keepBlockEditable)

            : base(
                  fCpu, schemaSelector,
                  blockGenerationService,
                  supplementCachingFailsafeObjectFactory,
                  failsafeKnowHowProtection,
                  blockNameLogic,
                  memberInfos,
                  memberSectionToBlockSectionMap, dataMemberResolver,
                  coverVariableInitialize, libraryService, blockNumbersFinder,
                  codeBlockCleaner,
                  keepBlockEditable)
        {
            // Each entry ties an algorithm attribute of a member info to the routine that creates
            // that member in the block interface.
            Algorithms.Add(AlgorithmAttributeType.Udt, this.CreateUdtFromFomObject);
            Algorithms.Add(AlgorithmAttributeType.UaMethodInputStruct, this.CreateUaMethodInputStruct);
            Algorithms.Add(AlgorithmAttributeType.UaMethodOutputStructFromUdt, this.CreateUaMethodOutputStructFromUdt);
            Algorithms.Add(AlgorithmAttributeType.MultiInstanceFromId, this.CreateMultiinstanceFromStandardSystemBlockFromId);
            Algorithms.Add(AlgorithmAttributeType.ArrayOfBytesWithUdtProtocolByteLength, CreateArrayWithUdtProtocolByteLength);
            Algorithms.Add(AlgorithmAttributeType.ArrayOfBytesWithUdtByteLength, CreateArrayWithUdtByteLength);
            Algorithms.Add(AlgorithmAttributeType.DiagnosticMultiInstance, this.CreateDiagnosticMultiInstance);
            Algorithms.Add(AlgorithmAttributeType.DummynessOrGuid, CreateGuidParameter);
            Algorithms.Add(AlgorithmAttributeType.CodedStruct, CreateCodedStructForStruct);

            this.SafetyDataSignature = safetyDataSignature;
        }

        /// <summary>
        /// Stays null until UpdateSchema assigns it. Unlock and UpdateSchemaCode check for null,
        /// but GetOrCreateCoverSchemaInternal and the interface steps dereference it directly.
        /// </summary>
        public IFOpcUaProviderSchema ProviderSchema { get; set; }

        /// <summary>
        /// Has to be set before a DiagnosticMultiInstance member is created, because
        /// CreateDiagnosticMultiInstance reads its FBlock without checking for null.
        /// </summary>
        public IFOpcUaDiagnosticProviderSchema DiagnosticSchema { get; set; }

        public uint SafetyDataSignature { get; }

        protected override IFFunctionBlock GetOrCreateCoverSchemaInternal()
        {
            // Unlocks before handing the block back, so the caller can edit it; the cast throws if
            // the schema block is not a function block.
            Unlock();
            return (IFFunctionBlock)this.ProviderSchema.FBlock;
        }

        protected override void OnDispose(bool cachedEditSessionDisposed)
        {
            // The pattern match skips all cleanup when no schema was set or its block is not a
            // function block.
            if (this.ProviderSchema?.FBlock is IFFunctionBlock schemaBlock)
            {
                // Ends the interface edit and refreshes every instance data block's interface only
                // when the cached edit session has been disposed, so the instance blocks follow
                // the changed interface.
                if (cachedEditSessionDisposed && !KeepBlockEditable)
                {
                    schemaBlock.CompileInterface.EndEdit();
                    schemaBlock.InstanceDataBlocks.ForEach(t => t.BlockInterface.UpdateBlockInterface(false));
                }

                // Locking does not depend on the session state; only KeepBlockEditable prevents
                // it.
                if (!KeepBlockEditable)
                {
                    FailsafeKnowHowProtection.LockBlock(schemaBlock);
                }
            }
        }

        /// <summary>
        /// A member counts as plain for the user only when it is visible and is a method, parameter
        /// or variable. Other member types, such as OnlyFirstTool, return false even when visible.
        /// </summary>
        protected override bool IsPlainForUser(IMemberInfo memberInfo)
        {
            if (memberInfo == null)
            {
                throw new ArgumentNullException(nameof(memberInfo));
            }

            return memberInfo.VariableSettings.HasFlag(VariableSettings.Is_Variable_Visible) &&
                   (memberInfo.MemberType == MemberTypeEnum.Method ||
                    memberInfo.MemberType == MemberTypeEnum.Parameter ||
                    memberInfo.MemberType == MemberTypeEnum.Variable);
        }

        /// <summary>
        /// Order matters. The block is unlocked before any edits, and it is renamed before
        /// renumbering because the number finder is given the block's name. The interface is
        /// rebuilt before the code is updated.
        /// </summary>
        public void UpdateSchema()
        {
            IFOpcUaProviderSchema foundSchema;
            // Throws if more than one provider schema on the CPU fits the selector, because the
            // lookup uses SingleOrDefault.
            if (TryFindProviderSchema(this.FCpu, this.SchemaSelector, out foundSchema))
            {
                this.ProviderSchema = foundSchema;
            }
            else
            {
                // CreateCoverSchema also assigns ProviderSchema itself and throws if a schema is
                // already set.
                this.ProviderSchema = this.CreateCoverSchema();
            }

            this.Unlock();
            UpdateSchemaName(this.SchemaSelector);
            UpdateSchemaBlockNumber();
            UpdateSchemaInterface();
            UpdateSchemaCode();
        }

        private void Unlock()
        {
            if (this.ProviderSchema != null)
            {
                FailsafeKnowHowProtection.UnlockBlock(this.ProviderSchema.FBlock);
            }
        }

        private void UpdateSchemaInterface()
        {
            // Members are created first, then the coded members under the block interface are
            // initialized. The CRC length comes last because it reads the SAFETY_DATA member and
            // the F_OPC_UA_PROVIDER member, which must already exist.
            this.AddMembersFor(this.MemberInfos);
            InitializeCodeds(this.ProviderSchema.FBlock.CompileInterface.Children);

            UpdateCrcCalculationArrayLength();
        }

        private void UpdateSchemaName(ISchemaSelector schemaSelector)
        {
            var expectedName = this.BlockNameLogic.GetProviderCoverSchemaName(schemaSelector);
            // The name is written only when it differs from the one the name logic expects.
            if (this.ProviderSchema.Name != expectedName)
            {
                this.ProviderSchema.Name = expectedName;
            }
        }

        private void UpdateSchemaBlockNumber()
        {
            var schemaBlock = this.ProviderSchema.FBlock;
            // The block is renumbered only when its current number lies outside the CPU's
            // configured function block range.
            if (!schemaBlock.FCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(schemaBlock.BlockNumber))
            {
                int blockNumber = this.BlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.BlockClass.FB, schemaBlock.Name);
                // A negative result means no free number was found, and the block keeps its
                // current number.
                if (blockNumber >= 0)
                {
                    schemaBlock.BlockNumber = blockNumber;
                }
            }
        }

        private void UpdateSchemaCode()
        {
            if (ProviderSchema != null)
            {
                this.UpdateSchemaCode(ProviderSchema);
            }
        }

        private IFOpcUaProviderSchema CreateCoverSchema()
        {
            if (ProviderSchema != null)
            {
                throw new NotImplementedException("This instance of ProviderCoverGenerator already has a cover schema.");
            }

            var schemaName = this.BlockNameLogic.GetProviderCoverSchemaName(this.SchemaSelector);
            // Creates an empty block carrying the provider cover identity and type. Know-how
            // protection is applied to this raw block, while ProviderSchema holds the supplement
            // wrapper.
            var rawSchema = this.BlockGenerationService.CreateEmptyCoverSchema(this.FCpu, schemaName, new FBlockIdentity(BlockIdentityConstants.FOpcUaProviderCoverSchema), BlockIdentityConstants.FOpcUaProviderCoverType);
            this.ProviderSchema = this.SupplementFactory.Create<IFOpcUaProviderSchema>(rawSchema);
            FailsafeKnowHowProtection.SetKnowHowProtection(rawSchema);

            return this.ProviderSchema;
        }

        private void UpdateCrcCalculationArrayLength()
        {
            // For example, a safety data UDT of 12 bytes sets udnCRC_ARRAY_LENGTH to 12 + 21 = 33.
            // This equals the element count that CreateArrayWithUdtProtocolByteLength produces
            // with a lower bound of 0.
            int safetyDataLength = GetSafetyDataLength();

            GetDataMember(((IContainedMembersBase<ICompileInterfaceMember>)GetBlockMember("F_OPC_UA_PROVIDER"))
                .GetChildByName("udnCRC_ARRAY_LENGTH")).SetValue(safetyDataLength + 21);
        }

        private void CreateUdtFromFomObject(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            // Both the safety data member and its zero variant are typed with the safety data UDT
            // named by the schema selector.
            if (memberInfo.Name == "SAFETY_DATA" || memberInfo.Name == "SAFETY_DATA_ZERO")
            {
                var safetyDataVariableDefinition = VariableDefinition.CreateUdt(memberInfo.Name, SchemaSelector.SafetyDataUdt, GetSection(memberInfo), memberInfo.VariableSettings);
                UpdateComment(memberInfo, safetyDataVariableDefinition);
                interfaceEditSession.GetOrCreate(safetyDataVariableDefinition);
            }
            else if (memberInfo.Name == "INPUT_SIGNALS")
            {
                // INPUT_SIGNALS is created from the member info, and three Binary children are
                // then added under it.
                var inputSignalsMember = this.GenerateDefaultMember(memberInfo, interfaceEditSession);
                this.AddVariable("OperatorAckProvider", TypeClass.Binary, inputSignalsMember, memberInfo);
                this.AddVariable("ActivateFSV", TypeClass.Binary, inputSignalsMember, memberInfo);
                this.AddVariable("EnableTestMode", TypeClass.Binary, inputSignalsMember, memberInfo);
            }
            else if (memberInfo.Name == "NON_SAFETY_DATA" || memberInfo.Name == "NON_SAFETY_DATA_ZERO")
            {
                // Without a non-safety UDT, the member becomes an anonymous struct holding a
                // single Binary child named Dummy in the Input section.
                if (SchemaSelector.HasNonSafetyDataUdt)
                {
                    var nddv = VariableDefinition.CreateUdt(memberInfo.Name, SchemaSelector.NonSafetyDataUdt, GetSection(memberInfo), memberInfo.VariableSettings);
                    UpdateComment(memberInfo, nddv);
                    interfaceEditSession.GetOrCreate(nddv);
                }
                else
                {
                    var nonSafetyData = VariableDefinition.Create(memberInfo.Name, TypeClass.StructOfANY, GetSection(memberInfo), memberInfo.VariableSettings);
                    var nonSafetyDataMember = interfaceEditSession.GetOrCreate(nonSafetyData);
                    var dummy = VariableDefinition.CreateWithParent("Dummy", TypeClass.Binary, Section.Input, nonSafetyDataMember, VariableSettings.None);
                    interfaceEditSession.GetOrCreate(dummy);
                }
            }
            else if (memberInfo.Name == "OUTPUT_SIGNALS")
            {
                var outputSignalsMember = this.GenerateDefaultMember(memberInfo, interfaceEditSession);
                this.AddVariable("OperatorAckRequested", TypeClass.Binary, outputSignalsMember, memberInfo);
                this.AddVariable("MonitoringNumber", TypeClass.Dword, outputSignalsMember, memberInfo);
                this.AddVariable("SafetyConsumerID", TypeClass.Dword, outputSignalsMember, memberInfo);
            }
            else if (memberInfo.Name == "BASE_ID" || memberInfo.Name == "PROVIDER_ID")
            {
                // Member names not matched by any branch get nothing from this routine.
                this.GenerateDefaultMember(memberInfo, interfaceEditSession);
                return;
            }
        }

        private void CreateCodedStructForStruct(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            // The algorithm attribute value names the plain struct member. Each of its children
            // gets a coded counterpart under the new struct, with the name and operand type given
            // by the coded variable conventions.
            var codedStruct = this.GenerateDefaultMember(memberInfo, compileInterfaceEditSession);

            var justStruct = GetBlockMember(memberInfo.AlgorithmAttribute.Value);

            var oldSigCounter = new List<KeyValuePair<ICompileInterfaceMember, ICompileInterfaceMember>>();
            foreach (var oldChild in justStruct.Children)
            {
                var newVariable = VariableDefinition.CreateWithParent(this.PlainCodedVariableConventions.GetCodedVariableName(oldChild.Name, false), this.PlainCodedVariableConventions.GetCodedOperandType(oldChild.TypeData.OperandType), codedStruct.Section, codedStruct, memberInfo.VariableSettings);
                oldSigCounter.Add(new KeyValuePair<ICompileInterfaceMember, ICompileInterfaceMember>(oldChild, this.CompileInterfaceEditSession.GetOrCreate(newVariable)));
            }

            // Start values are copied from each plain child to its coded counterpart only after
            // every coded child exists.
            foreach (var item in oldSigCounter)
            {
                this.InitCodedStartValueFromPlain(item.Value, item.Key);
            }
        }

        private void CreateArrayWithUdtProtocolByteLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            var safetyDataLength = GetSafetyDataLength();
            // Throws when the safety data UDT is longer than 1500 bytes.
            if (safetyDataLength > 1500)
            {
                throw new InvalidOperationException($"The member {memberInfo.Name} has a length of {safetyDataLength} Byte. " +
                                                    $"The allowed maximum of {1500} Byte is exceeded.");
            }

            // For example, 12 bytes of safety data give an upper bound of 12 - 1 + 21 = 32. The
            // upper bound does not include memberInfo.LowerBound, while the lower bound does.
            var upperBoundOfMember = safetyDataLength - 1 + 21;
            var arrayPart1 = VariableDefinition.CreateArray(memberInfo.Name, memberInfo.DataType, new List<ArrayBounds> { new ArrayBounds(memberInfo.LowerBound + 0, upperBoundOfMember) }, GetSection(memberInfo), memberInfo.VariableSettings);
            UpdateComment(memberInfo, arrayPart1);
            this.InitDefaultValue(memberInfo, this.CompileInterfaceEditSession.GetOrCreate(arrayPart1));
        }

        private void CreateArrayWithUdtByteLength(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            var size = GetDataByteCount(memberInfo);
            // The bounds run from LowerBound to LowerBound + size - 1. For example, a UDT of 8
            // bytes with lower bound 1 gives 1..8.
            var element2 = VariableDefinition.CreateArray(memberInfo.Name, memberInfo.DataType, new List<ArrayBounds> { new ArrayBounds(memberInfo.LowerBound + 0, (size - 1) + memberInfo.LowerBound) }, this.MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType), memberInfo.VariableSettings);
            UpdateComment(memberInfo, element2);
            this.InitDefaultValue(memberInfo, this.CompileInterfaceEditSession.GetOrCreate(element2));
        }

        private int GetDataByteCount(IMemberInfo memberInfo)
        {
            // The algorithm attribute value names another block member, and the length of that
            // member's UDT is measured. Lengths above 1500 bytes throw.
            var byteSize = Convert.ToInt32(GetUdtByteLength(this.GetBlockMember(memberInfo.AlgorithmAttribute.Value).Udt.TypeInterface));
            if (byteSize > 1500)
            {
                throw new InvalidOperationException($"Databytecount for {memberInfo.Name} with length of {byteSize} exceeds allowed range of {1500} byte.");
            }
            return byteSize;
        }

        private Section GetSection(IMemberInfo memberInfo)
        {
            var mappedSection = this.MemberSectionToBlockSectionMap.MapForCreation(memberInfo.Section, memberInfo.MemberType);

            return mappedSection;
        }

        private int GetSafetyDataLength()
        {
            var safetyDataLength = Convert.ToInt32(GetUdtByteLength(GetBlockMember("SAFETY_DATA").Udt.TypeInterface));
            return safetyDataLength;
        }

        /// <summary>
        /// Sums the byte sizes of all UDT members that are not identifier items. A 1-bit member
        /// counts as a whole byte, and other bit sizes are divided by 8 with integer division. For
        /// example, a Bool, an Int and a DWord give 1 + 2 + 4 = 7.
        /// </summary>
        private uint GetUdtByteLength(ITypeInterface udtTypeInterface)
        {
            uint size = 0;
            foreach (var member in udtTypeInterface.AllMembers.Where(t => t.AreYouNotA(DataMemberContext.IdentifierItems)))
            {
                var bitSize = member.TypeData.BitSize;
                var value = bitSize;
                if(bitSize == 1)
                {
                    value = 8;
                }
                size = size + (value / 8);
            }
            return size;
        }

        private void CreateDiagnosticMultiInstance(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {

            // Only a UaMethod member of type OnlyFirstTool is accepted; anything else throws
            // ArgumentOutOfRangeException.
            if (memberInfo.DataType != TypeClass.UaMethod)
            {
                throw new ArgumentOutOfRangeException(nameof(memberInfo));
            }

            if (memberInfo.MemberType != MemberTypeEnum.OnlyFirstTool)
            {
                throw new ArgumentOutOfRangeException(nameof(memberInfo));
            }

            IFFunctionBlock parentFBlock = (IFFunctionBlock)this.DiagnosticSchema.FBlock;

            // Creates an InOut multi-instance whose type is the diagnostic schema's function
            // block.
            var instanceVariable = VariableDefinition.CreateMultiInstance(memberInfo.Name, parentFBlock, TypeClass.UaMethod, Section.InOut, memberInfo.VariableSettings);
            this.CompileInterfaceEditSession.GetOrCreate(instanceVariable);
        }

        private bool TryFindProviderSchema(IFCpu fCpu, ISchemaSelector schemaSelector, out IFOpcUaProviderSchema providerSchema)
        {
            // Searches all F extension blocks on the CPU for provider schemas that the base class
            // accepts for this selector. More than one match throws InvalidOperationException.
            providerSchema = fCpu.FailsafeProgram.GetAllFExtensionBlocks()
                .OfType<IFOpcUaProviderSchema>()
                .SingleOrDefault(schema => CanProviderUseSchema(schemaSelector, schema));

            return providerSchema != null;
        }
    }
}

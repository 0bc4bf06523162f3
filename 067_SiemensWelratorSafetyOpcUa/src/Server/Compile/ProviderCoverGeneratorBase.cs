/*
 * Abstract base for OPC UA provider cover generators, adding helpers that shape the interface of a
 * generated block. The constructor passes member infos, section map, resolver, variable
 * initializer, library service and block-number finder to CoverGeneratorBase and keeps the
 * services that subclasses use. The helpers add a UA method input struct with consumer ID,
 * monitoring number and flags. They also add an output struct with safety data, flags, three SPDU
 * IDs, consumer ID, monitoring number, CRC and non-safety data. Other helpers add a system-block
 * multi-instance, clear a schema's code when its interface fingerprint has changed, and test
 * whether two selectors share the same UDT objects.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.Runtime.Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeObject;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal abstract class ProviderCoverGeneratorBase : CoverGeneratorBase
    {
        protected Interface.FOM.IFCpu FCpu { get; }
        /// <summary>
        /// Supplies the safety and optional non-safety data UDTs used when typing the output
        /// struct.
        /// </summary>
        protected ISchemaSelector SchemaSelector { get; }
        protected IBlockGenerationService BlockGenerationService { get; }
        protected ISupplementCachingFailsafeObjectFactory SupplementFactory { get; }
        protected IFailsafeLibraryService LibraryService { get; }
        protected ICompileBlockNumbersFinder BlockNumbersFinder { get; }
        protected IFailsafeKnowHowProtection FailsafeKnowHowProtection { get; }
        protected IProviderNameGenerator BlockNameLogic { get; }
        protected ICodeBlockCleaner CodeBlockCleaner { get; }

        /// <summary>
        /// Plain flag taken as given; unlike the services it has no null check.
        /// </summary>
        protected bool KeepBlockEditable { get; }

        /// <summary>
        /// Each of the nine services stored here throws ArgumentNullException when null. The other
        /// arguments go to the base constructor unchecked at this level.
        /// </summary>
        protected ProviderCoverGeneratorBase(
            IFCpu fCpu,
            ISchemaSelector schemaSelector,
            IBlockGenerationService blockGenerationService,
            ISupplementCachingFailsafeObjectFactory supplementFactory,
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
            IProviderNameGenerator blockNameLogic,
            IEnumerable<IMemberInfo> memberInfos,
            IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap,
            IDataMemberResolver dataMemberResolver,
            ICoverVariableInitialize coverVariableInitialize,
            IFailsafeLibraryService libraryService,
            ICompileBlockNumbersFinder blockNumbersFinder,
            ICodeBlockCleaner codeBlockCleaner,
            bool keepBlockEditable)
            : base(memberInfos, memberSectionToBlockSectionMap,
                dataMemberResolver, coverVariableInitialize, libraryService, blockNumbersFinder)
        {
            FCpu = fCpu ?? throw new ArgumentNullException(nameof(fCpu));
            SchemaSelector = schemaSelector ?? throw new ArgumentNullException(nameof(schemaSelector));
            BlockGenerationService = blockGenerationService ?? throw new ArgumentNullException(nameof(blockGenerationService));
            SupplementFactory = supplementFactory ?? throw new ArgumentNullException(nameof(supplementFactory));
            FailsafeKnowHowProtection = failsafeKnowHowProtection ?? throw new ArgumentNullException(nameof(failsafeKnowHowProtection));
            LibraryService = libraryService ?? throw new ArgumentNullException(nameof(libraryService));
            BlockNameLogic = blockNameLogic ?? throw new ArgumentNullException(nameof(blockNameLogic));
            BlockNumbersFinder = blockNumbersFinder ?? throw new ArgumentNullException(nameof(blockNumbersFinder));
            CodeBlockCleaner = codeBlockCleaner ?? throw new ArgumentNullException(nameof(codeBlockCleaner));
            KeepBlockEditable = keepBlockEditable;
        }

        /// <summary>
        /// GenerateDefaultMember from the base creates the struct member described by memberInfo,
        /// and the three input fields are then nested under it.
        /// </summary>
        protected void CreateUaMethodInputStruct(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            var inputStruct = GenerateDefaultMember(memberInfo, interfaceEditSession);
            AddInputMembersTo(inputStruct, memberInfo);
        }

        /// <summary>
        /// Same pattern as the input struct, but the output fields need the edit session so that
        /// the UDT-typed members can be created.
        /// </summary>
        protected void CreateUaMethodOutputStructFromUdt(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            var outputStruct = GenerateDefaultMember(memberInfo, interfaceEditSession);
            AddOutputMembersTo(outputStruct, memberInfo, interfaceEditSession);
        }

        /// <summary>
        /// The new variable is a child of the given member, shares its section and takes the
        /// variable settings from memberInfo.
        /// </summary>
        protected void AddVariable(string name, TypeClass type, ICompileInterfaceMember compileInterfaceMember, IMemberInfo memberInfo)
        {
            var varDef = VariableDefinition.CreateWithParent(name, type, compileInterfaceMember.Section, compileInterfaceMember, memberInfo.VariableSettings);
            CompileInterfaceEditSession.GetOrCreate(varDef);
        }

        /// <summary>
        /// Like AddVariable, but then writes startValue, as a string, to the data member behind the
        /// created interface member.
        /// </summary>
        protected void AddVariableAndSetStartValue(
            string name, TypeClass type, ICompileInterfaceMember compileInterfaceMember, IMemberInfo memberInfo, string startValue)
        {
            var varDef = VariableDefinition.CreateWithParent(name, type, compileInterfaceMember.Section, compileInterfaceMember, memberInfo.VariableSettings);
            var cImber = CompileInterfaceEditSession.GetOrCreate(varDef);
            var dataMember = GetDataMember(cImber);
            dataMember.SetValue(startValue);
        }

        protected void AddInputMembersTo(ICompileInterfaceMember compileInterfaceMember, IMemberInfo memberInfo)
        {
            // Consumer ID and monitoring number are DWords, and the flags are a Word.
            AddVariable("InSafetyConsumerID", TypeClass.DWord, compileInterfaceMember, memberInfo);
            AddVariable("InMonitoringNumber", TypeClass.DWord, compileInterfaceMember, memberInfo);
            AddVariable("InFlags", TypeClass.Word, compileInterfaceMember, memberInfo);
        }

        /// <summary>
        /// Adds the output fields in this order: the safety data UDT, flags, three SPDU IDs,
        /// consumer ID, monitoring number, CRC, then the non-safety data.
        /// </summary>
        protected void AddOutputMembersTo(ICompileInterfaceMember compileInterfaceMember, IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            // The safety data member is typed with the selector's UDT. Note that
            // CreateUdtWithParent takes the parent last, unlike CreateWithParent.
            var outSafetyData = VariableDefinition.CreateUdtWithParent(
                "OutSafetyData",
                SchemaSelector.SafetyDataUdt,
                compileInterfaceMember.Section,
                memberInfo.VariableSettings,
                compileInterfaceMember);
            interfaceEditSession.GetOrCreate(outSafetyData);

            AddVariable("OutFlags", TypeClass.Word, compileInterfaceMember, memberInfo);
            AddVariable("OutSPDU_ID_1", TypeClass.DWord, compileInterfaceMember, memberInfo);
            AddVariable("OutSPDU_ID_2", TypeClass.DWord, compileInterfaceMember, memberInfo);
            AddVariable("OutSPDU_ID_3", TypeClass.DWord, compileInterfaceMember, memberInfo);
            AddVariable("OutSafetyConsumerID", TypeClass.DWord, compileInterfaceMember, memberInfo);
            AddVariable("OutMonitoringNumber", TypeClass.DWord, compileInterfaceMember, memberInfo);

            AddVariable("OutCRC", TypeClass.DWord, compileInterfaceMember, memberInfo);

            // With a non-safety UDT the member gets that type. Without one it becomes an anonymous
            // struct holding a single Bool named Dummy, so OutNonSafetyData exists either way and
            // always has at least one member.
            if (SchemaSelector.HasNonSafetyDataUdt)
            {
                var outNonSafetyData = VariableDefinition.CreateUdtWithParent(
                    "OutNonSafetyData",
                    SchemaSelector.NonSafetyDataUdt,
                    compileInterfaceMember.Section,
                    memberInfo.VariableSettings,
                    compileInterfaceMember);
                interfaceEditSession.GetOrCreate(outNonSafetyData);
            }
            else
            {
                var outNonSafetyData = VariableDefinition.CreateWithParent(
                    "OutNonSafetyData",
                    TypeClass.Struct,
                    compileInterfaceMember.Section,
                    compileInterfaceMember,
                    memberInfo.VariableSettings);
                var outNonSafetyDataInterfaceMember = interfaceEditSession.GetOrCreate(outNonSafetyData);

                // Dummy takes the section of the struct just created, not the outer member's
                // section.
                var dummy = VariableDefinition.CreateWithParent(
                    "Dummy",
                    TypeClass.Bool,
                    outNonSafetyDataInterfaceMember.Section,
                    outNonSafetyDataInterfaceMember,
                    memberInfo.VariableSettings);
                CompileInterfaceEditSession.GetOrCreate(dummy);
            }
        }

        /// <summary>
        /// Accepts only members of data type Instance with member type SysBlockStandardId. Anything
        /// else throws ArgumentOutOfRangeException before the interface is touched.
        /// </summary>
        protected void CreateMultiinstanceFromStandardSystemBlockFromId(IMemberInfo memberInfo, ICompileInterfaceEditSession compileInterfaceEditSession)
        {
            if (memberInfo.DataType != TypeClass.Instance)
            {
                throw new ArgumentOutOfRangeException(nameof(memberInfo));
            }

            if (memberInfo.MemberType != MemberTypeEnum.SysBlockStandardId)
            {
                throw new ArgumentOutOfRangeException(nameof(memberInfo));
            }

            // The member's AlgorithmAttribute value serves as the system block ID for the
            // multi-instance.
            var varDef = VariableDefinition.CreateSfbMultiInstance(memberInfo.Name, memberInfo.AlgorithmAttribute.Value, memberInfo.VariableSettings);
            CompileInterfaceEditSession.GetOrCreate(varDef);
        }

        /// <summary>
        /// Compares CodeGenerationBlockInterfaceFingerprint of schema and replace code if necessary.
        /// </summary>
        /// <param name="schema">Selected schema</param>
        protected void UpdateSchemaCode(IBlockInterfaceFingerprint schema)
        {
            // A freshly computed fingerprint is compared with the stored one. If they differ, the
            // compile signature is reset to 0 and the block's code is deleted, so no code built
            // against the old interface stays on the schema. Equal fingerprints leave the block
            // untouched.
            if (!schema.CalculateNewCodeGenerationUdtFingerPrint().Equals(schema.CodeGenerationBlockInterfaceFingerprint))
            {
                // The schema must also implement IFBlockExtension; otherwise this cast throws
                // InvalidCastException.
                var schemaBlock = ((IFBlockExtension)schema).GetFBlock<IFCodeBlock>();
                schemaBlock.CompileSignature = 0;
                CodeBlockCleaner.DeleteCode(schemaBlock);
            }
        }

        protected bool CanProviderUseSchema(ISchemaSelector source, ISchemaSelector target)
        {
            // Compares object identity, not content. Two selectors whose UDTs have equal names but
            // are distinct objects give false. Two selectors that both lack a non-safety UDT pass
            // that half of the test, because ReferenceEquals(null, null) is true.
            return ReferenceEquals(source.SafetyDataUdt, target.SafetyDataUdt) && ReferenceEquals(source.NonSafetyDataUdt, target.NonSafetyDataUdt);
        }
    }
}

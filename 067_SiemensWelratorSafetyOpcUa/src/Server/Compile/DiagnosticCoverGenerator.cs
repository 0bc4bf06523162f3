/*
 * Maintains the single function block that acts as the diagnostic provider's cover schema on a
 * fail-safe CPU. UpdateSchema reuses the one extension block that matches the schema selector, or
 * creates a new, know-how-protected empty block. It then unlocks that block and refreshes its
 * interface members, name, block number and code, in that order. The constructor registers
 * member-building handlers in the inherited Algorithms table, keyed by algorithm attribute type.
 * OnDispose closes the interface edit, refreshes the instance data blocks and locks the block
 * again unless it is meant to stay editable.
 */
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Safety.Common.BlockGeneration;
using Siemens.Welrator.Safety.OpcUa.Base;
using Siemens.Welrator.Safety.OpcUa.Base.Identity;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Common;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions;
using Siemens.Welrator.Safety.Interface.KnowHow;
using Siemens.Welrator.Safety.Interface.KnowHowProtection;
using Siemens.Welrator.Safety.OpcUa.Server.Compile.Prepare.ClearCache;
using Siemens.Welrator.Safety.Runtime.FDriver.F_Cover.BL.CoverGeneration;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Safety.Interface.CodeGeneration;

namespace Siemens.Welrator.Safety.OpcUa.Server.Compile
{
    internal class DiagnosticCoverGenerator : ProviderCoverGeneratorBase, IDiagnosticCoverGenerator
    {
        /// <summary>
        /// Null until UpdateSchema assigns a found or newly created schema. Unlock and
        /// UpdateSchemaCode skip their work while it is null. GetOrCreateCoverSchemaInternal,
        /// UpdateSchemaName and UpdateSchemaBlockNumber read its members directly, so it must be
        /// set before they run.
        /// </summary>
        public IFOpcUaDiagnosticProviderSchema DiagnosticCoverSchema { get; set; }

        public DiagnosticCoverGenerator(
            IFCpu fCpu,
            ISchemaSelector schemaSelector, 
            IBlockGenerationService blockGenerationService,
            ISupplementCachingFailsafeObjectFactory supplementFactory,
            IEnumerable<IMemberInfo> memberInfos, 
            IMemberSectionToBlockSectionMap memberSectionToBlockSectionMap,
            IDataMemberResolver dataMemberResolver,
            ICoverVariableInitialize coverVariableInitialize,
            IFailsafeLibraryService libraryService, 
            ICompileBlockNumbersFinder blockNumbersFinder,
            IFailsafeKnowHowProtection failsafeKnowHowProtection,
            IProviderNameGenerator blockNameLogic,
            ICodeBlockCleaner codeBlockCleaner,
            bool keepBlockEditable) 
            : base(fCpu, schemaSelector, blockGenerationService, supplementFactory, failsafeKnowHowProtection, blockNameLogic, memberInfos, memberSectionToBlockSectionMap, dataMemberResolver, coverVariableInitialize, libraryService, blockNumbersFinder, codeBlockCleaner, keepBlockEditable)
        {
            // Each key is an algorithm attribute type and each value is a handler taking
            // (IMemberInfo, ICompileInterfaceEditSession), the shape of
            // CreateDiagnosticUaMethodOutputStruct and CreateMethodSignalsStruct below.
            Algorithms.Add(AlgorithmAttributeType.DiagnosticsOpcUaOutputHandling, CreateDiagnosticUaMethodOutputStruct);
            Algorithms.Add(AlgorithmAttributeType.MethodOpcUaOutputDUTCreate, CreateUaMethodInputStruct);
            Algorithms.Add(AlgorithmAttributeType.MethodOpcUaOutputHandling, CreateUaMethodOutputStructFromUdt);
            Algorithms.Add(AlgorithmAttributeType.DiagnosticCoverPreHandlerMultiInstanceDeclaration, CreateMultiinstanceFromStandardSystemBlockFromId);
            Algorithms.Add(AlgorithmAttributeType.MethodOpcUaSignalHandling, CreateMethodSignalsStruct);
        }
        protected override IFFunctionBlock GetOrCreateCoverSchemaInternal()
        {
            // Unlocks first so the caller gets an editable block; the cast throws
            // InvalidCastException if the schema's block is not a function block.
            Unlock();
            return (IFFunctionBlock)DiagnosticCoverSchema.FBlock;
        }

        protected override void OnDispose(bool cachedEditSessionDisposed)
        {
            // The pattern match skips all cleanup when no schema was ever assigned or when its
            // block is not a function block.
            if (DiagnosticCoverSchema?.FBlock is IFFunctionBlock fBlock)
            {
                // Only when the cached edit session was disposed is the interface edit ended and
                // each instance data block's interface refreshed, so the instances match the
                // edited schema.
                if (cachedEditSessionDisposed)
                {
                    fBlock.CompileInterface.EndEdit();
                    fBlock.InstanceDataBlocks.ForEach(t => t.BlockInterface.UpdateBlockInterface());
                }

                // With KeepBlockEditable set, the block stays unlocked after the earlier Unlock
                // calls.
                if (!KeepBlockEditable)
                {
                    FailsafeKnowHowProtection.LockBlock(fBlock);
                }
            }
        }

        public void UpdateSchema()
        {
            // Resolving the schema must come first, because every later step acts on
            // DiagnosticCoverSchema.
            if (TryFindDiagnosticSchema(FCpu, SchemaSelector, out IFOpcUaDiagnosticProviderSchema diagnosticSchema))
            {
                DiagnosticCoverSchema = diagnosticSchema;
            }
            else
            {
                // CreateSchema also assigns the property itself and returns that same object.
                DiagnosticCoverSchema = CreateSchema();
            }

            // A freshly created schema has just received know-how protection, so this unlock is
            // what lets the interface, name, number and code updates below edit it.
            Unlock();
            UpdateSchemaInterface();
            UpdateSchemaName(SchemaSelector);
            UpdateSchemaBlockNumber();
            UpdateSchemaCode();
        }

        private void Unlock()
        {
            if (DiagnosticCoverSchema != null)
            {
                FailsafeKnowHowProtection.UnlockBlock(DiagnosticCoverSchema.FBlock);
            }
        }

        private void UpdateSchemaInterface()
        {
            // Adds interface members for every member info passed to the constructor; members
            // whose algorithm is registered above are built by the matching handler.
            AddMembersFor(MemberInfos);
        }

        private IFOpcUaDiagnosticProviderSchema CreateSchema()
        {
            if (DiagnosticCoverSchema != null)
            {
                // A second creation on the same instance throws, so a generator never replaces a
                // schema it already holds.
                throw new InvalidOperationException("This instance of DiagnosticCoverGenerator already has a cover schema.");
            }

            string name = BlockNameLogic.GetDiagnosticProviderCoverSchemaName(SchemaSelector);
            // The new block is empty and carries the diagnostic-provider cover schema identity and
            // type constants; the supplement factory then wraps it as the typed schema.
            var fBlock = BlockGenerationService.CreateEmptyCoverSchema(FCpu, name, new FBlockIdentity(BlockIdentityConstants.FOpcUaDiagnosticProviderCoverSchema), BlockIdentityConstants.FOpcUaDiagnosticProviderCoverType);
            DiagnosticCoverSchema = SupplementFactory.Create<IFOpcUaDiagnosticProviderSchema>(fBlock);

            // we are done, so we protect this block from being altered
            FailsafeKnowHowProtection.SetKnowHowProtection(fBlock);

            return DiagnosticCoverSchema;
        }

        private void UpdateSchemaName(ISchemaSelector schemaSelector)
        {
            string name = BlockNameLogic.GetDiagnosticProviderCoverSchemaName(schemaSelector);
            // Writes only on change, so an already correct name is left untouched.
            if (DiagnosticCoverSchema.Name != name)
            {
                DiagnosticCoverSchema.Name = name;
            }
        }

        private void UpdateSchemaBlockNumber()
        {
            var fBlock = DiagnosticCoverSchema.FBlock;
            // The current number is kept when it lies inside the program's configured
            // function-block range. Otherwise the next free system FB number is taken, with the
            // block name passed for compile feedback. For example, with a range of 100–200, a
            // block numbered 50 is renumbered and one numbered 150 is kept.
            if (!fBlock.FCpu.FProgramSettings.BlockRanges.FunctionBlocks.Contains(fBlock.BlockNumber))
            {
                fBlock.BlockNumber = BlockNumbersFinder.FindNextFreeSystemBlockNumberWithCompileFeedback(BlockClass.SYSFB, fBlock.Name);
            }
        }

        private void UpdateSchemaCode()
        {
            if (DiagnosticCoverSchema != null)
            {
                UpdateSchemaCode(DiagnosticCoverSchema);
            }
        }
        private bool TryFindDiagnosticSchema(IFCpu fCpu, ISchemaSelector schemaSelector, out IFOpcUaDiagnosticProviderSchema diagnosticSchema)
        {
            // SingleOrDefault yields null when no extension block satisfies CanProviderUseSchema
            // and throws InvalidOperationException when more than one does, so at most one
            // diagnostic schema may match a selector.
            diagnosticSchema = fCpu
                           .FailsafeProgram
                           .GetAllFExtensionBlocks()
                           .OfType<IFOpcUaDiagnosticProviderSchema>()
                           .SingleOrDefault(schema => CanProviderUseSchema(schemaSelector, schema));
            return diagnosticSchema != null;
        }

        private void CreateDiagnosticUaMethodOutputStruct(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            // Builds the default member, then adds its input sub-members and its output
            // sub-members; only the output step receives the edit session.
            var variable = GenerateDefaultMember(memberInfo, interfaceEditSession);
            AddInputMembersTo(variable, memberInfo);
            AddOutputMembersTo(variable, memberInfo, interfaceEditSession);
        }

        private void CreateMethodSignalsStruct(IMemberInfo memberInfo, ICompileInterfaceEditSession interfaceEditSession)
        {
            // Adds seven BOOL sub-members: BOOL_FALSE with no explicit start value, BOOL_TRUE with
            // start value "true", and five method-state flags.
            var variable = GenerateDefaultMember(memberInfo, interfaceEditSession);
            AddVariable("BOOL_FALSE", TypeClass.BOOL, variable, memberInfo);
            AddVariableAndSetStartValue("BOOL_TRUE", TypeClass.BOOL, variable, memberInfo, "true");
            AddVariable("METHOD_CALLED", TypeClass.BOOL, variable, memberInfo);
            AddVariable("METHOD_PRE_DONE", TypeClass.BOOL, variable, memberInfo);
            AddVariable("METHOD_FINISHED", TypeClass.BOOL, variable, memberInfo);
            AddVariable("METHOD_POST_DONE", TypeClass.BOOL, variable, memberInfo);
            AddVariable("METHOD_POST_ERROR", TypeClass.BOOL, variable, memberInfo);
        }
    }
}

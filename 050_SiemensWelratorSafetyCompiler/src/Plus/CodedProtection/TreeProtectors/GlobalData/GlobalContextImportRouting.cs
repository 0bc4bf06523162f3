/*
 * Adds the instructions that import and route a global context through a protected instruction
 * block of the coded tree. Protect resolves the global context adaption block and imports C
 * corrections first. For groups with a global context, it copies the incoming DB number and DInt
 * offset into temporaries, then uses them to wire calls, propagation expectations, JL and LEC
 * correction blocks and per-element B-signature corrections. Every position into the global
 * context is an index of 4-byte entries turned into a bit offset, and the grant length is the
 * group's normalized entry count in bytes.
 */
using System.Linq;
using Siemens.Automation.Basics.Extensions;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.ParameterDefinitions.DSignature;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.DataContracts;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Safety.Flx.Compiler.Plus;
using InterfaceParameterDefinitions = global::Siemens.Welrator.Safety.Interface.InterfaceParameterDefinitions;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.GlobalData
{
    /// <summary>
    /// Tree protector that fills the global context import section and wires each global-context
    /// consumer of a block to the copied DB number and base offset temporaries.
    /// </summary>
    class GlobalContextImportRouting : ITreeProtector
    {
	    /// <summary>
	    /// Each global context entry is one 4-byte DInt. Indices are multiplied by BitCountOfIndex
	    /// to get bit offsets, and entry counts are multiplied by ByteCountOfIndex to get byte
	    /// lengths.
	    /// </summary>
	    private const int ByteCountOfIndex = 4;
	    private const int BitCountOfIndex = ByteCountOfIndex * 8;

        public GlobalContextImportRouting(
		    IProtectionInstructionFactory instructionFactory,
			IInterfaceValueFactory interfaceValueFactory,
			ICodedProtectionValueFactory codedProtectionValueFactory,
		    IGlobalTreeHelperFactory globalTreeHelperFactory,
			ISupplementCachingFailsafeObjectFactory fom,
			IGlobalDataBlockInterfaceMechanism globalDataBlockInterfaceMechanism)
		{
			m_InstructionFactory = instructionFactory;
			m_InterfaceValueFactory = interfaceValueFactory;
            m_CodedProtectionValueFactory = codedProtectionValueFactory;
		    m_GlobalTreeHelperFactory = globalTreeHelperFactory;
			m_Fom = fom;
			m_GlobalDataBlockInterfaceMechanism = globalDataBlockInterfaceMechanism;
		}

		/// <summary>
		/// Limits this protector to the blocks that the tree filter selects as needing generation.
		/// </summary>
		public TreeFilterMode FilterMode
		{
			get { return TreeFilterMode.OnlyGenerationNeededBlocks; }
		}

		/// <summary>
		/// Processes one block. Import-section instructions are appended in order: C corrections,
		/// then the two copy moves, then the D correction. Call-site moves and correction block
		/// macros are placed next to their calls and correction blocks.
		/// </summary>
		public void Protect(IInstructionBlock instructionBlock)
		{
			// Must run first, because GetWiredCorrectionBlockMacro below reads
			// m_GlobalContentAdaptionBlock as the call target of every correction block macro.
			AdaptGlobalContextAdaptionBlock(instructionBlock);

			var blockContextGroup = instructionBlock.CodedTree.GlobalAndCallTree.GetGroupForInstructionBlock(instructionBlock);

			// Runs before the global context check, so C corrections are imported even for groups
			// that have no global context.
			ImportCCorrIfNeeded(blockContextGroup);

			if (!blockContextGroup.HasGlobalContext) return;

			var gctxMembers = GetGctxMembers(instructionBlock);
			// Grant length in bytes. For example, 10 normalized entries give 10 * 4 = 40 bytes,
			// passed with every tag and correction value created below.
			var grantLength = blockContextGroup.NormalizedArrayElementCount * ByteCountOfIndex;

			var targetSection = GetSectionFor(instructionBlock);

			// The copy moves are appended to the import section before the D correction macro,
			// which also receives gctxMembers.
			InsertCopyInGlobalContext(instructionBlock, gctxMembers, targetSection);
            InsertDCorrIfNeeded(blockContextGroup, gctxMembers, grantLength, targetSection);

			foreach (var callContextGroup in blockContextGroup.OfType<ICallContextGroup>()) 
			{
				// NormalCall groups get both the offset handed to the callee and the propagation
				// expectation. OffspringCall groups get only the expectation, and any other group
				// type is skipped.
				if (callContextGroup.GlobalContextGroupType == GlobalContextGroupType.NormalCall) {
					WireGlobalContextToCall(gctxMembers, grantLength, callContextGroup);
					WireGlobalContextPropagationExpectation(gctxMembers, grantLength, callContextGroup);
				} else if (callContextGroup.GlobalContextGroupType == GlobalContextGroupType.OffspringCall) {
					WireGlobalContextPropagationExpectation(gctxMembers, grantLength, callContextGroup);
				}
			}

			var correctionBlockContextGroups = blockContextGroup.OfType<ICorrectionBlockContextGroup>();
			var jlGroups = correctionBlockContextGroups.Where(t => t.GlobalContextGroupType == GlobalContextGroupType.CorrJlBlock);

            foreach (var correctionBlock in jlGroups)
            {
                // The JL correction macro is inserted only when the correction block contains
                // block calls. The SCE corrections of the group are set in either case.
                if (correctionBlock.ContainsBlockCalls)
                {
                    InsertAndWireGlobalJlCorrectionMacro(instructionBlock, gctxMembers, grantLength, correctionBlock);    
                }
                
                foreach (var element in correctionBlock.Where(t => t.NodeType == GlobalContextNodeType.SCE))
                {
                    SetCorrectionValue(element, gctxMembers, grantLength);
                }
            }

			// LEC groups without block calls get no macro here. Their SCE elements are still
			// corrected in the last loop, which excludes only CorrJlBlock groups.
			var lecGroups = correctionBlockContextGroups.Where(t => t.GlobalContextGroupType == GlobalContextGroupType.CorrLecBlock && t.ContainsBlockCalls);

            foreach (var correctionBlock in lecGroups)
            {
                InsertAndWireGlobalLecCorrectionMacro(instructionBlock, gctxMembers, grantLength, correctionBlock);
            }
            
            // JL groups are left out because their SCE elements were already corrected above.
            // Variable-direction elements are left out because InsertDCorrIfNeeded handles them.
            var callGroups = blockContextGroup.Where(t => t.GlobalContextGroupType != GlobalContextGroupType.CorrJlBlock);
            var interfaceGctxElements = callGroups.SelectMany(t => t);
            var relevantInterfaceGctxElements = interfaceGctxElements.Where(t => t.NodeType == GlobalContextNodeType.SCE && t.DirectionType != GlobalContextDirectionType.Variable);

            foreach (var element in relevantInterfaceGctxElements)
            {
                SetCorrectionValue(element, gctxMembers, grantLength);
            }
		}

		/// <summary>
		/// Looks up the adaption block only while the field is still null, so the block found
		/// through the first processed block's CPU is reused on every later call. The CPU must be
		/// an IFCpu, or the cast throws.
		/// </summary>
		private void AdaptGlobalContextAdaptionBlock(IInstructionBlock instructionBlock)
		{
			if (m_GlobalContentAdaptionBlock == null)
			{
				var tree = instructionBlock.CodedTree;
				var fb = (IFCpu)instructionBlock.Block.Cpu;

				m_GlobalContentAdaptionBlock = tree.GetInstructionBlock(fb.FailsafeProgram.FrameLogicBlocks.GlobalContextAdaptionBlock);
			}
		}

	    /// <summary>
	    /// Appends an FcorrAdd macro for the single variable-direction SCE element outside the
	    /// correction block groups, if there is one. The macro reads and writes that element's
	    /// value.
	    /// </summary>
	    private void InsertDCorrIfNeeded(IBlockContextGroup blockContextGroup, GctxMembers gctxMembers, uint grantLength, IInstructionSection targetSection)
	    {
		    // SingleOrDefault allows at most one such element. Two or more make it throw
		    // InvalidOperationException, and none skips the macro.
		    var correctedElement = blockContextGroup.Where(t => !(t.GlobalContextGroupType == GlobalContextGroupType.CorrJlBlock || t.GlobalContextGroupType == GlobalContextGroupType.CorrLecBlock))
			    .SelectMany(t => t)
			    .SingleOrDefault(t => t.NodeType == GlobalContextNodeType.SCE && t.DirectionType == GlobalContextDirectionType.Variable);

		    if (correctedElement != null)
		    {
			    var macro = GetAddedCorrAddMacro(blockContextGroup.Block, targetSection, correctedElement.OperandType);

				macro.InterfaceParameters.Single(t => t.Section == InterfaceSection.Input).Value = correctedElement.Value;
				macro.InterfaceParameters.Single(t => t.Section == InterfaceSection.Source).Value = correctedElement.Value;

				// The D signature is the negated PosDDg of the element's operand type.
				var posDmg = ProtectionConstants.PosDDg(correctedElement.OperandType);
				macro.AllParameters.OfType<IDSignatureParameter>().Single().Value = m_CodedProtectionValueFactory.CreateDSignature(-1 * posDmg);
				// The B-signature correction is a DWord taken at the element's FB offset, computed
				// from offset 0, within the grant length of the copied global context.
				macro.AllParameters.OfType<ICodedBSignatureCorrectionParameter>().Single().Value = m_CodedProtectionValueFactory.CreateBSignatureCorrectionParameter(TypeClass.DWord, ((IGlobalContextLocalAccessSubRecord)correctedElement.AccessSubRecord).CalculateFbOffset(0), grantLength, gctxMembers);
				// Every parameter typed as IBSignatureParameter is set to a to-be-ignored value.
				macro.AllParameters.OfType<IBSignatureParameter>()
				    .ToList()
				    .ForEach(t => { t.Value = m_CodedProtectionValueFactory.CreateToBeIgnoredBSignatureValue(); });
		    }
	    }

	    /// <summary>
	    /// Only blocks flagged NeedsCCorr get macros. Each (element, memory) pair from the data
	    /// block interface mechanism becomes one FcorrAdd macro appended to the import section.
	    /// </summary>
	    private void ImportCCorrIfNeeded(IBlockContextGroup blockContextGroup)
	    {
		    if (blockContextGroup.Block.NeedsCCorr) {
				var targetSection = GetSectionFor(blockContextGroup.Block);
				foreach (var t in m_GlobalDataBlockInterfaceMechanism.GetCCorrElementsFor(blockContextGroup)) {
				    PlaceMacroForCCorr(blockContextGroup.Block, t.Item1, t.Item2, targetSection);
			    }
		    }
	    }

	    /// <summary>
	    /// Builds one C correction: Input and Source are both the element's value, and the D
	    /// signature comes from the memory's CCorr interface member. All B-signature parameters are
	    /// set to be ignored.
	    /// </summary>
	    private void PlaceMacroForCCorr(IInstructionBlock block, IGlobalContextElement globalContextElement, IGlobalContextCorrectionMemoryInCcorr memory, IInstructionSection section)
	    {
		    var macro = GetAddedCorrAddMacro(block, section, globalContextElement.OperandType);

		    macro.InterfaceParameters.Single(t => t.Section == InterfaceSection.Input).Value = globalContextElement.Value;
		    macro.InterfaceParameters.Single(t => t.Section == InterfaceSection.Source).Value = globalContextElement.Value;

		    macro.AllParameters.OfType<IDSignatureParameter>().Single().Value = m_CodedProtectionValueFactory.CreateDSignature(memory.CCorrInterfaceMember);
		    macro.AllParameters.OfType<IBSignatureParameter>()
				.ToList()
			    .ForEach(t => { t.Value = m_CodedProtectionValueFactory.CreateToBeIgnoredBSignatureValue(); });
		}

	    /// <summary>
	    /// Wraps the block's DB number and base bit offset temporaries, which the copy moves fill
	    /// and every later global-context value reads.
	    /// </summary>
	    private GctxMembers GetGctxMembers(IInstructionBlock instructionBlock)
        {
            var instructionBlockCompileInterface = instructionBlock.CompileInterface;
            var globalContextDbNumberTemp = instructionBlockCompileInterface.GetCompileInterfaceMember(CodedProtectionId.DbNumberTempVariableName);
            var globalContextBaseBitOffsetTemp = instructionBlockCompileInterface.GetCompileInterfaceMember(CodedProtectionId.BaseBitOffsetTempVariableName);

            return m_GlobalTreeHelperFactory.CreateGctxMember(globalContextDbNumberTemp, globalContextBaseBitOffsetTemp);
        }

	    /// <summary>
	    /// Appends two moves to the import section in this order. The first copies the incoming DB
	    /// number into the DB number temporary, and the second copies the DInt offset into the base
	    /// bit offset temporary.
	    /// </summary>
	    private void InsertCopyInGlobalContext(IInstructionBlock instructionBlock, GctxMembers gctxMembers, IInstructionSection targetSection)
	    {
			var instructionForDbStore = CreateAddedPlainMoveInstruction(instructionBlock, targetSection);
		    var compileInterfaceMemberForDbStore = instructionBlock.CompileInterface.GetCompileInterfaceMember(CodedProtectionId.GlobalContextDbNumberVariableName);
			instructionForDbStore.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = m_InterfaceValueFactory.CreateInterfaceValueForStandard(compileInterfaceMemberForDbStore);
			instructionForDbStore.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = m_InterfaceValueFactory.CreateInterfaceValueForStandard(gctxMembers.DbNumberMember);

			var instructionForDintStore = CreateAddedPlainMoveInstruction(instructionBlock, targetSection);
		    var compileInterfaceMemberDInt = instructionBlock.CompileInterface.GetCompileInterfaceMember(CodedProtectionId.GlobalContextDIntOffsetInDbVariableName);
			instructionForDintStore.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = m_InterfaceValueFactory.CreateInterfaceValueForStandard(compileInterfaceMemberDInt);
			instructionForDintStore.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = m_InterfaceValueFactory.CreateInterfaceValueForStandard(gctxMembers.BaseBitOffsetMember);
	    }

	    /// <summary>
	    /// Points the B-signature correction parameter of the element's macro at the element's
	    /// correction entry in the global context.
	    /// </summary>
	    private void SetCorrectionValue(
			IGlobalContextElement globalContextElement,
			GctxMembers gctxMembers,
			uint grantLength)
		{
			IGlobalContextCorrectionMemoryInDataBlockArray memory;
			// Elements without correction memory in the data block array are left unchanged.
			if (globalContextElement.TryGetMemory(out memory))
			{
				// Single requires exactly one correction parameter bound to the element's
				// instruction position.
				var bSignatureParameter =
					globalContextElement
						.Details
						.Macro
						.AllParameters
						.OfType<IBSignatureCorrectionParameter>()
						.Single(t => t.InstructionParameter == globalContextElement.Details.Position);

				// The correction index becomes a bit offset. For example, index 3 gives 3 * 32 =
				// 96.
				var backwardCorrectionValue = m_CodedProtectionValueFactory.CreateBSignatureCorrectionParameter(
					bSignatureParameter.DataType.OperandType,
					memory.CorrectionIndex * BitCountOfIndex,
					grantLength,
					gctxMembers);

				bSignatureParameter.Value = backwardCorrectionValue;
			}
	    }

		/// <summary>
		/// Hands the callee the entry at the call's DB DInt offset index, written into the callee's
		/// DInt offset member.
		/// </summary>
		private void WireGlobalContextToCall(GctxMembers gctxMembers, uint grantLength, ICallContextGroup call)
		{
			WireGlobalContextToCall(gctxMembers, grantLength, call, call.GlobalContextDbDIntOffsetIndex, CodedProtectionId.GlobalContextDIntOffsetInDbVariableName);
		}

		/// <summary>
		/// Inserts a move at position 0 of the call's section that reads a DInt tag at index * 32
		/// bits, so index 2 reads bit offset 64. The move writes that tag into the callee's compile
		/// interface member named globalContextVariable.
		/// </summary>
		private void WireGlobalContextToCall(GctxMembers gctxMembers, uint grantLength, ICallContextGroup call, uint index, string globalContextVariable)
		{
			var callable = call.Details.Call.CallParameter.Value.Callable;

			var setOffsetInstruction = GetAddedPlainMoveInstruction(call.Details.Call);
			setOffsetInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Input).Value = m_InterfaceValueFactory.CreateInterfaceValueForTag(
				TypeClass.DInt,
				index * BitCountOfIndex,
				grantLength,
				gctxMembers);
			var compileInterfaceMember = callable.CompileInterfaceMembers.GetChildByName(globalContextVariable);
			setOffsetInstruction.InterfaceParameters.Single(InterfaceParameterDefinitions.Output).Value = m_InterfaceValueFactory.CreateInterfaceValueForStandard(compileInterfaceMember);
		    }

        /// <summary>
        /// Sets the call's input propagation parameter to the global context entry at its
        /// propagation expectation index.
        /// </summary>
        private void WireGlobalContextPropagationExpectation(GctxMembers gctxMembers, uint grantLength, ICallContextGroup call)
        {
            // Single requires exactly one input propagation parameter across all macros in the
            // call's section, or it throws.
            var propParameter = call.Details.Call.Section.OfType<IMacroInstruction>()
                .SelectMany(t => t.AllParameters.OfType<IPropagationParameter>())
                .Single(t => t.PropagationParameterType == PropagationParameterType.Input);

            var globalContextIndex = call.GlobalContextDbPropagationExpectationIndex * BitCountOfIndex;
            propParameter.Value = m_InterfaceValueFactory.CreateInterfaceValueForTag(
                TypeClass.DInt,
                globalContextIndex,
                grantLength,
                gctxMembers);
        }

	    /// <summary>
	    /// Inserts the wired correction block end macro relative to the block's D-subtraction
	    /// macro. Its DCorr is the block's temporary D variable of the block D signature type.
	    /// </summary>
	    private void InsertAndWireGlobalLecCorrectionMacro(IInstructionBlock instructionBlock, GctxMembers gctxMembers, uint grantLength,
		    ICorrectionBlockContextGroup correctionBlockContextGroup)
	    {
		    var wiredCorrectionBlockMacro = GetWiredCorrectionBlockMacro(instructionBlock, gctxMembers, grantLength, correctionBlockContextGroup);

			// First throws if the correction block contains no FgetCorrByLoadDAndGetCorrEnd macro.
			var dSubMacro = GetDSubstractionMacroIn(correctionBlockContextGroup.Details.CorrectionBlock);
		    correctionBlockContextGroup.Details.CorrectionBlock.Insert(InsertionPosition.Append, dSubMacro, wiredCorrectionBlockMacro);

		    var codedProtectionBlockExtension = m_Fom.Create<ICodedProtectionBlockExtension>(instructionBlock.Block);
		    wiredCorrectionBlockMacro.AllParameters.OfType<IDSignatureParameter>(DSignatureParameterDefinitions.DCorr).Single().Value = m_CodedProtectionValueFactory.CreateDSignature(codedProtectionBlockExtension.TempDVariables[ProtectionConstants.BlockDSignatureType]);
	    }

	    /// <summary>
	    /// Inserts the wired correction block end macro relative to the correction block begin
	    /// macro. Its DCorr is the constant D signature 0, unlike the block temporary used for LEC
	    /// blocks.
	    /// </summary>
	    private void InsertAndWireGlobalJlCorrectionMacro(IInstructionBlock instructionBlock, GctxMembers gctxMembers, uint grantLength,
		    ICorrectionBlockContextGroup correctionBlockContextGroup)
	    {
		    var wiredCorrectionBlockMacro = GetWiredCorrectionBlockMacro(instructionBlock, gctxMembers, grantLength, correctionBlockContextGroup);

		    var correctionBlockBeginMacro = GetCorrectionBlockBeginMacro(correctionBlockContextGroup.Details.CorrectionBlock);
		    correctionBlockContextGroup.Details.CorrectionBlock.Insert(InsertionPosition.Append, correctionBlockBeginMacro, wiredCorrectionBlockMacro);

		    wiredCorrectionBlockMacro.AllParameters.OfType<IDSignatureParameter>(DSignatureParameterDefinitions.DCorr).Single().Value = m_CodedProtectionValueFactory.CreateDSignature(0);
	    }

		/// <summary>
		/// Creates a correction block end macro whose DB number, block length and start offset
		/// context parameters read the group's global context entries, each at index * 32 bits. The
		/// macro calls the adaption block. The caller must insert the macro.
		/// </summary>
		private IMacroInstruction GetWiredCorrectionBlockMacro(IInstructionBlock instructionBlock,
			GctxMembers gctxMembers, uint grantLength, ICorrectionBlockContextGroup correctionBlockContextGroup)
		{
			var correctionBlockMacro = GetCorrectionBlockMacro(instructionBlock, correctionBlockContextGroup);
			var contextParameters = correctionBlockMacro.AllParameters.OfType<IContextParameter>().ToArray();

			contextParameters.Single(t => t.ContextType == ContextType.DbNumber).Value = m_CodedProtectionValueFactory.CreateGlobalContextValue(
				TypeClass.DInt,
				correctionBlockContextGroup.CorrectionDbNumberIndex * BitCountOfIndex,
				grantLength,
				gctxMembers);
			contextParameters.Single(t => t.ContextType == ContextType.DataBlockLength).Value = m_CodedProtectionValueFactory.CreateGlobalContextValue(
				TypeClass.DInt,
				correctionBlockContextGroup.CorrectionDbLengthIndex * BitCountOfIndex,
				grantLength,
				gctxMembers);
			contextParameters.Single(t => t.ContextType == ContextType.BaseOffset).Value = m_CodedProtectionValueFactory.CreateGlobalContextValue(
				TypeClass.DInt,
				correctionBlockContextGroup.CorrectionStartOffsetInDbIndex * BitCountOfIndex,
				grantLength,
				gctxMembers);
			// Requires m_GlobalContentAdaptionBlock, which Protect resolves before any correction
			// block is wired.
			contextParameters.Single(t => t.ContextType == ContextType.Call).Value = m_InterfaceValueFactory.CreateCallValue(m_GlobalContentAdaptionBlock);

			return correctionBlockMacro;
		}

		/// <summary>
		/// Inserts at index 0 of the instruction's section. Several calls on one section therefore
		/// leave their moves in reverse order of creation.
		/// </summary>
		private IMacroInstruction GetAddedPlainMoveInstruction(IGenericInstruction instruction)
        {
            var macro = m_InstructionFactory.GetMacroById(instruction.CodedTree.MacroTargetInformation, MacroLookupIds.Move, TypeClass.Unknown, TypeClass.Unknown);
            var compilerIntrinsicInstruction = m_InstructionFactory.CreateMacroInstruction(instruction.Section, macro, FGateType.Normal);

            instruction.Section.Insert(0, compilerIntrinsicInstruction);

            return compilerIntrinsicInstruction;
        }

	    /// <summary>
	    /// First throws if the section has no FgetCorrectionBlockBegin macro.
	    /// </summary>
	    private IMacroInstruction GetCorrectionBlockBeginMacro(IInstructionSection correctionBlock)
        {
            return correctionBlock.OfType<IMacroInstruction>().First(IsCorrectionBlockBeginMacro);
        }

        private bool IsCorrectionBlockBeginMacro(IMacroInstruction macro)
        {
            return macro.Macro.CompilerMacroInformation.LookupId == MacroLookupIds.FgetCorrectionBlockBegin;
        }

        /// <summary>
        /// Creates the macro in the correction block section without adding it. InsertAndWire*
        /// places it with Insert.
        /// </summary>
        private IMacroInstruction GetCorrectionBlockMacro(IInstructionBlock instructionBlock, ICorrectionBlockContextGroup correctionBlockContextGroup)
        {
            var macro = m_InstructionFactory.GetMacroById(instructionBlock.CodedTree.MacroTargetInformation, MacroLookupIds.FgetCorrectionBlockEnd,
                TypeClass.Unknown, TypeClass.Unknown);
            var compilerIntrinsicInstruction = m_InstructionFactory.CreateMacroInstruction(correctionBlockContextGroup.Details.CorrectionBlock, macro, FGateType.Normal);

            return compilerIntrinsicInstruction;
        }

	    private IMacroInstruction GetDSubstractionMacroIn(IInstructionSection correctionBlock)
        {
            return correctionBlock.OfType<IMacroInstruction>().First(IsDSubstractionMacro);
        }

        private bool IsDSubstractionMacro(IMacroInstruction macro)
        {
            return macro.Macro.CompilerMacroInformation.LookupId == MacroLookupIds.FgetCorrByLoadDAndGetCorrEnd;
        }

        /// <summary>
        /// Appends to the end of the section, so moves keep the order in which they are created.
        /// </summary>
        private IMacroInstruction CreateAddedPlainMoveInstruction(IInstructionBlock instructionBlock, IInstructionSection section)
        {
            var macro = m_InstructionFactory.GetMacroById(instructionBlock.CodedTree.MacroTargetInformation, MacroLookupIds.Move, TypeClass.Unknown, TypeClass.Unknown);
            var compilerIntrinsicInstruction = m_InstructionFactory.CreateMacroInstruction(section, macro, FGateType.Normal);

            section.Add(compilerIntrinsicInstruction);

            return compilerIntrinsicInstruction;
        }

	    /// <summary>
	    /// The FcorrAdd macro is chosen with dataType as both type arguments and appended to the
	    /// section.
	    /// </summary>
	    private IMacroInstruction GetAddedCorrAddMacro(IInstructionBlock instructionBlock, IInstructionSection section, TypeClass dataType)
	    {
			var macro = m_InstructionFactory.GetMacroById(
				instructionBlock.CodedTree.MacroTargetInformation,
				MacroLookupIds.FcorrAdd,
				dataType,
				dataType);

			var compilerIntrinsicInstruction = m_InstructionFactory.CreateMacroInstruction(section, macro, FGateType.Normal);
			section.Add(compilerIntrinsicInstruction);

		    return compilerIntrinsicInstruction;
	    }

        /// <summary>
        /// Returns the block's GlobalContextImport section, creating it for non-FOB blocks when it
        /// is missing.
        /// </summary>
        private IInstructionSection GetSectionFor(IInstructionBlock instructionBlock)
        {
            var sections =
                instructionBlock.OfType<IInstructionSection>().Where(
                    t => t.TreeSectionDefinition == TreeSectionNames.GlobalContextImport);
            // FOB blocks must already have the section, because First throws when none exists.
            if (instructionBlock.IsFob)
            {
                return sections.First();
            }

            var contextAdaptionSection = sections.FirstOrDefault();

            if (contextAdaptionSection == null)
            {
                // The new section starts at the basic block of the block's first element and is
                // inserted at index 0, ahead of the other sections.
                var graphStart = instructionBlock.First().GetBasicBlock<IBasicBlock>();
                contextAdaptionSection = m_InstructionFactory.CreateInstructionSection(instructionBlock,
                    TreeSectionNames.GlobalContextImport, graphStart);

                instructionBlock.Insert(0, contextAdaptionSection);
            }

            return contextAdaptionSection;
        }

		private readonly IProtectionInstructionFactory m_InstructionFactory;
	    private readonly IInterfaceValueFactory m_InterfaceValueFactory;
        private readonly ICodedProtectionValueFactory m_CodedProtectionValueFactory;
		private readonly IGlobalTreeHelperFactory m_GlobalTreeHelperFactory;
	    private readonly ISupplementCachingFailsafeObjectFactory m_Fom;
		private readonly IGlobalDataBlockInterfaceMechanism m_GlobalDataBlockInterfaceMechanism;

		/// <summary>
		/// Set on the first Protect call and shared by all later blocks as the call target of the
		/// correction block macros.
		/// </summary>
		private IInstructionBlock m_GlobalContentAdaptionBlock;
    }
}

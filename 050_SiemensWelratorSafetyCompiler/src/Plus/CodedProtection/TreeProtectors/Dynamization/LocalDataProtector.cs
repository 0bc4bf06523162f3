#region

using System;
using System.Linq;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Descriptions;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.IdentifierMapping;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;

using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Safety.Compiler.Interfaces.Trees.Coded;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Compiler.Plus.CodedProtection;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.FOM.Supplements;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;

#endregion

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Dynamization
{
	/// <summary>
	/// Dynamization protector for the interface members (dynamization B-Corr)
	/// </summary>
	internal class LocalDataProtector : DynamizeProtectorBase
	{
		private readonly IInterfaceValueFactory m_InterfaceValueFactory;
		private readonly IJumpLabelMacroDetector m_JumpLabelMacroDetector;

		public LocalDataProtector(ISupplementCachingFailsafeObjectFactory failsafeObjectFactory, 
			IProtectionInstructionFactory instructionFactory, 
			IValueCreatorFactory valueCreatorFactory,
			ICodedTreeFactory codedTreeFactory, IIdentifierMappingFactory identifierMappingFactory, IJumpLabelMacroDetector jumpLabelMacroDetector, IInterfaceValueFactory interfaceValueFactory) : base(
			failsafeObjectFactory, instructionFactory, valueCreatorFactory, codedTreeFactory, identifierMappingFactory)
		{
			m_InterfaceValueFactory = interfaceValueFactory ?? throw new ArgumentNullException("interfaceValueFactory");
			m_JumpLabelMacroDetector = jumpLabelMacroDetector ?? throw new ArgumentNullException("jumpLabelMacroDetector");
		}

		/// <summary>
		/// Protect the members of the Interface of the CodedBlock
		/// </summary>
		public override void Protect(IInstructionBlock instructionBlock, IInstructionSection startSection, IInstructionSection endSection, IDynamizeBlockDetectorData dynamizeBlockDetectorData)
		{
			// Computed once per block, because any jump, return or label makes per-member usage
			// order unreliable, so start corrections are placed even for members that would
			// otherwise be skipped.
			bool doesBlockContainJumpLabel = instructionBlock.OfType<IMacroInstruction>().Any(m_JumpLabelMacroDetector.IsJumpOrReturnOrLabel);

			foreach (var member in instructionBlock.Block.CompileInterface.Children)
			{
				// Array-based in/out pointers are skipped entirely; no B-Corr or target signature
				// is produced for them.
				if (member.IsUserArrayBased() && member.AreYouA(DataMemberContext.INOUT_POINTER)) continue;
				ProtectMember(instructionBlock, startSection, endSection, member, dynamizeBlockDetectorData, doesBlockContainJumpLabel);
			}
		}

		private void ProtectMember(IInstructionBlock instructionBlock, IInstructionSection startSection,
			IInstructionSection endSection, ICompileInterfaceMember dataMember, IDynamizeBlockDetectorData dynamizeBlockDetectorData, bool blockContainsJumpLabel)
		{
			// Structs and user arrays are not protected themselves; recursion reaches their leaf
			// members, so only elementary members get corrections.
			if (dataMember.AreYouAAndNotB(DataMemberContext.STRUCT,
				DataMemberContext.ARRAY_USER))
			{
				foreach (var child in dataMember.Children)
				{
					ProtectMember(instructionBlock, startSection, endSection, child, dynamizeBlockDetectorData, blockContainsJumpLabel);
				}

				return;
			}

			// The section needed to generate B-Corr start and end.
			// Indirectly using the FC15 tree section.
			Section sectionOfDataMember = instructionBlock.InterfaceGuideline.GetSectionOf(dataMember);

			// The interface value is created once here and shared by the start/end insertion and
			// the target signature selection below, so all three refer to the same member value.
			var interfaceValue = m_InterfaceValueFactory.CreateInterfaceValue(dataMember, instructionBlock.CodedTree, false, InterfaceValueType.B_CORR);

			// Implicitly created by VarsIn parameter passing
	        if (sectionOfDataMember == Section.INPUT)
	        {
				// DType value of the "VarIn" parameter of the Block-Call is again read by P-Bus at the end
				SelectTargetSignature(GetTargetSignature(FailsafeFixedBSignatureType.D, interfaceValue), interfaceValue, dynamizeBlockDetectorData.VariableToBSignatureAssignerDescriptionMap);
	        }
			else if (sectionOfDataMember == Section.INOUT)
	        {
				// DType value of the "InOut" parameter of the Block-Call is again read by P-Bus at the end.            
				InsertLocalBSignatureCorrEndInstruction(dataMember, interfaceValue, endSection, dynamizeBlockDetectorData, true);

				// DType value of the "InOut" parameter is written at the end by P-Bus and so we have to select this as current value of this variable
				SelectTargetSignature(GetTargetSignature(FailsafeFixedBSignatureType.D, interfaceValue), interfaceValue, dynamizeBlockDetectorData.VariableToBSignatureAssignerDescriptionMap);
	        }
			else if (sectionOfDataMember == Section.STATIC || sectionOfDataMember == Section.OUTPUT)
	        {
				// Implicitly created StaticUpdate and MakeOutputsSafe
		        if (IsUserCoded(dataMember))
		        {
					// Cover blocks get no start or end correction, but still fall through to
					// target signature selection below.
					if (!dataMember.Block.IsXp123CoverBlock)
					{
						// Start before end: both add to different sections, but the start step
						// reads usage state that the end step also queries, so neither may change
						// that state.
						InsertLocalBSignatureCorrStartInstruction(dataMember, interfaceValue, instructionBlock, startSection, dynamizeBlockDetectorData, blockContainsJumpLabel, sectionOfDataMember);
						// Here the jump-label flag is passed as the "place if unused" switch, so
						// in blocks with jumps an unused static or output still gets an end
						// correction.
						InsertLocalBSignatureCorrEndInstruction(dataMember, interfaceValue, endSection, dynamizeBlockDetectorData, blockContainsJumpLabel);
					}
			        
					// First call of the FC15 in XP-123 is special and we have to select the last written D-Signature, it determines the D-Signature in the top-level-block.
					// All other calls behave like a normal block.
					SelectTargetSignature(GetTargetSignature(FailsafeFixedBSignatureType.D,interfaceValue), interfaceValue, dynamizeBlockDetectorData.VariableToBSignatureAssignerDescriptionMap);
		        }
	        }
		}
		/// <summary>
		/// Returns the existing signature for this member and type, or creates one, so repeated
		/// calls for the same member yield one mapping.
		/// </summary>
		private IBSignature GetTargetSignature(FailsafeFixedBSignatureType targetType, IInterfaceValue memberValue)
		{
			var mapping = m_IdentifierMappingFactory.CreateBSignatureMapping(memberValue.CompileIntefaceMember, targetType);
			return mapping.GetOrCreateBSignature();
		}

		/// <summary>
		/// Only members whose name (or array name for array members) ends in "_C" count as user
		/// coded, and BOOL members never do; e.g. "Speed_C" of type INT qualifies, "Flag_C" of type
		/// BOOL does not.
		/// </summary>
		private bool IsUserCoded(ICompileInterfaceMember member)
		{
			return ((member.AreYouA(DataMemberContext.HAVE_ARRAY) ? (member.ArrayName.EndsWith("_C")) : (member.Name.EndsWith("_C")))
				 && member.TypeData.OperandType != TypeClass.BOOL);
		}

		/// <summary>Insert the B-Corr Instruction in the beginning of a Block for the given member variable of the interface if necessary</summary>
		private void InsertLocalBSignatureCorrStartInstruction(ICompileInterfaceMember member, 
			IInterfaceValue memberValue, 
			IInstructionBlock codedBlock,
			IInstructionSection instructionSection,
			IDynamizeBlockDetectorData dynamizeBlockDetectorData,
			bool blockContainsJumpLabel, Section sectionOfDataMember)
		{
			bool isUsed = dynamizeBlockDetectorData.UserVariableState.IsUsed(memberValue);
			bool isFirstRead = dynamizeBlockDetectorData.UserVariableState.IsFirstRead(memberValue);
			ICodedProtectionBlockExtension codedProtectionBlockExtension = FailsafeObjectFactory.Create<ICodedProtectionBlockExtension>(codedBlock.Block);

			//in FC15 calls(used for ISA 88 and Partial Update) the output has no DCorr
			//and is therefore written w/o DCorr and GCTX

			//if the output never was written by the user, we have to write the currentDValue to B-Current
			//for the reset of the output (HUB Performance Optimization)
			bool outputWithOutDCorrAndGctx = sectionOfDataMember == Section.OUTPUT &&	!codedBlock.IsPlainBlockAFunction;

			// A start correction is needed when the member is unused, is read before being
			// written, or the block has jumps; a member first written before any read needs none.
			if (!isUsed || isFirstRead || blockContainsJumpLabel)
			{
				var typeClassOfMember = member.TypeData.OperandType;
				var macroInstruction = GetMacroInstructionDependingOnBlock(member, instructionSection, codedProtectionBlockExtension, typeClassOfMember, outputWithOutDCorrAndGctx);

				var valueCreator = GetValueCreator(member, blockContainsJumpLabel, isFirstRead, outputWithOutDCorrAndGctx, isUsed, codedProtectionBlockExtension);

				valueCreator.CreateValues(macroInstruction);
			}
		}

		/// <summary>
		/// Order of checks matters: the B-last-only creator wins over both other creators whenever
		/// an output lacks D-Corr or the block still lacks a gctx context.
		/// </summary>
		private IValueCreator GetValueCreator(
			ICompileInterfaceMember member, 
			bool blockContainsJumpLabel,
			bool isFirstRead, 
			bool outputWithOutDCorrAndGctx, 
			bool isUsed,
			ICodedProtectionBlockExtension codedProtectionBlockExtension)
		{
			bool needToCreateGctx = !codedProtectionBlockExtension.HasGctxContextForOutputs;
			if (outputWithOutDCorrAndGctx || needToCreateGctx)
			{
				// Both conditions together cannot be served: an output written without D-Corr
				// would need a gctx context that does not exist yet.
				if (outputWithOutDCorrAndGctx && needToCreateGctx)
				{
					throw new NotSupportedException("In the block " + member.Block.Name + " we now need a gctx context, because the output may be written by the user.");
				}

				// An unused member is initialised with the D-signature because no user write will
				// set it.
				bool initializeMemberWithDSignature = !isUsed;
				var createGctx = needToCreateGctx;
				return ValueCreatorFactory.CreateBSigCorrStartValueCreatorWithBLastOnly(member, initializeMemberWithDSignature, createGctx);
			}

			// Only reached for a used member whose first access is a write in a block without
			// jumps; the zero B-temp creator is used then.
			if (!(isFirstRead || blockContainsJumpLabel))
			{
				return ValueCreatorFactory.CreateBSigCorrStartValueWithZeroBTempCreator(member);
			}

			return ValueCreatorFactory.CreateBSigCorrStartValueCreator(member);
		}

		private IMacroInstruction GetMacroInstructionDependingOnBlock(ICompileInterfaceMember member,
			IInstructionSection instructionSection,
			ICodedProtectionBlockExtension codedProtectionBlockExtension,
			TypeClass variableType, bool outputWithOutDCorrAndGctx)
		{
			// The conditional B-Corr macro depends on the block's D-signature operand type, so it
			// is only used when a D-Corr signature exists and the member is not an output written
			// without D-Corr.
			if (codedProtectionBlockExtension.HasDCorrSignature && !outputWithOutDCorrAndGctx)
			{
				var macroInstruction = InstructionFactory.GetMacroById(instructionSection.CodedTree.MacroTargetInformation, MacroLookupIds.CORR_B_COND_MACRO, codedProtectionBlockExtension.DSignatureType.OperandType, variableType);
				return InsertMacroInstruction(macroInstruction, instructionSection, ((IInstruction)instructionSection).GetBasicBlock<IBasicBlock>());
			}
			return CreateMacroInstruction(member, instructionSection);
		}

		/// <summary>Insert the B-Corr Instruction in the end of a Block for the given member variable of the interface if necessary</summary>
		private void InsertLocalBSignatureCorrEndInstruction(ICompileInterfaceMember member,
			IInterfaceValue memberValue,
			IInstructionSection instructionSection,
			IDynamizeBlockDetectorData dynamizeBlockDetectorData,
			bool everPlaceIfUnused)
		{
			// An end correction is placed for members only read, or, when requested, for members
			// never used; members the block writes are left out.
			if (dynamizeBlockDetectorData.UserVariableState.IsOnlyRead(memberValue) ||
				(everPlaceIfUnused && !dynamizeBlockDetectorData.UserVariableState.IsUsed(memberValue)))
			{
				var macroInstruction = CreateMacroInstruction(member, instructionSection);

				SetLocalValuesBSignatureCorrEnd(macroInstruction, member);
			}
		}

		private void SetLocalValuesBSignatureCorrEnd(IMacroInstruction macroInstruction, ICompileInterfaceMember member)
		{
			ValueCreatorFactory.CreateBSigCorrEndValueCreator(member).CreateValues(macroInstruction);
		}
	}
}

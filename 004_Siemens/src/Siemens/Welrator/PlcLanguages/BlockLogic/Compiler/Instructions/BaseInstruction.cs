/*
 * Provides the shared base for instruction compilers that turn one instruction into PLC
 * statements: a derived class fills a list of intermediate compiler statements in GenerateMC7p,
 * and Append then converts that list into plus statements through the dependency's statement
 * generator. Nearly every context value (EN/ENO idents, actual values, templates, language level,
 * debug creator) is read through from the BaseInstructionDependency given to the constructor,
 * which must not be null. A temp ident provider and a common instruction generator are created
 * lazily on first use and then shared by all helpers of one instance. The helpers emit move, RID
 * lookup and UDT type-check sequences into a caller-supplied statement list.
 */
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.Lang.API.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.FLDiagram.Compiler;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Workflow;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.Platform.Internal;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions.Interfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.Utilities;
using Ident = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal abstract partial class BaseInstruction
	{
		/// <summary>
		/// _BlockPointer for normal blocks.
		/// </summary>
		private const int c_BlockPointerClassic = 2;

		/// <summary>
		/// _BlockPointer for retain blocks in scope retain/volatile.
		/// </summary>
		private const int c_BlockPointerRetain = 3;

		/// <summary>
		/// _BlockPointer for volatile blocks in scope retain/volatile.
		/// </summary>
		private const int c_BlockPointerVolatile = 4;

		/// <summary>
		/// Holds every context value that the read-through properties below return; it is set once
		/// in the constructor and never replaced.
		/// </summary>
		private readonly BaseInstructionDependency m_Dependency;
		/// <summary>
		/// Created lazily by the CompilerTempIdentProvider property; null until that property is
		/// first read.
		/// </summary>
		private CompilerTempIdentProvider m_CompilerTempIdentProvider;
		/// <summary>
		/// Starts as true; derived classes can switch it through the GenerateSET_RLO property.
		/// </summary>
		private bool m_GenerateSET_RLO = true;
		private bool m_FailsafeProtect;

		/// <summary>
		/// Debug references collected by the last Append call; they are kept so that
		/// AppendPendingDebugRequests can emit them afterwards.
		/// </summary>
		private IList<IReference> PendingDebugReferences { get; } = new List<IReference>();

		private ICommonInstructionGenerator m_CommonInstructionGenerator;

		protected ICommonInstructionGenerator CommonInstructionGenerator
		{
			// Created on first access and cached; it is built with this instance's temp ident
			// provider, so temps allocated through it and through the helpers here come from one
			// provider.
			get { return m_CommonInstructionGenerator ?? (m_CommonInstructionGenerator = new CommonInstructionGenerator(PlusStatementsGenerator, CompilerTempIdentProvider)); }
		}

		protected BaseInstructionDependency Dependency
		{
			get
			{
				return m_Dependency;
			}
		}

		protected IPlusStatementsGenerator PlusStatementsGenerator
		{
			get
			{
				return m_Dependency.PlusStatementsGenerator;
			}
		}

		protected ICompileUnit CompileUnit
		{
			get
			{
				return m_Dependency.PlusStatementsGenerator.CompileUnit;
			}
		}

		protected bool GenerateEn
		{
			get
			{
				return m_Dependency.GenerateEn;
			}
		}

		protected IReference EnIdent
		{
			get
			{
				return m_Dependency.EnIdent;
			}
		}

		public bool GenerateEno
		{
			get
			{
				return m_Dependency.GenerateEno;
			}
		}

		protected IReference EnoIdent
		{
			get
			{
				return m_Dependency.EnoIdent;
			}
		}

		protected IReference Instance
		{
			get
			{
				return m_Dependency.Instance;
			}
		}

		protected IInstructionTemplates InstructionTemplates
		{
			get
			{
				return m_Dependency.InstructionTemplates;
			}
		}

		protected IList<IReference> ActualValues
		{
			get
			{
				return m_Dependency.ActualValues;
			}
		}

		protected IList<IReference> PreConvertActualValues
		{
			get
			{
				return m_Dependency.PreConvertActualValues;
			}
		}

		protected int LanguageLevel
		{
			get
			{
				return (int)m_Dependency.TargetLanguageLevel;
			}
		}

		protected int ESLanguageLevelVersionOfPLC
		{
			get
			{
				return m_Dependency.ESLanguageVersionOfPLC;
			}
		}

		protected bool Is1500PLC
		{
			get
			{
				return m_Dependency.Is1500PLC;
			}
		}

		protected IDebugInfoCreator DebugInfoCreator
		{
			get
			{
				return m_Dependency.DebugInfoCreator;
			}
		}

		protected IConstArrayPointerReferenceCreator ConstArrayPointerReferenceCreator
		{
			get
			{
				return m_Dependency.ConstArrayPointerReferenceCreator;
			}
		}

		protected ITSLStatementProvider TSLStatementProvider
		{
			get
			{
				return m_Dependency.TSLStatementProvider;
			}
		}

		/// <summary>
		/// Whether auto eno handling is necessary and possible.
		/// i.e. will the block be marked as LIB if there is no eno
		/// </summary>
		protected bool AutomaticalENOGeneration
		{
			get
			{
				return m_Dependency.AutomaticalEnoGeneration;
			}
		}

		/// <summary>
		/// the ident that is stored in the VAT or itf depending on whether the block is an UDF or a library block
		/// </summary>
		protected Ident.IIdent LocalENOIdent
		{
			get
			{
				return m_Dependency.LocalENOIdent;
			}
		}

		protected ICImplicitConvertHelper ImplicitConvertHelper
		{
			get
			{
				return m_Dependency.implicitConverter;
			}
		}

		internal CompilerTempIdentProvider CompilerTempIdentProvider
		{
			get
			{
				if(m_CompilerTempIdentProvider == null)
				{
					// Casts the compile unit's parent to IIECPLObject and its ident manager to
					// IIdentManager; either cast throws InvalidCastException if the object is of
					// another type. The provider is cached, so later reads reuse the same instance
					// and its temps.
					m_CompilerTempIdentProvider = new CompilerTempIdentProvider((IIdentManager)((IIECPLObject)CompileUnit.Parent).IdentManager);
				}

				return m_CompilerTempIdentProvider;
			}
		}

		protected bool GenerateSET_RLO
		{
			get
			{
				return m_GenerateSET_RLO;
			}
			set
			{
				m_GenerateSET_RLO = value;
			}
		}

		protected void LogNumberBlockingIdent(Ident.IIdent ident)
		{
			// The parent must implement ILanguageServiceProvider or the cast throws; if the block
			// offers no ICompileContext service, the ident is silently not logged.
			var codeBlock = CompileUnit.Parent;
			var compileContext = ((ILanguageServiceProvider)codeBlock).GetLanguageService<ICompileContext>();
			if(compileContext != null)
			{
				compileContext.LogNumberBlockingIdent(ident);
			}
		}

		/// <summary>
		/// Tells whether eno is relevant for this instruction.
		/// 
		/// eno cannot be relevant if there are other functions after this one.
		/// </summary>
		internal virtual bool IsENORelevant
		{
			get
			{
				// Reads the protected field m_IsENORelevant, which starts as true; derived classes
				// can change the field directly even though this setter is private.
				return m_IsENORelevant;
			}

			private set
			{
				m_IsENORelevant = value;
			}
		}

		internal bool IgnoreEnEno
		{
			get;
			set;
		}

		protected ILibraryParameterInfo[] LibParamInfos
		{
			get
			{
				return m_Dependency.InstructionTemplates.LibraryParameterInfosAfterExpand;
			}
		}

		public bool FailsafeProtect
		{
			get
			{
				return m_FailsafeProtect;
			}
			set
			{
				m_FailsafeProtect = value;
			}
		}


		protected bool m_IsENORelevant = true;

		protected BaseInstruction(BaseInstructionDependency dependency)
		{
			// A null dependency is rejected at once, because every property of this class
			// dereferences it.
			m_Dependency = dependency ?? throw new System.ArgumentNullException("dependency");
		}

		internal virtual void Append(IList<IPlusStatement> statementList, int elementId)
		{
			var instructionCompilerStatements = new List<IInstructionCompilerStatement>();

			// Runs the derived class's code generation first, so the intermediate list is complete
			// before it is converted.
			GenerateMC7p(instructionCompilerStatements);

			// The list is cleared on each call, so only references from the current ActualValues
			// remain; null entries and those whose DebugRequest is None are skipped. The collected
			// references stay in place for AppendPendingDebugRequests.
			PendingDebugReferences.Clear();
			PendingDebugReferences.AddRange(ActualValues.Where(v => v != null && v.DebugRequest != PlcLanguages.Compiler.DebugRequestFlags.None));

			var generatedPlusStatements = GeneratePlusStatements(instructionCompilerStatements, PendingDebugReferences, elementId);

			// Generated statements are appended after whatever the caller's list already holds.
			statementList.AddRange(generatedPlusStatements);
		}

		protected abstract void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList);

		/// <summary>
		/// Must follow Append, which fills PendingDebugReferences; with nothing pending, for
		/// example when no actual value asked for debug data, no statements are added.
		/// </summary>
		internal void AppendPendingDebugRequests(IList<IPlusStatement> statementList, int elementId)
		{
			if(PendingDebugReferences.Count > 0)
			{
				PlusStatementsGenerator.AppendPendingDebugRequests(statementList, PendingDebugReferences);
			}
		}

		/// <summary>
		/// With no instruction object the choice comes straight from the library templates;
		/// otherwise the virtual overload runs, so a derived class can override the decision.
		/// </summary>
		internal static TypeOfCodeGeneration GetTypeOfCodeGeneration(BaseInstruction baseInstruction, IInstructionTemplates instructionTemplates, string typeOfCompiler, Ident.IInstruction instruction)
		{
			if(baseInstruction == null)
			{
				return GetTypeOfCodeGenerationFromLibrary(instructionTemplates, typeOfCompiler);
			}

			return baseInstruction.GetTypeOfCodeGeneration(instructionTemplates, typeOfCompiler, instruction);

		}

		protected virtual TypeOfCodeGeneration GetTypeOfCodeGeneration(IInstructionTemplates instructionTemplates, string typeOfCompiler, Ident.IInstruction instruction)
		{
			return GetTypeOfCodeGenerationFromLibrary(instructionTemplates, typeOfCompiler);
		}

		/// <summary>
		/// By default this delegates to the plus statements generator, passing the collected debug
		/// references and the element id.
		/// </summary>
		protected virtual List<IPlusStatement> GeneratePlusStatements(IList<IInstructionCompilerStatement> instructionCompilerStatements, IList<IReference> pendingDebugRequests, int elementId)
		{
			return PlusStatementsGenerator.GeneratePlusStatements(instructionCompilerStatements, PendingDebugReferences, elementId);
		}

		/// <summary>
		/// Both overloads build the type through the compatibility wrapper factory; the second
		/// differs only in argument order and casts the int number to uint, so a negative number
		/// wraps, e.g. -1 becomes 4294967295.
		/// </summary>
		protected ISplSwType GetSplType(TypeClass type, uint number, string name)
		{
			return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, number, name);
		}

		protected ISplSwType GetSplType(int number, TypeClass type, string name)
		{
			return SplTypes.GetCompatibilityWrapperFactory().CreateType(type, (uint)number, name);
		}

		/// <summary>
		/// Throws InvalidOperationException when the dependency provides no
		/// ConstArrayPointerReferenceCreator; call it before code that needs one.
		/// </summary>
		protected void CheckConstArrayPointerReferenceCreatorExists()
		{
			if(ConstArrayPointerReferenceCreator == null)
			{
				throw new System.InvalidOperationException("missing ConstArrayPointerReferenceCreator");
			}
		}

		/// <summary>
		/// Emits one move statement for a DTL value from source to destination, carrying the
		/// condition and ENO flags; any other type class throws ArgumentException.
		/// </summary>
		protected void GenerateMoveDTL(IList<IInstructionCompilerStatement> instructionCompilerStatementList, TypeClass valueType, IReference srcOperandReference, IReference destOperandReference, bool condFlag, bool enoFlag = false)
		{
			if(valueType != TypeClass.DTL)
			{
				throw new System.ArgumentException("valueType must be DTL");
			}

			// The size is taken from the destination's bit size only when it is an
			// ISimaticStorageExtended or an IVirtualResource; for any other operand it stays 0.
			uint byteSize = 0;
			if(destOperandReference.Operand is ISimaticStorageExtended)
			{
				byteSize = ((IOperand)destOperandReference.Operand).BitSize;
			}
			else if(destOperandReference.Operand is IVirtualResource)
			{
				byteSize = ((IOperand)destOperandReference.Operand).BitSize;
			}

			// When source and destination agree in volatility a block copy is emitted; otherwise
			// the move-across-memory-areas operator is used with an operand map id.
			if(CompilerUtility.VolatilityMatches(srcOperandReference.Operand, destOperandReference.Operand))
			{
				// Converts bits to bytes, e.g. a 96-bit destination gives 12 bytes to copy; a size
				// of 0 gives a count of 0.
				var numberOfBytesToCopy = byteSize / 8;
				var plusCodeBlock = CompileUnit.Parent as IPlusCodeBlock;
				var languageLevel = SimaticPlusBlockCompilerBase.GetLanguageLevel(plusCodeBlock);
				IInstructionCompilerStatement instructionCompilerStatement;

				// MOVE_MEM is chosen only from language level 3 upward and when the source operand
				// allows it; otherwise MOVE_BLK is used, which also carries a DINT type for the
				// count.
				if(languageLevel >= 3
								&& PlusExpandUtilities.IsMoveMemAllowed(srcOperandReference.Operand))
				{
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_MEM);
					instructionCompilerStatement.Types = new[] { TypeClass.BOOL };
				}
				else
				{
					instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_BLK);
					instructionCompilerStatement.Types = new[] { TypeClass.BOOL, TypeClass.DINT };
				}

				instructionCompilerStatement.Cond = condFlag;
				instructionCompilerStatement.Eno = enoFlag;
				// Reference order is destination, source, then the byte count as a DINT temp
				// constant tagged with the destination's UId.
				instructionCompilerStatement.AddReference(destOperandReference);
				instructionCompilerStatement.AddReference(srcOperandReference);
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(numberOfBytesToCopy, TypeClass.DINT)));

				instructionCompilerStatementList.Add(instructionCompilerStatement);
			}
			else
			{
				// Here the order is the operand map id constant first, then destination and
				// source; no byte count is passed.
				var operandMapId = GetOperandMapIdForMoveStruct(destOperandReference.Operand as IOperand);
				var instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_ACROSS_MEMORY_AREAS);
				instructionCompilerStatement.Cond = condFlag;
				instructionCompilerStatement.Eno = enoFlag;
				instructionCompilerStatement.AddReference(new InstructionCompilerReference(destOperandReference.UId, CreateTempConstantForNumber(operandMapId, TypeClass.DINT)));
				instructionCompilerStatement.AddReference(destOperandReference);
				instructionCompilerStatement.AddReference(srcOperandReference);

				instructionCompilerStatementList.Add(instructionCompilerStatement);
			}
		}

		/// <summary>
		/// Emits a sequence that computes a type RID at run time and returns the DWORD temp that
		/// holds it.
		/// </summary>
		protected IReference GenerateMOVE_RID_OF_Macro(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList,
			ICalleeListIndexRetriever calleeListIndexRetriever,
			uint typeRID,
			int elementId)
		{
			var identManager = ((IIECPLObject)PlusStatementsGenerator.CompileUnit.Parent).IdentManager as IIdentManager;
			var codeBlock = PlusStatementsGenerator.CompileUnit.Parent as IPlusCodeBlock;

			// Looks up the UDT's index in the block's callee list; a negative result means the
			// type is not in the list and compilation stops with InstructionCompilerException.
			var calleeListIndex = calleeListIndexRetriever.GetCalleeListIndexOfUDT(identManager, codeBlock, typeRID);

			if(calleeListIndex < 0)
			{
				throw new InstructionCompilerException("No UDT callee list index found!");
			}

			// Six temps are allocated for this element id; they must stay distinct because
			// MOVE_RID_OF writes four outputs and the later steps read them.
			var tmp_System_RID = CompilerTempIdentProvider.GetTempRef(elementId, TypeClass.BOOL);
			var tmp_System_RID_2 = CompilerTempIdentProvider.GetTempRef(elementId, TypeClass.BOOL);
			var tmp_System_word_index_1 = CompilerTempIdentProvider.GetTempRef(elementId, TypeClass.INT);
			var tmp_System_cond_flag = CompilerTempIdentProvider.GetTempRef(elementId, TypeClass.UINT);
			var tmp_System_temp_1 = CompilerTempIdentProvider.GetTempRef(elementId, TypeClass.DINT);
			var result_rid = CompilerTempIdentProvider.GetTempRef(elementId, TypeClass.DWORD);

			var tmp_const_callee_list_index = CompilerTempIdentProvider.CreateTempConstant((ulong)calleeListIndex, TypeClass.DINT);
			// Keeps only the upper 16 bits of typeRID, e.g. 0x00120034 becomes 0x00120000, so the
			// OR below can fill the lower word.
			var tmp_const_rid_mask_low_word = CompilerTempIdentProvider.CreateTempConstant(typeRID & 0xFFFF0000, TypeClass.DWORD);

			// Figure out cached System.RID
			IInstructionCompilerStatement icasMoveRidOfInstance = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_RID_OF);
			// MOVE_RID_OF gets its four output temps first and the callee list index constant
			// last.
			icasMoveRidOfInstance.AddReference(tmp_System_RID);
			icasMoveRidOfInstance.AddReference(tmp_System_RID_2);
			icasMoveRidOfInstance.AddReference(tmp_System_word_index_1);
			icasMoveRidOfInstance.AddReference(tmp_System_cond_flag);
			icasMoveRidOfInstance.AddReference(new InstructionCompilerReference(elementId, tmp_const_callee_list_index));
			instructionCompilerStatementList.Add(icasMoveRidOfInstance);

			// workaround until move_word is implemented (bug #19876)
			icasMoveRidOfInstance = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BCD_TO_integer_A);
			// Converts the INT word index produced by MOVE_RID_OF into the DINT temp that the OR
			// reads.
			icasMoveRidOfInstance.Types = new[] { TypeClass.DINT, TypeClass.INT };
			icasMoveRidOfInstance.AddReference(tmp_System_temp_1);
			icasMoveRidOfInstance.AddReference(new InstructionCompilerReference(tmp_System_word_index_1, false));
			instructionCompilerStatementList.Add(icasMoveRidOfInstance);

			// Add mask for lower word
			GenerateOR(
				instructionCompilerStatementList,
				TypeClass.DWORD,
				new InstructionCompilerReference(result_rid, false),
				new InstructionCompilerReference(elementId, tmp_const_rid_mask_low_word),
				tmp_System_temp_1,
				true,
				false);

			// The returned temp holds the upper word of typeRID ORed with the converted index;
			// e.g. with 0x00120000 and a temp value of 5 it is 0x00120005.
			return result_rid;
		}

		/// <summary>
		/// Runs the same lookup sequence as GenerateMOVE_RID_OF_Macro, but its temps are allocated
		/// for element id 0 and the result is written into the caller's indexRef instead of being
		/// returned.
		/// </summary>
		protected void GenerateMOVE_RID_OF_Macro_CASE(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList,
			ICalleeListIndexRetriever calleeListIndexRetriever,
			uint typeRID,
			IReference indexRef)
		{
			var identManager = ((IIECPLObject)PlusStatementsGenerator.CompileUnit.Parent).IdentManager as IIdentManager;
			var codeBlock = PlusStatementsGenerator.CompileUnit.Parent as IPlusCodeBlock;

			var calleeListIndex = calleeListIndexRetriever.GetCalleeListIndexOfUDT(identManager, codeBlock, typeRID);

			if(calleeListIndex < 0)
			{
				throw new InstructionCompilerException("No UDT callee list index found!");
			}

			var tmp_System_RID = CompilerTempIdentProvider.GetTempRef(0, TypeClass.BOOL);
			var tmp_System_RID_2 = CompilerTempIdentProvider.GetTempRef(0, TypeClass.BOOL);
			var tmp_System_word_index_1 = CompilerTempIdentProvider.GetTempRef(0, TypeClass.INT);
			var tmp_System_cond_flag = CompilerTempIdentProvider.GetTempRef(0, TypeClass.UINT);
			var tmp_System_temp_1 = CompilerTempIdentProvider.GetTempRef(0, TypeClass.DINT);

			var tmp_const_callee_list_index = CompilerTempIdentProvider.CreateTempConstant((ulong)calleeListIndex, TypeClass.DINT);

			// Figure out cached System.RID
			IInstructionCompilerStatement icasMoveRidOf = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MOVE_RID_OF);
			icasMoveRidOf.AddReference(tmp_System_RID);
			icasMoveRidOf.AddReference(tmp_System_RID_2);
			icasMoveRidOf.AddReference(tmp_System_word_index_1);
			icasMoveRidOf.AddReference(tmp_System_cond_flag);
			icasMoveRidOf.AddReference(new InstructionCompilerReference(0, tmp_const_callee_list_index));
			instructionCompilerStatementList.Add(icasMoveRidOf);

			// workaround until move_word is implemented (bug #19876)
			icasMoveRidOf = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.BCD_TO_integer_A);
			icasMoveRidOf.Types = new[] { TypeClass.DINT, TypeClass.INT };
			icasMoveRidOf.AddReference(tmp_System_temp_1);
			icasMoveRidOf.AddReference(tmp_System_word_index_1);
			instructionCompilerStatementList.Add(icasMoveRidOf);

			// Add mask for lower word
			GenerateOR(
				instructionCompilerStatementList,
				TypeClass.DWORD,
				indexRef,
				new InstructionCompilerReference(indexRef.UId, CompilerTempIdentProvider.CreateTempConstant(0x91000000, TypeClass.DINT)),
				tmp_System_temp_1,
				true,
				false);
		}

		/// <summary>
		/// Emits a type check of the variant operand against a UDT, optionally inverting the result
		/// and assigning it to the third actual value.
		/// </summary>
		protected void GenerateCheckTypeIndexForUDT(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList,
			ICalleeListIndexRetriever calleeListIndexRetriever,
			IReference variantOperandRef,
			uint typeRIDOperand,
			bool invertRLOForSuccess,
			int typeRefElementId)
		{
			var identManager = ((IIECPLObject)PlusStatementsGenerator.CompileUnit.Parent).IdentManager as IIdentManager;
			var codeBlock = PlusStatementsGenerator.CompileUnit.Parent as IPlusCodeBlock;

			var calleeListIndex = calleeListIndexRetriever.GetCalleeListIndexOfUDT(identManager, codeBlock, typeRIDOperand);
			// Takes the upper 16 bits of the RID, e.g. 0x12340005 gives 0x1234, which is passed as
			// a WORD constant.
			var blockTypeId = (ushort)(typeRIDOperand >> 16);

			var tmp_const_calleeListIndex = CompilerTempIdentProvider.CreateTempConstant((ulong)calleeListIndex, TypeClass.DINT);
			var tmp_const_blockTypeId = CompilerTempIdentProvider.CreateTempConstant(blockTypeId, TypeClass.WORD);

			var icasMOVE_RID_OF = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CHECK_TYPE_INDEX_FOR_UDT);
			// Operand order is the variant, then the block type id, then the callee list index.
			icasMOVE_RID_OF.AddReference(new InstructionCompilerReference(variantOperandRef, false));
			icasMOVE_RID_OF.AddReference(new InstructionCompilerReference(typeRefElementId, tmp_const_blockTypeId));
			icasMOVE_RID_OF.AddReference(new InstructionCompilerReference(typeRefElementId, tmp_const_calleeListIndex));

			instructionCompilerStatementList.Add(icasMOVE_RID_OF);

			// A NOT after the check flips the RLO for callers that want a mismatch to count as
			// success.
			if(invertRLOForSuccess == true)
			{
				icasMOVE_RID_OF = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.NOT);
				instructionCompilerStatementList.Add(icasMOVE_RID_OF);
			}

			// The RLO is stored only when a third actual value exists; with two or fewer values
			// the result stays in the RLO.
			if(ActualValues.Count > 2)
			{
				icasMOVE_RID_OF = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ASSIGNMENT);
				icasMOVE_RID_OF.AddReference(ActualValues[2]);
				instructionCompilerStatementList.Add(icasMOVE_RID_OF);
			}
		}

		/// <summary>
		/// Marks the parent block's library conformance provider so that callees cannot be
		/// renumbered; the parent must implement ICodeBlockInternal or the cast throws.
		/// </summary>
		protected void DisableLibraryConformanceForBlock()
		{
			((ICodeBlockInternal)CompileUnit.Parent).LibraryConformanceProvider.SetCalleeRenumberingNotPossible();
		}

		/// <summary>
		/// Tests if a given RID can in principle be replaced by a new temporary TypeListIndex in the libcall.
		/// Not every possible RID can be renumbered.
		/// </summary>
		protected static bool IsTypeRIDRenumberable(uint typeRID)
		{
			// Don't renumber symbolic type RIDs LIB_typeRID | 0x02000000 (#2702450)
			// as the resulting RIDs do not identify blocks in the instance buffer,
			// but depend on the TypeList of the HW-Config (#2795129).
			return (typeRID & 0x02000000) != 0x02000000;
		}
	}
}

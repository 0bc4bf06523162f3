/*
 * Builds propagation macros around failsafe block calls and places them in the call's instruction
 * section. Each insert looks up a macro by lookup id and creates it for the section's basic block.
 * A connecter from PropagationFactory then fills the macro's parameters, and only after that is
 * the macro put into the section. InsertCheckMacro puts its FOB_CHK macro at the start of the
 * section, while InsertPGSumMacro appends its PGSUM macro at the end. CreateSumConnection prepares
 * the connection object that InsertPGSumMacro later completes.
 */
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Factory;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded;
using Siemens.Welrator.Safety.Interface.CodeGeneration;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.FailsafeLibrary;
using Siemens.Welrator.Safety.Interface.Trees.Coded;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.TreeProtectors.Propagation
{
	/// <summary>
	/// Defines the base class for all propagations.
	/// </summary>
	internal abstract class OnlyCallPropagationInserterBase
	{
		protected OnlyCallPropagationInserterBase(
			IPropagationExpectationFactory propagationExpectationFactory,
			ICodedProtectionValueFactory valueCreatorFactory,
			IPropagationFactory propagationFactory,
			IProtectionInstructionFactory instructionFactory)
		{
			this.InstructionFactory = instructionFactory;
			this.PropagationFactory = propagationFactory;
			this.ValueCreatorFactory = valueCreatorFactory;
			this.PropagationExpectationFactory = propagationExpectationFactory;
		}
		protected IPropagationExpectationFactory PropagationExpectationFactory { get; }
		protected ICodedProtectionValueFactory ValueCreatorFactory { get; }
		protected IPropagationFactory PropagationFactory { get; }
		protected IProtectionInstructionFactory InstructionFactory { get; }

		protected void InsertPGSumMacro(PropagationSumConnection connection)
		{
			var expectation = PropagationExpectationFactory.GetPropagationExpectation(connection.Call);
			// Call must already be set on the connection. ExpectationSignature and Macro are
			// filled in here because the sum connecter created below is built from this
			// connection.
			connection.ExpectationSignature = ValueCreatorFactory.CreateToBeIgnoredBSignatureValue(expectation.ExpectationValue);

			var macro = GetPropagationMacroMacro(connection.Call, MacroLookupIds.PGSUMMacro);
			connection.Macro = macro;

			var pgSumCreator = PropagationFactory.CreateGlobalPropagationSumConnecter(connection);
			pgSumCreator.Connect();
			// Add places the macro after the existing instructions of the section, unlike
			// InsertCheckMacro, which inserts at index 0.
			connection.Call.Section.Add(macro);
		}

		protected IMacroInstruction GetPropagationMacroMacro(IGenericInstruction instruction, MacroLookupIds lookupId)
		{
			return GetPropagationMacroMacro(instruction.Section, lookupId);
		}

		protected void InsertCheckMacro(
			IGenericInstruction call,
			ICompileInterfaceMember globalPropagationVariable,
			IPropagationExpectationSignature globalPropagationExpectation)
		{
			var macro = GetPropagationMacroMacro(call, MacroLookupIds.FOB_CHKMacro);
			var checker = PropagationFactory.CreateGlobalPropagationCheckConnecter(macro, call, globalPropagationExpectation, globalPropagationVariable);
			checker.Connect();
			// Connect runs before the macro enters the section, so the section only ever receives
			// a fully wired check macro.
			call.Section.Insert(0, macro);
		}

		protected T CreateSumConnection<T>(IGenericInstruction call, IGenericInstruction nextCall, int nextCallNumber, ICompileInterfaceMember propagationLocalVariable) where T : PropagationSumConnection, new()
		{
			// Only the four call-related members are set here. ExpectationSignature and Macro stay
			// unset until InsertPGSumMacro assigns them.
			var connection = new T();
			connection.Call = call;
			connection.NextCall = nextCall;
			connection.CallNumberNext = nextCallNumber;
			connection.LocalPropagationVariable = propagationLocalVariable;
			return connection;
		}

		private IMacroInstruction GetPropagationMacroMacro(IInstructionSection instructionSection, MacroLookupIds lookupId)
		{
			// The macro is looked up with both operand type classes undefined, using the target
			// information of the section's coded tree.
			var macroById = InstructionFactory.GetMacroById(
				instructionSection.CodedTree.MacroTargetInformation,
				lookupId,
				TypeClass.UndefinedOperandTypeClass,
				TypeClass.UndefinedOperandTypeClass);
			var basicBlock = instructionSection.GetBasicBlock<IBasicBlock>();
			// The instruction is returned without being added to the section. Callers add it only
			// after connecting it.
			var macro = InstructionFactory.CreateMacroInstruction(instructionSection, macroById, basicBlock);
			return macro;
		}
	}
}

/*
 * Compiles an F_CC_DIN_IN call into one CC_DW_I MC7+ statement. ActualValues is laid out with the
 * input at index 0, a four-entry DINT pattern at 1 to 4, a two-entry LINT pattern at 5 and 6, and
 * the result at 7. The two patterns become constant-array pointer idents, which the statement
 * references after the result and the input. The shared SET_RLO and EN-jump steps then follow the
 * statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" F_CC_DIN_IN
	/// </summary>
	internal class F_CC_DIN_IN : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the F_CC_DIN_IN class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal F_CC_DIN_IN(BaseInstructionDependency dependency)
			: base(dependency)
		{
			// GenerateMC7p builds both patterns through ConstArrayPointerReferenceCreator, so its
			// presence is checked when the instruction is constructed.
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IList<Siemens.Welrator.PlcLanguages.BlockLogic.IReference> dwPattern = this.ActualValues.GetRange(1, 4);
			IList<Siemens.Welrator.PlcLanguages.BlockLogic.IReference> inPattern = this.ActualValues.GetRange(5, 2);
			var ca = this.ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.DINT, dwPattern);
			var cb = this.ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.LINT, inPattern);

			IInstructionCompilerStatement cc = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.CC_DW_I);
			cc.AddReference(this.ActualValues[7]); //result

			cc.AddReference(this.ActualValues[0]); //input1

			// Each constant array is wrapped with UId 0 rather than with the UId of an actual
			// value.
			cc.AddReference(new InstructionCompilerReference(
				0,
				ca));

			cc.AddReference(new InstructionCompilerReference(
				0,
				cb));

			instructionCompilerStatementList.Add(cc);

			AddSET_RLO(instructionCompilerStatementList);
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

			// Both pattern idents are registered for release only after the statement that
			// references them has been built.
			this.CompilerTempIdentProvider.AddIdentToBeFreed(ca);
			this.CompilerTempIdentProvider.AddIdentToBeFreed(cb);
		}
	}
}

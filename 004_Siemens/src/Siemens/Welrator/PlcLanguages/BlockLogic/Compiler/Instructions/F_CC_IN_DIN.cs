/*
 * Compiles an F_CC_IN_DIN call into one CC_I MC7+ statement. ActualValues holds the input at index
 * 0, two pattern entries at 1 and 2 and the result at 3. The pattern becomes a LINT constant-array
 * pointer ident, which is referenced after the result and the input. The shared SET_RLO and
 * EN-jump steps follow the statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" F_CC_IN_DIN
	/// </summary>
	internal class F_CC_IN_DIN : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the F_CC_IN_DIN class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal F_CC_IN_DIN(BaseInstructionDependency dependency)
			: base(dependency)
		{
			// GenerateMC7p relies on ConstArrayPointerReferenceCreator, so its presence is checked
			// when the instruction is created.
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IList<Siemens.Welrator.PlcLanguages.BlockLogic.IReference> inPattern = this.ActualValues.GetRange(1, 2);
			var ca = this.ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.LINT, inPattern);

			IInstructionCompilerStatement cc = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.CC_I);
			cc.AddReference(this.ActualValues[3]); //result

			cc.AddReference(this.ActualValues[0]); //input1


			cc.AddReference(new InstructionCompilerReference(
				0,
				ca));

			instructionCompilerStatementList.Add(cc);

			AddSET_RLO(instructionCompilerStatementList);
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

			// The pattern ident is registered for release after the statement that references it
			// has been added.
			this.CompilerTempIdentProvider.AddIdentToBeFreed(ca);
		}
	}
}

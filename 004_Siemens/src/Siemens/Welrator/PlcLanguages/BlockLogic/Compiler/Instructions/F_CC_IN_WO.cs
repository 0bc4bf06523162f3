/*
 * Compiles an F_CC_IN_WO call into one CC_W MC7+ statement. ActualValues holds the input at index
 * 0, three pattern entries at 1 to 3 and the result at 4. The pattern is packed into a DINT
 * constant-array pointer ident, which is referenced after the result and the input. The shared
 * SET_RLO and EN-jump steps follow the statement.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.PlcLanguages.BlockLogic;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" F_CC_IN_WO
	/// </summary>
	internal class F_CC_IN_WO : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the F_CC_IN_WO class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal F_CC_IN_WO(BaseInstructionDependency dependency)
			: base(dependency)
		{
			// The creator used for the pattern array in GenerateMC7p is checked at construction
			// time.
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IList<Siemens.Welrator.PlcLanguages.BlockLogic.IReference> inPattern = this.ActualValues.GetRange(1, 3);
			var ca = this.ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.DINT, inPattern);

			IInstructionCompilerStatement cc = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.CC_W);
			// The result index is one past the pattern: three entries start at index 1, so the
			// result sits at index 4.
			cc.AddReference(this.ActualValues[4]); //result

			cc.AddReference(this.ActualValues[0]); //input1

			cc.AddReference(new InstructionCompilerReference(
				0,
				ca));

			instructionCompilerStatementList.Add(cc);

			AddSET_RLO(instructionCompilerStatementList);
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

			// The pattern ident is registered for release only after the statement that uses it is
			// built.
			this.CompilerTempIdentProvider.AddIdentToBeFreed(ca);
		}
	}
}

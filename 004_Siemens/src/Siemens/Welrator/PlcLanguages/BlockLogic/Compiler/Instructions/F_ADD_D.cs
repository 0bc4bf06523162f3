namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" F_ADD_D
	/// </summary>
	internal class F_ADD_D : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the F_ADD_D class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal F_ADD_D(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// MC7+:
			//  om[ALLOW_E_ONLY]
			//	LAR1 IN1
			//	LAR2 IN2
			//	LAR3 RET_VAL
			//	ADF-D

			IInstructionCompilerStatement statementInt2Real = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.ADD_F);
			// The DINT type selects the 32-bit form of ADD_F, which is the only difference from
			// F_ADD_L.
			statementInt2Real.Types = new TypeClass[] { TypeClass.DINT };
			// The operand order is 3, 0, 1, 2, not the instruction's own order; it must stay in
			// step with the PlusOperator layout.
			statementInt2Real.AddReference(this.ActualValues[3]);
			statementInt2Real.AddReference(this.ActualValues[0]);
			statementInt2Real.AddReference(this.ActualValues[1]);
			statementInt2Real.AddReference(this.ActualValues[2]);
			instructionCompilerStatementList.Add(statementInt2Real);

			// Setting the RLO after the add makes the following EN jump see a defined state.
			AddSET_RLO(instructionCompilerStatementList);
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}
}

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" F_AND_B
	/// </summary>
	internal class F_AND_B : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the F_AND_B class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal F_AND_B(BaseInstructionDependency dependency)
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

			IInstructionCompilerStatement statementInt2Real = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.AND_B);
			// No Types are set here, unlike the other F_ statements. The order is 3, 0, 1, 2.
			statementInt2Real.AddReference(this.ActualValues[3]);
			statementInt2Real.AddReference(this.ActualValues[0]);
			statementInt2Real.AddReference(this.ActualValues[1]);
			statementInt2Real.AddReference(this.ActualValues[2]);
			instructionCompilerStatementList.Add(statementInt2Real);

			// Setting the RLO gives the following EN jump a defined state.
			AddSET_RLO(instructionCompilerStatementList);
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}
}

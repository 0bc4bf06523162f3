namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" F_AND_D
	/// </summary>
	internal class F_AND_D : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the F_AND_D class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal F_AND_D(BaseInstructionDependency dependency)
			: base(dependency)
		{
			// The constant-array creator is checked up front, so a missing one fails at
			// construction rather than during code generation.
			this.CheckConstArrayPointerReferenceCreatorExists();
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// MC7+:
			//  om[ALLOW_E_ONLY]
			//  LAR1 IN1
			//  LAR2 IN2
			//  LAR3 RET_VAL
			//  AND-DW

			IList<Siemens.Welrator.PlcLanguages.BlockLogic.IReference> bitPattern = this.ActualValues.GetRange(3, 8);
			var ca = this.ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference(TypeClass.DINT, bitPattern);

			IInstructionCompilerStatement statementInt2Real = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.AND_W);
			statementInt2Real.Types = new TypeClass[] { TypeClass.DINT };
			statementInt2Real.AddReference(this.ActualValues[0]); //Eingang 1
			// The references are interleaved, not in the order of the actuals: 0, 12, 1, 2, the
			// array, then 11. This order must match AND_W.
			statementInt2Real.AddReference(this.ActualValues[12]); // {2}
			statementInt2Real.AddReference(this.ActualValues[1]); // Ausgang
			statementInt2Real.AddReference(this.ActualValues[2]); // {1}
			statementInt2Real.AddReference(new InstructionCompilerReference(
				0,
				ca));
			statementInt2Real.AddReference(this.ActualValues[11]); // {0}
			instructionCompilerStatementList.Add(statementInt2Real);

			AddSET_RLO(instructionCompilerStatementList);
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);

			// The array ident is freed only after all statements using it have been added.
			this.CompilerTempIdentProvider.AddIdentToBeFreed(ca);
		}
	}
}

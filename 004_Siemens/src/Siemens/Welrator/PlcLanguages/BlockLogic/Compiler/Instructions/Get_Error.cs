namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" GetError
	/// </summary>
	internal class Get_Error : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the GetError class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal Get_Error(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}
		
		/// <summary>
		/// ENO always matters here, so callers must wire it even when the user did not request it.
		/// </summary>
		internal override bool IsENORelevant
		{
			get { return true; }
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// ====== generate:
			// LAR1 P#errorInfo
			// GET_ERR output
			// SAVE
			// CLR -> BR-Bit
			// ====== end

			IInstructionCompilerStatement getErrorIS = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.GET_ERR);
			// GET_ERR takes only the output operand and has no condition set, so it is emitted
			// whether or not EN is used.
			getErrorIS.AddReference(this.ActualValues[0]); //Output
			instructionCompilerStatementList.Add(getErrorIS);

			// The EN jump is added after GET_ERR, which is why it is generated here and not
			// through a Cond flag.
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}
}

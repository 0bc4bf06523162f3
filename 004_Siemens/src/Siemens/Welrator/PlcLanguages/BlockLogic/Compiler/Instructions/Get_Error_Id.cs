namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System;
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.BlockHandling.DOLExternal;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" GetErrorId
	/// </summary>
	internal class Get_Error_Id : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the GetErrorId class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal Get_Error_Id(BaseInstructionDependency dependency)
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
			// MOVE 0 -> #EPID.DBNUM
			// GET_ERRID output
			// SAVE
			// CLR -> BR-Bit
			// ====== end

			if(this.CompileUnit.ProgrammingLanguage == ProgrammingLanguage.FBD)
			{	
				// This applies only to FBD; it builds a WORD constant 0 that serves as the move
				// destination for the EPID DB number.
				var destinationOperand = new InstructionCompilerReference(0, this.CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.WORD));
				
				IReference source = new InstructionCompilerReference(this.ActualValues[0], false);
				IReference destinationEpidDbNo = destinationOperand;
				// The output is moved into the WORD constant before GET_ERRID, which gives the
				// MOVE 0 step of the sequence above. Other languages skip this step.
				GenerateMC7pToMoveData(
					instructionCompilerStatementList, 
					source,
					destinationEpidDbNo,
					((IOperand)this.ActualValues[0].Operand).Type.TypeClass,
					TypeClass.WORD,
					false,
					false);
			}

			IInstructionCompilerStatement getErrorIdIS = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.GET_ERRID);
			getErrorIdIS.AddReference(this.ActualValues[0]); //Output
			instructionCompilerStatementList.Add(getErrorIdIS);

			// The EN jump is added after GET_ERRID, because the statement itself has no condition
			// set.
			GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}
}

/*
 * Emits one statement with operator 372 that takes actual values 3, 0, 1 and 2 in that order. It
 * follows that statement with the base AddSET_RLO and GenMC7pToJumpOverSequnceIfGenerateEN
 * statements. Unlike F_XOR_D, it sets no Types on the statement and builds no array pointer.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_XOR_B : BaseInstruction
	{
		internal F_XOR_B(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)372);
			instructionCompilerStatement.AddReference(base.ActualValues[3]);
			instructionCompilerStatement.AddReference(base.ActualValues[0]);
			instructionCompilerStatement.AddReference(base.ActualValues[1]);
			instructionCompilerStatement.AddReference(base.ActualValues[2]);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
			// Appended after the statement, so these helper statements follow it in the list.
			base.AddSET_RLO(instructionCompilerStatementList);
			base.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}
}

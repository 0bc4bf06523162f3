/*
 * Emits one statement with operator 383 and the single type class 7, followed by the base
 * AddSET_RLO and GenMC7pToJumpOverSequnceIfGenerateEN statements. Its references are actual values
 * 3, 0, 2, 1 in that order, which puts 2 before 1, unlike the F_SUB instructions.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_TRMOVE_D : BaseInstruction
	{
		internal F_TRMOVE_D(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)383);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				(TypeClass)7
			};
			// Reordering these calls changes which actual value lands in each slot; F_TRMOVE_L
			// relies on the same order.
			instructionCompilerStatement.AddReference(base.ActualValues[3]);
			instructionCompilerStatement.AddReference(base.ActualValues[0]);
			instructionCompilerStatement.AddReference(base.ActualValues[2]);
			instructionCompilerStatement.AddReference(base.ActualValues[1]);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
			// Appended after the statement, so these helper statements follow it in the list.
			base.AddSET_RLO(instructionCompilerStatementList);
			base.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
		}
	}
}

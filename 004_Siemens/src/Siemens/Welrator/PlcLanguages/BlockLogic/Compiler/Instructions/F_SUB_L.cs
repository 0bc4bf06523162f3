/*
 * Emits one statement with operator 380 and the single type class 50, followed by the base
 * AddSET_RLO and GenMC7pToJumpOverSequnceIfGenerateEN statements. It matches F_SUB_D except for
 * the type class. The references are the actual values in the order 3, 0, 1, 2.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_SUB_L : BaseInstruction
	{
		internal F_SUB_L(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)380);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				(TypeClass)50
			};
			// Reordering these calls changes which actual value lands in each slot; F_SUB_D relies
			// on the same order.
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

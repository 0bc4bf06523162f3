/*
 * Emits one statement with operator 380 and the single type class 7. It then appends the base
 * AddSET_RLO and GenMC7pToJumpOverSequnceIfGenerateEN statements after it. The statement's
 * references come from the actual values in the order 3, 0, 1, 2, so the fourth actual value fills
 * the first reference slot.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_SUB_D : BaseInstruction
	{
		internal F_SUB_D(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)380);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				(TypeClass)7
			};
			// Reordering these calls changes which actual value lands in each slot; F_SUB_L relies
			// on the same 3, 0, 1, 2 order.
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

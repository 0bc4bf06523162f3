/*
 * Packs actual values 3 through 10 into a constant array pointer of type class 7. It then emits
 * one operator 392 statement of type class 7, followed by the base RLO and EN helper statements.
 * The references run actual value 0, 12, 1, 2, then the array pointer, then actual value 11. The
 * pointer's area access is queued with CompilerTempIdentProvider to be freed at the end.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_XOR_D : BaseInstruction
	{
		internal F_XOR_D(BaseInstructionDependency dependency) : base(dependency)
		{
			// Checked at construction because GenerateMC7p uses ConstArrayPointerReferenceCreator.
			base.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// GetRange(3, 8) takes indices 3 to 10, so ActualValues needs at least 13 entries for
			// indices 11 and 12 below.
			IList<IReference> list = base.ActualValues.GetRange(3, 8);
			INativeAreaAccess nativeAreaAccess = this.ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference((TypeClass)7, list);
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)392);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				(TypeClass)7
			};
			instructionCompilerStatement.AddReference(base.ActualValues[0]);
			// Actual value 12 is the second reference, ahead of 1 and 2, and 11 comes last after
			// the array pointer.
			instructionCompilerStatement.AddReference(base.ActualValues[12]);
			instructionCompilerStatement.AddReference(base.ActualValues[1]);
			instructionCompilerStatement.AddReference(base.ActualValues[2]);
			instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, nativeAreaAccess));
			instructionCompilerStatement.AddReference(base.ActualValues[11]);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
			base.AddSET_RLO(instructionCompilerStatementList);
			base.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			this.CompilerTempIdentProvider.AddIdentToBeFreed(nativeAreaAccess);
		}
	}
}

/*
 * Packs actual values 3 through 18 into one constant array pointer of type class 50. It then emits
 * a single operator 384 statement with type classes 50 and 54, followed by the base RLO and EN
 * helper statements. The statement's references are actual values 2 and 0, the array pointer, and
 * actual values 1 and 19. This is the 16-element form of F_TRMOVE_BLOCK_L, and the pointer's area
 * access is queued for freeing at the end.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_TRMOVE_BLOCK_L_16 : BaseInstruction
	{
		internal F_TRMOVE_BLOCK_L_16(BaseInstructionDependency dependency) : base(dependency)
		{
			// Checked at construction because GenerateMC7p uses ConstArrayPointerReferenceCreator.
			base.CheckConstArrayPointerReferenceCreatorExists();
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// GetRange(3, 16) takes indices 3 to 18, so ActualValues needs at least 20 entries for
			// index 19 below.
			IList<IReference> list = base.ActualValues.GetRange(3, 16);
			INativeAreaAccess nativeAreaAccess = this.ConstArrayPointerReferenceCreator.CreateConstArrayPointerReference((TypeClass)50, list);
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)384);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				(TypeClass)50,
				(TypeClass)54
			};
			instructionCompilerStatement.AddReference(base.ActualValues[2]);
			instructionCompilerStatement.AddReference(base.ActualValues[0]);
			instructionCompilerStatement.AddReference(new InstructionCompilerReference(0, nativeAreaAccess));
			instructionCompilerStatement.AddReference(base.ActualValues[1]);
			instructionCompilerStatement.AddReference(base.ActualValues[19]);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
			base.AddSET_RLO(instructionCompilerStatementList);
			base.GenMC7pToJumpOverSequnceIfGenerateEN(instructionCompilerStatementList);
			this.CompilerTempIdentProvider.AddIdentToBeFreed(nativeAreaAccess);
		}
	}
}

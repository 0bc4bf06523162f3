/*
 * Moves actual value 0 into a process image access reference that the FFpiBase helper builds from
 * actual values 1 and 2. The base type of actual value 0's operand is passed as the access type
 * and as both the source and the destination type of the move.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_WRITE_FPI : FFpiBase
	{
		internal F_WRITE_FPI(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IReference reference = new InstructionCompilerReference(base.ActualValues[0], false);
			IReference reference2 = new InstructionCompilerReference(base.ActualValues[1], false);
			IReference reference3 = new InstructionCompilerReference(base.ActualValues[2], false);
			TypeClass srcTypeClass = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(reference.Operand);
			// Because reference3.Operand is cast with as, an operand that is not an IOperand
			// reaches the helper as null.
			IReference reference4 = base.CreateProcessImageAccessReference(srcTypeClass, reference2, reference3.Operand as IOperand);
			base.GenerateMC7pToMoveData(instructionCompilerStatementList, reference4, reference, srcTypeClass, srcTypeClass, false, false);
		}
	}
}

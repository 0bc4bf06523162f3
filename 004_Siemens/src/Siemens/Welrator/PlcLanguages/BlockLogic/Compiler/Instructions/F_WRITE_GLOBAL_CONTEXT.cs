/*
 * Emits statements that take actual value 5 as the source and an indirect native as the
 * destination. That native combines a temporary pointer with a native holding actual value 3. The
 * pointer is the first reference of an operator 82 write statement that also takes actual values
 * 0, 1 and 2 and the constant 139. An operator 11 statement with no references comes first.
 * Elementary destination types then get one operator 44 move; every other type gets an operator 59
 * statement that also takes actual value 4.
 */
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.Internal.TypeSystem.ElementaryTypes;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;


namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	internal class F_WRITE_GLOBAL_CONTEXT : BaseInstruction
	{
		internal F_WRITE_GLOBAL_CONTEXT(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IReference reference = new InstructionCompilerReference(base.ActualValues[0], false);
			IReference reference2 = new InstructionCompilerReference(base.ActualValues[1], false);
			IReference reference3 = new InstructionCompilerReference(base.ActualValues[2], false);
			IReference reference4 = new InstructionCompilerReference(base.ActualValues[3], false);
			IReference reference5 = new InstructionCompilerReference(base.ActualValues[4], false);
			IReference reference6 = new InstructionCompilerReference(base.ActualValues[5], false);
			IReference reference7 = new InstructionCompilerReference(0, this.CreateTempConstantForNumber(139L, (TypeClass)52));
			IReference reference8 = base.CompilerTempIdentProvider.GetTempPtrRef(0, OperandScope.Temp, -1);
			TypeClass dstType = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(reference6.Operand);
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)11);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
			PlusOperator plusOperator = (PlusOperator)82;
			instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(plusOperator);
			// The references go in the order temporary pointer, actual value 0, constant 139,
			// actual value 1, actual value 2; Write is set on this statement only.
			instructionCompilerStatement.Write = true;
			instructionCompilerStatement.AddReference(reference8);
			instructionCompilerStatement.AddReference(reference);
			instructionCompilerStatement.AddReference(reference7);
			instructionCompilerStatement.AddReference(reference2);
			instructionCompilerStatement.AddReference(reference3);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
			// UseVirtualNatives is switched off only around GetNativeRef and restored straight
			// after, so later temporaries keep the caller's setting.
			bool useVirtualNatives = base.CompilerTempIdentProvider.UseVirtualNatives;
			base.CompilerTempIdentProvider.UseVirtualNatives = false;
			IReference reference9 = base.CompilerTempIdentProvider.GetNativeRef(base.ActualValues[3].UId, (TypeClass)54);
			base.CompilerTempIdentProvider.UseVirtualNatives = useVirtualNatives;
			this.GenerateMoveMacro(instructionCompilerStatementList, reference9, reference4);
			// The operand must be an INativeIdent, because its Location, Scope and Number feed the
			// indirect ident on the next line.
			INativeIdent nativeIdent = reference9.Operand as INativeIdent;
			// The indirect ident pairs the temporary pointer's RefId with the native's location,
			// scope and number, and it is queued on the next line to be freed.
			INativeIdent ident = ((INativeIdentFactory)((IIECPLObject)base.CompileUnit.Parent).IdentManager.IdentFactory).CreateNativeIndirect(reference8.Operand.RefId, nativeIdent.Location, nativeIdent.Scope, (int)nativeIdent.Number, true, true, 0);
			base.CompilerTempIdentProvider.AddIdentToBeFreed(ident);
			IReference reference10 = new InstructionCompilerReference(reference8.UId, ident);
			// For example, a destination of type class 7 takes the single operator 44 branch,
			// while type class 3 takes the operator 59 branch with type class 2.
			if (F_WRITE_GLOBAL_CONTEXT.ElementaryDatatype(dstType))
			{
				TypeClass dataTypeClass = IdentInfo.UnorderedTypeFromType(dstType);
				instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)44);
				instructionCompilerStatement.Types = new TypeClass[]
				{
					dataTypeClass
				};
				instructionCompilerStatement.AddReference(reference10);
				instructionCompilerStatement.AddReference(reference6);
				instructionCompilerStatementList.Add(instructionCompilerStatement);
			}
			else
			{
				instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)59);
				instructionCompilerStatement.Types = new TypeClass[]
				{
					(TypeClass)2
				};
				// Cond, Eno and NoInterrupt are cleared only in this branch, and actual value 4 is
				// the extra third reference.
				instructionCompilerStatement.Cond = false;
				instructionCompilerStatement.Eno = false;
				instructionCompilerStatement.NoInterrupt = false;
				instructionCompilerStatement.AddReference(reference10);
				instructionCompilerStatement.AddReference(reference6);
				instructionCompilerStatement.AddReference(reference5);
				instructionCompilerStatementList.Add(instructionCompilerStatement);
			}
		}

		/// <summary>
		/// Returns true for exactly 13 type class values: 2, 4 to 7, 11 and 49 to 55. Every other
		/// value, including 3 and 8 to 10, returns false.
		/// </summary>
		private static bool ElementaryDatatype(TypeClass valueType)
		{
			switch ((int)valueType)
			{
			case 2:
			case 4:
			case 5:
			case 6:
			case 7:
			case 11:
			case 49:
			case 50:
			case 51:
			case 52:
			case 53:
			case 54:
			case 55:
				return true;
			default:
				return false;
			}
		}

		/// <summary>
		/// Emits operator 44 with output as the first reference and input as the second, typed by
		/// the unordered form of the input's base type; the elementary branch above builds the same
		/// shape inline.
		/// </summary>
		protected void GenerateMoveMacro(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference output, IReference input)
		{
			TypeClass typeClass = CompilerUtility.BaseTypeFromIdentForInstructionCompiler(input.Operand);
			TypeClass dataTypeClass = IdentInfo.UnorderedTypeFromType(typeClass);
			IInstructionCompilerStatement instructionCompilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement((PlusOperator)44);
			instructionCompilerStatement.Types = new TypeClass[]
			{
				dataTypeClass
			};
			instructionCompilerStatement.AddReference(output);
			instructionCompilerStatement.AddReference(input);
			instructionCompilerStatementList.Add(instructionCompilerStatement);
		}
	}
}

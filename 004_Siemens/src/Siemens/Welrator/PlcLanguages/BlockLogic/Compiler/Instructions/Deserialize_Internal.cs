/*
 * Emits the statement sequence for a deserialize instruction: it reads from a byte buffer
 * (parameter 0), starting at a byte position (parameter 1), into a target (parameter 2), and then
 * moves the position on. The buffer becomes a pointer that is advanced to the position. The
 * position is checked against the buffer size, and the deserialize statement gets the bytes that
 * remain. If the position had to be converted to UDINT, the new value is moved back into the
 * caller's original operand. Control falls through to a closing label, and the bounds check jumps
 * to that label when the position is already past the buffer.
 */
using System;

using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.ReferenceInterfaces;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.ReferenceInterfaces.SimaticStructures;
using Siemens.Welrator.Lang.IdentManager.BlockLogic;
using Siemens.Welrator.Lang.IdentManager.DOLExternal;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.DataKinds;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeKinds;
using Siemens.Welrator.PlcLanguages.Analysis.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Support.Interfaces;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Plus = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Implementation.Compiler.Instructions;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// The whole result is statements appended to the caller's list; ActualValues entries are
	/// overwritten in place as the buffer, position and target are replaced by pointers or
	/// converted temps.
	/// </summary>
	internal class Deserialize_Internal : VariantInstruction
	{
		internal Deserialize_Internal(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}

		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// Only parameters 0 and 2 are validated here; on failure nothing at all is appended,
			// not even the end label.
			if (!CheckParameters(instructionCompilerStatementList, new int[2]
			{
				0,
				2
			}))
			{
				return;
			}
			IInstructionCompilerStatement statement = null;
			IReference bufferPointer = null;
			IReference bufferSize = null;
			// A VARIANT buffer gets its size at runtime through SIZEOF into a UDINT temp. In this
			// branch bufferPointer stays null and ActualValues[0] keeps the variant itself, which
			// PTR_ADD then offsets directly.
			if ((ActualValues[0].Operand as IOperand).Type.TypeClass == TypeClass.VARIANT)
			{
				bufferSize = CompilerTempIdentProvider.GetNativeRef(ActualValues[0].UId, TypeClass.UDINT);
				statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SIZEOF);
				statement.AddReference(bufferSize);
				statement.AddReference(ActualValues[0]);
				instructionCompilerStatementList.Add(statement);
			}
			else
			{
				// A fixed buffer's size is a compile-time constant: GetArraySize divided by 8 and
				// rounded up. For example, 12 gives ceil(1.5) = 2 bytes and 16 gives exactly 2.
				uint bufferByteCount = (uint)Math.Ceiling(GetArraySize(ActualValues[0].Operand) / 8d);
				IConstant bufferSizeConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)bufferByteCount, TypeClass.UDINT);
				bufferSize = new InstructionCompilerReference(ActualValues[0].UId, bufferSizeConstant);
				bufferPointer = GetTempNativePointerRef(ActualValues[0].UId, OperandScope.TEMP, -1);
				SetNativePointerToVarOrArray(instructionCompilerStatementList, bufferPointer, ActualValues[0], bufferSize, true, false);
				// From here on the buffer is addressed through the native pointer, so later steps
				// work the same for both branches.
				ActualValues[0] = bufferPointer;
			}
			// The pre-conversion reference is kept so that, if CheckForImplicitConverts returns a
			// temp, the updated position can be written back into it at the end.
			IReference originalPosition = ActualValues[1];
			IReference convertedPosition = CheckForImplicitConverts(instructionCompilerStatementList, ActualValues[1], TypeClass.UDINT);
			if (convertedPosition != null)
			{
				ActualValues[1] = convertedPosition;
			}
			// The pointer is advanced by position times 8, so PTR_ADD takes its offset in bits; a
			// byte position of 3 moves the pointer by 24.
			IConstant bitsPerByte = CompilerTempIdentProvider.CreateTempConstant(8uL, TypeClass.UDINT);
			IReference bitsPerByteReference = new InstructionCompilerReference(ActualValues[1].UId, bitsPerByte);
			IReference bitPosition = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.UDINT);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MUL);
			statement.Types = new TypeClass[1] { TypeClass.UDINT };
			statement.AddReference(bitPosition);
			statement.AddReference(ActualValues[1]);
			statement.AddReference(bitsPerByteReference);
			instructionCompilerStatementList.Add(statement);
			// A fresh pointer temp receives the offset result, so the buffer pointer itself is
			// left unchanged, and ActualValues[0] is switched to the offset pointer afterwards.
			IReference offsetPointer = GetTempNativePointerRef(ActualValues[0].UId, OperandScope.TEMP, -1);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.PTR_ADD);
			statement.Types = new TypeClass[1] { TypeClass.DINT };
			statement.AddReference(offsetPointer);
			statement.AddReference(ActualValues[0]);
			statement.AddReference(bitPosition);
			instructionCompilerStatementList.Add(statement);
			ActualValues[0] = offsetPointer;
			// Unsigned check position < bufferSize. The negated conditional jump below skips to
			// the end label when it fails, so with position 10 and size 10 no deserialize, no
			// advance and no write-back happen.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.CMP);
			statement.Condition = Condition.LT;
			statement.Types = new TypeClass[1] { TypeClass.UDINT };
			statement.AddReference(ActualValues[1]);
			statement.AddReference(bufferSize);
			instructionCompilerStatementList.Add(statement);
			IReference endLabel = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.JMP);
			statement.Negated = true;
			statement.Cond = true;
			statement.AddReference(endLabel);
			instructionCompilerStatementList.Add(statement);
			// remainingSize = bufferSize - position; with a 10-byte buffer and position 3 the
			// deserialize is given 7 bytes to read from.
			IReference remainingSize = CompilerTempIdentProvider.GetNativeRef(ActualValues[1].UId, TypeClass.UDINT);
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.SUB);
			statement.Types = new TypeClass[1] { TypeClass.UDINT };
			statement.AddReference(remainingSize);
			statement.AddReference(bufferSize);
			statement.AddReference(ActualValues[1]);
			instructionCompilerStatementList.Add(statement);
			// Stays true for a VARIANT target; for any other target it becomes whatever
			// SetNativePointerToVarOrArray reports, and false suppresses both the deserialize and
			// the position advance.
			bool targetValid = true;
			if ((ActualValues[2].Operand as IOperand).Type.TypeClass != TypeClass.VARIANT)
			{
				IReference targetPointer = GetTempNativePointerRef(ActualValues[2].UId, OperandScope.TEMP, -1);
				// The target's byte size is its bit size rounded up to whole bytes, the same
				// rounding as the buffer.
				uint targetByteCount = (uint)Math.Ceiling(GetOperandBitSize(ActualValues[2].Operand as ISimaticStorage) / 8d);
				IConstant targetSizeConstant = CompilerTempIdentProvider.CreateTempConstant((ulong)targetByteCount, TypeClass.UDINT);
				IReference targetSize = new InstructionCompilerReference(ActualValues[2].UId, targetSizeConstant);
				targetValid = SetNativePointerToVarOrArray(instructionCompilerStatementList, targetPointer, ActualValues[2], targetSize, true, true);
				if (targetValid)
				{
					ActualValues[2] = targetPointer;
				}
			}
			if (targetValid)
			{
				// The block's language level picks the statement form: level 6 or higher uses
				// DESERIALIZE_EXT, anything lower uses DESERIALIZE.
				uint languageLevel = SimaticPlusBlockCompilerBase.GetLanguageLevel((ICodeBlock)(CompileUnit.Parent as IPlusCodeBlock));
				PlusOperator deserializeOperator = languageLevel >= 6u ? PlusOperator.DESERIALIZE_EXT : PlusOperator.DESERIALIZE;
				statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(deserializeOperator);
				statement.Cond = GenerateEn;
				statement.Eno = GenerateEno || AutomaticalENOGeneration;
				statement.Write = true;
				statement.Types = new TypeClass[1] { TypeClass.UDINT };
				// Only the extended form gets a leading BYTE constant of 1, placed before the
				// size, target and source operands.
				if (languageLevel >= 6u)
				{
					IConstant versionConstant = CompilerTempIdentProvider.CreateTempConstant(1uL, TypeClass.BYTE);
					IReference versionReference = new InstructionCompilerReference(0, versionConstant);
					statement.AddReference(versionReference);
				}
				statement.AddReference(remainingSize);
				statement.AddReference(VariantOrPointerToNativeIndirect(ActualValues[2], 0u, false));
				statement.AddReference(VariantOrPointerToNativeIndirect(ActualValues[0], 0u, false));
				instructionCompilerStatementList.Add(statement);
				// The position is increased in place by remainingSize, as that value stands once
				// the deserialize statement has run.
				statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.ADD);
				statement.Types = new TypeClass[1] { TypeClass.UDINT };
				statement.AddReference(ActualValues[1]);
				statement.AddReference(ActualValues[1]);
				statement.AddReference(remainingSize);
				instructionCompilerStatementList.Add(statement);
			}
			// Reference inequality means a converted UDINT temp was used, so its value is moved
			// back into the original operand type; the bounds-check jump bypasses this step.
			if (originalPosition != ActualValues[1])
			{
				GenerateMC7pToMoveData(instructionCompilerStatementList, originalPosition, ActualValues[1], (originalPosition.Operand as IOperand).Type.TypeClass, (ActualValues[1].Operand as IOperand).Type.TypeClass, false, false);
			}
			// Single exit point for both the skipped and the completed path.
			statement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.LABEL);
			statement.AddReference(endLabel);
			instructionCompilerStatementList.Add(statement);
		}
	}
}

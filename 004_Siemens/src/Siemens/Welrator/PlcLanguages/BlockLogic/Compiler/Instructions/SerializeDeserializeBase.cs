/*
 * Generates an MC7+ statement sequence that serializes a variable into a byte array or
 * deserializes it back, and chooses whether such a sequence is used at all.
 * GenerateSerializeDeserializeSequence emits its steps in a fixed order. It first emits an
 * optional EN guard jump, then converts the size operand to DInt if needed and emits a bounds
 * check on the array. Next it adapts the references and moves the data through the simple-type or
 * complex-type helper. It then writes back the size and start offset and ends with a target label.
 * The constants SourceValue through DestSize index the instruction's ActualValues, which the
 * sequence and GetTypeOfCodeGeneration both read.
 */
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Impl;
using Siemens.Welrator.Lang.FLDiagram.Compiler.TypeConverters.Interface;
using Siemens.Welrator.Lang.FLDiagram.DOL.PlusGenerator;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Util;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagramCompiler;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagramCompiler.TypeConverter;
using Siemens.Welrator.PlcLanguages.BlockLogic.FLDiagramCompiler.TypeConverter.Interface;
using Siemens.Welrator.PlcLanguages.PLInterface;
using System;
using System.Collections.Generic;
using Siemens.Welrator.Lang.CodeGenPlus.DOL.Expand;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockInterface.MemoryLayout.MemberInternal;
using Siemens.Welrator.PlcLanguages.PLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// Base class for serialize and deserialize instructions.
	/// </summary>
	internal abstract class SerializeDeserializeBase : BaseInstruction
	{
		/// <summary>
		/// Indices into ActualValues: the source value, the start offset inside the array, the
		/// array itself and the size operand, in that order.
		/// </summary>
		protected const int SourceValue = 0;
		protected const int DestStartOffset = 1;
		protected const int DestArray = 2;
		protected const int DestSize = 3;

		/// <summary>
		/// Constructor.
		/// </summary>
		/// <param name="dependency">Instruction dependencies.</param>
		internal SerializeDeserializeBase(BaseInstructionDependency dependency) : base(dependency)
		{
		}

		/// <summary>
		/// Helper method to generate statements sequence that is an exact equivalent of given instruction.
		/// </summary>
		/// <param name="instructionCompilerStatementList">Instruction compiler statement list.</param>
		/// <param name="unserializedVariableRef">Unserialized variable reference.</param>
		/// <param name="serializedArrayRef">Serialized array reference.</param>
		/// <param name="isSerialize">Value indicating whether we serialize (<c>true</c>) or deserialize (<c>false</c>).</param>
		protected void GenerateSerializeDeserializeSequence(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference unserializedVariableRef, IReference serializedArrayRef, bool isSerialize)
		{
			IInstructionCompilerStatement compilerStatement;
			// This fresh temp label is the jump target of the EN guard and is also passed to the
			// size check. The TargetLabel emitted last defines it, so any jump to it skips the
			// move and the write-back.
			IReference dropResultRef = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());
		
			// With EN generated, a negated conditional GoTrueJump to dropResultRef comes first, so
			// a false EN leaves the sequence without moving data.
			if (GenerateEn)
			{
				compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.GoTrueJump);
				compilerStatement.Cond = true;
				compilerStatement.Negated = true;
				compilerStatement.AddReference(dropResultRef);
				instructionCompilerStatementList.Add(compilerStatement);
			}

			// Link refs
			IReference serializedArrayStartOffsetRef = new InstructionCompilerReference(ActualValues[DestStartOffset], false);
			// The size operand is read here and written at the end, so the original reference is
			// kept for the write-back.
			IReference serializedArrayVariableSizeBitRef = new InstructionCompilerReference(ActualValues[DestSize], false);
			// The "Last" reference always points at the current form of the size: the original
			// operand, or the DInt temp after conversion.
			IReference serializedArrayVariableSizeBitRefLast = serializedArrayVariableSizeBitRef;

			// serializedArrayVariableSizeBitRef may need conversion to DInt (if it's not standard)
			bool requires32BitConversion = ImplicitConvertHelper.NeedsInputConversion((IOperand)serializedArrayVariableSizeBitRefLast.Operand, TypeClass.Int32);
			// If the size operand is not already usable as Int32, a DInt temp with the same UId
			// takes its place and an input conversion is emitted. The same flag decides at the end
			// whether the result is converted back.
			if (requires32BitConversion)
			{
				IReference conversionRef = CompilerTempIdentProvider.GetTempRef(serializedArrayVariableSizeBitRefLast.UId, GetSplType(0, TypeClass.Int32, "DInt"), false);
				conversionRef.UId = serializedArrayVariableSizeBitRefLast.UId;
				IConvertInfo convertInfo;
				ImplicitConvertHelper.GenerateImplicitInputConvert(instructionCompilerStatementList, GenerateEn, EnIdent, GenerateEno, EnoIdent, serializedArrayVariableSizeBitRef, conversionRef, TypeClass.Int32, out convertInfo, conversionRef.UId);
				serializedArrayVariableSizeBitRefLast = conversionRef;
			}

			// This flag is true when the unserialized operand needs its runtime ID worked out by
			// emitted code instead of a compile-time constant. It changes both the size check and
			// the complex move.
			IStringRidHandler stringRidHandler = new StringRidHandler(CompilerTempIdentProvider);
			var isUnknownStringNecessary = stringRidHandler.IsSequenceForRidCalculationNeeded(unserializedVariableRef.Operand as IOperand);

			// The error code depends on the direction. It goes to the size check together with the
			// fixed constant 33666UL.
			var errorCode = isSerialize
				? ErrorCodesSerializeDeserialize.COD_SERIALIZE_UNSERIALZABLE
				: ErrorCodesSerializeDeserialize.COD_DESERIALIZE_UNSERIALZABLE;

			// Generate MC7+ check if Serialized Array is large enough
			GenerateMC7pToCheckSize(instructionCompilerStatementList, serializedArrayRef, unserializedVariableRef,
				serializedArrayStartOffsetRef, serializedArrayVariableSizeBitRefLast, dropResultRef, out var valueStartOffsetRef,
				out var valueSizeBitOffsetRef, out var valueSizeByteOffsetRef, 33666UL, (ulong)errorCode,
				isUnknownStringNecessary);

			// Both references are passed by ref and may be replaced here. Every move below
			// therefore uses the adapted references, not the parameters as received.
			AdaptArrayAndVariableRefs(instructionCompilerStatementList, ref serializedArrayRef, ref unserializedVariableRef, serializedArrayVariableSizeBitRefLast);

			// Only the operand's type is used from this access info, to choose between the simple
			// and the complex move.
			var variableToBeMovedOpeInfo = new ActualAccessInfo { Operand = unserializedVariableRef.Operand as IOperand };

			// Handle the move part for both types variables (simple and complex types)
			bool isVariableType = variableToBeMovedOpeInfo.Type.IsSimpleType();


			// For simple types, serializing passes the array as destination and the variable as
			// source, and deserializing swaps them. The start offset from the size check is passed
			// as the helper's variableSizeRef.
			if (isVariableType)
			{
				if (isSerialize)
				{
					GenerateMC7pToMoveSimpleData(instructionCompilerStatementList, valueStartOffsetRef, serializedArrayRef, unserializedVariableRef, true);
				}
				else
				{
					GenerateMC7pToMoveSimpleData(instructionCompilerStatementList, valueStartOffsetRef, unserializedVariableRef, serializedArrayRef, false);
				}
			}
			else
			{
				IReference ridRef;
				// For an operand that needs a runtime-computed ID, StTempToBlockVar stores the ID
				// constant into a UInt32 native temp at the byte offset from the size check.
				// Otherwise the ID is a UDiscrete constant built from the operand's map id.
				if (isUnknownStringNecessary)
				{
					var mapid = stringRidHandler.GetRidConstantForOperand(unserializedVariableRef.Operand as IOperand);
					var ridConstantOperand = CompilerTempIdentProvider.CreateTempConstant(mapid, TypeClass.UInt32);
					ridRef = CompilerTempIdentProvider.GetNativeRef(unserializedVariableRef.UId, TypeClass.UInt32);
					compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.StTempToBlockVar);
					compilerStatement.Types = new[] { TypeClass.UInt32 };
					compilerStatement.AddReference(ridRef);
					compilerStatement.AddReference(new InstructionCompilerReference(unserializedVariableRef.UId, ridConstantOperand));
					compilerStatement.AddReference(valueSizeByteOffsetRef);
					instructionCompilerStatementList.Add(compilerStatement);
				}
				else
				{
					// Create MC7+ reference with ridRef
					ridRef = new InstructionCompilerReference(unserializedVariableRef.UId,
						CreateTempConstantForNumber(GetOperandMapIdForMoveStruct(variableToBeMovedOpeInfo.Operand), TypeClass.UDiscrete));
				}

				// Destination and source are swapped by direction exactly as in the simple-type
				// branch.
				if (isSerialize)
				{
					GenerateMC7pToMoveComplexData(instructionCompilerStatementList, ridRef, serializedArrayRef, unserializedVariableRef, isUnknownStringNecessary, true);
				}
				else
				{
					GenerateMC7pToMoveComplexData(instructionCompilerStatementList, ridRef, unserializedVariableRef, serializedArrayRef, isUnknownStringNecessary, false);
				}
			}

			
			// When the size was converted to DInt, the bit size computed by the check is converted
			// back into the size operand's own type. Otherwise IncTempIdent on UInt32 combines the
			// size operand with that bit size directly.
			if (requires32BitConversion)
			{
				TypeClass typeClass = ((IOperand)ActualValues[DestSize].Operand).Type.TypeClass;

				// This will generate a conversion from the output value of the complex conversion (which is a DInt) to the ActualValues[DestSize].Operand type (which is either SInt, Int or DInt)
				IConvertInfo convertInfo;
				ImplicitConvertHelper.GenerateImplicitInputConvert(instructionCompilerStatementList, GenerateEn, EnIdent, GenerateEno,
					EnoIdent, valueSizeBitOffsetRef, serializedArrayVariableSizeBitRef, typeClass, out convertInfo, valueSizeBitOffsetRef.UId);
			}
			else
			{
				compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IncTempIdent);
				compilerStatement.Types = new[] { TypeClass.UInt32 };
				compilerStatement.AddReference(serializedArrayVariableSizeBitRef);
				compilerStatement.AddReference(valueSizeBitOffsetRef);
				instructionCompilerStatementList.Add(compilerStatement);
			}

			// The start offset operand is updated with a UInt16 IncTempIdent, using a zero
			// constant that shares the offset's UId.
			compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.IncTempIdent);
			compilerStatement.Types = new[] { TypeClass.UInt16 };
			compilerStatement.AddReference(serializedArrayStartOffsetRef);
			compilerStatement.AddReference(new InstructionCompilerReference(serializedArrayStartOffsetRef.UId,
														   CompilerTempIdentProvider.CreateTempConstant(0U, TypeClass.UInt16)));
			instructionCompilerStatementList.Add(compilerStatement);

			// This defines the label that the EN guard and the size check jump to, so it must be
			// the last statement of the sequence.
			compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.TargetLabel);
			compilerStatement.AddReference(dropResultRef);
			instructionCompilerStatementList.Add(compilerStatement);
		}

		#region Overrides of BaseInstruction

		/// <summary>
		/// Both the source and the destination array must be IOperand values. A missing value, or
		/// one of another kind, becomes null through "as" and throws InstructionCompilerException.
		/// When ICCompileHelper accepts the pair, the instruction is built as an
		/// InstructionSequence; otherwise the base class decides.
		/// </summary>
		protected override TypeOfCodeGeneration GetTypeOfCodeGeneration(IInstructionTemplates instructionTemplates, string typeOfCompiler, IInstruction instruction)
		{
			IOperand srcOperand = ActualValues[SourceValue]?.Operand as IOperand;
			IOperand dstOperand = ActualValues[DestArray]?.Operand as IOperand;

			if (srcOperand == null)
			{
				throw new InstructionCompilerException("Src Operand of the Instruction is Null!");
			}
			if (dstOperand == null)
			{
				throw new InstructionCompilerException("Dest Operand of the Instruction is Null!");
			}
			if (ICCompileHelper.IsSerializeDeserializeSupportingSequence(instruction, srcOperand, dstOperand))
			{
				return TypeOfCodeGeneration.InstructionSequence;
			}

			return base.GetTypeOfCodeGeneration(instructionTemplates, typeOfCompiler, instruction);
		}

		#endregion

		#region private helper methods

		/// <summary>
		/// Insert necessary statements to move start & end marker of a variable into variable size and start & end offset statements in serializedArrayRef.
		/// </summary>
		/// <param name="instructionCompilerStatementList">Instruction compiler statement list.</param>
		/// <param name="variableSizeRef">Stores the variable size that should write into the serializedArray.</param>
		/// <param name="destRef">MC7+ target reference (will be SerializedVariableSize or SerializedArray).</param>
		/// <param name="srcRef">MC7+ source reference (will be SerializedArray or VariableSize).</param>
		/// <param name="isSerialize">Serialize or deserialize.</param>
		private void GenerateMC7pToMoveSimpleData(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference variableSizeRef, IReference destRef, IReference srcRef, bool isSerialize)
		{
			// Destination must be Variable Size (=1), Src must be Variable Size (=4)
			ulong movedBytes = isSerialize ? (ulong)4 : 1;

			// Only Bool takes the dedicated move. The variable side is checked, which is the
			// source when serializing and the destination when deserializing.
			bool needsByteTypeMove = false;
			if (isSerialize)
			{
				if ((srcRef.Operand as IOperand).Type.TypeClass == TypeClass.Bool)
				{
					needsByteTypeMove = true;
				}
			}
			else
			{
				if ((destRef.Operand as IOperand).Type.TypeClass == TypeClass.Bool)
				{
					needsByteTypeMove = true;
				}
			}

			IInstructionCompilerStatement compilerStatement;

			// Bool moves use MoveAASBool or MoveBoolAAS with only destination and source: no
			// byte-count constant and no type.
			if (needsByteTypeMove)
			{
				if (isSerialize)
				{
					compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveAASBool);
				}
				else
				{
					compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveBoolAAS);
				}
				compilerStatement.AddReference(destRef);
				compilerStatement.AddReference(srcRef);
				instructionCompilerStatementList.Add(compilerStatement);
			}
			else
			{
				// The move type comes from the byte value of variableSizeRef when it is a
				// constant. For example, 2 gives UInt16; a non-constant reference gives 0, which
				// maps to Undefined.
				IConstant value = variableSizeRef.Operand as IConstant;

				int intValue = value == null ? 0 : value.ConstantValue.ByteValue;

				TypeClass destTypeClass = ByteSizeToType(intValue);


				// The typed move takes three references in order: the byte constant (4 when
				// serializing, 1 when deserializing), then destination, then source.
				compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveSourceToDestTyped);

				compilerStatement.Types = new[] { destTypeClass };
				compilerStatement.AddReference(new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempConstant(movedBytes, TypeClass.Byte)));
				compilerStatement.AddReference(destRef);
				compilerStatement.AddReference(srcRef);
				instructionCompilerStatementList.Add(compilerStatement);
			}
		}

		/// <summary>
		/// Insert necessary statements to move data of a variable into serializedArrayRef.
		/// </summary>
		/// <param name="instructionCompilerStatementList">Instruction compiler statement list.</param>
		/// <param name="ridRef">MC7+ variable down cast type constant.</param>
		/// <param name="destRef">MC7+ target reference (will be SerializedVariableSize or SerializedArray).</param>
		/// <param name="srcRef">MC7+ source reference (will be SerializedArray or VariableSize).</param>
		/// <param name="isUnknownString">Determines if the string definition is not available</param>
		/// <param name="isSerialize">Serialize or deserialize.</param>
		private void GenerateMC7pToMoveComplexData(IList<IInstructionCompilerStatement> instructionCompilerStatementList, IReference ridRef, IReference destRef, IReference srcRef, bool isUnknownString, bool isSerialize)
		{
			IInstructionCompilerStatement compilerStatement;
			// Destination must be Variable Size (=1), Src must be Variable Size (=4)
			ulong movedBytes = isSerialize ? (ulong)sizeof(uint) : 1;

			// An operand that needs a runtime-computed ID first has its length computed at run
			// time, then gets a FormatString with ridRef. After that comes a dynamic-offset
			// complex move, with Write set only when deserializing. A known type uses one
			// MoveComplexTypeToComplexType carrying ridRef.
			if (isUnknownString)
			{
				IReference dynamicOffsetValue;
				// The variable side is the source when serializing and the destination when
				// deserializing. The length and the format string are taken from it.
				IReference operandRef = isSerialize ? srcRef : destRef;

				GenerateMC7pToGetStringLength(instructionCompilerStatementList, operandRef, out dynamicOffsetValue);

				compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.FormatString);
				compilerStatement.AddReference(operandRef);
				compilerStatement.AddReference(ridRef);
				instructionCompilerStatementList.Add(compilerStatement);

				compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveComplexTypeToComplexTypeDynOff);

				compilerStatement.Write = !isSerialize;

				compilerStatement.Types = new[] { TypeClass.UDiscrete };
				compilerStatement.AddReference(new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempConstant(movedBytes, TypeClass.Byte)));
				compilerStatement.AddReference(dynamicOffsetValue);
				compilerStatement.AddReference(destRef);
				compilerStatement.AddReference(srcRef);
				instructionCompilerStatementList.Add(compilerStatement);
			}
			else
			{
				compilerStatement = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOperator.MoveComplexTypeToComplexType);
				compilerStatement.AddReference(new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempConstant(movedBytes, TypeClass.Byte)));
				compilerStatement.AddReference(ridRef);
				compilerStatement.AddReference(destRef);
				compilerStatement.AddReference(srcRef);
				instructionCompilerStatementList.Add(compilerStatement);
			}
		}

		/// <summary>
		/// Gets the type class for a given byte size
		/// </summary>
		/// <param name="byteSize">The byter size</param>
		/// <returns>The type class</returns>
		private static TypeClass ByteSizeToType(int byteSize)
		{
			// Only the sizes 1, 2, 4 and 8 map to a concrete type class (Byte, UInt16, UInt32,
			// LInt). Every other value, including 0, returns Undefined.
			switch (byteSize)
			{
				case 1:
					return TypeClass.Byte;
				case 2:
					return TypeClass.UInt16;
				case 4:
					return TypeClass.UInt32;
				case 8:
					return TypeClass.LInt;
				default:
					return TypeClass.Undefined;
			}
		}

		#endregion
	}
}

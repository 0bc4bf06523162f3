/*
 * Emits MC7plus statements that run an SRCHK_DA search from the first parameter into a destination
 * derived from the second parameter. The destination must be an interface access, and the member
 * kind decides the path. In the check path the pointer comes from the caller: in-out members in L,
 * or array-info members that are not in-out. That pointer is normalised, and a zero value skips
 * the search. In the build path the code constructs the pointer itself with MOVE_PI and MOVE_RID,
 * from the member's byte length, offset and RID. A negated conditional jump and a closing label
 * bracket the single SRCHK_DA statement.
 */
#region Using Directives
using System;
using System.Collections.Generic;
using PlusOp = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.Public.BlockInterface;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
#endregion

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	/// <summary>
	/// This class generates commands for compilation of Variant_Get_D
	/// </summary>
	internal class Variant_Get_D : VariantInstruction
	{
		/// <summary>
		/// Initializes a new instance of the <see cref="Variant_Get_D"/> class.
		/// </summary>
		/// <param name="dependency">The Dependency</param>
		internal Variant_Get_D(BaseInstructionDependency dependency)
            : base(dependency)
		{
		}

		/// <summary>
		/// Does the actual generation of the statements for an MC7P device.
		/// </summary>
		/// <param name="instructionCompilerStatementList">the list, which contains all commands for the compilation</param>
		protected override void GenerateMC7p(IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			IInstructionCompilerStatement icarus = null;
			// Set for in-out members and for array-info members. Those destinations already carry
			// a pointer that is checked at runtime, instead of being built here.
			bool needCheck = false;
			IMember localInterfaceByte = null;

			IReference destinationRef = ActualValues[1];
			// Any operand that is not an interface access ends in the "Unsupported Access"
			// exception.
			IInterfaceAccess ia = destinationRef.Operand as IInterfaceAccess;
			if (ia != null)
			{
				localInterfaceByte = ia.GetMember();
				// In-out members are accepted only in location L; any other location throws
				// "Unsupported Slot".
				if (localInterfaceByte.ParameterAccess == ParameterAccess.InputOutput)
				{
					if (localInterfaceByte.Location == Lang.CodeGenPlus.DOLExternal.MC7plus.Location.L)
					{
						needCheck = true;
						// An in-out member that is not array-info gets a SLOTSTORAGE temp pointer
						// at the member's slot number; an in-out array-info member keeps its
						// original reference.
						if(localInterfaceByte.TypeData.OperandType != TypeClass.ARRAYINFO)
						{
							destinationRef = CompilerTempIdentProvider.GetTempPtrRef(destinationRef.UId, OperandScope.SLOTSTORAGE, localInterfaceByte.MemoryLayout.Member.SlotNumber);
                        }
					}
					else
					{
						throw new NotSupportedException("Unsupported Slot");
					}
				}
				else if(localInterfaceByte.TypeData.OperandType != TypeClass.ARRAYINFO)
				{
					// A member that is neither in-out nor array-info gets a STORAGE temp pointer
					// with slot -1, and needCheck stays false, so the pointer is built below.
					destinationRef = CompilerTempIdentProvider.GetTempPtrRef(destinationRef.UId, OperandScope.STORAGE, -1);
				}
				else
				{
					needCheck = true;
					// An array-info member that is not in-out uses its slot number in STORAGE
					// scope and goes through the runtime null check.
					destinationRef = CompilerTempIdentProvider.GetTempPtrRef(destinationRef.UId, OperandScope.STORAGE, localInterfaceByte.MemoryLayout.Member.SlotNumber);
				}
			}
			else
			{
				throw new NotSupportedException("Unsupported Access");
			}

			// UDINT temp shared by both paths: MOVE_PTR fills it in the check path, CALC fills it
			// in the build path, and SRCHK_DA writes its result into it.
			IReference tempeNativeResult = CompilerTempIdentProvider.GetNativeRef(destinationRef.UId, TypeClass.UDINT);

			if (needCheck)
			{
				// first we have to get the "real" pointer from the argument pointer since it points to
				// a PV formatted pointer, which we have to normalize first
				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.MOVE_PTR);
				icarus.AddReference(tempeNativeResult);
				icarus.AddReference(destinationRef);
				instructionCompilerStatementList.Add(icarus);

				// MOVE_D copies the pointer value into a UDINT temp so it can be compared with
				// zero below.
				IReference destinationPointRef = CompilerTempIdentProvider.GetNativeRef(destinationRef.UId, TypeClass.UDINT);
				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.MOVE_D);
				icarus.AddReference(destinationPointRef);
				icarus.AddReference(destinationRef);
				instructionCompilerStatementList.Add(icarus);

				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.CAR_R);
				icarus.AddReference(destinationRef);
				instructionCompilerStatementList.Add(icarus);

				// the content of the pointer has to be checked if it is zero, if so we have to skip the
				// following search since this would cause an error
				IConstant tempConNull = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.UDINT);
				// NotEqual against 0 makes the condition true only for a non-null pointer. The
				// negated jump at the end therefore bypasses SRCHK_DA when the pointer is zero.
				IReference nullReference = new InstructionCompilerReference(destinationPointRef.UId, tempConNull);
				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.CMP_C);
				icarus.Condition = Condition.NotEqual;
				icarus.Types = new[] { TypeClass.UDINT };
				icarus.AddReference(destinationPointRef);
				icarus.AddReference(nullReference);
				instructionCompilerStatementList.Add(icarus);
			}
			else
			{
				// Byte length is BitSize / 8 with integer division: a BitSize of 96 gives 12, and
				// 100 would also give 12.
				IConstant tempConstLength = CompilerTempIdentProvider.CreateTempConstant((ulong)(localInterfaceByte.MemoryLayout.Member.BitSize / 8), TypeClass.UDINT);
				IReference constLengthRef = new InstructionCompilerReference(destinationRef.UId, tempConstLength);
				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.CALC);
				icarus.Types = new[] { TypeClass.UDINT };
				icarus.Eno = true;
				icarus.AddReference(tempeNativeResult);
				icarus.AddReference(constLengthRef);
				instructionCompilerStatementList.Add(icarus);

				// This branch is reached only for members that are not in-out, or for array-info
				// members; local storage (location L) is required here, otherwise it throws.
				if (localInterfaceByte.Location != Lang.CodeGenPlus.DOLExternal.MC7plus.Location.L)
				{
					throw new NotSupportedException("Access has to be local");
				}

				// test if array if external or internal, access it with the correct arearw
				byte arearw = localInterfaceByte.MemberView.TypeData.IsSymbolicAccessBlock ? (byte)142 : (byte)134;
				IConstant tempeConClassify = CompilerTempIdentProvider.CreateTempConstant(0, TypeClass.BYTE);
				IReference areaClassifyRef = new InstructionCompilerReference(destinationRef.UId, tempeConClassify);
				IConstant tempeConArearw = CompilerTempIdentProvider.CreateTempConstant(arearw, TypeClass.CHAR);
				IReference areaRwRef = new InstructionCompilerReference(destinationRef.UId, tempeConArearw);
				IConstant tempeAbsoluteOffSet = CompilerTempIdentProvider.CreateTempConstant(localInterfaceByte.MemoryLayout.Member.AbsoluteOffset, TypeClass.UDINT);
				IReference absoluteOffsetRef = new InstructionCompilerReference(destinationRef.UId, tempeAbsoluteOffSet);
				// MOVE_PI writes the pointer into destinationRef from four parts: area
				// classification 0, the area value, the member's absolute offset and the temp
				// result.
				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.MOVE_PI);
				icarus.Write = true;
				icarus.AddReference(destinationRef);
				icarus.AddReference(areaClassifyRef);
				icarus.AddReference(areaRwRef);
				icarus.AddReference(absoluteOffsetRef);
				icarus.AddReference(tempeNativeResult);
				instructionCompilerStatementList.Add(icarus);

				// The member type's current RID is stamped into the built pointer before CAR_R is
				// applied to it.
				IConstant tempeRIDurn = CompilerTempIdentProvider.CreateTempConstant((uint)(localInterfaceByte.TypeData.GetCurrentRId()), TypeClass.UDINT);
				IReference tempeRIDRef = new InstructionCompilerReference(destinationRef.UId, tempeRIDurn);
				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.MOVE_RID);
				icarus.AddReference(destinationRef);
				icarus.AddReference(tempeRIDRef);
				instructionCompilerStatementList.Add(icarus);

				icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.CAR_R);
				icarus.AddReference(destinationRef);
				instructionCompilerStatementList.Add(icarus);
			}

			IReference jumpRef = new InstructionCompilerReference(0, CompilerTempIdentProvider.CreateTempLabel());
			// Negated conditional jump to the closing label; it consumes the condition left by the
			// preceding statements.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.JMP);
			icarus.Cond = true;
			icarus.Negated = true;
			icarus.AddReference(jumpRef);
			instructionCompilerStatementList.Add(icarus);

			// SRCHK_DA on DWORD with ENO and write flags. Both pointers are passed as native
			// indirect references at offset 0.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.SRCHK_DA);
			icarus.Types = new[] { TypeClass.DWORD };
			icarus.Eno = true;
			icarus.Write = true;
			icarus.AddReference(tempeNativeResult);
			icarus.AddReference(VariantOrPointerToNativeIndirect(destinationRef, 0, false));
			icarus.AddReference(VariantOrPointerToNativeIndirect(ActualValues[0], 0, false));
			instructionCompilerStatementList.Add(icarus);

			// Target of the jump above, so a skipped search continues here.
			icarus = PlusStatementsGenerator.CreateInstructionCompilerStatement(PlusOp.LABEL);
			icarus.AddReference(jumpRef);
			instructionCompilerStatementList.Add(icarus);
		}
	}
}

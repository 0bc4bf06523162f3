namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
	using System;
	using System.Collections.Generic;
	using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
	using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
	using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

	/// <summary>
	/// Compiler-instruction of "instanced" Throw
	/// </summary>
	internal class Throw : BaseInstruction
	{
		/// <summary>
		/// Initializes a new instance of the Throw class
		/// </summary>
		/// <param name="dependency">Instruction dependency</param>
		internal Throw(BaseInstructionDependency dependency)
			: base(dependency)
		{
		}
		
		/// <summary>
		/// THROW never yields a meaningful ENO, so none is wired.
		/// </summary>
		internal override bool IsENORelevant
		{
			get { return false; }
		}

		/// <summary>Returns a numeric value depending on the SoftwareType of an Operand for the firstOperand of the THROW statement</summary>
		/// <param name="swType">SoftwareType of the operand</param>
		/// <returns>Numeric value depending on the SoftwareType of an Operand</returns>
		private byte GetWidthFromOperandSoftwareType(TypeClass swType)
		{
			// Returns a width code, not a byte count. For example, DINT gives 3 and LINT gives 4.
			// 0xFF marks a type that THROW rejects.
			switch (swType)
			{
				case TypeClass.BOOL:
					return 0;
				case TypeClass.BYTE:
				case TypeClass.CHAR:
				case TypeClass.PREF:
				case TypeClass.USINT:
				case TypeClass.SINT:
				case TypeClass.TRANSIT:
					return 1;
				case TypeClass.WORD:
				case TypeClass.INT:
				case TypeClass.UINT:
				case TypeClass.CALLREF:
				case TypeClass.WCHAR:
				case TypeClass.DATE:
					return 2;
				case TypeClass.DWORD:
				case TypeClass.DINT:
				case TypeClass.REAL:
				case TypeClass.UDINT:
				case TypeClass.TIME32:
					return 3;
				case TypeClass.LREAL:
				case TypeClass.ULINT:
				case TypeClass.LINT:
				case TypeClass.LWORD:
				case TypeClass.AREF:
					return 4;
				case TypeClass.LTIME:
					return 5;
				case TypeClass.DATE_AND_TIME:
					return 7;
				case TypeClass.STRING:
					return 8;
				case TypeClass.WSTRING:
					return 9;
				case TypeClass.STRUCT:
					return 10;
				// Any type not listed, such as TIME, maps to 0xFF, and GenerateMC7p then emits
				// nothing.
				default:
					return 0xFF;
			}
		}

		/// <summary>
		/// Instruction specific MC7+ compilation
		/// </summary>
		/// <param name="instructionCompilerStatementList">MC7p statement list</param>
		protected override void GenerateMC7p(
			IList<IInstructionCompilerStatement> instructionCompilerStatementList)
		{
			// ====== generate:
			// LAR1 P#Exception -> First To-Operand
			// MOVE 0 -> ProgError -> First To-Operand
			// MOVE #WIDTH -> EPID.ADD2 -> First To-Operand
			// LAR1 P#Result -> Second To-Operand
			// Exit
			// ====== end

			IInstructionCompilerStatement throwIS = PlusStatementsGenerator.CreateInstructionCompilerStatement(
				PlusOperator.THROW);
			// The exception operand is followed by a BYTE constant 0 that shares its UId, which is
			// the MOVE 0 -> ProgError step.
			throwIS.AddReference(this.ActualValues[0]);
			throwIS.AddReference(new InstructionCompilerReference(
				this.ActualValues[0].UId,
				CreateTempConstantForNumber(0, TypeClass.BYTE)));

			ISplSwType firstOperandSplType;
			IIdent firstOperand = this.ActualValues[1].Operand;
			// If the second actual is not a plain operand, the method returns and THROW is never
			// added to the list.
			if (firstOperand is IOperand)
			{
				IOperand firstOp = (IOperand)firstOperand;
				firstOperandSplType = firstOp.Type;
			}
			else
			{
				// not allowed operand
				return;
			}

			// calculate the width value depending on the type of the first operand
			byte width = GetWidthFromOperandSoftwareType(firstOperandSplType.TypeClass);

			// Operand type is not allowed for THROW.
			if (width == 0xFF)
			{
				// An unsupported type also drops the whole statement without any error being
				// raised.
				return;
			}

			// The width constant reuses the result operand's UId, so it takes that operand's
			// position in the reference mapping.
			throwIS.AddReference(new InstructionCompilerReference(this.ActualValues[1].UId, CreateTempConstantForNumber(width, TypeClass.BYTE)));
			throwIS.AddReference(this.ActualValues[1]);
			throwIS.Cond = this.GenerateEn;
			instructionCompilerStatementList.Add(throwIS);
		}
	}
}

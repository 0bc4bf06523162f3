/*
 * Maps register, pointer and slot requests onto native idents from the ident factory, builds
 * constants, and emits statements into the statement compiler for each source statement. Registers
 * map to fixed slots: in Location.Net with TLGlobal scope, AR 1 and 2 use slots 0 and 1 and ACCU 1
 * to 4 use slots 2 to 5. DB/DI registers use Mc7Api Ptr slots 0 and 1. Idents from the slot and
 * pointer getters that can be NonAssignable, and indirect idents, go into the block's
 * IdentReleaseList. Fixed register idents from GetACCU, GetAR, GetDB_REG, GetDI_REG, GetDB_DI_Reg
 * and GetSystemPtr are not added.
 */
using System;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.Lang.DOL.TypeSystem;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.DebugInfo;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Factory;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic._Implementation.PlusSequence;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.Lang.Platform.DOLExternal.ConstantValueHandling;
using Siemens.Welrator.Lang.CrossReference.DOLExternal;
using Siemens.Welrator.Lang.BlockInterface.DOLExternal;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence/*Dir0*/
{
	/* DIR0 A10 (Dir0,D10,A10,) */
	internal partial class PlusSequence /*F("Bitmap:stl_gr.bmp","stl_gr.bmp","(STL) PlusSequence");*/
	{
		/* REGION with INTERFACE: PUBLIC */
		/* REGION with TYPE: FUNCTION */
		/* FUNCTION */ public INativeIdent GetACCU(int Number)
		{
			// ACCU numbers 1 to 4 map to TLGlobal slots 2 to 5, after the two AR slots; for
			// example GetACCU(3) yields slot 4. Any other number returns null rather than
			// throwing, so callers must check.
			if (Number >= 1 && Number <= 4)
				return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Net, OperandScope.TLGlobal, Number + 1);
			return null;
		}
		/* FUNCTION */ public INativeIdent GetAR(int Number)
		{
			// AR 1 uses slot 0 and AR 2 slot 1, the same slots GetACCU skips; other numbers return
			// null.
			switch (Number)
			{
				case 1:
					return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Net, OperandScope.TLGlobal, 0);
				case 2:
					return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Net, OperandScope.TLGlobal, 1);
				default:
					return null;
			}
		}
		/* FUNCTION */ public INativeIdent GetAR(AwlAccess OperandAccess)
		{
			// Slot and indirect access through AR1 both resolve to slot 0, and through AR2 to slot
			// 1, so this matches GetAR(1) and GetAR(2). Any other access mode returns null.
			switch (OperandAccess)
			{
				case AwlAccess.SlotAR1:
				case AwlAccess.IndAR1:
					return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Net, OperandScope.TLGlobal, 0);
				case AwlAccess.SlotAR2:
				case AwlAccess.IndAR2:
					return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Net, OperandScope.TLGlobal, 1);
				default:
					return null;
			}
		}
		/* FUNCTION */ public INativeIdent GetDB_REG()
		{
			// Same ident as GetDB_DI_Reg(OperandRange.GlobalDataBlock); GetDI_REG below matches
			// the InstanceDataBlock case.
			return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Mc7Api, OperandScope.Ptr, 0);
		}
		/* FUNCTION */ public INativeIdent GetDI_REG()
		{
			return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Mc7Api, OperandScope.Ptr, 1);
		}
		/* FUNCTION */ public IConstant GetConstant(TypeClass Type, long LWordConst)
		{
			// The signed value is cast to ulong bit for bit, so -1 is stored with all 64 bits set.
			// The constant is created with no parent, an empty name and
			// FormatFlags.CreateStorageNo.
			IInitInfo initInfo = this.m_IdentManager.CreateInitInfo();
			initInfo.Value64 = ((ulong)LWordConst);
			initInfo.DataType = Type;
			initInfo.ConstantFormat = Format.LWord;
			var constant = this.m_IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.CreateStorageNo);
			return constant;
		}
		/* FUNCTION */ public IConstant GetDoubleConstant(TypeClass Type, double doubleConst)
		{
			// Same construction as GetConstant, but the value goes into LRealVal with the LReal
			// format instead of Value64.
			var initInfo = this.m_IdentManager.CreateInitInfo();
			initInfo.LRealVal = doubleConst;
			initInfo.DataType = Type;
			initInfo.ConstantFormat = Format.LReal;
			var constant = this.m_IdentManager.IdentFactory.CreateConstant(null, string.Empty, initInfo, FormatFlags.CreateStorageNo);
			return constant;

		}
		/* FUNCTION */ public INativeIdent GetSystemPtr(OperandRange pointerArea)
		{
			int ptrNo;
			// Seven operand ranges map to TopLevel pointer numbers 0 to 6 in case order, for
			// example BlockData gives 3. Any other range returns null before an ident is created.
			switch (pointerArea)
			{
				case OperandRange.SystemDataBlock:
					ptrNo = 0;
					break;
				case OperandRange.Standard:
					ptrNo = 1;
					break;
				case OperandRange.SystemMemory:
					ptrNo = 2;
					break;
				case OperandRange.BlockData:
					ptrNo = 3;
					break;
				case OperandRange.SystemDataBlockOrFBD:
					ptrNo = 4;
					break;
				case OperandRange.TempOfFBDStepLoop:
					ptrNo = 5;
					break;
				case OperandRange.GivenFBDStepLoopTemp:
					ptrNo = 6;
					break;
				default:
					return null;
			}
			return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Mc7Api, OperandScope.TopLevel, ptrNo);
		}
		/* FUNCTION */ public INativeIdent GetLocalSlot(Location location)
		{
			// Mc7Api and Unresolved are rejected before the factory is called. Unlike the overload
			// taking a slot number, no slot is given, so the factory chooses it.
			if (location == Location.Mc7Api || location == Location.Unresolved)
				return null;
			var nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(location, OperandScope.Temporary);
			// A NonAssignable ident is returned as null and is not added to the release list.
			if (nativeIdent.IdentState == IdentStates.NonAssignable)
				return null;
			m_StlBlockInformation.IdentReleaseList.Add(nativeIdent);
			return nativeIdent;
		}
		/* FUNCTION */ public INativeIdent GetGlobalSlot(Location location, int slotNumber)
		{
			if (location == Location.Mc7Api || location == Location.Unresolved)
				return null;
			// Same checks as the Location-only GetLocalSlot, but the ident has TLGlobal scope and
			// the caller picks the slot number.
			var nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(location, OperandScope.TLGlobal, slotNumber);
			if (nativeIdent.IdentState == IdentStates.NonAssignable)
				return null;
			m_StlBlockInformation.IdentReleaseList.Add(nativeIdent);
			return nativeIdent;
		}
		/* FUNCTION */ public INativeIdent GetLocalPtr()
		{
			// Temporary pointer in Mc7Api with no slot number given, kept in the release list like
			// the slot getters.
			var nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(Location.Mc7Api, OperandScope.Temporary);
			if (nativeIdent.IdentState == IdentStates.NonAssignable)
				return null;
			m_StlBlockInformation.IdentReleaseList.Add(nativeIdent);
			return nativeIdent;
		}
		/* FUNCTION */ public INativeIdent GetDB_DI_Reg(OperandRange pointerArea)
		{
			int num;
			// Only global and instance data block ranges map to Ptr slots 0 and 1; every other
			// range returns null.
			switch (pointerArea)
			{
				case OperandRange.GlobalDataBlock:
					num = 0;
					break;
				case OperandRange.InstanceDataBlock:
					num = 1;
					break;
				default:
					return null;
			}
			return this.m_IdentManager.IdentFactory.CreateNativeIdent(Location.Mc7Api, OperandScope.Ptr, num);
		}
		/* FUNCTION */ public INativeIdent GetBlockPtr(int ptrNumber)
		{
			// Uses the same Ptr scope as the DB/DI register getters but with any number, so the
			// NonAssignable check and release list entry apply here.
			var nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(Location.Mc7Api, OperandScope.Ptr, ptrNumber);
			if (nativeIdent.IdentState == IdentStates.NonAssignable)
				return null;
			m_StlBlockInformation.IdentReleaseList.Add(nativeIdent);
			return nativeIdent;
		}
		/* FUNCTION */ public INativeIdent GetLocalSlot(Location location, int slotNumber)
		{
			// This overload does not reject Mc7Api or Unresolved; the only check is the
			// NonAssignable state.
			var nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(location, OperandScope.Temporary, slotNumber);
			if (nativeIdent.IdentState == IdentStates.NonAssignable)
				return null;
			m_StlBlockInformation.IdentReleaseList.Add(nativeIdent);
			return nativeIdent;
		}
		/* FUNCTION */ public INativeIdent GetLocalPtr(int ptrNumber)
		{
			var nativeIdent = m_IdentManager.IdentFactory.CreateNativeIdent(Location.Mc7Api, OperandScope.Temporary, ptrNumber);
			if (nativeIdent.IdentState == IdentStates.NonAssignable)
				return null;
			m_StlBlockInformation.IdentReleaseList.Add(nativeIdent);
			return nativeIdent;
		}

		/* FUNCTION */ private IPlusStatement NewPlusStatement(IAwlStatement Statement)
		{
			// Resolves the operator from the source statement, then defers to the two-argument
			// overload.
			return NewPlusStatement(Statement, GetPlusOperation(Statement));
		}
		/* FUNCTION */ private IPlusStatement NewPlusStatement(IAwlStatement Statement, PlusOperator PlusOperation)
		{
			// Appending here fixes the statement's position in the output, so callers must create
			// statements in emission order. Each call draws a new debug UId derived from the
			// source statement's UId.
			IPlusStatement plusStatement = this.m_PlusStatementCompiler.AppendNewStatement();
			plusStatement.UId = this.GetNextDebugInfoUid(Statement.UId);
			plusStatement.Operation = PlusOperation;

			// Statements for CAR_AR, NOP, NOP_PLC, ED_ENABLE and EU_ENABLE get no statement
			// condition and no CallInfo from the source statement.
			if (PlusOperation != PlusOperator.CAR_AR
			    && PlusOperation != PlusOperator.NOP
			    && PlusOperation != PlusOperator.NOP_PLC
			    && PlusOperation != PlusOperator.ED_ENABLE
			    && PlusOperation != PlusOperator.EU_ENABLE)
			{
				plusStatement.StatementCondition = GetStatementCondition(Statement, PlusOperation);
				plusStatement.CallInfo = Statement.CallInfo;
			}

			return plusStatement;
		}
		/* FUNCTION */ private PlusStmt AddStmt(IAwlStatement Statement, PlusOperator PlusOperation)
		{
			IPlusStatement plusStatement = m_PlusStatementCompiler.AppendNewStatement();
			plusStatement.UId = GetNextDebugInfoUid(Statement.UId);
			plusStatement.Operation = PlusOperation;

			// Unlike NewPlusStatement, only CAR_AR, NOP and NOP_PLC are exempt here, so ED_ENABLE
			// and EU_ENABLE do receive a condition and CallInfo.
			if (PlusOperation != PlusOperator.CAR_AR
			    && PlusOperation != PlusOperator.NOP
			    && PlusOperation != PlusOperator.NOP_PLC)
			{
				plusStatement.StatementCondition = GetStatementCondition(Statement, PlusOperation);
				plusStatement.CallInfo = Statement.CallInfo;
			}

			// The wrapper gets a callback that draws further debug UIds from the same source
			// statement, for operands set later.
			return new PlusStmt(plusStatement, () => GetNextDebugInfoUid(Statement.UId));
		}
		/* FUNCTION */ protected IPlusStatement NewCOMBINE_AREF(INativeIdent dest, INativeIdent area, INativeIdent offset)
		{
			// Built without a source statement, so the statement UId and all three operand debug
			// UIds are 0 and no condition is set. Operand 0 is the destination, 1 the area and 2
			// the offset.
			IPlusStatement plusStatement = this.m_PlusStatementCompiler.AppendNewStatement();
			plusStatement.UId = 0;
			plusStatement.Operation = PlusOperator.COMBINE_AREF;
			plusStatement.SetOperand(0, 0, dest);
			plusStatement.SetOperand(1, 0, area);
			plusStatement.SetOperand(2, 0, offset);
			return plusStatement;
		}

		/* FUNCTION */ private bool MOVE_ACCU(IAwlStatement Statement, int srcACCU, int destACCU)
		{
			INativeIdent dest = GetACCU(destACCU);
			INativeIdent src = GetACCU(srcACCU);

			// Both ACCU numbers are checked before any statement is appended, so a false result
			// leaves the compiler unchanged.
			if (dest == null || src == null)
				return false;

			// Operand 0 is the destination and operand 1 the source, each with its own debug UId;
			// for example MOVE_ACCU(s, 1, 2) transfers slot 2 into slot 3.
			IPlusStatement plusStatement = NewPlusStatement(Statement, PlusOperator.TRANS);
			plusStatement.Types[0] = TypeClass.Double;
			plusStatement.SetOperand(0, GetNextDebugInfoUid(Statement.UId), dest);
			plusStatement.SetOperand(1, GetNextDebugInfoUid(Statement.UId), src);
			return true;
		}
		/* FUNCTION */ private void IMMEDIATE_32(int operandNumber, IPlusStatement plusStatement, TypeClass operandType, int dwordConst)
		{
			// The int is sign-extended to long before GetConstant reinterprets it as ulong, so -1
			// fills all 64 bits. If no constant is created, the operand stays unset.
			IConstant constant = GetConstant(operandType, dwordConst);
			if (constant != null)
			{
				plusStatement.SetOperand(operandNumber, 0, constant);
			}
		}
		/* FUNCTION */ private IIdent SIMATIC_AREA(IAwlStatement Statement, uint offset = 0)
		{
			IIdent result;
			// Parameter range becomes an interface access; any other range becomes a simple access
			// in that range. Both use the statement's width, the given offset and no
			// cross-reference location.
			if (Statement.Range == OperandRange.Parameter)
			{
				result = this.m_IdentManager.IdentFactory.CreateInterfaceAccess(new CrossRefLocation?(), offset, Statement.Width, ParameterArea.Interface);
			}
			else
			{
				result = this.m_IdentManager.IdentFactory.CreateSimpleAccess(new CrossRefLocation?(), Statement.Range, offset, Statement.Width, SimpleAccessModifier.None);
			}
			return result;
		}
		/* FUNCTION */ private INativeIdent DIRECT_BLOCK_POINTER_DB_DI(int operandNumber, IPlusStatement plusStatement, OperandRange range)
		{
			// For ranges other than global or instance data block this returns null and leaves the
			// operand unset.
			INativeIdent dB_DI_Reg = this.GetDB_DI_Reg(range);
			if (dB_DI_Reg != null)
			{
				plusStatement.SetOperand(operandNumber, 0, dB_DI_Reg);
			}
			return dB_DI_Reg;
		}
		/* FUNCTION */ private INativeIndirect INDIRECT_BLOCK_POINTER_DB_DI_OFFSET(int operandNumber, IPlusStatement plusStatement, IAwlStatement Statement)
		{
			// Tried in order: simple access, then global access, then the raw operand. Only the
			// first two return an indirect ident.
			ISimpleAccess simpleAccess = Statement.Operands[0].Operand as ISimpleAccess;
			if (simpleAccess != null)
			{
				// The register is chosen from the access's own range, and the access's absolute
				// offset becomes the constant offset.
				INativeIdent dB_DI_Reg = this.GetDB_DI_Reg(simpleAccess.Range);
				return this.CreateIndirectPtrConstOffset(operandNumber, plusStatement, dB_DI_Reg, simpleAccess.AbsOffset, GetNextDebugInfoUid(Statement.UId));
			}
			
			var globalAccess = Statement.Operands[0].Operand as IGlobalAccess;
			if (globalAccess != null)
			{
				uint absOffset = globalAccess.AbsOffset;
				OperandRange range = OperandRange.GlobalDataBlock;
				// A global access into an instance data block uses the instance register; any
				// other block uses the global one.
				if (globalAccess.GetBlockBL().IsIDB)
				{
					range = OperandRange.InstanceDataBlock;
				}
				INativeIdent dB_DI_Reg = this.GetDB_DI_Reg(range);
				return this.CreateIndirectPtrConstOffset(operandNumber, plusStatement, dB_DI_Reg, absOffset, GetNextDebugInfoUid(Statement.UId));
			}
			
			// Fallback: the operand is copied unchanged and null is returned, so a null result
			// here does not mean nothing was set.
			plusStatement.SetOperand(operandNumber, GetNextDebugInfoUid(Statement.UId), Statement.Operands[0].Operand);
			return null;
		}
		/* FUNCTION */ internal INativeIdent LOCAL_SLOT32_AR_OFFSET(IAwlStatement Statement)
		{
			INativeIdent result = null;
			// The access mode is checked first; only when it names neither AR1 nor AR2 does the
			// operation decide. Operations not listed yield null.
			if (Statement.OperandAccess == AwlAccess.IndAR1 || Statement.OperandAccess == AwlAccess.SlotAR1)
			{
				result = this.m_StlBlockInformation.LocalAR1Offset;
			}
			else if (Statement.OperandAccess == AwlAccess.IndAR2 || Statement.OperandAccess == AwlAccess.SlotAR2)
			{
				result = this.m_StlBlockInformation.LocalAR2Offset;
			}
			else
			{
				switch (Statement.Operation)
				{
					case AwlOperator.LAR1_P:
					case AwlOperator.T_LAR1:
					case AwlOperator.CAR:
					case AwlOperator.EFLAT:
					case AwlOperator.TAR:
					case AwlOperator.TAR1_P:
					case AwlOperator.ZAR1:
						result = this.m_StlBlockInformation.LocalAR1Offset;
						break;
					case AwlOperator.LAR2_P:
					case AwlOperator.T_LAR2:
					case AwlOperator.LAR2:
					case AwlOperator.ELAR2:
					case AwlOperator.TAR2_P:
						result = this.m_StlBlockInformation.LocalAR2Offset;
						break;
				}
			}
			return result;
		}
		/* FUNCTION */ internal INativeIdent LOCAL_SLOT8_AR_RANGE(IAwlStatement Statement)
		{
			INativeIdent result = null;
			// Same mapping as LOCAL_SLOT32_AR_OFFSET but returning the range fields, so the two
			// operation lists must be changed together.
			if (Statement.OperandAccess == AwlAccess.IndAR1 || Statement.OperandAccess == AwlAccess.SlotAR1)
			{
				result = this.m_StlBlockInformation.LocalAR1Range;
			}
			else if (Statement.OperandAccess == AwlAccess.IndAR2 || Statement.OperandAccess == AwlAccess.SlotAR2)
			{
				result = this.m_StlBlockInformation.LocalAR2Range;
			}
			else
			{
				switch (Statement.Operation)
				{
					case AwlOperator.LAR1_P:
					case AwlOperator.T_LAR1:
					case AwlOperator.CAR:
					case AwlOperator.EFLAT:
					case AwlOperator.TAR:
					case AwlOperator.TAR1_P:
					case AwlOperator.ZAR1:
						result = this.m_StlBlockInformation.LocalAR1Range;
						break;
					case AwlOperator.LAR2_P:
					case AwlOperator.T_LAR2:
					case AwlOperator.LAR2:
					case AwlOperator.ELAR2:
					case AwlOperator.TAR2_P:
						result = this.m_StlBlockInformation.LocalAR2Range;
						break;
				}
			}
			return result;
		}
		/* FUNCTION */ private INativeIdent DIRECT_GLOBAL_SLOT32_ACCU(int operandNumber, IPlusStatement plusStatement, int accuNumber)
		{
			// Sets the operand only for ACCU 1 to 4; otherwise returns null and leaves the operand
			// unset.
			INativeIdent aCCU = GetACCU(accuNumber);
			if (aCCU != null)
			{
				plusStatement.SetOperand(operandNumber, 0, aCCU);
			}
			return aCCU;
		}
		/* FUNCTION */ private INativeIndirect CreateIndirectPtrConstOffset(int operandNumber, IPlusStatement plusStatement, INativeIdent directPtr, uint constOffset, int debugInfoUid)
		{
			// Builds the indirect ident from the pointer's RefId plus the constant offset, sets it
			// as the operand and adds it to the release list.
			INativeIndirect indirectPtrConstOffset = this.m_IdentManager.IdentFactory.CreateNativeIndirect(directPtr.RefId, constOffset, false, false, ParentSpecificStatement.None);
			plusStatement.SetOperand(operandNumber, debugInfoUid, indirectPtrConstOffset);
			this.m_StlBlockInformation.IdentReleaseList.Add(indirectPtrConstOffset);
			return indirectPtrConstOffset;
		}
	}
}

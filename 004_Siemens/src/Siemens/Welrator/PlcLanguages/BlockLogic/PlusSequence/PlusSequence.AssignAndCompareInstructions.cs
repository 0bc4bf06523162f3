/*
 * Builds, for single statements, short runs of Plus instructions along with the debug reads and
 * displays that show the statement's result bit, status bits, operand value or address. Each
 * method first adds a break instruction if the statement has a breakpoint. It then creates
 * instructions with NewPlusStatement one after another and fills their operands, and reads debug
 * values at set points among them. The shared RloDebugValue field carries the result-bit debug
 * value across statements: S184, S185 and S186 assign it before returning, and the other methods
 * leave it untouched. Every method returns its own method group as a Sequence.
 */
using System;

using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.PLInterface;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
  partial class PlusSequence
  {
    #region Instructions

    /// <summary>
    /// Emits KG_NOP, a conditional KGS_0 on the statement's first operand, and KGS_1. The result
    /// bit shown for the statement is CalcJMP applied to the incoming RloDebugValue. The field is
    /// then set to the value read after the three instructions.
    /// </summary>
    Sequence S184(
      IAwlStatement Statement)
    {
      // Every method here does this check first, so the break instruction comes before any of the
      // statement's own instructions.
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement JMP_BEGIN = null;
      IPlusStatement NOT_OP = null;
      // Operand 0 is used without a count check, so the statement is expected to carry at least
      // one operand.
      IIdent NOT_NOT_LOCAL_BITVAR      = Statement.Operands[0].Operand;
      IPlusStatement JMP_NOT_LOCAL_BITVAR = null;

      JMP_BEGIN = NewPlusStatement(Statement, PlusOperator.KG_NOP);
      NOT_OP = NewPlusStatement(Statement, PlusOperator.KGS_0);
      // Only KGS_0 is marked conditional; KG_NOP and KGS_1 keep their defaults.
      NOT_OP.Cond = true;
      NOT_OP.SetOperand(0, 0, NOT_NOT_LOCAL_BITVAR);
      JMP_NOT_LOCAL_BITVAR = NewPlusStatement(Statement, PlusOperator.KGS_1);

      // This read is created after all three instructions have been emitted.
      IDebugValue RloOld = DebugInfo.ReadRlo();

      // The displayed value comes from the previous statement's RloDebugValue, not from RloOld.
      RloDebugValue = CalcJMP(RloDebugValue);
      DisplayRlo(Statement, RLO_INFO);

      // Restores the live read so that the next statement starts from the value after this
      // statement's instructions, not from the CalcJMP result used only for display.
      RloDebugValue = RloOld;

      return S184;
    }


    /// <summary>
    /// Stores the result bit with BO, then emits the same KG_NOP, conditional KGS_0 and KGS_1
    /// pattern as S184. Both the RLO display (CalcJMP) and the BR display (CalcGET_STW_BR) are
    /// derived from the stored value.
    /// </summary>
    Sequence S185(
      IAwlStatement Statement)
    { 
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      // The BO store and the RloBefore read below both use this one slot.
      INativeIdent   RLOSlot = GetGlobalSlot(Location.Mem, 8);
      IPlusStatement RLO2BROP = null;
      IPlusStatement JMP_BEGIN = null;
      IPlusStatement BR2RLOOP = null;
      IIdent  BRASSIGN_LOCAL_BITVAR      = Statement.Operands[0].Operand;
      IPlusStatement JMP_BRASSIGN_LOCAL_BITVAR = null;

      // BO is emitted ahead of the jump pattern, so the slot is written before KGS_0 and KGS_1.
      RLO2BROP  = NewPlusStatement(Statement, PlusOperator.BO);
      RLO2BROP.SetOperand(0, 0, RLOSlot);

      // Read after the BO instruction has stored it, so this is the result bit as it was when the
      // statement started.
      IDebugValue RloBefore = DebugInfo.Read((IIdent)RLOSlot, TypeClass.BOOL);

      JMP_BEGIN = NewPlusStatement(Statement, PlusOperator.KG_NOP);
      BR2RLOOP                = NewPlusStatement(Statement, PlusOperator.KGS_0);
      BR2RLOOP.Cond = true;
      BR2RLOOP.SetOperand(0, 0, BRASSIGN_LOCAL_BITVAR);
      JMP_BRASSIGN_LOCAL_BITVAR = NewPlusStatement(Statement, PlusOperator.KGS_1);

      // Read after KGS_1, and kept only to become RloDebugValue at the end.
      IDebugValue RloAfter = DebugInfo.ReadRlo();

      // RloBefore, not the incoming RloDebugValue, feeds both displays here, unlike S184.
      RloDebugValue = CalcJMP(RloBefore);
      DisplayRlo(Statement, RLO_INFO);

      IDebugValue BrAfter = CalcGET_STW_BR(RloBefore);
      DisplayStw(Statement, OPERAND_INFO, BrAfter, "BR");

      // The CalcJMP value assigned above is display-only and is replaced here by the read taken
      // after the instructions.
      RloDebugValue = RloAfter;

      return S185;
    }


    /// <summary>
    /// Emits a single unconditional SET_BR on the first operand and shows BR derived from the value
    /// in the shared slot.
    /// </summary>
    Sequence S186(
      IAwlStatement Statement)
    { 
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      INativeIdent RLOSlot = GetGlobalSlot(Location.Mem, 8);
      IPlusStatement BR2RLOOP             = null;
      IIdent  BRASSIGN_LOCAL_BITVAR  = Statement.Operands[0].Operand;

      // Nothing in this method writes RLOSlot before this read, so it sees whatever earlier code
      // stored there.
      IDebugValue RloBefore = DebugInfo.Read((IIdent)RLOSlot, TypeClass.BOOL);

      BR2RLOOP = NewPlusStatement(Statement, PlusOperator.SET_BR);
      // Condition.None is set explicitly instead of relying on whatever NewPlusStatement assigns.
      BR2RLOOP.StatementCondition = Condition.None;
      BR2RLOOP.SetOperand(0, 0, BRASSIGN_LOCAL_BITVAR);

      IDebugValue RloAfter = DebugInfo.ReadRlo();

      // RloDebugValue is not changed before this call, unlike in S184 and S185.
      DisplayRlo(Statement, RLO_INFO);

      IDebugValue ResultAfter = CalcGET_STW_BR(RloBefore);
      DisplayStw(Statement, OPERAND_INFO, ResultAfter, "BR");

      RloDebugValue = RloAfter;

      return S186;
    }


    /// <summary>
    /// Copies ACC1 and ACC2 into two temporary slots with LAR1 and then runs UC_WW on the two
    /// copies with STW set. Only the resulting RLO is displayed.
    /// </summary>
    Sequence S187(
      IAwlStatement Statement)
    { 
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement getACC1OP          = null;
      INativeIdent        tmpSlot            = GetLocalSlot(Location.Temp);
      INativeIdent        ACC1             = GetACCU(1);
     
      IPlusStatement getACC2OP          = null;
      INativeIdent        tmpSlotUpdate      = GetLocalSlot(Location.Temp);
      INativeIdent        ACC2             = GetACCU(2);
      
      IPlusStatement statusSameOP       = null;

      // Operand 0 is the destination temp slot and operand 1 the accumulator; the same layout is
      // repeated for ACC2 below.
      getACC1OP = NewPlusStatement(Statement, PlusOperator.LAR1);

      getACC1OP.Types[0] = TypeClass.DWORD;

      getACC1OP          .SetOperand(0, 0, tmpSlot);
      getACC1OP          .SetOperand(1, 0, ACC1);

      getACC2OP  = NewPlusStatement(Statement, PlusOperator.LAR1);
      getACC2OP.Types[0] = TypeClass.DWORD;

      getACC2OP.SetOperand(0, 0, tmpSlotUpdate);
      getACC2OP.SetOperand(1, 0, ACC2);

      // The operand order is the ACC2 copy first and the ACC1 copy second. The condition comes
      // from GetStatementCondition for UC_WW instead of being fixed.
      statusSameOP   = NewPlusStatement(Statement, PlusOperator.UC_WW);
      statusSameOP.STW      = true;
      statusSameOP.StatementCondition = GetStatementCondition(Statement, PlusOperator.UC_WW);
      statusSameOP.Types[0] = TypeClass.INT;
      statusSameOP.SetOperand(0, 0, tmpSlotUpdate);
      statusSameOP.SetOperand(1, 0, tmpSlot);

      // Read after UC_WW has been emitted, and shown as a BOOL in the RLO column.
      IDebugValue ToBeValue = DebugInfo.ReadRlo();
      DisplayValue(Statement, RLO_INFO, ToBeValue, TypeClass.BOOL);
     
      return S187;
    }


    /// <summary>
    /// Emits one conditional DECO on the statement's operand with the constant 1. The operand's
    /// value is linked back to DECO's first operand through SetRealStatement.
    /// </summary>
    Sequence S189(
      IAwlStatement Statement)
    {
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement BOOL_ASG_OP        = null;
      IIdent  BOOL_ASG_TERM        = Statement.Operands[0].Operand;
      IConstant       oneConst           = GetConstant(TypeClass.DINT, 1);

      BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.DECO);
      BOOL_ASG_OP.Cond = true;
      // Operand 0 takes a fresh debug-info uid derived from the statement's UId; operand 1 uses 0.
      BOOL_ASG_OP.SetOperand(0, GetNextDebugInfoUid(Statement.UId), BOOL_ASG_TERM);
      BOOL_ASG_OP.SetOperand(1, 0, oneConst);

      // Although named "Before", this read is created after DECO has been emitted.
      IDebugValue OperandValueBefore = DebugInfo.Read(BOOL_ASG_TERM, TypeClass.BOOL);

      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, OperandValueBefore, TypeClass.BOOL);
     
      // Ties the read value to operand 0 of DECO in the KeepRealStatementOperandAlive mode.
      SetRealStatement(OperandValueBefore, BOOL_ASG_OP, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);

      return S189;
    }


    /// <summary>
    /// Loads an area pointer with UC_DD and fills an offset slot with TAR2. It then runs a
    /// conditional DECO on the indirect target built from the pointer and the offset, and shows
    /// that target's BOOL value and the offset as an address.
    /// </summary>
    Sequence S190(
      IAwlStatement Statement)
    {
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement SETOP                  = null;
      INativeIdent  AARRIndirect            = GetLocalPtr();
      IIdent AREA_IDENT             = SIMATIC_AREA(Statement, 0);
      IPlusStatement BOOL_ASG_OP            = null;
      INativeIdent  AARRIndirectBitOffsetSlot = GetLocalSlot(Location.L);
      IConstant  offsetBitMask              = GetConstant(TypeClass.DINT, 0xFFFFFF);
      IIdent BIT_CONST            = Statement.Operands[0].Operand;
      IPlusStatement JMP_BOOL_ASG_OP        = null;
      // The indirect target combines the pointer filled by UC_DD and the offset slot filled by
      // TAR2, so those two instructions are emitted before DECO.
      INativeIndirect  JMP_BOOL_ASG_OP_STW_MOD = INDIRECT_PTR_SLOT_OFFSET(AARRIndirect, AARRIndirectBitOffsetSlot);
      IConstant  oneConst                   = GetConstant(TypeClass.DINT, 1);

      SETOP = NewPlusStatement(Statement, PlusOperator.UC_DD);
      SETOP.SetOperand(0, 0, AARRIndirect);
      // The area operand carries a debug uid; here TAR2's operands all use 0, so this method draws
      // two uids in total.
      SETOP.SetOperand(1, GetNextDebugInfoUid(Statement.UId), AREA_IDENT);

      BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.TAR2);
      BOOL_ASG_OP.Types[0] = TypeClass.DWORD;
      BOOL_ASG_OP.SetOperand(0, 0, AARRIndirectBitOffsetSlot);
      BOOL_ASG_OP.SetOperand(1, 0, offsetBitMask);
      BOOL_ASG_OP.SetOperand(2, 0, BIT_CONST );

      JMP_BOOL_ASG_OP               = NewPlusStatement(Statement, PlusOperator.DECO);
      JMP_BOOL_ASG_OP.Cond = true;
      JMP_BOOL_ASG_OP     .SetOperand(0, GetNextDebugInfoUid(Statement.UId), JMP_BOOL_ASG_OP_STW_MOD);
      JMP_BOOL_ASG_OP     .SetOperand(1, 0, oneConst);

      // Both reads are created after DECO; the DWORD offset is passed to DisplayAddress and the
      // BOOL target value to DisplayValue.
      IDebugValue TargetValueOffsetContainer = DebugInfo.Read(JMP_BOOL_ASG_OP_STW_MOD, TypeClass.BOOL);
      IDebugValue OperandValueBefore          = DebugInfo.Read(AARRIndirectBitOffsetSlot, TypeClass.DWORD);
      DisplayRlo(Statement, RLO_INFO);
      DisplayValue(Statement, OPERAND_INFO, TargetValueOffsetContainer, TypeClass.BOOL);
      DisplayAddress(Statement, EXTRA_INFO, OperandValueBefore);

      return S190;
    }


    /// <summary>
    /// Same sequence as S190, except that TAR2's third operand also receives a debug uid. This
    /// method therefore draws three uids from GetNextDebugInfoUid instead of two.
    /// </summary>
    Sequence S191(
      IAwlStatement Statement)
    { 
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement SETOP                  = null;
      INativeIdent  AARRIndirect            = GetLocalPtr();
      IIdent AREA_IDENT             = SIMATIC_AREA(Statement, 0);
      IPlusStatement BOOL_ASG_OP            = null;
      INativeIdent  AARRIndirectBitOffsetSlot = GetLocalSlot(Location.L);
      IConstant  offsetBitMask              = GetConstant(TypeClass.DINT, 0xFFFFFF);
      IIdent BIT_CONST            = Statement.Operands[0].Operand;
      IPlusStatement JMP_BOOL_ASG_OP        = null;
      INativeIndirect  JMP_BOOL_ASG_OP_STW_MOD = INDIRECT_PTR_SLOT_OFFSET(AARRIndirect, AARRIndirectBitOffsetSlot);
      IConstant  oneConst                   = GetConstant(TypeClass.DINT, 1);

      SETOP = NewPlusStatement(Statement, PlusOperator.UC_DD);
      SETOP.SetOperand(0, 0, AARRIndirect);
      SETOP.SetOperand(1, GetNextDebugInfoUid(Statement.UId), AREA_IDENT);

      BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.TAR2);
      BOOL_ASG_OP.Types[0] = TypeClass.DWORD;
      BOOL_ASG_OP.SetOperand(0, 0, AARRIndirectBitOffsetSlot);
      BOOL_ASG_OP.SetOperand(1, 0, offsetBitMask);
      BOOL_ASG_OP.SetOperand(2, GetNextDebugInfoUid(Statement.UId), BIT_CONST );

      JMP_BOOL_ASG_OP               = NewPlusStatement(Statement, PlusOperator.DECO);
      JMP_BOOL_ASG_OP.Cond = true;
      JMP_BOOL_ASG_OP     .SetOperand(0, GetNextDebugInfoUid(Statement.UId), JMP_BOOL_ASG_OP_STW_MOD);
      JMP_BOOL_ASG_OP     .SetOperand(1, 0, oneConst);

      IDebugValue TargetValueOffsetContainer = DebugInfo.Read(JMP_BOOL_ASG_OP_STW_MOD, TypeClass.BOOL);
      IDebugValue OperandValueBefore          = DebugInfo.Read(AARRIndirectBitOffsetSlot, TypeClass.DWORD);
      DisplayRlo(Statement, RLO_INFO);
      DisplayValue(Statement, OPERAND_INFO, TargetValueOffsetContainer, TypeClass.BOOL);
      DisplayAddress(Statement, EXTRA_INFO, OperandValueBefore);

      return S191;
    }

    /// <summary>
    /// Like S190, but the offset slot is filled by DEC_LAR1 with a DWORDARRAY type and a slot from
    /// LOCAL_SLOT32_AR_OFFSET in place of a mask constant. The address display also takes a byte
    /// value.
    /// </summary>
    Sequence S193(
      IAwlStatement Statement)
    { 
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement SETOP                  = null;
      INativeIdent  AARRIndirect            = GetLocalPtr();
      IIdent AREA_IDENT             = SIMATIC_AREA(Statement, 0);
      IPlusStatement BOOL_ASG_OP            = null;
      INativeIdent  AARRIndirectBitOffsetSlot = GetLocalSlot(Location.L);
      INativeIdent  offsetBitMask           = LOCAL_SLOT32_AR_OFFSET(Statement);
      // The "as" cast yields null when operand 0 is not an IConstant, and that null is then passed
      // to DEC_LAR1 as operand 2.
      IConstant BIT_CONST            = Statement.Operands[0].Operand as IConstant;
      IPlusStatement JMP_BOOL_ASG_OP        = null;
      INativeIndirect  JMP_BOOL_ASG_OP_STW_MOD = INDIRECT_PTR_SLOT_OFFSET(AARRIndirect, AARRIndirectBitOffsetSlot);
      IConstant  oneConst                   = GetConstant(TypeClass.DINT, 1);
      INativeIdent  onlyLastBytesMask       = LOCAL_SLOT8_AR_RANGE(Statement);
      
      SETOP = NewPlusStatement(Statement, PlusOperator.UC_DD);
      SETOP.SetOperand(0, 0, AARRIndirect);
      SETOP.SetOperand(1, GetNextDebugInfoUid(Statement.UId), AREA_IDENT);

      BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.DEC_LAR1);
      BOOL_ASG_OP.Types[0] = TypeClass.DWORDARRAY;
      BOOL_ASG_OP.SetOperand(0, 0, AARRIndirectBitOffsetSlot);
      BOOL_ASG_OP.SetOperand(1, 0, offsetBitMask);
      BOOL_ASG_OP.SetOperand(2, 0, BIT_CONST );

      JMP_BOOL_ASG_OP               = NewPlusStatement(Statement, PlusOperator.DECO);
      JMP_BOOL_ASG_OP.Cond = true;
      JMP_BOOL_ASG_OP     .SetOperand(0, GetNextDebugInfoUid(Statement.UId), JMP_BOOL_ASG_OP_STW_MOD);
      JMP_BOOL_ASG_OP     .SetOperand(1, 0, oneConst);

      IDebugValue TargetValueOffsetContainer = DebugInfo.Read(JMP_BOOL_ASG_OP_STW_MOD, TypeClass.BOOL);
      IDebugValue OperandValueBefore          = DebugInfo.Read(AARRIndirectBitOffsetSlot, TypeClass.DWORD);
      // This BYTE read comes from the LOCAL_SLOT8_AR_RANGE slot and is passed to DisplayAddress
      // ahead of the DWORD offset.
      IDebugValue BIT_OFFSET_CONST_VALUE       = DebugInfo.Read(onlyLastBytesMask, TypeClass.BYTE);
      DisplayRlo(Statement, RLO_INFO);
      DisplayValue(Statement, OPERAND_INFO, TargetValueOffsetContainer, TypeClass.BOOL);
      DisplayAddress(Statement, EXTRA_INFO, BIT_OFFSET_CONST_VALUE, OperandValueBefore);

      return S193;
    }


    /// <summary>
    /// Like S190, but the indirect target uses the DB/DI register chosen by the statement's Range
    /// instead of a pointer loaded with UC_DD. As a result only TAR2 and DECO are emitted, and one
    /// debug uid is drawn.
    /// </summary>
    Sequence S195(
      IAwlStatement Statement)
    { 
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement BOOL_ASG_OP        = null;
      INativeIdent BOOLSLOT_OFFSET  = GetLocalSlot(Location.L);
      IConstant offsetBitMask       = GetConstant(TypeClass.DINT, 0xFFFFFF);
      IIdent BOOLSLOT_OFFSET_CONST_VALUE      = Statement.Operands[0].Operand;
      IPlusStatement JMP_BOOL_ASG_OP    = null;
      INativeIdent DBDIREG          = GetDB_DI_Reg(Statement.Range);
      INativeIndirect JMP_BOOL_ASG_OP_STW_MOD  = INDIRECT_PTR_SLOT_OFFSET(DBDIREG, BOOLSLOT_OFFSET);
      IConstant oneConst   = GetConstant(TypeClass.DINT, 1); 



      BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.TAR2);
      BOOL_ASG_OP.Types[0] = TypeClass.DWORD;
      BOOL_ASG_OP.SetOperand(0, 0, BOOLSLOT_OFFSET);
      BOOL_ASG_OP.SetOperand(1, 0, offsetBitMask );
      BOOL_ASG_OP.SetOperand(2, 0, BOOLSLOT_OFFSET_CONST_VALUE);

      JMP_BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.DECO);
      JMP_BOOL_ASG_OP.Cond = true;
      JMP_BOOL_ASG_OP.SetOperand(0, GetNextDebugInfoUid(Statement.UId), JMP_BOOL_ASG_OP_STW_MOD);
      JMP_BOOL_ASG_OP.SetOperand(1, 0, oneConst);

      IDebugValue RegOffsetResultAfter      = DebugInfo.Read(JMP_BOOL_ASG_OP_STW_MOD, TypeClass.BOOL);
      IDebugValue OperandValueBefore         = DebugInfo.Read(BOOLSLOT_OFFSET, TypeClass.DWORD);
      DisplayRlo(Statement, RLO_INFO);
      DisplayValue(Statement, OPERAND_INFO, RegOffsetResultAfter, TypeClass.BOOL);
      DisplayAddress(Statement, EXTRA_INFO, OperandValueBefore);

      return S195;
    }

    /// <summary>
    /// Identical to S195 except that TAR2's third operand gets a debug uid, so two uids are drawn
    /// instead of one.
    /// </summary>
    Sequence S196(
      IAwlStatement Statement)
    { 
      if (Statement.BreakpointEnabled)
      {
        AddBreakInstruction(Statement);
      }

      IPlusStatement BOOL_ASG_OP        = null;
      INativeIdent BOOLSLOT_OFFSET  = GetLocalSlot(Location.L);
      IConstant offsetBitMask       = GetConstant(TypeClass.DINT, 0xFFFFFF);
      IIdent BOOLSLOT_OFFSET_CONST_VALUE      = Statement.Operands[0].Operand;
      IPlusStatement JMP_BOOL_ASG_OP    = null;
      INativeIdent DBDIREG          = GetDB_DI_Reg(Statement.Range);
      INativeIndirect JMP_BOOL_ASG_OP_STW_MOD  = INDIRECT_PTR_SLOT_OFFSET(DBDIREG, BOOLSLOT_OFFSET);
      IConstant oneConst   = GetConstant(TypeClass.DINT, 1); 

      BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.TAR2);
      BOOL_ASG_OP.Types[0] = TypeClass.DWORD;
      BOOL_ASG_OP.SetOperand(0, 0, BOOLSLOT_OFFSET);
      BOOL_ASG_OP.SetOperand(1, 0, offsetBitMask );
      // This uid is the only difference from S195 and is drawn before DECO's uid.
      BOOL_ASG_OP.SetOperand(2, GetNextDebugInfoUid(Statement.UId), BOOLSLOT_OFFSET_CONST_VALUE);

      JMP_BOOL_ASG_OP = NewPlusStatement(Statement, PlusOperator.DECO);
      JMP_BOOL_ASG_OP.Cond = true;
      JMP_BOOL_ASG_OP.SetOperand(0, GetNextDebugInfoUid(Statement.UId), JMP_BOOL_ASG_OP_STW_MOD);
      JMP_BOOL_ASG_OP.SetOperand(1, 0, oneConst);

      IDebugValue RegOffsetResultAfter = DebugInfo.Read(JMP_BOOL_ASG_OP_STW_MOD, TypeClass.BOOL);
      IDebugValue OperandValueBefore   = DebugInfo.Read(BOOLSLOT_OFFSET, TypeClass.DWORD);
      DisplayRlo(Statement, RLO_INFO);
      DisplayValue(Statement, OPERAND_INFO, RegOffsetResultAfter, TypeClass.BOOL);
      DisplayAddress(Statement, EXTRA_INFO, OperandValueBefore);

      return S196;
    }
    #endregion
  
  }
}

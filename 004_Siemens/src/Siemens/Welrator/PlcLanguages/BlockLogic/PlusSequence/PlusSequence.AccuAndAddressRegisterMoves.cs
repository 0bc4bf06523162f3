/*
 * Translates single source statements into ordered Plus statements, one private method per
 * statement form, working on the accumulators, the address-register slots and the DB and DI
 * registers. Each method follows the same path: it may request a break instruction, fetches its
 * register, slot and constant operands from shared getters, creates its Plus statements one after
 * another, requests debug reads and passes them to DisplayRlo, DisplayValue or DisplayAddress.
 * Later statements read what earlier ones wrote, so the creation order inside a method must be
 * kept. Scratch slots such as LSlot32 are reused by several methods and hold a value only within
 * one sequence. Each method returns itself, converted to the Sequence delegate type.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
using Siemens.Welrator.Lang.PLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
  using _Implementation.PlusSequence;

  #region  ==== Sequences ====

  partial class PlusSequence
  {
    /// <summary>
    /// Pushes ACCU1 into ACCU2, stores the address register into the local pointer, derives an
    /// offset from the AR offset slot and the constant operand, and loads ACCU1 with the INT
    /// reached through that pointer and offset.
    /// </summary>
    private Sequence S97(IAwlStatement Statement)
    {
      // With a breakpoint set, the break instruction is requested before any Plus statement of
      // this method is created.
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var ACCU2_current = GetACCU(2);
      var ACCU1_current = GetACCU(1);

      IPlusStatement PlusStatement_0;

      var LOCALPTR_PBox_1 = GetLocalPtr();
      // Range and offset come from the LOCAL_SLOT8_AR_RANGE and LOCAL_SLOT32_AR_OFFSET helpers,
      // which take the statement, whereas S104 uses the block's AR1 and AR2 fields directly.
      var SLOT8_AR_Range = LOCAL_SLOT8_AR_RANGE(Statement);
      var INT_0_CONST = GetConstant(Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BINARY_WORD, 0);
      var DB_REG = GetDB_REG();
      var DI_REG = GetDI_REG();

      IPlusStatement PlusStatement_1;

      var SLOT32_0 = GetLocalSlot(Location.LSlot32);
      var SLOT32_AR_Offset = LOCAL_SLOT32_AR_OFFSET(Statement);
      // Operand 0 of the source statement is expected to be a constant; for any other operand the
      // as cast gives null, and that null is what STRIP_IID receives.
      var ARG0 = Statement.Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
      // INDIRECT0 combines the pointer and slot operand objects rather than their values, so it
      // can be built here, ahead of the AR_SEND and STRIP_IID statements that write them.
      var INDIRECT0 = INDIRECT_PTR_SLOT_OFFSET(LOCALPTR_PBox_1, SLOT32_0);

      IPlusStatement PlusStatement_2;

      // MOVE
      PlusStatement = NewPlusStatement(Statement, PlusOperator.MOVE);
      // This move must come first, because the last MOVE overwrites ACCU1 and its old value is
      // kept only by copying it into ACCU2 here. Operand 0 is the target and operand 1 the source,
      // and Types[0] and Types[1] give their types, as the CONVERT pairs in S101 show.
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, ACCU2_current);
      PlusStatement.SetOperand(1, 0, ACCU1_current);

      // AR_SEND
      PlusStatement_0 = NewPlusStatement(Statement, PlusOperator.AR_SEND);
      // AR_SEND writes the local pointer from the range slot, the zero BINARY_WORD constant and
      // both data block registers.
      PlusStatement_0.SetOperand(0, 0, LOCALPTR_PBox_1);
      PlusStatement_0.SetOperand(1, 0, SLOT8_AR_Range);
      PlusStatement_0.SetOperand(2, 0, INT_0_CONST);
      PlusStatement_0.SetOperand(3, 0, DB_REG);
      PlusStatement_0.SetOperand(4, 0, DI_REG);

      // STRIP_IID
      PlusStatement_1 = NewPlusStatement(Statement, PlusOperator.STRIP_INSTANCE_ID);
      // STRIP_IID fills SLOT32_0 as a DWORD from the AR offset slot and the constant operand;
      // SLOT32_0 then supplies the offset part of INDIRECT0.
      PlusStatement_1.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
      PlusStatement_1.SetOperand(0, 0, SLOT32_0);
      PlusStatement_1.SetOperand(1, 0, SLOT32_AR_Offset);
      PlusStatement_1.SetOperand(2, 0, ARG0);

      // Three reads are requested: the INT reached through the pointer, the offset in SLOT32_0 and
      // the SINT range; the first is shown as the operand value, the other two together as an
      // address.
      var ReadString0_1 = DebugInfo.Read(INDIRECT0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      var ReadString1_1 = DebugInfo.Read(SLOT32_0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      var ReadString2_1 = DebugInfo.Read(SLOT8_AR_Range, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT);

      // MOVE
      PlusStatement_2 = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement_2.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement_2.SetOperand(0, 0, ACCU1_current);
      // This indirect source is the only operand in this document given a debug info UID, taken
      // from GetNextDebugInfoUid for the statement's UId; every other operand passes 0.
      PlusStatement_2.SetOperand(1, GetNextDebugInfoUid(Statement.UId), INDIRECT0);
      
      // Every method here reports the RLO with RLO_INFO before any value or address display.
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
    
      DisplayAddress(Statement, EXTRA_INFO, ReadString2_1, ReadString1_1);
    

      return S97;
    }

    /// <summary>
    /// Pushes ACCU1 into ACCU2, then loads ACCU1 from the address register held in the range and
    /// offset slots.
    /// </summary>
    private Sequence S100(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var ACCU2_current = GetACCU(2);
      var ACCU1_current = GetACCU(1);

      IPlusStatement PlusStatement_0;

      var SLOT8_AR_Range = LOCAL_SLOT8_AR_RANGE(Statement);
      var SLOT32_AR_Offset = LOCAL_SLOT32_AR_OFFSET(Statement);

      // MOVE
      PlusStatement = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, ACCU2_current);
      PlusStatement.SetOperand(1, 0, ACCU1_current);

      // AR_RESTORE
      PlusStatement_0 = NewPlusStatement(Statement, PlusOperator.AR_RESTORE);
      // AR_RESTORE targets ACCU1, so the MOVE above must stay first or the old ACCU1 would be lost
      // instead of landing in ACCU2.
      PlusStatement_0.SetOperand(0, 0, ACCU1_current);
      PlusStatement_0.SetOperand(1, 0, SLOT8_AR_Range);
      PlusStatement_0.SetOperand(2, 0, SLOT32_AR_Offset);

      var ReadString0_1 = DebugInfo.Read(ACCU1_current, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
    
      return S100;
    }

    /// <summary>
    /// Negates the INT in ACCU1 by converting it to REAL in a scratch slot, negating it there and
    /// converting it back into ACCU1; the display shows the REAL slot, not ACCU1.
    /// </summary>
    private Sequence S101(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      // Named like the LSlot32 scratch of other methods, but this is the LSlotReal slot, which
      // holds the REAL value.
      var SLOT32_0 = GetLocalSlot(Location.LSlotReal);
      var ACCU1_current = GetACCU(1);

      IPlusStatement PlusStatement_0;

      IPlusStatement PlusStatement_1;

      // CONVERT
      PlusStatement = NewPlusStatement(Statement, PlusOperator.CONVERT);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL;
      PlusStatement.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, SLOT32_0);
      PlusStatement.SetOperand(1, 0, ACCU1_current);

      // NEG
      PlusStatement_0 = NewPlusStatement(Statement, PlusOperator.NEG);
      PlusStatement_0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL;
      // NEG works in place on the slot; for example ACCU1 = 7 becomes 7.0 in the slot, then -7.0,
      // then -7 in ACCU1 after the second CONVERT.
      PlusStatement_0.SetOperand(0, 0, SLOT32_0);
      PlusStatement_0.SetOperand(1, 0, SLOT32_0);

      // CONVERT
      PlusStatement_1 = NewPlusStatement(Statement, PlusOperator.CONVERT);
      PlusStatement_1.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement_1.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL;
      PlusStatement_1.SetOperand(0, 0, ACCU1_current);
      PlusStatement_1.SetOperand(1, 0, SLOT32_0);

      var ReadString0_1 = DebugInfo.Read(SLOT32_0, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL);
      
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.REAL);
    
      return S101;
    }

    /// <summary>
    /// Negates ACCU1 in place as an INT with a single NEG whose target and source are both ACCU1,
    /// unlike S101, which goes through REAL.
    /// </summary>
    private Sequence S102(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var ACCU1_current = GetACCU(1);

      // NEG
      PlusStatement = NewPlusStatement(Statement, PlusOperator.NEG);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, ACCU1_current);
      PlusStatement.SetOperand(1, 0, ACCU1_current);

      var ReadString0_1 = DebugInfo.Read(ACCU1_current, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
    
      return S102;
    }

    /// <summary>
    /// Swaps ACCU1 and ACCU2 through the LSlot32 scratch; for example ACCU1 = 5 and ACCU2 = 9 give
    /// slot 5, then ACCU1 9, then ACCU2 5.
    /// </summary>
    private Sequence S103(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      // The slot keeps the old ACCU1 while the second MOVE overwrites ACCU1; without it that value
      // would be lost.
      var SLOT32_0 = GetLocalSlot(Location.LSlot32);
      var ACCU1_current = GetACCU(1);

      IPlusStatement PlusStatement_0;

      var ACCU2_current = GetACCU(2);

      IPlusStatement PlusStatement_1;

      // MOVE
      PlusStatement = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, SLOT32_0);
      PlusStatement.SetOperand(1, 0, ACCU1_current);

      // MOVE
      PlusStatement_0 = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement_0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement_0.SetOperand(0, 0, ACCU1_current);
      PlusStatement_0.SetOperand(1, 0, ACCU2_current);

      // MOVE
      PlusStatement_1 = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement_1.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement_1.SetOperand(0, 0, ACCU2_current);
      PlusStatement_1.SetOperand(1, 0, SLOT32_0);

      // Both reads are requested after the three moves, and both accumulators are displayed, ACCU1
      // as the operand and ACCU2 as extra information.
      var ReadString0_1 = DebugInfo.Read(ACCU1_current, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      var ReadString1_1 = DebugInfo.Read(ACCU2_current, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);

      DisplayValue(Statement, EXTRA_INFO, ReadString1_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
    
      return S103;
    }

    /// <summary>
    /// Swaps the AR1 and AR2 values kept in the block's local fields: first the offsets as INT
    /// through LSlot32, then the ranges as SINT through LSlot0.
    /// </summary>
    private Sequence S104(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var SLOT32_0 = GetLocalSlot(Location.LSlot32);
      var ARG1_Offset = m_StlBlockInformation.LocalAR1Offset;

      IPlusStatement PlusStatement_0;

      var ARG2_Offset = m_StlBlockInformation.LocalAR2Offset;

      IPlusStatement PlusStatement_1;

      IPlusStatement PlusStatement_2;

      // Here LSlot0 serves only as the temporary for the range swap, unlike the range slot from
      // LOCAL_SLOT8_AR_RANGE in S97 and S100.
      var SLOT8_AR_Range = GetLocalSlot(Location.LSlot0);
      var ARG1_Range = m_StlBlockInformation.LocalAR1Range;

      IPlusStatement PlusStatement_3;

      var ARG2_Range = m_StlBlockInformation.LocalAR2Range;

      IPlusStatement PlusStatement_4;

      // MOVE
      PlusStatement = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, SLOT32_0);
      PlusStatement.SetOperand(1, 0, ARG1_Offset);

      // MOVE
      PlusStatement_0 = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement_0.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement_0.SetOperand(0, 0, ARG1_Offset);
      PlusStatement_0.SetOperand(1, 0, ARG2_Offset);

      // MOVE
      PlusStatement_1 = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement_1.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement_1.SetOperand(0, 0, ARG2_Offset);
      PlusStatement_1.SetOperand(1, 0, SLOT32_0);

      // The offset reads are requested after the offset swap and before the range moves, then
      // paired with the range reads in the two displays.
      var ReadString0_1 = DebugInfo.Read(ARG1_Offset, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      var ReadString1_1 = DebugInfo.Read(ARG2_Offset, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);

      // MOVE
      PlusStatement_2 = NewPlusStatement(Statement, PlusOperator.MOVE);
      // Ranges are moved as SINT and offsets as INT, matching the types used when the range and
      // offset are read in S97.
      PlusStatement_2.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT;
      PlusStatement_2.SetOperand(0, 0, SLOT8_AR_Range);
      PlusStatement_2.SetOperand(1, 0, ARG1_Range);

      // MOVE
      PlusStatement_3 = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement_3.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT;
      PlusStatement_3.SetOperand(0, 0, ARG1_Range);
      PlusStatement_3.SetOperand(1, 0, ARG2_Range);

      // MOVE
      PlusStatement_4 = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement_4.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT;
      PlusStatement_4.SetOperand(0, 0, ARG2_Range);
      PlusStatement_4.SetOperand(1, 0, SLOT8_AR_Range);
      
      var ReadString2_1 = DebugInfo.Read(ARG1_Range, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT);
      var ReadString3_1 = DebugInfo.Read(ARG2_Range, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.SINT);
      
      DisplayRlo(Statement, RLO_INFO);

      // Each display pairs one register's range with its offset: AR1 goes to OPERAND_INFO and AR2
      // to EXTRA_INFO.
      DisplayAddress(Statement, OPERAND_INFO, ReadString2_1, ReadString0_1);

      DisplayAddress(Statement, EXTRA_INFO, ReadString3_1, ReadString1_1);
    
      return S104;
    }

    /// <summary>
    /// Swaps DB_REG and DI_REG with three STRIP_EXT moves, using the local pointer as the
    /// temporary: it receives DB_REG, DB_REG receives DI_REG, and DI_REG receives the saved value.
    /// </summary>
    private Sequence S105(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var LOCALPTR_PBox_1 = GetLocalPtr();
      var DB_REG = GetDB_REG();

      IPlusStatement PlusStatement_0;

      var DI_REG = GetDI_REG();

      IPlusStatement PlusStatement_1;

      // STRIP_EXT
      PlusStatement = NewPlusStatement(Statement, PlusOperator.STRIP_EXT);
      // No Types entry is set for STRIP_EXT in any of its three uses.
      PlusStatement.SetOperand(0, 0, LOCALPTR_PBox_1);
      PlusStatement.SetOperand(1, 0, DB_REG);

      // STRIP_EXT
      PlusStatement_0 = NewPlusStatement(Statement, PlusOperator.STRIP_EXT);
      PlusStatement_0.SetOperand(0, 0, DB_REG);
      PlusStatement_0.SetOperand(1, 0, DI_REG);

      // STRIP_EXT
      PlusStatement_1 = NewPlusStatement(Statement, PlusOperator.STRIP_EXT);
      PlusStatement_1.SetOperand(0, 0, DI_REG);
      PlusStatement_1.SetOperand(1, 0, LOCALPTR_PBox_1);
      
      // Only the RLO is displayed, so this method requests no debug reads.
      DisplayRlo(Statement, RLO_INFO);
    
      return S105;
    }

    /// <summary>
    /// Copies ACCU1 into ACCU2 and shows ACCU1, which this sequence does not change.
    /// </summary>
    private Sequence S108(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var ACCU2_current = GetACCU(2);
      var ACCU1_current = GetACCU(1);

      // MOVE
      PlusStatement = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, ACCU2_current);
      PlusStatement.SetOperand(1, 0, ACCU1_current);

      var ReadString0_1 = DebugInfo.Read(ACCU1_current, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
    
      return S108;
    }

    /// <summary>
    /// Copies ACCU2 into ACCU1, the reverse of S108, and shows the new ACCU1 while ACCU2 keeps its
    /// value.
    /// </summary>
    private Sequence S109(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var ACCU1_current = GetACCU(1);
      var ACCU2_current = GetACCU(2);

      // MOVE
      PlusStatement = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, ACCU1_current);
      PlusStatement.SetOperand(1, 0, ACCU2_current);

      var ReadString0_1 = DebugInfo.Read(ACCU1_current, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
      
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT);
    
      return S109;
    }

    /// <summary>
    /// Pushes ACCU1 into ACCU2, then writes ACCU1 from DB_REG and shows ACCU1 as a DWORD.
    /// </summary>
    private Sequence S110_DB(IAwlStatement Statement)
    {
      if(Statement.BreakpointEnabled)
        AddBreakInstruction(Statement);

      IPlusStatement PlusStatement;

      var ACCU2_current = GetACCU(2);
      var ACCU1_current = GetACCU(1);

      IPlusStatement PlusStatement_0;

      var DB_REG = GetDB_REG();

      // MOVE
      PlusStatement = NewPlusStatement(Statement, PlusOperator.MOVE);
      PlusStatement.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.INT;
      PlusStatement.SetOperand(0, 0, ACCU2_current);
      PlusStatement.SetOperand(1, 0, ACCU1_current);

      // Created through the NewPlusStatement overload without a PlusOperator, with ACCU1 as
      // operand 0 and DB_REG as operand 1, and with no Types entry set.
      PlusStatement_0 = NewPlusStatement(Statement);
      PlusStatement_0.SetOperand(0, 0, ACCU1_current);
      PlusStatement_0.SetOperand(1, 0, DB_REG);

      // ACCU1 is read and displayed as a DWORD here, where the other methods in this document
      // treat it as INT.
      var ReadString0_1 = DebugInfo.Read(ACCU1_current, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD);
      
      DisplayRlo(Statement, RLO_INFO);

      DisplayValue(Statement, OPERAND_INFO, ReadString0_1, Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD);
    
      return S110_DB;
    }
  }
  #endregion
}

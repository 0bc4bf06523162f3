/*
 * Each method here turns one source statement into a fixed run of plus statements for one variant
 * of an indirect subtract, and then records what the debugger should show for it. Every method
 * follows the same order. It optionally adds a break instruction, then subtracts accumulator 1
 * from accumulator 2 in DInt. Next it sets up a base pointer and computes an offset into the Scn
 * local slot, reads debug values through that pointer and slot, and subtracts a second time with
 * accumulator 1 and the indirect operand. It ends by registering the RLO, value and address
 * displays. The variants differ in how the pointer base is formed, how the offset is computed, and
 * which operands receive a debug-info uid.
 */
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
  internal partial class PlusSequence
  {
    /// <summary>
    /// Handles the variant where the base pointer is the local pointer loaded from SIMATIC_AREA and
    /// the offset is the statement's operand ANDed with a DWord mask. The masked operand gets no
    /// debug uid. The method returns a Sequence delegate bound to itself.
    /// </summary>
    private PlusSequence.Sequence S83(IAwlStatement Statement)
    {
      // The break instruction is added before any other plus statement, so a breakpoint stops
      // ahead of the whole emitted run.
      if (Statement.BreakpointEnabled)
        this.AddBreakInstruction(Statement);
      IPlusStatement ipsNewRLO1 = (IPlusStatement) null;
      // The same two accumulator idents are used by the first subtraction, and accumulator 1 is
      // used again by the save-address subtraction.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU2 = this.GetACCU(2);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU1 = this.GetACCU(1);
      IPlusStatement ipsBrowseAddress1 = (IPlusStatement) null;
      // The local pointer is written by the PlusDInWhole statement below and is then combined with
      // the Scn slot to form the indirect operand.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localPtr1 = this.GetLocalPtr();
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent iIdent3 = this.SIMATIC_AREA(Statement, 0U);
      IPlusStatement ipsDefineOffset = (IPlusStatement) null;
      // The Scn local slot has three roles: it receives the offset statement's result position, it
      // is the slot half of the indirect operand, and it is read back as the address debug value.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localSlot1 = this.GetLocalSlot(Location.Scn);
      // When ANDed, 16777215 (hex 00FFFFFF) keeps only the low 24 bits of a value. For example,
      // 0x12345678 becomes 0x00345678.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant1 = this.GetConstant(TypeClass.DWord, 16777215L);
      // Indexing Operands[0] requires the source statement to have at least one operand.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand1 = ((IBaseStatement) Statement).Operands[0].Operand;
      // The indirect operand is built from the pointer and the Scn slot. It is created here,
      // before any statement uses it, so the debug read and the save-address statement refer to
      // the same ident.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect native = this.INDIRECT_PTR_SLOT_OFFSET(localPtr1, localSlot1);
      IPlusStatement ipsSaveAddress = (IPlusStatement) null;
      // The first subtraction takes accumulator 2 as operand 0 and accumulator 1 as operand 1. Its
      // single type entry is DInt.
      ipsNewRLO1 = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsNewRLO1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsNewRLO1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU2);
      ((IBaseStatement) ipsNewRLO1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      // Loads the area ident into the local pointer. The area operand carries a debug uid, so the
      // debugger can relate it to this statement.
      ipsBrowseAddress1 = this.NewPlusStatement(Statement, PlusOperator.PlusDInWhole);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localPtr1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), iIdent3);
      // The offset statement places the Scn slot at operand 0, the mask at operand 1 and the
      // source operand at operand 2. The code sets Types[0] to DInt.
      ipsDefineOffset = this.NewPlusStatement(Statement, PlusOperator.AND_DWord);
      ipsDefineOffset.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsDefineOffset).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1);
      ((IBaseStatement) ipsDefineOffset).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) constant1);
      ((IBaseStatement) ipsDefineOffset).SetOperand(2, 0, operand1);
      // The value at the indirect pointer-plus-slot location and the slot itself are read as DInt.
      // These reads happen after the offset statement and before the save-address subtraction, and
      // their results go to DisplayValue and DisplayAddress below.
      IDebugValue dbgtemptr1 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native, TypeClass.DInt);
      IDebugValue dbgscn2 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1, TypeClass.DInt);
      // The second subtraction pairs accumulator 1 with the indirect operand. Only the indirect
      // operand is given a debug uid.
      ipsSaveAddress = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsSaveAddress.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsSaveAddress).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ((IBaseStatement) ipsSaveAddress).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native);
      // The three display calls use the RLO_INFO, OPERAND_INFO and EXTRA_INFO slots. The value
      // display shows the indirect DInt, and the address display shows the Scn slot.
      this.DisplayRlo(Statement, this.RLO_INFO);
      this.DisplayValue(Statement, this.OPERAND_INFO, dbgtemptr1, TypeClass.DInt);
      this.DisplayAddress(Statement, this.EXTRA_INFO, dbgscn2);
      // Returns a delegate to this same method, so the caller receives the handler it has just
      // run.
      return new PlusSequence.Sequence(((PlusSequence) this).S83);
    }

    /// <summary>
    /// Matches S83 step for step, except that the masked source operand in the offset statement is
    /// given a debug uid instead of 0. As a result, this variant calls GetNextDebugInfoUid three
    /// times instead of twice.
    /// </summary>
    private PlusSequence.Sequence S84(IAwlStatement Statement)
    {
      if (Statement.BreakpointEnabled)
        this.AddBreakInstruction(Statement);
      IPlusStatement ipsNewRLO1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU2 = this.GetACCU(2);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU1 = this.GetACCU(1);
      IPlusStatement ipsBrowseAddress1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localPtr1 = this.GetLocalPtr();
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent iIdent3 = this.SIMATIC_AREA(Statement, 0U);
      IPlusStatement ipsDefineOffset = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localSlot1 = this.GetLocalSlot(Location.Scn);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant1 = this.GetConstant(TypeClass.DWord, 16777215L);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand1 = ((IBaseStatement) Statement).Operands[0].Operand;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect native = this.INDIRECT_PTR_SLOT_OFFSET(localPtr1, localSlot1);
      IPlusStatement ipsSaveAddress = (IPlusStatement) null;
      ipsNewRLO1 = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsNewRLO1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsNewRLO1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU2);
      ((IBaseStatement) ipsNewRLO1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ipsBrowseAddress1 = this.NewPlusStatement(Statement, PlusOperator.PlusDInWhole);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localPtr1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), iIdent3);
      // Operand 2 of this AND statement is the only place where this method differs from S83.
      ipsDefineOffset = this.NewPlusStatement(Statement, PlusOperator.AND_DWord);
      ipsDefineOffset.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsDefineOffset).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1);
      ((IBaseStatement) ipsDefineOffset).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) constant1);
      ((IBaseStatement) ipsDefineOffset).SetOperand(2, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), operand1);
      IDebugValue dbgtemptr1 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native, TypeClass.DInt);
      IDebugValue dbgscn2 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1, TypeClass.DInt);
      ipsSaveAddress = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsSaveAddress.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsSaveAddress).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ((IBaseStatement) ipsSaveAddress).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native);
      this.DisplayRlo(Statement, this.RLO_INFO);
      this.DisplayValue(Statement, this.OPERAND_INFO, dbgtemptr1, TypeClass.DInt);
      this.DisplayAddress(Statement, this.EXTRA_INFO, dbgscn2);
      // Like S83, the method returns a delegate to itself.
      return new PlusSequence.Sequence(((PlusSequence) this).S84);
    }

    /// <summary>
    /// Keeps the local-pointer base from S83 but forms the offset with a PBLK_AR2 statement. That
    /// statement combines the Scn slot, a 32-bit local slot taken from the statement, and the
    /// statement's constant operand. An extra 8-bit range slot is also read, and it is shown next
    /// to the Scn slot in the address display.
    /// </summary>
    private PlusSequence.Sequence S86(IAwlStatement Statement)
    {
      if (Statement.BreakpointEnabled)
        this.AddBreakInstruction(Statement);
      IPlusStatement ipsNewRLO1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU2 = this.GetACCU(2);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU1 = this.GetACCU(1);
      IPlusStatement ipsBrowseAddress1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localPtr1 = this.GetLocalPtr();
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent iIdent3 = this.SIMATIC_AREA(Statement, 0U);
      IPlusStatement ipsDefineOffset = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localSlot1 = this.GetLocalSlot(Location.Scn);
      // This 32-bit local slot is derived from the statement and becomes operand 1 of the PBLK_AR2
      // statement.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent native1 = this.LOCAL_SLOT32_AR_OFFSET(Statement);
      // The as cast gives null when operand 0 is not an IConstant, and that null is passed
      // unchanged into operand 2 of the PBLK_AR2 statement.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant1 = (object) ((IBaseStatement) Statement).Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect native2 = this.INDIRECT_PTR_SLOT_OFFSET(localPtr1, localSlot1);
      // This 8-bit slot is also derived from the statement. It is read only as a Byte debug value
      // for the address display and is never set as a statement operand.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent native3 = this.LOCAL_SLOT8_AR_RANGE(Statement);
      IPlusStatement ipsSaveAddress = (IPlusStatement) null;
      ipsNewRLO1 = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsNewRLO1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsNewRLO1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU2);
      ((IBaseStatement) ipsNewRLO1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ipsBrowseAddress1 = this.NewPlusStatement(Statement, PlusOperator.PlusDInWhole);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localPtr1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), iIdent3);
      // Unlike the AND-based variants, this offset statement is typed Struct. None of its three
      // operands carries a debug uid.
      ipsDefineOffset = this.NewPlusStatement(Statement, PlusOperator.PBLK_AR2);
      ipsDefineOffset.Types[0] = TypeClass.Struct;
      ((IBaseStatement) ipsDefineOffset).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1);
      ((IBaseStatement) ipsDefineOffset).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native1);
      ((IBaseStatement) ipsDefineOffset).SetOperand(2, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) constant1);
      IDebugValue dbgtemptr1 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native2, TypeClass.DInt);
      IDebugValue dbgscn2 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1, TypeClass.DInt);
      // The range byte is read after the pointer and slot reads, in the same block before the
      // save-address subtraction.
      IDebugValue dbgRangeReg = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native3, TypeClass.Byte);
      ipsSaveAddress = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsSaveAddress.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsSaveAddress).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ((IBaseStatement) ipsSaveAddress).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native2);
      this.DisplayRlo(Statement, this.RLO_INFO);
      this.DisplayValue(Statement, this.OPERAND_INFO, dbgtemptr1, TypeClass.DInt);
      // Here DisplayAddress receives two values, the range byte first and then the Scn slot, while
      // the AND-based variants pass only the slot.
      this.DisplayAddress(Statement, this.EXTRA_INFO, dbgRangeReg, dbgscn2);
      return new PlusSequence.Sequence(((PlusSequence) this).S86);
    }

    /// <summary>
    /// Uses the data-block register chosen by the statement's Range as the pointer base instead of
    /// the local pointer. This means no PlusDInWhole load is emitted, so the AND offset statement
    /// directly follows the first subtraction. The masked operand gets no debug uid.
    /// </summary>
    private PlusSequence.Sequence S88(IAwlStatement Statement)
    {
      if (Statement.BreakpointEnabled)
        this.AddBreakInstruction(Statement);
      IPlusStatement ipsNewRLO1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU2 = this.GetACCU(2);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU1 = this.GetACCU(1);
      IPlusStatement ipsBrowseAddress1 = (IPlusStatement) null;
      // The Scn slot again receives the offset and is combined with the register to form the
      // indirect operand.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localSlot1 = this.GetLocalSlot(Location.Scn);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant1 = this.GetConstant(TypeClass.DWord, 16777215L);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand1 = ((IBaseStatement) Statement).Operands[0].Operand;
      // The register ident depends only on the statement's Range, so two statements with the same
      // Range share the same base register.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent native1 = this.GetDB_DI_Reg(((IStatement) Statement).Range);
      // Since the base is a register ident rather than the local pointer, the indirect read and
      // the save-address subtraction address memory relative to that register.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect native2 = this.INDIRECT_PTR_SLOT_OFFSET(native1, localSlot1);
      IPlusStatement ipsSaveAddress = (IPlusStatement) null;
      ipsNewRLO1 = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsNewRLO1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsNewRLO1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU2);
      ((IBaseStatement) ipsNewRLO1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      // The statement is held in the variable named ipsBrowseAddress1, but here it is the AND
      // offset statement with the same operand layout as in S83.
      ipsBrowseAddress1 = this.NewPlusStatement(Statement, PlusOperator.AND_DWord);
      ipsBrowseAddress1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) constant1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(2, 0, operand1);
      // The debug reads are the same as in S83, but they go through the register-based indirect
      // operand.
      IDebugValue dbgtemptr1 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native2, TypeClass.DInt);
      IDebugValue dbgscn2 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1, TypeClass.DInt);
      ipsSaveAddress = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsSaveAddress.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsSaveAddress).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ((IBaseStatement) ipsSaveAddress).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native2);
      this.DisplayRlo(Statement, this.RLO_INFO);
      this.DisplayValue(Statement, this.OPERAND_INFO, dbgtemptr1, TypeClass.DInt);
      this.DisplayAddress(Statement, this.EXTRA_INFO, dbgscn2);
      // Returns a delegate to this same method.
      return new PlusSequence.Sequence(((PlusSequence) this).S88);
    }

    /// <summary>
    /// Matches S88 except that the masked source operand is given a debug uid, in the same way that
    /// S84 differs from S83.
    /// </summary>
    private PlusSequence.Sequence S89(IAwlStatement Statement)
    {
      if (Statement.BreakpointEnabled)
        this.AddBreakInstruction(Statement);
      IPlusStatement ipsNewRLO1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU2 = this.GetACCU(2);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU1 = this.GetACCU(1);
      IPlusStatement ipsBrowseAddress1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localSlot1 = this.GetLocalSlot(Location.Scn);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant1 = this.GetConstant(TypeClass.DWord, 16777215L);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent operand1 = ((IBaseStatement) Statement).Operands[0].Operand;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent native1 = this.GetDB_DI_Reg(((IStatement) Statement).Range);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect native2 = this.INDIRECT_PTR_SLOT_OFFSET(native1, localSlot1);
      IPlusStatement ipsSaveAddress = (IPlusStatement) null;
      ipsNewRLO1 = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsNewRLO1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsNewRLO1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU2);
      ((IBaseStatement) ipsNewRLO1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      // Operand 2 of this AND statement takes a GetNextDebugInfoUid result. In S88 the same
      // operand is set with 0.
      ipsBrowseAddress1 = this.NewPlusStatement(Statement, PlusOperator.AND_DWord);
      ipsBrowseAddress1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) constant1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(2, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), operand1);
      IDebugValue dbgtemptr1 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native2, TypeClass.DInt);
      IDebugValue dbgscn2 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1, TypeClass.DInt);
      ipsSaveAddress = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsSaveAddress.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsSaveAddress).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ((IBaseStatement) ipsSaveAddress).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native2);
      this.DisplayRlo(Statement, this.RLO_INFO);
      this.DisplayValue(Statement, this.OPERAND_INFO, dbgtemptr1, TypeClass.DInt);
      this.DisplayAddress(Statement, this.EXTRA_INFO, dbgscn2);
      // Returns a delegate to this same method.
      return new PlusSequence.Sequence(((PlusSequence) this).S89);
    }

    /// <summary>
    /// Combines the register base of S88 with the PBLK_AR2 offset and the range-byte display of
    /// S86. As in S88, no PlusDInWhole load is emitted.
    /// </summary>
    private PlusSequence.Sequence S91(IAwlStatement Statement)
    {
      if (Statement.BreakpointEnabled)
        this.AddBreakInstruction(Statement);
      IPlusStatement ipsNewRLO1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU2 = this.GetACCU(2);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent nativeACCU1 = this.GetACCU(1);
      IPlusStatement ipsBrowseAddress1 = (IPlusStatement) null;
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent localSlot1 = this.GetLocalSlot(Location.Scn);
      // The 32-bit local slot is again derived from the statement and feeds operand 1 of the
      // PBLK_AR2 statement.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent native1 = this.LOCAL_SLOT32_AR_OFFSET(Statement);
      // If operand 0 is not an IConstant, this as cast yields null, the same as in S86.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant constant1 = (object) ((IBaseStatement) Statement).Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant;
      // The base register is chosen from the statement's Range and is combined with the Scn slot
      // to form the indirect operand.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent native2 = this.GetDB_DI_Reg(((IStatement) Statement).Range);
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect native3 = this.INDIRECT_PTR_SLOT_OFFSET(native2, localSlot1);
      // The 8-bit range slot is used only for the Byte debug read below.
      Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent native4 = this.LOCAL_SLOT8_AR_RANGE(Statement);
      IPlusStatement ipsSaveAddress = (IPlusStatement) null;
      ipsNewRLO1 = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsNewRLO1.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsNewRLO1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU2);
      ((IBaseStatement) ipsNewRLO1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      // The PBLK_AR2 offset statement follows the first subtraction directly and is typed Struct.
      // All three of its operands are set with uid 0.
      ipsBrowseAddress1 = this.NewPlusStatement(Statement, PlusOperator.PBLK_AR2);
      ipsBrowseAddress1.Types[0] = TypeClass.Struct;
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(1, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native1);
      ((IBaseStatement) ipsBrowseAddress1).SetOperand(2, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) constant1);
      IDebugValue dbgtemptr1 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native3, TypeClass.DInt);
      IDebugValue dbgscn2 = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) localSlot1, TypeClass.DInt);
      // The range byte is read alongside the indirect DInt and the Scn slot, and all three reads
      // come before the save-address subtraction.
      IDebugValue dbgRangeReg = this.DebugInfo.Read((Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native4, TypeClass.Byte);
      ipsSaveAddress = this.NewPlusStatement(Statement, PlusOperator.SUB_DInt);
      ipsSaveAddress.Types[0] = TypeClass.DInt;
      ((IBaseStatement) ipsSaveAddress).SetOperand(0, 0, (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) nativeACCU1);
      ((IBaseStatement) ipsSaveAddress).SetOperand(1, this.GetNextDebugInfoUid(((IBaseStatement) Statement).UId), (Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent) native3);
      this.DisplayRlo(Statement, this.RLO_INFO);
      this.DisplayValue(Statement, this.OPERAND_INFO, dbgtemptr1, TypeClass.DInt);
      // As in S86, the address display receives the range byte first and then the Scn slot.
      this.DisplayAddress(Statement, this.EXTRA_INFO, dbgRangeReg, dbgscn2);
      // Returns a delegate bound to this same method.
      return new PlusSequence.Sequence(((PlusSequence) this).S91);
    }
  }
}

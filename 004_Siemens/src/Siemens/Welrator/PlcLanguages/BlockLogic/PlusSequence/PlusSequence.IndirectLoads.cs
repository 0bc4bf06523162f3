/*
 * Turns one statement-list statement into a short run of plus statements for indirect loads. Each
 * method follows the same path. It optionally adds a break instruction, then builds operand idents
 * and creates one to three plus statements that share those idents. It then reads debug values for
 * the result and reports RLO, value and address through the Display calls. S23, S24 and S26 take
 * the base of the indirect operand from a local pointer that MOVPTR sets up, while S28, S29 and
 * S31 take it from the register GetDB_DI_Reg picks for Statement.Range. S37 starts with BLKMOV,
 * and S39 emits a single LAR2.
 */
namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        /// <summary>
        /// Emits MOVPTR, AUF1 and L for one statement. POINTER_REG and DUMMY_LC_SLOT link the three
        /// statements: MOVPTR gets POINTER_REG, AUF1 gets DUMMY_LC_SLOT, and L reads ARRAY_ELEMENT,
        /// which is built from both. Statement.Operands[0] is read with no bounds check, so an
        /// empty operand list throws here. The only difference from S24 is that AUF1's ADDRESS
        /// operand gets uid 0 here instead of a uid from GetNextDebugInfoUid.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S23(IAwlStatement Statement)
        {
            // The break instruction is requested before any plus statement for this Statement is
            // created.
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            // Declared null and assigned once the operand idents exist; every method in this file
            // uses the same two-phase pattern.
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement THERE_IS_NO_RLO = null;
            // This one ident is operand 0 of MOVPTR and also the base of ARRAY_ELEMENT; calling
            // GetLocalPtr again for either use would break that link.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent POINTER_REG = GetLocalPtr();
            // The area ident comes from SIMATIC_AREA with index 0 and becomes MOVPTR's operand 1.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent S_AREA = SIMATIC_AREA(
                Statement,
                (uint)0
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement CALCULATE_ADDRESS_OFFSET = null;
            // The slot at Location.PointerOffset has three roles: it is AUF1 operand 0, the offset
            // half of ARRAY_ELEMENT, and the value read back as DWORD for the address display.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT = GetLocalSlot(
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.PointerOffset
            );
            // A DINT constant built from the literal as it stands; it is used only as AUF1 operand
            // 1.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant PTR_TYPE2_22_BIT_MASK = GetConstant(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT,
                (long)16777215
            );
            // Taken as a plain IIdent with no type check, unlike the as-casts in S26, S31 and S37,
            // so any operand kind reaches AUF1.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ADDRESS = Statement.Operands[0].Operand;
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_ARRAY_ELEMENT = null;
            // Combines POINTER_REG as base with DUMMY_LC_SLOT as offset; the same indirect ident
            // is then L's operand 0 and the target of the SOURCE_VALUE read.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect ARRAY_ELEMENT = INDIRECT_PTR_SLOT_OFFSET(
                POINTER_REG,
                DUMMY_LC_SLOT
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            // MOVPTR is created first so that POINTER_REG is filled before the later statements
            // use it.
            THERE_IS_NO_RLO = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MOVPTR);
            THERE_IS_NO_RLO.SetOperand(
                0,
                0,
                POINTER_REG
            );
            // In MOVPTR only the area operand carries a debug uid; POINTER_REG gets 0.
            THERE_IS_NO_RLO.SetOperand(
                1,
                GetNextDebugInfoUid(Statement.UId),
                S_AREA
            );
            // AUF1's Types[0] is fixed to DWORD whatever the access width, which matches the DWORD
            // read of DUMMY_LC_SLOT further down.
            CALCULATE_ADDRESS_OFFSET = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AUF1);
            CALCULATE_ADDRESS_OFFSET.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                0,
                0,
                DUMMY_LC_SLOT
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                1,
                0,
                PTR_TYPE2_22_BIT_MASK
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                2,
                0,
                ADDRESS
            );
            // L is created last, after both parts of ARRAY_ELEMENT have statements that set them.
            LOAD_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L);
            // Types[0] follows Statement.Width through GetOperandTypeFromWidth, so one code path
            // serves every width that helper maps. Types[1] stays DWORD for ACCU1.
            LOAD_ARRAY_ELEMENT.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            LOAD_ARRAY_ELEMENT.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            // The indirect source operand gets its own debug uid, which lets the debugger relate
            // the loaded value to this statement.
            LOAD_ARRAY_ELEMENT.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                ARRAY_ELEMENT
            );
            LOAD_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                ACCU1
            );
            // The value type passed to DisplayValue comes from the debug value itself, not from
            // Statement.Width.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue SOURCE_VALUE = this.DebugInfo.Read(ARRAY_ELEMENT);
            // The offset slot is read as DWORD to match AUF1's Types[0]; this read is the only
            // input to the address display.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_OFFSET = this.DebugInfo.Read(
                DUMMY_LC_SLOT,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
            );
            // The three Display calls use the RLO_INFO, OPERAND_INFO and EXTRA_INFO fields as
            // slots; this method has no range, so DisplayAddress gets only the offset.
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, SOURCE_VALUE, GetOperandTypeFromDebugValue(SOURCE_VALUE));
            DisplayAddress(Statement, EXTRA_INFO, ADDRESS_OFFSET);
            // Returns a Sequence delegate bound to this same method, as every method here does.
            return new PlusSequence.Sequence(this.S23);
        }
        /// <summary>
        /// Builds the same MOVPTR, AUF1 and L chain as S23. The difference is that AUF1's ADDRESS
        /// operand gets its own uid from GetNextDebugInfoUid, so three uids are drawn per statement
        /// instead of two.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S24(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement THERE_IS_NO_RLO = null;
            // As in S23, a single POINTER_REG ident links MOVPTR to the base of ARRAY_ELEMENT.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent POINTER_REG = GetLocalPtr();
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent S_AREA = SIMATIC_AREA(
                Statement,
                (uint)0
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement CALCULATE_ADDRESS_OFFSET = null;
            // One slot is shared between AUF1 operand 0, the offset of ARRAY_ELEMENT and the DWORD
            // debug read.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT = GetLocalSlot(
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.PointerOffset
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant PTR_TYPE2_22_BIT_MASK = GetConstant(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT,
                (long)16777215
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ADDRESS = Statement.Operands[0].Operand;
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_ARRAY_ELEMENT = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect ARRAY_ELEMENT = INDIRECT_PTR_SLOT_OFFSET(
                POINTER_REG,
                DUMMY_LC_SLOT
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            THERE_IS_NO_RLO = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MOVPTR);
            THERE_IS_NO_RLO.SetOperand(
                0,
                0,
                POINTER_REG
            );
            // The uid calls run in statement order (area, then ADDRESS, then ARRAY_ELEMENT), all
            // from the same Statement.UId. Reordering the statements therefore changes which
            // operand gets which returned uid.
            THERE_IS_NO_RLO.SetOperand(
                1,
                GetNextDebugInfoUid(Statement.UId),
                S_AREA
            );
            CALCULATE_ADDRESS_OFFSET = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AUF1);
            CALCULATE_ADDRESS_OFFSET.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                0,
                0,
                DUMMY_LC_SLOT
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                1,
                0,
                PTR_TYPE2_22_BIT_MASK
            );
            // This uid is the one difference from S23; the ADDRESS operand becomes visible to the
            // debug info.
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                2,
                GetNextDebugInfoUid(Statement.UId),
                ADDRESS
            );
            LOAD_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L);
            // The element type again comes from Statement.Width.
            LOAD_ARRAY_ELEMENT.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            LOAD_ARRAY_ELEMENT.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            LOAD_ARRAY_ELEMENT.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                ARRAY_ELEMENT
            );
            LOAD_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                ACCU1
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue SOURCE_VALUE = this.DebugInfo.Read(ARRAY_ELEMENT);
            // The offset is read as DWORD, the same as in S23.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_OFFSET = this.DebugInfo.Read(
                DUMMY_LC_SLOT,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
            );
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, SOURCE_VALUE, GetOperandTypeFromDebugValue(SOURCE_VALUE));
            DisplayAddress(Statement, EXTRA_INFO, ADDRESS_OFFSET);
            // Returns a delegate bound to S24.
            return new PlusSequence.Sequence(this.S24);
        }
        /// <summary>
        /// Like S23, but the offset is built by LAR2P typed POINTER instead of AUF1 with a mask.
        /// LAR2P takes DUMMY_LC_SLOT, a 32-bit slot from LOCAL_SLOT32_AR_OFFSET and a constant
        /// address. This method also reads an 8-bit range slot and passes both range and offset to
        /// DisplayAddress.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S26(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement THERE_IS_NO_RLO = null;
            // Shared between MOVPTR operand 0 and the base of ARRAY_ELEMENT.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent POINTER_REG = GetLocalPtr();
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent S_AREA = SIMATIC_AREA(
                Statement,
                (uint)0
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement CALCULATE_ADDRESS_OFFSET = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT = GetLocalSlot(
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.PointerOffset
            );
            // A second slot, taken for this Statement from LOCAL_SLOT32_AR_OFFSET; it is used only
            // as LAR2P operand 1.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT2 = LOCAL_SLOT32_AR_OFFSET(Statement);
            // Uses an as-cast, so an operand that is not an IConstant becomes null. That null is
            // passed on as LAR2P operand 2 without a check.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant ADDRESS = (Statement.Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant);
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_ARRAY_ELEMENT = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect ARRAY_ELEMENT = INDIRECT_PTR_SLOT_OFFSET(
                POINTER_REG,
                DUMMY_LC_SLOT
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            // An 8-bit slot from LOCAL_SLOT8_AR_RANGE. No statement in this method sets it; it is
            // only read for the address display.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent LOCAL_SLOT_AREA_RANGE = LOCAL_SLOT8_AR_RANGE(Statement);
            THERE_IS_NO_RLO = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.MOVPTR);
            THERE_IS_NO_RLO.SetOperand(
                0,
                0,
                POINTER_REG
            );
            THERE_IS_NO_RLO.SetOperand(
                1,
                GetNextDebugInfoUid(Statement.UId),
                S_AREA
            );
            // LAR2P takes the place of S23's AUF1. Its operand 0 is still DUMMY_LC_SLOT, so
            // ARRAY_ELEMENT's offset comes from this statement.
            CALCULATE_ADDRESS_OFFSET = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LAR2P);
            // The statement is typed POINTER, while the offset slot is still read back as DWORD
            // below.
            CALCULATE_ADDRESS_OFFSET.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.POINTER;
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                0,
                0,
                DUMMY_LC_SLOT
            );
            // Operand 1 is the 32-bit slot; no mask constant appears in this variant.
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                1,
                0,
                DUMMY_LC_SLOT2
            );
            // The constant address gets uid 0, so only the area and ARRAY_ELEMENT carry uids here.
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                2,
                0,
                ADDRESS
            );
            LOAD_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L);
            LOAD_ARRAY_ELEMENT.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            LOAD_ARRAY_ELEMENT.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            // The L element operand gets a uid; its type follows Statement.Width.
            LOAD_ARRAY_ELEMENT.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                ARRAY_ELEMENT
            );
            LOAD_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                ACCU1
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue SOURCE_VALUE = this.DebugInfo.Read(ARRAY_ELEMENT);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_OFFSET = this.DebugInfo.Read(
                DUMMY_LC_SLOT,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
            );
            // The range slot is read as BYTE, matching the 8-bit slot LOCAL_SLOT8_AR_RANGE
            // supplies.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_RANGE = this.DebugInfo.Read(
                LOCAL_SLOT_AREA_RANGE,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
            );
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, SOURCE_VALUE, GetOperandTypeFromDebugValue(SOURCE_VALUE));
            // The four-argument DisplayAddress takes the range first and the offset second.
            DisplayAddress(Statement, EXTRA_INFO, ADDRESS_RANGE, ADDRESS_OFFSET);
            // Returns a delegate bound to S26.
            return new PlusSequence.Sequence(this.S26);
        }
        /// <summary>
        /// Like S23 without MOVPTR. The base of ARRAY_ELEMENT is the register GetDB_DI_Reg returns
        /// for Statement.Range, so only AUF1 and L are created. As in S23, the ADDRESS operand gets
        /// uid 0.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S28(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement CALCULATE_ADDRESS_OFFSET = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT = GetLocalSlot(
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.PointerOffset
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant PTR_TYPE2_22_BIT_MASK = GetConstant(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT,
                (long)16777215
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ADDRESS = Statement.Operands[0].Operand;
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_ARRAY_ELEMENT = null;
            // Statement.Range selects the register, and the same ident is used directly as the
            // indirect base with no statement that sets it.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DB_DI_REG = GetDB_DI_Reg(Statement.Range);
            // Base and offset come from different sources: the register from Statement.Range and
            // the offset from the slot AUF1 fills.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect ARRAY_ELEMENT = INDIRECT_PTR_SLOT_OFFSET(
                DB_DI_REG,
                DUMMY_LC_SLOT
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            // With no MOVPTR, AUF1 is the first plus statement created for this Statement.
            CALCULATE_ADDRESS_OFFSET = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AUF1);
            CALCULATE_ADDRESS_OFFSET.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                0,
                0,
                DUMMY_LC_SLOT
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                1,
                0,
                PTR_TYPE2_22_BIT_MASK
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                2,
                0,
                ADDRESS
            );
            LOAD_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L);
            LOAD_ARRAY_ELEMENT.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            LOAD_ARRAY_ELEMENT.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            // In this method the ARRAY_ELEMENT operand is the only one that receives a uid.
            LOAD_ARRAY_ELEMENT.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                ARRAY_ELEMENT
            );
            LOAD_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                ACCU1
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue SOURCE_VALUE = this.DebugInfo.Read(ARRAY_ELEMENT);
            // The offset is read as DWORD; as in S23, no range value is shown.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_OFFSET = this.DebugInfo.Read(
                DUMMY_LC_SLOT,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
            );
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, SOURCE_VALUE, GetOperandTypeFromDebugValue(SOURCE_VALUE));
            DisplayAddress(Statement, EXTRA_INFO, ADDRESS_OFFSET);
            // Returns a delegate bound to S28.
            return new PlusSequence.Sequence(this.S28);
        }
        /// <summary>
        /// Same as S28 except that AUF1's ADDRESS operand gets a uid from GetNextDebugInfoUid. The
        /// pair S28/S29 mirrors S23/S24.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S29(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement CALCULATE_ADDRESS_OFFSET = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT = GetLocalSlot(
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.PointerOffset
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant PTR_TYPE2_22_BIT_MASK = GetConstant(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT,
                (long)16777215
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent ADDRESS = Statement.Operands[0].Operand;
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_ARRAY_ELEMENT = null;
            // The base register is chosen from Statement.Range, as in S28.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DB_DI_REG = GetDB_DI_Reg(Statement.Range);
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect ARRAY_ELEMENT = INDIRECT_PTR_SLOT_OFFSET(
                DB_DI_REG,
                DUMMY_LC_SLOT
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            CALCULATE_ADDRESS_OFFSET = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.AUF1);
            CALCULATE_ADDRESS_OFFSET.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                0,
                0,
                DUMMY_LC_SLOT
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                1,
                0,
                PTR_TYPE2_22_BIT_MASK
            );
            // The ADDRESS uid is drawn before the one for ARRAY_ELEMENT, because the statements
            // are built in that order.
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                2,
                GetNextDebugInfoUid(Statement.UId),
                ADDRESS
            );
            LOAD_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L);
            LOAD_ARRAY_ELEMENT.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            LOAD_ARRAY_ELEMENT.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            LOAD_ARRAY_ELEMENT.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                ARRAY_ELEMENT
            );
            LOAD_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                ACCU1
            );
            // Both debug reads come after the statements exist and use the same idents those
            // statements hold.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue SOURCE_VALUE = this.DebugInfo.Read(ARRAY_ELEMENT);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_OFFSET = this.DebugInfo.Read(
                DUMMY_LC_SLOT,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
            );
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, SOURCE_VALUE, GetOperandTypeFromDebugValue(SOURCE_VALUE));
            DisplayAddress(Statement, EXTRA_INFO, ADDRESS_OFFSET);
            // Returns a delegate bound to S29.
            return new PlusSequence.Sequence(this.S29);
        }
        /// <summary>
        /// Combines S28's register base with S26's LAR2P offset calculation. It emits LAR2P and L,
        /// reads the 8-bit range slot and the offset, and shows both.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S31(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement CALCULATE_ADDRESS_OFFSET = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT = GetLocalSlot(
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.PointerOffset
            );
            // A 32-bit slot for LAR2P operand 1, as in S26.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT2 = LOCAL_SLOT32_AR_OFFSET(Statement);
            // The as-cast gives null for any operand that is not an IConstant; that value goes to
            // LAR2P operand 2 as is.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant ADDRESS = (Statement.Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant);
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_ARRAY_ELEMENT = null;
            // The register for Statement.Range serves as the base of ARRAY_ELEMENT.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DB_DI_REG = GetDB_DI_Reg(Statement.Range);
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect ARRAY_ELEMENT = INDIRECT_PTR_SLOT_OFFSET(
                DB_DI_REG,
                DUMMY_LC_SLOT
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            // Only read for the display below; nothing in this method writes it.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent LOCAL_SLOT_AREA_RANGE = LOCAL_SLOT8_AR_RANGE(Statement);
            // LAR2P typed POINTER writes DUMMY_LC_SLOT as its operand 0, the same slot
            // ARRAY_ELEMENT uses as its offset.
            CALCULATE_ADDRESS_OFFSET = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LAR2P);
            CALCULATE_ADDRESS_OFFSET.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.POINTER;
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                0,
                0,
                DUMMY_LC_SLOT
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                1,
                0,
                DUMMY_LC_SLOT2
            );
            CALCULATE_ADDRESS_OFFSET.SetOperand(
                2,
                0,
                ADDRESS
            );
            LOAD_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L);
            LOAD_ARRAY_ELEMENT.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            LOAD_ARRAY_ELEMENT.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            // Only this operand gets a uid in S31.
            LOAD_ARRAY_ELEMENT.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                ARRAY_ELEMENT
            );
            LOAD_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                ACCU1
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue SOURCE_VALUE = this.DebugInfo.Read(ARRAY_ELEMENT);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_OFFSET = this.DebugInfo.Read(
                DUMMY_LC_SLOT,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
            );
            // Read as BYTE to fit the 8-bit range slot.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_RANGE = this.DebugInfo.Read(
                LOCAL_SLOT_AREA_RANGE,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
            );
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, SOURCE_VALUE, GetOperandTypeFromDebugValue(SOURCE_VALUE));
            // Range and offset are passed in the same order as in S26.
            DisplayAddress(Statement, EXTRA_INFO, ADDRESS_RANGE, ADDRESS_OFFSET);
            // Returns a delegate bound to S31.
            return new PlusSequence.Sequence(this.S31);
        }
        /// <summary>
        /// Emits BLKMOV, then LAR2P, then L. BLKMOV receives POINTER_REG, the 8-bit LENGTH slot, a
        /// zero DINT constant and both the DB and DI registers. LAR2P then fills DUMMY_LC_SLOT, and
        /// L reads ARRAY_ELEMENT built from POINTER_REG plus that slot. As in S26 the address
        /// operand is an as-cast IConstant, and both range and offset are displayed.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S37(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement COPY_ARRAY_ELEMENT = null;
            // The same ident is BLKMOV operand 0 and the base of ARRAY_ELEMENT, which links the
            // first and last statements.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent POINTER_REG = GetLocalPtr();
            // This one 8-bit slot is BLKMOV operand 1 and is later read as BYTE for the range
            // display.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent LENGTH = LOCAL_SLOT8_AR_RANGE(Statement);
            // A DINT constant of 0, used as BLKMOV operand 2.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant RANGE_OFFSET = GetConstant(
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DINT,
                (long)0
            );
            // The DB and DI registers are both fetched; they become BLKMOV operands 3 and 4, in
            // that order.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DB_REG = GetDB_REG();
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DI_REG = GetDI_REG();
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement STORE_INDIRECT_ARRAY_ELEMENT = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT = GetLocalSlot(
                Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Location.PointerOffset
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent DUMMY_LC_SLOT2 = LOCAL_SLOT32_AR_OFFSET(Statement);
            // The as-cast yields null for an operand that is not an IConstant, and that value is
            // passed to LAR2P unchecked.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant ADDRESS = (Statement.Operands[0].Operand as Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IConstant);
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_ARRAY_ELEMENT = null;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIndirect ARRAY_ELEMENT = INDIRECT_PTR_SLOT_OFFSET(
                POINTER_REG,
                DUMMY_LC_SLOT
            );
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            // BLKMOV comes first and gets no uid on any of its five operands.
            COPY_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.BLKMOV);
            COPY_ARRAY_ELEMENT.SetOperand(
                0,
                0,
                POINTER_REG
            );
            COPY_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                LENGTH
            );
            COPY_ARRAY_ELEMENT.SetOperand(
                2,
                0,
                RANGE_OFFSET
            );
            COPY_ARRAY_ELEMENT.SetOperand(
                3,
                0,
                DB_REG
            );
            COPY_ARRAY_ELEMENT.SetOperand(
                4,
                0,
                DI_REG
            );
            // Despite its variable name, this is a LAR2P typed POINTER with the same three
            // operands as in S26 and S31.
            STORE_INDIRECT_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LAR2P);
            STORE_INDIRECT_ARRAY_ELEMENT.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.POINTER;
            STORE_INDIRECT_ARRAY_ELEMENT.SetOperand(
                0,
                0,
                DUMMY_LC_SLOT
            );
            STORE_INDIRECT_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                DUMMY_LC_SLOT2
            );
            STORE_INDIRECT_ARRAY_ELEMENT.SetOperand(
                2,
                0,
                ADDRESS
            );
            // L is built last; only its ARRAY_ELEMENT operand receives a uid.
            LOAD_ARRAY_ELEMENT = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.L);
            LOAD_ARRAY_ELEMENT.Types[0] = GetOperandTypeFromWidth(Statement.Width);
            LOAD_ARRAY_ELEMENT.Types[1] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            LOAD_ARRAY_ELEMENT.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                ARRAY_ELEMENT
            );
            LOAD_ARRAY_ELEMENT.SetOperand(
                1,
                0,
                ACCU1
            );
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue SOURCE_VALUE = this.DebugInfo.Read(ARRAY_ELEMENT);
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_OFFSET = this.DebugInfo.Read(
                DUMMY_LC_SLOT,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD
            );
            // LENGTH is read as BYTE and shown as the address range; in this method it is also a
            // BLKMOV operand.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue ADDRESS_RANGE = this.DebugInfo.Read(
                LENGTH,
                Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.BYTE
            );
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, SOURCE_VALUE, GetOperandTypeFromDebugValue(SOURCE_VALUE));
            // Range first, then offset, matching S26 and S31.
            DisplayAddress(Statement, EXTRA_INFO, ADDRESS_RANGE, ADDRESS_OFFSET);
            // Returns a delegate bound to S37.
            return new PlusSequence.Sequence(this.S37);
        }
        /// <summary>
        /// Emits a single LAR2 typed DWORD with the statement's own operand and ACCU1. It reads
        /// that operand's debug value and shows it. It then calls SetRealStatement so the debug
        /// value is tied to operand 0 of that LAR2, with KeepRealStatementOperandAlive as the link
        /// mode.
        /// </summary>
        private Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.Sequence S39(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
            {
                AddBreakInstruction(Statement);
            }
            // This is the only plus statement in the method; no local slots or pointer registers
            // are involved.
            Siemens.Welrator.PlcLanguages.BlockLogic.IPlusStatement LOAD_VALUE = null;
            // The statement's first operand is used as is, with no cast; an empty operand list
            // throws here.
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.IIdent STARTUP_INFORMATION_OP_CLASS = Statement.Operands[0].Operand;
            Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.INativeIdent ACCU1 = GetACCU(
                1
            );
            // LAR2 is fixed to DWORD for Types[0], and Statement.Width is not consulted.
            LOAD_VALUE = NewPlusStatement(Statement, Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusOperator.LAR2);
            LOAD_VALUE.Types[0] = Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem.TypeClass.DWORD;
            // The source operand carries the only uid in this method.
            LOAD_VALUE.SetOperand(
                0,
                GetNextDebugInfoUid(Statement.UId),
                STARTUP_INFORMATION_OP_CLASS
            );
            LOAD_VALUE.SetOperand(
                1,
                0,
                ACCU1
            );
            // The debug value is read from the operand ident itself rather than from a slot or an
            // indirect ident.
            Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler.IDebugValue REAL_ADDRESS = this.DebugInfo.Read(STARTUP_INFORMATION_OP_CLASS);
            // The RLO is displayed as in the other methods, but no address display follows,
            // because nothing here computes an offset.
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, REAL_ADDRESS, GetOperandTypeFromDebugValue(REAL_ADDRESS));
            // Index 0 matches the operand position of the source ident in LOAD_VALUE, so the link
            // points at the operand that was just read.
            SetRealStatement(
                REAL_ADDRESS,
                LOAD_VALUE,
                0,
                Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence.PlusSequence.RealStatementLinkMode.KeepRealStatementOperandAlive
            );
            // Returns a delegate bound to S39.
            return new PlusSequence.Sequence(this.S39);
        }
    }
}

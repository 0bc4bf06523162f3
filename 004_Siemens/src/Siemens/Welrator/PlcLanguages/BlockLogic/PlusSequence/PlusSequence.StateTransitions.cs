/*
 * Translates single AWL statements on timers, counters, ACCU and local address slots into Plus
 * statements, and registers what the debugger shows for each. Every handler follows the same path.
 * It asks for a break instruction when the statement has a breakpoint, creates Plus statements
 * through NewPlusStatement and sets their types and operands. It then reads debug values from
 * DebugInfo and passes them to the Display helpers, and for timer and counter operands it links
 * the read to an operand slot with SetRealStatement. The field RloDebugValue is shared state: the
 * S113 handlers write it, and the S118 handlers pass it to CalcStw.
 */
using System;
using Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident;
using Siemens.Welrator.Lang.PLInterface.API;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.Lang.MC7plus.External;
using Siemens.Welrator.Lang.NamedValueTypes.Internal;
using Siemens.Welrator.PlcLanguages.BlockLogic.DebugInfo.Plus.Compiler;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.PlusSequence
{
    internal partial class PlusSequence
    {
        #region State Transitions
        #region Generic
        /// <summary>
        /// Creates two statements for one AWL statement. The first is an Add16i with ACCU2 in slot
        /// 0 and ACCU1 in slot 1. The second is a plain statement with ACCU1 in slot 0 and the DI
        /// register in slot 1. The display reads ACCU1 as dt_And_Timer.
        /// </summary>
        private PlusSequence.Sequence S110_DI(IAwlStatement Statement)
        {
            // The break instruction is requested before any Plus statement is created for this AWL
            // statement; every handler below opens with the same check.
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps_t = null;
            INativeIdent aclow = GetACCU(2);
            INativeIdent acclow = GetACCU(1);
            IPlusStatement ps = null;
            INativeIdent di_reg = GetDI_REG();

            ps_t = NewPlusStatement(Statement, PlusOperator.Add16i);
            // Types[0] is set on the Add16i only; the plain statement that follows keeps whatever
            // types NewPlusStatement gives it.
            ps_t.Types[0] = TypeClass.Int;
            ps_t.SetOperand(0, 0, aclow);
            ps_t.SetOperand(1, 0, acclow);
            ps = NewPlusStatement(Statement);
            ps.SetOperand(0, 0, acclow);
            ps.SetOperand(1, 0, di_reg);
            // DISPLAY
            // Retreive value
            IDebugValue dcc = DebugInfo.Read(acclow, TypeClass.dt_And_Timer);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, dcc, TypeClass.dt_And_Timer);
            // Each handler returns a delegate to itself as the next Sequence.
            return S110_DI;
        }

        /// <summary>
        /// Creates one Slw statement. Slots 0 and 1 both name the local AR offset slot, and slot 2
        /// names ACCU1. S112 builds the same statement with a constant operand in slot 2 instead.
        /// </summary>
        private PlusSequence.Sequence S111(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps = null;
            INativeIdent ca = LOCAL_SLOT32_AR_OFFSET(Statement);
            INativeIdent acclow = GetACCU(1);
            // The range slot is read only for display; it is not an operand of the Slw statement.
            INativeIdent dbi_size = LOCAL_SLOT8_AR_RANGE(Statement);

            ps = NewPlusStatement(Statement, PlusOperator.Slw);
            ps.SetOperand(0, 0, ca);
            ps.SetOperand(1, 0, ca);
            ps.SetOperand(2, 0, acclow);

            // Display        
            IDebugValue db = DebugInfo.Read(ca, TypeClass.Int);
            IDebugValue dlenght = DebugInfo.Read(dbi_size, TypeClass.Byte);

            DisplayRlo(Statement, RLO_INFO);
            // The address view combines the range slot read as Byte with the offset slot read as
            // Int.
            DisplayAddress(Statement, OPERAND_INFO, dlenght, db);

            return S111;
        } // *************** end of Handle_LAR1Source_RD *************

        /// <summary>
        /// Twin of S111 whose third Slw operand comes from the AWL statement rather than from
        /// ACCU1.
        /// </summary>
        private PlusSequence.Sequence S112(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps = null;
            INativeIdent ca = LOCAL_SLOT32_AR_OFFSET(Statement);
            IConstant cb = Statement.Operands[0].Operand as IConstant;
            INativeIdent dbi_size = LOCAL_SLOT8_AR_RANGE(Statement);
            //
            // Quick fix, in this case, the code-gen has used the old LAR1 OPERAND indirection syntax, we use &cb, because ca = ar1, and &cb= ar1.

            //order of operands: ca - cb
            ps = NewPlusStatement(Statement, PlusOperator.Slw);
            ps.SetOperand(0, 0, ca);
            ps.SetOperand(1, 0, ca);
            // Slot 2 takes the constant from the first AWL operand, where S111 uses ACCU1; slots 0
            // and 1 keep the AR offset slot.
            ps.SetOperand(2, 0, cb);

            // Display        
            IDebugValue db = DebugInfo.Read(ca, TypeClass.Int);
            IDebugValue dlenght = DebugInfo.Read(dbi_size, TypeClass.Byte);

            DisplayRlo(Statement, RLO_INFO);
            DisplayAddress(Statement, OPERAND_INFO, dlenght, db);

            return S112;
        } // *************** end of Handle_LAR1Source_RD *************
        #endregion
        #region Condition code dependent
        /// <summary>
        /// Creates one plain statement with the timer in slot 0. It reads the timer as DTimer and
        /// reads the current RLO, then links the timer read to that statement.
        /// </summary>
        private PlusSequence.Sequence S113_gen_t(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IIdent timer = Statement.Operands[0].Operand;
            // Determine and set rlo source
            IPlusStatement ps_gen = null;

            IDebugValue dct = DebugInfo.Read(timer, TypeClass.DTimer);

            // Create RLO magazine
            ps_gen = NewPlusStatement(Statement);
            ps_gen.SetOperand(0, 0, timer);
            IDebugValue drlo = DebugInfo.ReadRlo();
            // Stored in the shared field so that the later CalcStw calls in S118_gen_t and
            // S118_gen_c use this RLO read.
            RloDebugValue = drlo;
            DisplayRlo(Statement, RLO_INFO);
            // One timer read feeds both views: its state goes to OPERAND_INFO and its value to
            // EXTRA_INFO.
            DisplayTimerCounterState(Statement, OPERAND_INFO, dct);
            DisplayTimerValue(Statement, EXTRA_INFO, dct);
            // Index 0 is the slot that holds the timer in ps_gen.
            SetRealStatement(dct, ps_gen, 0, RealStatementLinkMode.KeepReadOperandAlive);

            return S113_gen_t;
        }// *************** end of Case_T_gen ***********************

        /// <summary>
        /// Counter counterpart of S113_gen_t: the operand is read as Counter and its value is shown
        /// with DisplayCounterValue.
        /// </summary>
        private PlusSequence.Sequence S113_gen_c(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IIdent counter = Statement.Operands[0].Operand;
            // Determine and set rlo source
            IPlusStatement ps_gen = null;

            IDebugValue dct = DebugInfo.Read(counter, TypeClass.Counter);

            // Create RLO magazine
            ps_gen = NewPlusStatement(Statement);
            ps_gen.SetOperand(0, 0, counter);
            IDebugValue drlo = DebugInfo.ReadRlo();
            // Overwrites the same shared RLO value that S113_gen_t writes, so the S118 handlers
            // use whichever of the two ran last.
            RloDebugValue = drlo;
            DisplayRlo(Statement, RLO_INFO);
            DisplayTimerCounterState(Statement, OPERAND_INFO, dct);
            DisplayCounterValue(Statement, EXTRA_INFO, dct);
            SetRealStatement(dct, ps_gen, 0, RealStatementLinkMode.KeepReadOperandAlive);


            return S113_gen_c;
        }// *************** end of Case_T_gen ***********************

        /// <summary>
        /// Same statement shape as the S113 handlers, with three differences. The operand is read
        /// as Convertible_Timer_Counter, the RLO is shown through DisplayValue as Bool, and
        /// RloDebugValue is not assigned.
        /// </summary>
        private PlusSequence.Sequence S115_gen(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IIdent timer = Statement.Operands[0].Operand;
            // Determine and set rlo source
            IPlusStatement ps_gen = null;
            IDebugValue dct = DebugInfo.Read(timer, TypeClass.Convertible_Timer_Counter);

            // Create RLO magazine
            ps_gen = NewPlusStatement(Statement);
            ps_gen.SetOperand(0, 0, timer);
            IDebugValue drlo = DebugInfo.ReadRlo();
            DisplayValue(Statement, RLO_INFO, drlo, TypeClass.Bool);
            // Only the combined timer/counter view goes to EXTRA_INFO; OPERAND_INFO is not filled
            // here.
            DisplayTimerCounter(Statement, EXTRA_INFO, dct);
            SetRealStatement(dct, ps_gen, 0, RealStatementLinkMode.KeepReadOperandAlive);

            return S115_gen;
        }

        /// <summary>
        /// Creates one plain statement with the timer in slot 0, ACCU1 in slot 1 and Types[0] set
        /// to Int. The status word shown is computed by CalcStw from ACCU1 and the RLO last stored
        /// in RloDebugValue.
        /// </summary>
        private PlusSequence.Sequence S118_gen_t(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps_t = null;
            IIdent operand = Statement.Operands[0].Operand;
            INativeIdent lowaccu = GetACCU(1);

            // Store current value
            ps_t = NewPlusStatement(Statement);
            // STW is set only here and in S118_gen_c, the two handlers in this file that also
            // display status word bits.
            ps_t.STW = true;
            ps_t.Types[0] = TypeClass.Int;

            ps_t.SetOperand(0, 0, operand);
            ps_t.SetOperand(1, 0, lowaccu);

            IDebugValue ct = DebugInfo.Read(operand, TypeClass.DTimer);
            IDebugValue acc = DebugInfo.Read(lowaccu, TypeClass.Int);
            // Uses the stored RloDebugValue, for example the one from S113_gen_t, not a fresh
            // ReadRlo, so the result depends on which handler last assigned that field.
            IDebugValue stw = CalcStw(Statement, RloDebugValue, acc);
            //
            DisplayRlo(Statement, RLO_INFO);
            DisplayTimerValue(Statement, OPERAND_INFO, ct);
            // Only the OS and OV bits of the computed word are displayed.
            DisplayStw(Statement, EXTRA_INFO, stw, new string[] { "OS", "OV" });
            // Unlike the S113 and S115 handlers, this link uses KeepRealStatementOperandAlive.
            SetRealStatement(ct, ps_t, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
            return S118_gen_t;
        }// *************** end of Case_T_gen ************************

        /// <summary>
        /// Counter counterpart of S118_gen_t: same statement and status word, with the operand read
        /// as Counter and shown through DisplayCounterValue.
        /// </summary>
        private PlusSequence.Sequence S118_gen_c(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps_t = null;
            IIdent operand = Statement.Operands[0].Operand;
            INativeIdent lowaccu = GetACCU(1);

            // Store current value
            ps_t = NewPlusStatement(Statement);
            ps_t.STW = true;

            ps_t.Types[0] = TypeClass.Int;

            ps_t.SetOperand(0, 0, operand);
            ps_t.SetOperand(1, 0, lowaccu);

            IDebugValue cc = DebugInfo.Read(operand, TypeClass.Counter);
            IDebugValue acc = DebugInfo.Read(lowaccu, TypeClass.Int);
            IDebugValue stw = CalcStw(Statement, RloDebugValue, acc);
            //
            DisplayRlo(Statement, RLO_INFO);
            DisplayCounterValue(Statement, OPERAND_INFO, cc);
            DisplayStw(Statement, EXTRA_INFO, stw, new string[] { "OS", "OV" });
            SetRealStatement(cc, ps_t, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);
            return S118_gen_c;
        }// *************** end of Case_C_gen ************************

        /// <summary>
        /// Same statement shape as the S118 handlers but without STW: operand in slot 0, ACCU1 in
        /// slot 1, Types[0] Int. No status word is computed or shown.
        /// </summary>
        private PlusSequence.Sequence S120(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps_t = null;
            IIdent operand = Statement.Operands[0].Operand;
            INativeIdent lowaccu = GetACCU(1);

            // Store current value
            ps_t = NewPlusStatement(Statement);
            ps_t.Types[0] = TypeClass.Int;

            ps_t.SetOperand(0, 0, operand);
            ps_t.SetOperand(1, 0, lowaccu);

            // A single read as Convertible_Timer_Counter serves timers and counters alike.
            IDebugValue debugValue = DebugInfo.Read(operand, TypeClass.Convertible_Timer_Counter);

            DisplayRlo(Statement, RLO_INFO);
            DisplayTimerCounter(Statement, EXTRA_INFO, debugValue);
            SetRealStatement(debugValue, ps_t, 0, RealStatementLinkMode.KeepRealStatementOperandAlive);

            return S120;
        } // *************** end of Case_T_or_C_loaded_gen ************

        /// <summary>
        /// Creates two statements. The first is an Add16i with ACCU2 in slot 0 and ACCU1 in slot 1.
        /// The second is a plain statement with ACCU1 in slot 0 and the timer in slot 1, and both
        /// are typed Int.
        /// </summary>
        private PlusSequence.Sequence S123_gen_t(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IIdent operand = Statement.Operands[0].Operand;
            IPlusStatement ps_t = null;
            INativeIdent highaccu = GetACCU(2);
            INativeIdent lowaccu = GetACCU(1);
            IPlusStatement ps = null;

            IDebugValue ct = DebugInfo.Read(operand, TypeClass.DTimer);

            // Create accu transfer
            ps_t = NewPlusStatement(Statement, PlusOperator.Add16i);
            ps_t.Types[0] = TypeClass.Int;
            ps_t.SetOperand(0, 0, highaccu);
            ps_t.SetOperand(1, 0, lowaccu);

            // Replace loaded timer with accu value
            ps = NewPlusStatement(Statement);
            ps.Types[0] = TypeClass.Int;
            ps.SetOperand(0, 0, lowaccu);
            ps.SetOperand(1, 0, operand);

            // display current value
            DisplayRlo(Statement, RLO_INFO);
            DisplayTimerValue(Statement, OPERAND_INFO, ct);
            // Links to index 1 of ps, not 0 as in the S113 to S120 handlers, because the timer is
            // the second operand here. The Add16i statement is not linked at all.
            SetRealStatement(ct, ps, 1, RealStatementLinkMode.KeepReadOperandAlive);
            return S123_gen_t;
        }// *************** end of Case_T_gen ************************

        /// <summary>
        /// Counter counterpart of S123_gen_t: same two statements, with the operand read as Counter
        /// and shown through DisplayCounterValue.
        /// </summary>
        private PlusSequence.Sequence S123_gen_c(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IIdent operand = Statement.Operands[0].Operand;
            IPlusStatement ps_t = null;
            INativeIdent highaccu = GetACCU(2);
            INativeIdent lowaccu = GetACCU(1);
            IPlusStatement ps = null;

            IDebugValue ct = DebugInfo.Read(operand, TypeClass.Counter);

            // Create accu transfer
            ps_t = NewPlusStatement(Statement, PlusOperator.Add16i);
            ps_t.Types[0] = TypeClass.Int;
            ps_t.SetOperand(0, 0, highaccu);
            ps_t.SetOperand(1, 0, lowaccu);

            // Replace loaded counter with accu value
            ps = NewPlusStatement(Statement);
            ps.Types[0] = TypeClass.Int;
            ps.SetOperand(0, 0, lowaccu);
            ps.SetOperand(1, 0, operand);

            // display current value
            DisplayRlo(Statement, RLO_INFO);
            DisplayCounterValue(Statement, OPERAND_INFO, ct);
            // Index 1 is again the counter's slot in ps.
            SetRealStatement(ct, ps, 1, RealStatementLinkMode.KeepReadOperandAlive);
            return S123_gen_c;
        }// *************** end of Case_T_gen ************************

        /// <summary>
        /// Same two statements as the S123 handlers. The operand is read as
        /// Convertible_Timer_Counter and shown only through DisplayTimerCounter in EXTRA_INFO.
        /// </summary>
        private PlusSequence.Sequence S125(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IIdent operand = Statement.Operands[0].Operand;
            IPlusStatement ps_t = null;
            INativeIdent highaccu = GetACCU(2);
            INativeIdent lowaccu = GetACCU(1);
            IPlusStatement ps = null;

            IDebugValue db = DebugInfo.Read(operand, TypeClass.Convertible_Timer_Counter);

            // Create accu transfer
            ps_t = NewPlusStatement(Statement, PlusOperator.Add16i);
            ps_t.Types[0] = TypeClass.Int;
            ps_t.SetOperand(0, 0, highaccu);
            ps_t.SetOperand(1, 0, lowaccu);

            // Replace loaded timer with accu value
            ps = NewPlusStatement(Statement);
            ps.Types[0] = TypeClass.Int;
            ps.SetOperand(0, 0, lowaccu);
            ps.SetOperand(1, 0, operand);


            DisplayRlo(Statement, RLO_INFO);
            DisplayTimerCounter(Statement, EXTRA_INFO, db);
            SetRealStatement(db, ps, 1, RealStatementLinkMode.KeepReadOperandAlive);

            return S125;
        }// *************** end of Case_T_or_C_loaded_gen ************
        #endregion
        /// <summary>
        /// Creates three statements that pair ACCU1 with the AR2 local slot. First comes a Loadga
        /// with the slot first and ACCU1 second. Then an Adddpps has the slot in slots 0 and 1 and
        /// the AWL offset operand in slot 2. Last, a Loadga has the two operands swapped.
        /// </summary>
        private PlusSequence.Sequence S128(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps_t = null;
            INativeIdent local_slot = GetLocalSlot(Location.LOCATION_AR2);
            INativeIdent lowaccu = GetACCU(1);
            IPlusStatement ps = null;
            IIdent ri_offset = Statement.Operands[0].Operand;
            IPlusStatement ps_ri_offset = null;

            // Build Register ADDRESS
            ps_t = NewPlusStatement(Statement, PlusOperator.Loadga);
            // Types follow operand order: the Pointer type goes with the local slot in slot 0 and
            // Int with ACCU1 in slot 1. The closing Loadga swaps both together, to Int then
            // Pointer.
            ps_t.Types[0] = TypeClass.Pointer;
            ps_t.Types[1] = TypeClass.Int;
            ps_t.SetOperand(0, 0, local_slot);
            ps_t.SetOperand(1, 0, lowaccu);


            ps = NewPlusStatement(Statement, PlusOperator.Adddpps);
            // The offset step is typed DWord, and the display below reads the local slot with that
            // same type.
            ps.Types[0] = TypeClass.DWord;
            ps.SetOperand(0, 0, local_slot);
            ps.SetOperand(1, 0, local_slot);
            ps.SetOperand(2, 0, ri_offset);

            ps_ri_offset = NewPlusStatement(Statement, PlusOperator.Loadga);
            ps_ri_offset.Types[0] = TypeClass.Int;
            ps_ri_offset.Types[1] = TypeClass.Pointer;
            ps_ri_offset.SetOperand(0, 0, lowaccu);
            ps_ri_offset.SetOperand(1, 0, local_slot);

            // The value shown is the AR2 local slot, not ACCU1.
            IDebugValue dri = DebugInfo.Read(local_slot, TypeClass.DWord);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, dri, TypeClass.DWord);

            return S128;
        }

        /// <summary>
        /// Single-statement variant: Adddpps works on ACCU1 directly. ACCU1 fills slots 0 and 1,
        /// the offset operand fills slot 2, and the type is UInt, which the display also uses when
        /// reading ACCU1.
        /// </summary>
        private PlusSequence.Sequence S129(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            // Build Register ADDRESS
            IPlusStatement ps_t = null;
            INativeIdent lowaccu = GetACCU(1);
            IIdent ri_offset = Statement.Operands[0].Operand;

            ps_t = NewPlusStatement(Statement, PlusOperator.Adddpps);
            ps_t.Types[0] = TypeClass.UInt;
            ps_t.SetOperand(0, 0, lowaccu);
            ps_t.SetOperand(1, 0, lowaccu);
            ps_t.SetOperand(2, 0, ri_offset);

            IDebugValue dri = DebugInfo.Read(lowaccu, TypeClass.UInt);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, dri, TypeClass.UInt);
            return S129;

        }

        /// <summary>
        /// Same three-step pattern as S128, but with the AR1 local slot. Byte and Int are paired in
        /// the Loadga statements and Pointer_Area is used for the offset step.
        /// </summary>
        private PlusSequence.Sequence S130(IAwlStatement Statement)
        {
            if (Statement.BreakpointEnabled)
                AddBreakInstruction(Statement);

            IPlusStatement ps_load = null;
            INativeIdent range_slot = GetLocalSlot(Location.LOCATION_AR1);
            INativeIdent lowaccu = GetACCU(1);
            IPlusStatement ps_add = null;
            IIdent ri_offset = Statement.Operands[0].Operand;
            IPlusStatement ps_store = null;

            // Load register from accu
            ps_load = NewPlusStatement(Statement, PlusOperator.Loadga);
            ps_load.Types[0] = TypeClass.Byte;
            ps_load.Types[1] = TypeClass.Int;
            ps_load.SetOperand(0, 0, range_slot);
            ps_load.SetOperand(1, 0, lowaccu);

            // Apply offset
            ps_add = NewPlusStatement(Statement);
            ps_add.Types[0] = TypeClass.Pointer_Area;
            ps_add.SetOperand(0, 0, range_slot);
            ps_add.SetOperand(1, 0, range_slot);
            ps_add.SetOperand(2, 0, ri_offset);

            // Write result back to accu
            ps_store = NewPlusStatement(Statement, PlusOperator.Loadga);
            ps_store.Types[0] = TypeClass.Int;
            // The types mirror ps_load in swapped order, Int for ACCU1 and Byte for the slot,
            // matching the swapped operands.
            ps_store.Types[1] = TypeClass.Byte;
            ps_store.SetOperand(0, 0, lowaccu);
            ps_store.SetOperand(1, 0, range_slot);

            // Shows the AR1 slot as Pointer_Area, the type of the offset step, rather than the
            // Byte or Int types used in the Loadga statements.
            IDebugValue dri = DebugInfo.Read(range_slot, TypeClass.Pointer_Area);
            DisplayRlo(Statement, RLO_INFO);
            DisplayValue(Statement, OPERAND_INFO, dri, TypeClass.Pointer_Area);

            return S130;
        }
        #endregion

    }
}

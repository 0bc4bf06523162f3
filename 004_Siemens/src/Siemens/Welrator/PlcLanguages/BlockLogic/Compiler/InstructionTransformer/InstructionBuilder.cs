/*
 * Collects a stream of MC7plus exchange calls into one Instruction object and hands it to a
 * callback once a completion test passes. BeginInstruction starts a fresh Instruction, and each
 * Add method appends one access converted to the internal access types. Every one of these calls
 * runs the completion test right afterwards. The test is either a fixed access count or a
 * caller-supplied delegate, such as the one built for instructions whose trailing access count is
 * stored in an Immediate. BeginInstruction must come before any Add call, because only it assigns
 * the instruction being filled.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses;
using Siemens.Welrator.PlcLanguages.MC7plus;
using DBScope = Siemens.Welrator.Lang.IdentManager.DOLExternal.Ident.OperandScope;
using MyPlusType = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.PlusType;
using MyScope = Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus.Scope;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    internal class InstructionBuilder : IMC7plusExchange2
    {
        // ReSharper disable once InconsistentNaming
        private Instruction m_Instruction;
        /// <summary>
        /// Decides after each call whether the current instruction is finished; only ActionIfReady
        /// invokes it.
        /// </summary>
        private readonly IsInstructionCompleteFn m_IsInstructionComplete;
        /// <summary>
        /// Receives the same Instruction object that stays in m_Instruction, which is not cleared
        /// after the callback runs.
        /// </summary>
        private readonly Action<Instruction> m_OnDoneAction;

        public InstructionBuilder(uint expectedParameters, Action<Instruction> onDoneAction)
        {
            if (onDoneAction == null)
            {
                throw new ArgumentNullException(nameof(onDoneAction));
            }
            // Completion means the access count equals the expected value exactly. With 3, the
            // callback fires on the third access; a fourth access without a new BeginInstruction
            // makes the count 4, so it does not fire again.
            m_IsInstructionComplete = instruction => instruction.AccessCount() == expectedParameters;
            m_OnDoneAction = onDoneAction;
        }

        public InstructionBuilder(IsInstructionCompleteFn isInstructionCompleteFn, Action<Instruction> onDoneAction)
        {
            if (onDoneAction == null)
            {
                throw new ArgumentNullException(nameof(onDoneAction));
            }
            m_IsInstructionComplete = isInstructionCompleteFn;
            m_OnDoneAction = onDoneAction;
        }

        public delegate bool IsInstructionCompleteFn(Instruction instruction);

        private void ActionIfReady()
        {
            // Also runs after BeginInstruction, so an expected count of zero completes the
            // instruction immediately.
            if (m_IsInstructionComplete(m_Instruction))
            {
                m_OnDoneAction(m_Instruction);
            }
        }

        /// <summary>
        /// The access at multipleLenPosition is an Immediate whose constant gives how many accesses
        /// follow it. For example, with position 2 and constant 2, the instruction completes at
        /// exactly 5 accesses (indices 0 to 4).
        /// </summary>
        public static IsInstructionCompleteFn CreateIsInstructionCompleteForMultipleParameter(uint multipleLenPosition)
        {
            return instruction =>
            {
                // The length Immediate has not been added yet, so it cannot be read. With position
                // 2, counts 0 to 2 return false here.
                if (instruction.AccessCount() - 1 < multipleLenPosition)
                {
                    return false;
                }
                var multLenObject = instruction.Get<Immediate>((int)multipleLenPosition);
                // Trace with position 2 and constant 2: at 3 accesses, 3 - 3 = 0 is not 2; at 5
                // accesses, 5 - 3 = 2 matches.
                return instruction.AccessCount() - (multipleLenPosition + 1) == (int)multLenObject.Constant;
            };
        }

        public void BeginInstruction(int uid, PlusOperator plusOperator, PlusCondition condition, bool condFlag, bool enoFlag, bool stwFlag, bool writeFlag, bool noIntFlag, bool negatedFlag)
        {
            // Replaces any previous instruction and converts the exchange condition to the
            // internal condition type.
            m_Instruction = new Instruction(uid, plusOperator, condition.ToCondition(), condFlag, enoFlag, stwFlag, writeFlag, noIntFlag, negatedFlag);
            ActionIfReady();
        }

        public void AddType(MyPlusType type)
        {
            // A type is stored as an access of its own, so it counts toward completion like any
            // operand.
            m_Instruction.AddAccess(type.FromPlusType());
            ActionIfReady();
        }

        public void AddDirectNative(int uid, MyScope scope, Lang.CodeGenPlus.DOLExternal.MC7plus.Location location, uint nr)
        {
            // The exchange scope is converted to the operand scope that the internal access types
            // use.
            DBScope scopeIf = scope.ToOperandScope();
            m_Instruction.AddAccess(new Native(uid, scopeIf, location, nr));
            ActionIfReady();
        }

        public void AddDirectArea(int uid, Area area, uint offset)
        {
            m_Instruction.AddAccess(new DirectArea(uid, area, offset));
            ActionIfReady();
        }

        public void AddDirectDB(int uid, Area area, int dbNr, uint offset)
        {
            m_Instruction.AddAccess(new DirectDb(uid, area, dbNr, offset));
            ActionIfReady();
        }

        public void AddImmediate(int uid, MyPlusType type, ulong constant)
        {
            m_Instruction.AddAccess(new Immediate(uid, type.FromPlusType(), constant));
            ActionIfReady();
        }

        public void AddImmediateLong(int uid, MyPlusType type, byte[] bytes)
        {
            m_Instruction.AddAccess(new ImmediateLong(uid, type.FromPlusType(), bytes));
            ActionIfReady();
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, MyScope ptrScope, uint ptrNr, uint offset)
        {
            DBScope scopeIf = ptrScope.ToOperandScope();
            m_Instruction.AddAccess(new IndirectConst(uid, typeSafeFlag, grantedFlag, scopeIf, ptrNr, offset));
            ActionIfReady();
        }

        public void AddIndirect(int uid, bool typeSafeFlag, bool grantedFlag, MyScope ptrScope, uint ptrNr, MyScope slotScope, Lang.CodeGenPlus.DOLExternal.MC7plus.Location slotLocation, uint slotNr)
        {
            DBScope scopeIf = ptrScope.ToOperandScope();
            // Pointer and slot scopes are converted separately, because they can differ.
            DBScope scopeIf2 = slotScope.ToOperandScope();
            m_Instruction.AddAccess(new IndirectSlot(uid, typeSafeFlag, grantedFlag, scopeIf, ptrNr, scopeIf2, slotLocation, slotNr));
            ActionIfReady();
        }
    }
}

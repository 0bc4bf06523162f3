/*
 * Replays an already built Instruction as calls on an IMC7plusExchange2 output, which is the
 * reverse of assembling one from such calls. ReadInstruction first sends BeginInstruction with the
 * instruction's header fields. It then passes each access, in stored order, to ReadAccess.
 * ReadAccess picks the matching output method by the access's runtime type and converts scopes,
 * conditions and types back to their exchange forms.
 */
using System;
using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses;
using Siemens.Welrator.PlcLanguages.MC7plus;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer
{
    /// <summary>
    /// Reads previously built <see cref="Instruction"/>s and outputs them.
    /// </summary>
    internal class InstructionReader
    {
        /// <summary>
        /// Receives every replayed call; it is set once in the constructor.
        /// </summary>
        private readonly IMC7plusExchange2 m_Output;

        /// <summary>
        /// Creates a new <see cref="InstructionReader"/>, reading to <paramref name="output"/>.
        /// </summary>
        public InstructionReader(IMC7plusExchange2 output)
        {
            if (output == null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            m_Output = output;
        }

        /// <summary>
        /// Gives the <paramref name="instruction"/> to be read and written.
        /// </summary>
        public void ReadInstruction(Instruction instruction)
        {
            if (instruction == null)
            {
                throw new ArgumentNullException(nameof(instruction));
            }
            // The header goes out first, because receivers such as InstructionBuilder only have an
            // instruction to add accesses to after BeginInstruction.
            OutputInstruction(instruction);
            // Accesses are sent from index 0 upward, keeping the order in which they were added.
            // Operand positions and count-based completion tests on the receiving side depend on
            // that order.
            for (int i = 0; i < instruction.AccessCount(); i++)
            {
                ReadAccess(instruction.Get<object>(i));
            }
        }

        /// <summary>
        /// Gives the <paramref name="access"/> to be read and written.
        /// </summary>
        public void ReadAccess(object access)
        {
            if (access == null)
            {
                throw new ArgumentNullException(nameof(access));
            }
            // Each branch returns after exactly one output call, so an access produces one output
            // call, chosen by the first type test it passes.
            if (access is Native nativeAccess)
            {
                // Operand scope is converted back to the exchange scope, undoing the conversion
                // done when the access was built.
                Lang.CodeGenPlus.DOLExternal.MC7plus.Scope scopeIf = nativeAccess.Scope.FromOperandScope();
                m_Output.AddDirectNative(nativeAccess.Uid, scopeIf, nativeAccess.Location, nativeAccess.Nr);
                return;
            }
            if (access is DirectArea area)
            {
                m_Output.AddDirectArea(area.Uid, area.Area, area.Offset);
                return;
            }
            if (access is IndirectConst indirectConst)
            {
                Lang.CodeGenPlus.DOLExternal.MC7plus.Scope scopeIf = indirectConst.PtrScope.FromOperandScope();
                m_Output.AddIndirect(indirectConst.Uid, indirectConst.TypeSafeFlag, indirectConst.GrantedFlag, scopeIf, indirectConst.PtrNr, indirectConst.Offset);
                return;
            }
            if (access is IndirectSlot indirectSlot)
            {
                Lang.CodeGenPlus.DOLExternal.MC7plus.Scope scopeIf = indirectSlot.PtrScope.FromOperandScope();
                Lang.CodeGenPlus.DOLExternal.MC7plus.Scope scopeIf2 = indirectSlot.SlotScope.FromOperandScope();
                m_Output.AddIndirect(indirectSlot.Uid, indirectSlot.TypeSafeFlag, indirectSlot.GrantedFlag, scopeIf, indirectSlot.PtrNr, scopeIf2, indirectSlot.SlotLocation, indirectSlot.SlotNr);
                return;
            }
            if (access is DirectDb directDb)
            {
                m_Output.AddDirectDB(directDb.Uid, directDb.Area, directDb.DbNr, directDb.Offset);
                return;
            }
            if (access is Immediate immediate)
            {
                // The internal type is converted back to the exchange PlusType alongside the uid
                // and constant.
                m_Output.AddImmediate(immediate.Uid, immediate.Type.ToPlusType(), immediate.Constant);
                return;
            }
            if (access is ImmediateLong immediateLong)
            {
                m_Output.AddImmediateLong(immediateLong.Uid, immediateLong.Type.ToPlusType(), immediateLong.Bytes);
                return;
            }
            // A bare type access carries no uid and goes out through AddType, matching how AddType
            // stores it on the building side.
            if (access is TypeClass type)
            {
                m_Output.AddType(type.ToPlusType());
                return;
            }
            // Any other object stops the replay with an exception. When called from
            // ReadInstruction, BeginInstruction and the earlier accesses of that instruction have
            // already been sent by then.
            throw new ArgumentException("Unknown type of access", nameof(access));
        }

        private void OutputInstruction(Instruction instr)
        {
            // Header fields are sent as stored, with only the condition converted back to
            // PlusCondition.
            m_Output.BeginInstruction(instr.Uid, instr.PlusOperator, instr.Condition.ToPlusCondition(), instr.CondFlag, instr.EnoFlag, instr.StwFlag, instr.WriteFlag, instr.NoIntFlag, instr.NegatedFlag);
        }
    }
}

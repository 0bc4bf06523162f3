namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
    using System;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses;
    using Siemens.Welrator.PlcLanguages.MC7plus;

    /// <summary>
    /// Compiles <c>MOVE_STRUCT_AT</c> into <c>MOVE_STRUCT_AT_INDEX</c>.
    /// </summary>
    internal class MoveStructAtToMoveStructAtIndex : IInstructionTransformer
    {
        private readonly IMC7plusExchange2 m_Output;
        private readonly IRIDResolver m_RidResolver;

        /// <summary>
        /// Creates a new <see cref="MoveStructAtToMoveStructAtIndex"/> instance.
        /// </summary>
        /// <param name="output">
        /// The output <see cref="IMC7plusExchange2"/>. Must not be <see langword="null"/>.
        /// </param>
        /// <param name="ridResolver">
        /// A reference to a <see cref="IRIDResolver"/> instance. Contains the target block of this instruction once the transformation has completed. Must not be <see langword="null"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="output"/> is <see langword="null"/>.<br/>
        /// <b>or</b><br/>
        /// <paramref name="ridResolver"/> is <see langword="null"/>.
        /// </exception>
        public MoveStructAtToMoveStructAtIndex(IMC7plusExchange2 output, IRIDResolver ridResolver)
        {
            if (output is null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            if (ridResolver is null)
            {
                throw new ArgumentNullException(nameof(ridResolver));
            }
            m_Output = output;
            m_RidResolver = ridResolver;
        }

        /// <inheritdoc/>
        public bool Transform(Instruction instruction)
        {
            // Operands are shifted by one compared with MOVE_STRUCT: copy count, reference, then
            // two accesses.
            var copyCount = instruction.Get<Immediate>(0);
            var refStruct = instruction.Get<Immediate>(1);
            var ridResolving = m_RidResolver.Resolve((uint)refStruct.Constant);
            if (!ridResolving.IsValid)
            {
                // An unresolvable reference is reported as a compile error.
                throw new ExpectedErrorException("BL_CHECK_103B");
            }

            if (!ridResolving.HasIndex)
            {
                // A valid reference without an index leaves the instruction untransformed before
                // any output is begun.
                return false;
            }
            Object data1 = instruction.Get<Object>(2);
            Object data2 = instruction.Get<Object>(3);

            m_Output.BeginInstruction(
                instruction.Uid,
                PlusOperator.MOVE_STRUCT_AT_INDEX,
                instruction.Condition.ToPlusCondition(),
                instruction.CondFlag,
                instruction.EnoFlag,
                instruction.StwFlag,
                instruction.WriteFlag,
                instruction.NoIntFlag,
                instruction.NegatedFlag);
            // The copy count keeps its own uid and is emitted as an 8-bit value ahead of the
            // reference words.
            m_Output.AddImmediate(copyCount.Uid, PlusType.UnsignedInteger8, copyCount.Constant);
            // Upper 16 bits of the reference, e.g. 0x93020005 gives 0x9302; the resolved index
            // follows.
            m_Output.AddImmediate(0, PlusType.UnsignedInteger16, HiWord(refStruct.Constant));
            m_Output.AddImmediate(0, PlusType.Index, ridResolving.Index);

            // The accesses from operands 2 and 3 are written last, in that order.
            OutputAccess(data1);
            OutputAccess(data2);
            return true;
        }

        private static ulong HiWord(ulong value)
        {
            return (value >> 16) & 0xffff;
        }

        private void OutputAccess(Object access)
        {
            var reader = new InstructionReader(m_Output);
            reader.ReadAccess(access);
        }
    }
}

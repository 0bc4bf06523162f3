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
    /// Compiles <c>LDCMP_STRUCT</c> into <c>LDCMP_STRUCT_INDEX</c>.
    /// </summary>
    internal class LdCmpStructToLdCmpStructIndex : IInstructionTransformer
    {
        private readonly IMC7plusExchange2 m_Output;
        private readonly IRIDResolver m_RidResolver;

        /// <summary>
        /// Creates a new <see cref="LdCmpStructToLdCmpStructIndex"/> instance.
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
        public LdCmpStructToLdCmpStructIndex(IMC7plusExchange2 output, IRIDResolver ridResolver)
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
            var refStruct = instruction.Get<Immediate>(0);
            // Operand 0 is the reference; the constant is truncated to 32 bits before resolving.
            var ridResolving = m_RidResolver.Resolve((uint)refStruct.Constant);
            if (!ridResolving.IsValid)
            {
                // An unresolvable reference is reported as a compile error.
                throw new ExpectedErrorException("BL_CHECK_103B");
            }

            if (!ridResolving.HasIndex)
            {
                // A valid reference without an index keeps the original instruction; output has
                // not been started.
                return false;
            }
            Object data1 = instruction.Get<Object>(1);
            Object data2 = instruction.Get<Object>(2);

            m_Output.BeginInstruction(
                instruction.Uid,
                PlusOperator.LDCMP_STRUCT_INDEX,
                instruction.Condition.ToPlusCondition(),
                instruction.CondFlag,
                instruction.EnoFlag,
                instruction.StwFlag,
                instruction.WriteFlag,
                instruction.NoIntFlag,
                instruction.NegatedFlag);
            // Emits the upper word of the reference, e.g. 0x93020005 gives 0x9302, followed by the
            // resolved index.
            m_Output.AddImmediate(0, PlusType.UnsignedInteger16, HiWord(refStruct.Constant));
            m_Output.AddImmediate(0, PlusType.Index, ridResolving.Index);

            // Both accesses follow the immediates in operand order 1 then 2.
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

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
    using System;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses;
    using Siemens.Welrator.PlcLanguages.MC7plus;

    /// <summary>
    /// Compiles <c>CALL</c> into <c>CALL_INDEX</c>.
    /// </summary>
    /// <remarks>
    /// The callee index of <c>A</c> has not been resolved yet (and it will not be done by the underlying compiler leg), hence <c>CALL_INDEX</c> is written instead.
    /// </remarks>
    internal class CallToCallIndex : IInstructionTransformer
    {
        private readonly IMC7plusExchange2 m_Output;
        private readonly ICRCProvider m_CrcProvider;

        /// <summary>
        /// Creates a new <see cref="CallToCallIndex"/> instance.
        /// </summary>
        /// <param name="output">
        /// The output <see cref="IMC7plusExchange2"/>. Must not be <see langword="null"/>.
        /// </param>
        /// <param name="crcProvider">
        /// The <see cref="ICRCProvider"/> instance for <paramref name="output"/>. Must not be <see langword="null"/>.
        /// </param>
        /// <exception cref="ArgumentNullException">
        /// <paramref name="output"/> is <see langword="null"/>.<br/>
        /// <b>or</b><br/>
        /// <paramref name="crcProvider"/> is <see langword="null"/>.
        /// </exception>
        public CallToCallIndex(IMC7plusExchange2 output, ICRCProvider crcProvider)
        {
            if (output is null)
            {
                throw new ArgumentNullException(nameof(output));
            }
            if (crcProvider is null)
            {
                throw new ArgumentNullException(nameof(crcProvider));
            }
            m_Output = output;
            m_CrcProvider = crcProvider;
        }

        /// <inheritdoc/>
        public bool Transform(Instruction instruction)
        {
            var type = instruction.Get<TypeClass>(1);
            // SFC and FCT calls are not rewritten.
            if (type == TypeClass.SFC || type == TypeClass.FCT)
            {
                return false;
            }

            // Only calls whose operands 0 and 2 are immediates are rewritten.
            if (!(instruction.Get<Object>(2) is Immediate) || !(instruction.Get<Object>(0) is Immediate))
            {
                return false;
            }

            // All checks run before BeginInstruction, so nothing is written when false is
            // returned.
            m_Output.BeginInstruction(
                instruction.Uid,
                PlusOperator.CALL_INDEX,
                instruction.Condition.ToPlusCondition(),
                instruction.CondFlag,
                instruction.EnoFlag,
                instruction.StwFlag,
                instruction.WriteFlag,
                instruction.NoIntFlag,
                instruction.NegatedFlag);
            var signatureIndex = instruction.Get<Immediate>(0);
            m_Output.AddImmediate(signatureIndex.Uid, signatureIndex.Type.ToPlusType(), signatureIndex.Constant);
            // The CRC of the signature index follows the index itself; only operand 0 is carried
            // into the indexed form.
            m_Output.AddImmediate(0, PlusType.UnsignedInteger32, GetCRC((uint)signatureIndex.Constant));

            return true;
        }

        private uint GetCRC(uint id)
        {
            return m_CrcProvider.GetCRC(id);
        }
    }
}

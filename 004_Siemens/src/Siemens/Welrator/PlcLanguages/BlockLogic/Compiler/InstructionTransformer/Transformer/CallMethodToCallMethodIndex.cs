namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
    using System;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses;
    using Siemens.Welrator.PlcLanguages.MC7plus;

    /// <summary>
    /// Compiles <c>CALL_METHOD</c> into <c>CALL_METHOD_INDEX</c>.
    /// </summary>
    /// <remarks>
    /// The callee index of <c>A</c> has not been resolved yet (and it will not be done by the underlying compiler leg), hence <c>CALL_METHOD_INDEX</c> is written instead.
    /// </remarks>
    internal class CallMethodToCallMethodIndex : IInstructionTransformer
    {
        private readonly IMC7plusExchange2 m_Output;
        private readonly ICRCProvider m_CrcProvider;

        /// <summary>
        /// Creates a new <see cref="CallMethodToCallMethodIndex"/> instance.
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
        public CallMethodToCallMethodIndex(IMC7plusExchange2 output, ICRCProvider crcProvider)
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
            // This always rewrites the instruction and returns true; no operand is validated
            // first.
            m_Output.BeginInstruction(
                instruction.Uid,
                PlusOperator.CALL_METHOD_INDEX,
                instruction.Condition.ToPlusCondition(),
                instruction.CondFlag,
                instruction.EnoFlag,
                instruction.StwFlag,
                instruction.WriteFlag,
                instruction.NoIntFlag,
                instruction.NegatedFlag);
            var methodNumber = instruction.Get<Immediate>(0);
            // Each immediate is written with its own CRC directly after it: method number then
            // CRC, signature index then CRC. Operand 1 is not copied.
            m_Output.AddImmediate(methodNumber.Uid, methodNumber.Type.ToPlusType(), methodNumber.Constant);
            // The method CRC is typed DWORD, while the signature CRC below uses UnsignedInteger32.
            m_Output.AddImmediate(0, TypeClass.DWORD.ToPlusType(), GetCRC((uint)methodNumber.Constant));
            var signatureIndex = instruction.Get<Immediate>(2);
            m_Output.AddImmediate(signatureIndex.Uid, signatureIndex.Type.ToPlusType(), signatureIndex.Constant);
            m_Output.AddImmediate(0, PlusType.UnsignedInteger32, GetCRC((uint)signatureIndex.Constant));

            return true;
        }

        private uint GetCRC(uint id)
        {
            return m_CrcProvider.GetCRC(id);
        }
    }
}

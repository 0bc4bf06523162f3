namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Transformer
{
    using System;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLExternal.MC7plus;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal;
    using Siemens.Welrator.Lang.CodeGenPlus.DOLInternal.MC7plus;
    using Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.InstructionTransformer.Accesses;
    using Siemens.Welrator.PlcLanguages.MC7plus;

    /// <summary>
    /// Compiles <c>CHECK_TYPE</c> into <c>CHECK_TYPE_INDEX</c>.
    /// </summary>
    internal class CheckTypeToCheckTypeIndex : IInstructionTransformer
    {
        private readonly IMC7plusExchange2 m_Output;
        private readonly IRIDResolver m_RidResolver;

        /// <summary>
        /// Creates a new <see cref="CheckTypeToCheckTypeIndex"/> instance.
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
        public CheckTypeToCheckTypeIndex(IMC7plusExchange2 output, IRIDResolver ridResolver)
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
            var data = instruction.Get<Native>(0);
            var refStruct = instruction.Get<Immediate>(1);
            // Operand 0 is the checked data and operand 1 the type reference; the constant is
            // truncated to 32 bits.
            var ridResolving = m_RidResolver.Resolve((uint)refStruct.Constant);
            if (!ridResolving.IsValid)
            {
                // An invalid reference raises the same user error as the struct transforms.
                throw new ExpectedErrorException("BL_CHECK_103B");
            }

            if (!ridResolving.HasIndex)
            {
                // A valid reference without an index is left unchanged, and nothing has been
                // written yet.
                return false;
            }

            m_Output.BeginInstruction(
                instruction.Uid,
                PlusOperator.CHECK_TYPE_INDEX,
                instruction.Condition.ToPlusCondition(),
                instruction.CondFlag,
                instruction.EnoFlag,
                instruction.StwFlag,
                instruction.WriteFlag,
                instruction.NoIntFlag,
                instruction.NegatedFlag);

            var scope = data.Scope.FromOperandScope();
            // The native operand comes first, before the reference's upper 16 bits and the
            // resolved index.
            m_Output.AddDirectNative(data.Uid, scope, data.Location, data.Nr);
            // Upper 16 bits of the reference, e.g. 0x91010007 gives 0x9101.
            m_Output.AddImmediate(0, PlusType.UnsignedInteger16, (refStruct.Constant >> 16) & 0xffff);
            m_Output.AddImmediate(0, PlusType.Index, ridResolving.Index);

            return true;
        }
    }
}

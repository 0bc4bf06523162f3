/*
 * Groups three operand resolvers so that callers receive them as one object: one for input, one
 * for output and one for in/out operands. The constructor rejects null for any of them with
 * ArgumentNullException, so none of the properties is null after construction.
 */
using System;
using Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.Entities;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class OperandResolverContainer<TOperand, TKey> : IOperandResolverContainer<TOperand, TKey>
    {
        public OperandResolverContainer(IOperandResolver<TOperand, TKey> inputResolver,
            IOperandResolver<TOperand, TKey> outputResolver,
            IOperandResolver<TOperand, TKey> inOutResolver)
        {
            if (inputResolver == null)
            {
                throw new ArgumentNullException(nameof(inputResolver));
            }
            if (outputResolver == null)
            {
                throw new ArgumentNullException(nameof(outputResolver));
            }

            if (inOutResolver == null)
            {
                throw new ArgumentNullException(nameof(inOutResolver));
            }
            InputResolver = inputResolver;
            OutputResolver = outputResolver;
            InOutResolver = inOutResolver;
        }

        /// <summary>
        /// These properties have no setter, so the resolvers are fixed for the object's lifetime.
        /// </summary>
        public IOperandResolver<TOperand, TKey> InputResolver { get; }
        public IOperandResolver<TOperand, TKey> OutputResolver { get; }
        public IOperandResolver<TOperand, TKey> InOutResolver { get; }
    }
}

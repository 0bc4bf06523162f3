/*
 * Groups the three operand resolvers, for input, output and in-out operands, so callers can pick
 * one by parameter direction.
 */
using System;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	class OperandResolverContainer<TOperand,TKey>: IOperandResolverContainer<TOperand,TKey>
	{
		public OperandResolverContainer(IOperandResolver<TOperand, TKey> inputResolver,
			IOperandResolver<TOperand, TKey> outputResolver, IOperandResolver<TOperand, TKey> inOutResolver)
		{
			// All three resolvers are required; the first null one raises ArgumentNullException
			// with its parameter name, and the properties never change after construction.
			if (inputResolver == null)
			{
				throw new ArgumentNullException("inputResolver");
			}
			if (outputResolver == null)
			{
				throw new ArgumentNullException("outputResolver");
			}
			if (inOutResolver == null)
			{
				throw new ArgumentNullException("inOutResolver");
			}

			InputResolver = inputResolver;
			OutputResolver = outputResolver;
			InOutResolver = inOutResolver;
		}

		public IOperandResolver<TOperand, TKey> InputResolver { get; }
		public IOperandResolver<TOperand, TKey> OutputResolver { get; }
		public IOperandResolver<TOperand, TKey> InOutResolver { get; }
	}
}

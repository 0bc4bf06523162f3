/*
 * Immutable holder for the operand sequence of one operation; the sequence is stored as given and
 * not enumerated here.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Core.SignatureService.FunctionalSignature.ElementCreation
{
	class OperandContext<TOperand> : IOperandContext<TOperand>
	{
		public OperandContext(IEnumerable<TOperand> operands)
		{
			Operands = operands;
		}

		public IEnumerable<TOperand> Operands { get; }
	}
}

/*
 * Holds the operand sequence passed at construction and exposes it through Operands as given,
 * without copying or a null check.
 */
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal class OperandContext<TOperand> : IOperandContext<TOperand>
    {
        public IEnumerable<TOperand> Operands { get; }

        public OperandContext(IEnumerable<TOperand> operands)
        {
            Operands = operands;
        }
    }
}

/*
 * Covariant read-only context exposing a sequence of operands.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Convert.SignatureCalculationV13.FunctionalSignatureV13.ElementCreation
{
    internal interface IOperandContext<out TOperand>
    {
        IEnumerable<TOperand> Operands { get; }
    }
}

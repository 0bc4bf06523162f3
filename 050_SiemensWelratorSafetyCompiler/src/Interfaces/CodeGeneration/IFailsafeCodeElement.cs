/*
 * Declares a code tree element that exposes its kind, its direct children and operands, and
 * separate AllChildren and AllOperands sequences.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Compiler.Interfaces.CodeGeneration
{
    internal interface IFailsafeCodeElement : ICodeItem
    {
        ICodeElementType ElementType { get; }

        IEnumerable<IFailsafeCodeElement> Children { get; }

        IEnumerable<IFailsafeCodeOperand> Operands { get; }

        IEnumerable<IFailsafeCodeElement> AllChildren { get; }

        IEnumerable<IFailsafeCodeOperand> AllOperands { get; }
    }
}

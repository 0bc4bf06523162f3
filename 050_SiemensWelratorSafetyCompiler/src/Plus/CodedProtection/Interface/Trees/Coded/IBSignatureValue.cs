using System.Collections.Generic;
using Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.BSignature.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Represents an operand value that is equal to a B-Signature.
    /// </summary>
    internal interface IBSignatureValue : IValue
    {
        /// <summary>
        /// Gets all BSignatures associated with this value.
        /// </summary>
        IEnumerable<IBSignature> BSignatures { get; }
    }
}

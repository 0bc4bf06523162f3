/*
 * Read-only description of a library element's functional signatures (value, external name,
 * operand types, ENO flag) and of signature corrections (type, value, calculation path), each with
 * a flag for its presence.
 */
using System.Collections.Generic;

namespace Siemens.Welrator.Safety.Interface.KnowHow
{
    public interface ILibElementFunctionalSignature
    {
        string ExtName { get; }
        /// <summary>
        /// Unsigned 32-bit, the same type that GetFunctionalSignature returns.
        /// </summary>
        uint FunctionalSignatureValue { get; }
        string SourceOperandType { get; }
        bool EnoIsEnabled { get; }
        string DestinationOperandType { get; }
    }

    public interface ILibElementFunctionalSignatureCorrection
    {
        string SignatureType { get; }
        string Value { get; }
        string CalculationPath { get; }
    }

    public interface ILibElementFunctionalSignatureInfo
    {
        bool HasFunctionalSignatures { get; }
        bool HasCorrections { get; }
        IList<ILibElementFunctionalSignature> FunctionalSignatures { get; }
        IList<ILibElementFunctionalSignatureCorrection> Corrections { get; }
    }
}

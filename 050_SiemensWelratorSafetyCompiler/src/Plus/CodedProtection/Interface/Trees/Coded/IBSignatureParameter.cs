using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.Trees.Coded;

namespace Siemens.Welrator.Safety.Compiler.Plus.CodedProtection.Interface.Trees.Coded
{
    /// <summary>
    /// Represents a B-Signature parameter.
    /// </summary>
    internal interface IBSignatureParameter : IInstructionParameter, IDataTypeParameter
    {
        /// <summary>
        /// Allocation of B-Signatures
        /// </summary>
        AllocationType Allocation { get; }

        /// <summary>
        /// Indicates whether the parameter has an associated interface parameter.
        /// </summary>
        bool HasInterfaceParameter { get; }

        /// <summary>
        /// The associated interface parameter.
        /// </summary>
        IInterfaceParameter InterfaceParameter { get; }

        /// <summary>
        /// The range of the B-Signature parameter.
        /// </summary>
        FailsafeBSignatureRangeType Range { get; }

        /// <summary>
        /// The type of description the B-Signature parameter represents.
        /// </summary>
        BSignatureType BSignatureType { get; }

        /// <summary>
        /// The index of the temp variable, if this is a temp variable.
        /// </summary>
        int TempIndex { get; }

        /// <summary>
        /// The B-Signature value of this parameter.
        /// </summary>
        IBSignatureValue Value { get; set; }
    }
}

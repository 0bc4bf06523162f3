using System;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as Unspecific.
    /// </summary>
    internal enum InstructionParameterType
    {
        Unspecific,
        BSignature,
        BSignatureCorrection,
        DSignature,
        Tracer,
        Interface,
        Propagation,
        GlobalContext
    }

    /// <summary>
    /// ValueChanged lets holders react when Value is replaced; HasValue is reported apart from
    /// Value.
    /// </summary>
    internal interface IInstructionParameter
    {
        bool HasValue { get; }
        string Name { get; }
        InstructionParameterType Type { get; }
        IValue Value { get; set; }
        event EventHandler ValueChanged;
    }
}

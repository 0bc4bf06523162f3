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
        GlobalContext,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Bool = 8,
        Context = 9,
        D_Signatur = 10,
        Enumeration = 11,
        Input = 12,
        InstructionInterface = 13,
        OtherParameter = 14,
        Output = 15,
        Simple = 16,
        TracerConstant = 17,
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

using Siemens.Welrator.Safety.Interface.Compiler;
using Siemens.Welrator.Safety.Interface.Common.Idents;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.CompileInterface;
using Siemens.Welrator.Safety.Interface.Trees.Coded.Factory;
using Siemens.Welrator.Lang.Types.DOLExternal.TypeSystem;

namespace Siemens.Welrator.Safety.Interface.Trees.Coded
{
    /// <summary>
    /// A value of 0 reads as Coded.
    /// </summary>
    internal enum InterfaceType
    {
        Coded,
        Uncoded,
        UncodedToStore,
        CallTemplate,
        Label,
        // The kind the uncoded interface parameter templates take by default (implicit value).
        Normal,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Actual = 6,
        Basic = 7,
        Constant = 8,
        IN = 9,
        IT_INSINK = 10,
        Iec = 11,
        In = 12,
        Inout = 13,
        Input = 14,
        InputOutput = 15,
        NewApplicationInstanceDB = 16,
        NewInstruction = 17,
        None = 18,
        NormalParameter = 19,
        ParameterOrCall = 20,
        RefPar = 21,
        SfcTransition = 22,
        StateChangeDetection = 23,
        Switchover = 24,
        Unspecific = 25,
        ValPar = 26,
    }

    /// <summary>
    /// Undef is not first, so it is not the default; an unset section reads as Input.
    /// </summary>
    internal enum InterfaceSection
    {
        Input,
        InOut,
        Output,
        Vke,
        Operand,
        Call,
        Tracer,
        Dynamic,
        Undef,
        // As the signature's instruction info (054) names the in/out section.
        InputOutput = InOut,
        // The sections 050's F-compiler gives its macro and call instructions (the block's sections, the call's
        // parameter groups and the correction macros' operands), and its other names of the sections above.
        // Explicitly after Undef: following InputOutput = InOut it took Output's value.
        Static = Undef + 1,
        Temp,
        Return,
        Param,
        InVar,
        OutVar,
        InputWhenActive,
        InputWhenPassive,
        InArea,
        OutArea,
        Source,
        EnLoadValue,
        AssignmentInterface,
        Connection,
        UNKNOWN = Undef,
        IN = Input,
        INPUT = Input,
        In = Input,
        OUT = Output,
        RETURN = Return,
        In_Out = InOut,
        // 050's names for the sections above: the call's input section, the block's input members, its
        // in/out and output parameters, its statics, the tracer input; and the section of an IEC
        // timer's outputs (a value after the highest).
        InterfaceSectionIn = Input,
        InputMembers = Input,
        InOutParameters = InOut,
        OutParameters = Output,
        OutputParameter = Output,
        StaticVariable = Static,
        InputTracer = Tracer,
        Iec_timer_outputs = Connection + 1,
    }

    /// <summary>
    /// Combines instruction-parameter and data-type roles; Section with SectionIndex places the
    /// parameter in the interface.
    /// </summary>
    internal interface IInterfaceParameter : IInstructionParameter, IDataTypeParameter
    {
        InterfaceSection Section { get;  }
        int SectionIndex { get; }
        InterfaceType InterfaceType { get;  }
        CodedType CodedType { get; }
        bool HasStructuredValue { get; }
        /// <summary>
        /// Narrows the IInstructionParameter.Value type through hiding; both views should refer to
        /// the same object.
        /// </summary>
        new IInterfaceValue Value { get; set; }

        /// <summary>
        /// The Has* flags come before the settable properties they guard; check them before
        /// reading.
        /// </summary>
        bool HasExtendedStorageParameter { get; }
        IExtendedStorageParameter ExtendedStorageParameter { get; set; }

        bool HasAdditionalParameterInfo { get; }

        IAdditionalParameterInfo AdditionalParameterInfo { get; set; }

        WiringRestrictionsEnum WiringRestrictions { get; set; }
    }
}

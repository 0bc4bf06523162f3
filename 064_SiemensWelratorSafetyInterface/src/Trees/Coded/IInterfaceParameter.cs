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
        Normal
    }

    /// <summary>
    /// Undef is last, so it is not the default; an unset section reads as Input.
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
        Undef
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

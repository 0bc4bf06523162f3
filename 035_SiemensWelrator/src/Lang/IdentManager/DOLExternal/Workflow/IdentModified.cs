using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
using System.Diagnostics.CodeAnalysis;

namespace Siemens.Welrator.Lang.IdentManager.DOLExternal.Workflow
{
    /// <summary>
    /// This flags represent the different possibilities to modify an ident.
    /// This has to be aligned to the ident manager classes.
    /// </summary>
    [SuppressMessage("Microsoft.Design", "CA1008:EnumsShouldHaveZeroValue")]
    [System.Flags]
    [PublicUse]
    public enum IdentModified : ulong
    {
        /// <summary>
        /// Just in case.
        /// </summary>
        Undefined = 0,
        /// <summary>
        /// The tag was modified.
        /// </summary>
        Tag = 0x01,
        /// <summary>
        /// The SwType was modified.
        /// </summary>
        SwType = 0x02,
        /// <summary>
        /// The range was modified
        /// </summary>
        Range = 0x04,
        /// <summary>
        /// The accessibility was modified.
        /// </summary>
        Accessibilty = 0x08,
        /// <summary>
        /// The Failsafe information was modified.
        /// </summary>
        Failsafe = 0x10,
        /// <summary>
        /// The Timestamps of structure, def and tagset was modified
        /// </summary>
        StructureTs = 0x20,
        /// <summary>
        /// The new ident path was modified
        /// </summary>
        NewIdPath = 0x40,
        /// <summary>
        /// The parameter area was modified
        /// </summary>
        ParameterArea = 0x80,
        /// <summary>
        /// The specific state of the parent was changed
        /// </summary>
        ParentSpecificStatement = 0x100,
        /// <summary>
        /// The internal reference flag was changed
        /// </summary>
        InternalReference = 0x200,
        /// <summary>
        /// The matching timestamps where changed by the checker.
        /// </summary>
        MatchingTimestamps = 0x400,
        /// <summary>
        /// The absolute lookup flag was changed.
        /// </summary>
        AbsoluteLookUp = 0x800,
        /// <summary>
        /// The bit size information was changed 
        /// </summary>
        BitSize = 0x1000,
        /// <summary>
        /// The Tracking Guid was changed
        /// </summary>
        TrackingGuid = 0x2000,
        /// <summary>
        /// The TypeOperandName was changed (because in the IEC-PL was renamed, the changed type operand name
        /// could not be handled with everything, because the initialization root is bypassed)
        /// </summary>
        ChangedTypeOperandName = 0x4000,
        /// <summary>
        /// The linked block type mismatch was changed
        /// </summary>
        LinkedBlockTypeMismatch = 0x8000,
        /// <summary>
        /// The ident type was changed
        /// </summary>
        IdentTypeChange = 0x10000,
        /// <summary>
        /// SymbolicAccessOnly changed
        /// </summary>
        SymbolicAccessOnly = 0x20000,
        /// <summary>
        /// The Address of the ident was changed
        /// </summary>
        AddressChanged = 0x80000,
        /// <summary>
        /// With this flag is signaled that the expando search should be applied for all global idents
        /// </summary>
        UpdateExpando = 0x100000,
        /// <summary>
        /// Linked Array|EnumeratorDb - IndexName was changed
        /// </summary>
        IndexIdentNameChange = 0x200000,
        /// <summary>
        /// Linked Array|EnumeratorDb - IndexValue was changed
        /// </summary>
        IndexValueChanged = 0x400000,
        /// <summary>
        /// ReadOnlyChanged
        /// </summary>
        ReadOnlyChanged = 0x800000,
        /// <summary>
        /// UnlinkedChanged
        /// </summary>
        UnlinkedChanged = 0x1000000,
        /// <summary>
        /// NonRetainChanged
        /// </summary>
        NonRetainChanged = 0x2000000,
        /// <summary>
        /// ImplicitRegisterPassingChanged
        /// </summary>
        ImplicitRegisterPassingChanged = 0x4000000,
        /// <summary>
        /// NameInvalid
        /// </summary>
        NameInvalid = 0x10000000,
        /// <summary>
        /// TagTypeInvalid
        /// </summary>
        TagTypeInvalid = 0x20000000,
        /// <summary>
        /// InvalidGuid
        /// </summary>
        InvalidGuid = 0x40000000,
        /// <summary>
        /// TypeOperand of index is changed
        /// </summary>
        IndexTypeChanged = 0x80000000,
        /// <summary>
        /// SymbolInformation background flag changed
        /// </summary>
        SymbolInformationRequestedChanged = 0x100000000,
        /// <summary>
        /// SymbolInformationPath background flag changed
        /// </summary>
        SymbolInformationPathRequestedChanged = 0x200000000,
        /// <summary>
        /// For global data blocks the user can set readonly flag.
        /// </summary>
        DbReadOnlyChanged = 0x400000000,
        /// <summary>
        /// To relate a structure ident to source quickly the ident can contain the id of the own rung or fbd network
        /// </summary>
        RelatedObjectExchanged = 0x800000000,
        /// <summary>
        /// To relate an access operand to source quickly the ident can contain a structured type operand
        /// that is in sync with the access operand.
        /// </summary>
        AccessObjectOperandTypeChanged = 0x1000000000,
        /// <summary>
        /// AccessObject has a namespace shell or not.
        /// </summary>
        HasNamespaceChanged = 0x2000000000,
        /// <summary>
        /// The Display flag was changed
        /// </summary>
        DisplayChanged = 0x4000000000,
    }
}

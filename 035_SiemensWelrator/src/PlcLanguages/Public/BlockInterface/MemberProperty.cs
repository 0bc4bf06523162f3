using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;


namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>
    ///   This enum allows specifying selected properties of a given member with the
    ///   GetErrors() or IsChangeable() methods.
    /// </summary>
    //-- InterfaceStatus: OPFI 1
    [Flags]
    [PublicUse]
    public enum MemberProperty : uint
    {
        // ---- Selectors
        None = 0b_0,
        /// <summary>
        /// Covers bits 0 to 17 except bit 14, so ArrayBulkValue is not selected by AllProperties;
        /// value 0x3BFFF.
        /// </summary>
        AllProperties = 0b_11_1011_1111_1111_1111,
        /// <summary>
        /// Drops Offset (0x1000) and SnapshotValue (0x800), so 0x3BFFF becomes 0x3A7FF.
        /// </summary>
        AllChangableProperties = AllProperties & ~Offset & ~SnapshotValue,

        // ---- Member States
        Name                             = 0b_0_0000_0000_0000_0001,
        Type                             = 0b_0_0000_0000_0000_0010,
        /// <summary>
        /// Children takes bit 15, between ArrayBulkValue and HmiReadonly; bits 0 to 17 are all in
        /// use, so a new flag needs bit 18 or higher.
        /// </summary>
        Children                         = 0b_0_1000_0000_0000_0000,

        // ---- Member Properties.
        Remanence                        = 0b_0_0000_0000_0000_0100,
        Value                            = 0b_0_0000_0000_0000_1000,
        Comment                          = 0b_0_0000_0000_0001_0000,
        Accessibility                    = 0b_0_0000_0000_0010_0000,
        HmiVisible                       = 0b_0_0000_0000_0100_0000,
        HmiAccessible                    = 0b_0_0000_0000_1000_0000,
        SetPoint                         = 0b_0_0000_0001_0000_0000,
        S7_HiddenAssignment              = 0b_0_0000_0010_0000_0000,
        S7_PredefinedAssignment          = 0b_0_0000_0100_0000_0000,
        SnapshotValue                    = 0b_0_0000_1000_0000_0000,
        Offset                           = 0b_0_0001_0000_0000_0000,
        UDA                              = 0b_0_0010_0000_0000_0000,
        ArrayBulkValue                   = 0b_0_0100_0000_0000_0000,
        HmiReadonly                      = 0b_1_0000_0000_0000_0000,
        S7_ShowAssignmentIfParamsNotIdentical = 0b_10_0000_0000_0000_0000,
        AllAllowed = 0b_11_1111_1111_1111_1111,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AccessClassifier,
        AddChild,
        Address,
        AddressAccess,
        AddressChangeable,
        Alterable,
        AssignOffsets,
        AssignedValues,
        Attributes,
        BitOffset,
        BlockFunction,
        Calculated,
        Changeable,
        ChangeableAttributes,
        ChildCount,
        CreationTime,
        DataTypeError,
        Declared,
        DefaultValue,
        DefaultsReadback,
        Designation,
        Dimension,
        Editable,
        Effective,
        ElIntf_Changeable,
        ElIntf_Child,
        ElementName,
        ElementarySize,
        ErrorMakesDirty,
        ExecutionPointer,
        FailsafeChangeable,
        ForceVariableToArray,
        GlobalFavorite,
        GlobalRemanence,
        HasValueInvalid,
        Hidden,
        Hmi,
        IECProgram,
        Init,
        Instance = 0x40029,
        InstanceValue,
        Interface,
        InternalOffset,
        InvalidateContent,
        IsHmiAccessible,
        IsHmiReadOnly,
        IsHmiVisible,
        IsHmiWritable,
        IsMember,
        IsSettable,
        IsVariableSource,
        Me,
        MemberAccessibility,
        MemberValues,
        MonitorConfiguration,
        MonitorValue,
        Monitored,
        NameNotChangeable,
        NoComment,
        NoDefaultValue,
        NoName,
        NonvolatileInfrastructure,
        NotDetermined,
        NumberOfElements,
        Offline,
        OffsetStorage,
        OffsetValue,
        OnlyRenamingOfAddKindsAllowed,
        ParameterArea,
        PropProduceValue,
        PropSnapshotValue,
        ProxyUpdateMode,
        PseudoProperties,
        RawValue,
        Readable,
        Rename,
        RenameIsSupported,
        Retain,
        RightAligned,
        S7_Retain,
        SLMember,
        SealedChangeable,
        SemanticType,
        ShowArrayWithNamedElements,
        SortingOrder,
        StartValuesOnlyChangeable,
        Structural,
        Structure,
        StructureLayout,
        Subtype,
        Symbol,
        Toollipview,
        TypeData,
        TypeDataError,
        TypeFlags,
        TypeString,
        TypeUpToDate,
        UDAs,
        Undefined,
        Unknown,
        ValueInValid,
        Version,
        VersionId,
        VersionState_BlockIsConsistent,
        Visible,
        Writeable,
        eTypeName,
        PlainStaticStructureWritable = 0x80000,
        Deleted = 0x100000,
        // The properties the cross-reference reads of a member (after the highest).
        OffsetInBytes = 0x200000,
        TypeClass = 0x400000,
        Delete = 0x800000,
        AllowPropertyAdapter = 0x1000000,
        Unlockable = 0x2000000,
        // Every property: the event of a whole reload, the error query of all properties and the
        // mask of a view where everything may change (so Delete, Unlockable and the adapter bit too).
        All = 0xFFFFFFFF,
        // The properties 073's safety event sources tell apart (free bits above Unlockable): the editing language a
        // member's texts are shown in, and the array dimensions and member type a UDT's structural change is told by.
        EditingLanguage = 0x4000000,
        ArrayDims = 0x8000000,
        MemberType = 0x10000000,
    }
}

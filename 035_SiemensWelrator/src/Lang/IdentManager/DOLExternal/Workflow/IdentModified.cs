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
        // Members the PLC languages name that this copy lacked. Each takes the value the tree shows for it, else it
        // is an alias of the member its name means, else a bit of its own; none overlaps another member's bits.
        Unsupported = Undefined,
        // The library symbol check raises these when a version's symbol information (path) requirement switches on
        // or off: the symbol information (path) requested flag changed.
        IECPLPartSymbolTableInformationNecessary = SymbolInformationRequestedChanged,
        IECPLSymbolTableInformationPathNecessary = SymbolInformationPathRequestedChanged,
        // The ident's object was deleted (the ident manager tests it on interface accesses and named value types, a
        // simple access sets it when its tag is deleted): a bit of its own above the others.
        Deleted = 0x10000000000,
        WasDeleted = Deleted,
        // Changes the ident manager sets and tests that no member above names: a bit of their own each (their
        // invented values overlapped other bits), the other names of the same change as aliases.
        Name = 0x20000000000,
        NAME = Name,
        NAME_CHANGED = Name,
        Renamed = Name,
        IdentOffset = 0x80000000000,
        OFFSET = IdentOffset,
        AbsOffsetChanged = IdentOffset,
        Type = 0x100000000000,
        TYPE = Type,
        LocalConstantId = 0x200000000000,
        LocalConstantName = 0x400000000000,
        LocalConstantSwitchToGlobalConstant = 0x800000000000,
        LocalConstantTypeChange = 0x1000000000000,
        LocalConstantValueChanged = 0x2000000000000,
        // The instruction check ORs in the symbol information change of the library versions, and the instruction
        // adaption tests it under these names and hands them to the library version checker, whose switch takes the
        // two type-instance-library names for them.
        LibVersion = IECPLPartSymbolTableInformationNecessary,
        LibPathGuid = IECPLSymbolTableInformationPathNecessary,
        TypeInstanceLibraryFromOnlineToOfflineModifiableTypeLibrary = LibVersion,
        TypeInstanceLibraryFromOflineToOnlineModifiableTypeLibrary = LibPathGuid,
        // The make tests the instruction's symbol information change under these names (the foreground block patcher
        // under UserViewOnly and BuildUp, where the make's copy names the KHP members, and Representation where it
        // names NvtInstanceInUse).
        SymbolInformationRequestedKhpModified = IECPLPartSymbolTableInformationNecessary,
        SymbolInformationPathRequestedKhpModified = IECPLSymbolTableInformationPathNecessary,
        BuildUp = SymbolInformationRequestedKhpModified,
        UserViewOnly = SymbolInformationPathRequestedKhpModified,
        SymbolInformationPathOrSymbolInformationRequested = SymbolInformationRequestedChanged | SymbolInformationPathRequestedChanged,
        // Names the ident manager sets and tests for the changes above (aliases of the same members).
        FailSafe = Failsafe,
        FailsafeChanged = Failsafe,
        BlockName = Failsafe,
        Locked = Failsafe,
        Accessibility = Accessibilty,
        AccessibilityChanged = Accessibilty,
        UnitAccessibility = Accessibilty,
        BIT_SIZE = BitSize,
        BitSizeChanged = BitSize,
        IdentBitSize = BitSize,
        TagBitsize = BitSize,
        TypeBitsize = BitSize,
        Shape = BitSize,
        SwTypeChanged = SwType,
        HasTagTypeChanges = SwType,
        DataType = SwType,
        DataTypeIdent = SwType,
        ParentSpecificStatementChanged = ParentSpecificStatement,
        Domain = ParentSpecificStatement,
        IdentTypeChanged = IdentTypeChange,
        SymbolicOnly = SymbolicAccessOnly,
        MembersOnlyAccess = SymbolicAccessOnly,
        Display = DisplayChanged,
        Displayname = DisplayChanged,
        ReadOnlyState = ReadOnlyChanged,
        READ_ONLY = ReadOnlyChanged,
        MasterRevisionRefComparator = ReadOnlyChanged,
        Content3 = ReadOnlyChanged,
        Content4 = UnlinkedChanged,
        Content6 = NonRetainChanged,
        Remanence = NonRetainChanged,
        StorageAreaChanged = NonRetainChanged,
        AO_TYPE = AccessObjectOperandTypeChanged,
        AOIDENT_NAME = IndexIdentNameChange,
        AOIDENT_VALUE = IndexValueChanged,
        AOIDENT_TYPE = IndexTypeChanged,
        VALUE = LocalConstantValueChanged,
        Value = LocalConstantValueChanged,
        NamespaceAttributeChanged = HasNamespaceChanged,
        TargetIsLibraryBlock = LinkedBlockTypeMismatch,
        ModifyTypeOperand = ChangedTypeOperandName,
        HasDiffSymbolicAccess = AbsoluteLookUp,
        HasUnknowParts = NewIdPath,
        Path = NewIdPath,
        NewTagNameOnAdapt = Tag,
        HasTagValidityChanges = TagTypeInvalid,
        IdentNotImportable = Name,
        StructureModified = StructureTs,
        // Changes the ident manager and the make set or test that no member above means: a bit of their own each.
        Title = 0x8000000000,
        TypeOperand = 0x40000000000,
        HorizontalType = 0x4000000000000,
        LinkedToVersion = 0x8000000000000,
        IdentState = 0x10000000000000,
        InvalidMultInstAccessMember = 0x20000000000000,
        ReferenceOfBlockInterfaceInfo = 0x40000000000000,
        BlockParameters = 0x80000000000000,
        WorkaroundCreationIdOfCallInTempStateWasNull = 0x100000000000000,
        cBL = 0x200000000000000,
        TypeOperand_TypeOperandVersion = 0x400000000000000,
        InterfaceModified = 0x800000000000000,
        Interface = InterfaceModified,
        DisplayOnly = 0x1000000000000000,
        LocalDependencies = 0x2000000000000000,
        Local = LocalDependencies,
        FirstCreated = 0x4000000000000000,
        NvtInstanceInUse = 0x8000000000000000,
        Representation = NvtInstanceInUse,
        // No bit is left for these: nothing in the tree sets them, and they are only tested as (v & X) != 0, == 0
        // or > 0, compared with ==, or copied and cleared, where Undefined behaves as a bit nothing sets.
        Merged = Undefined,
        CheckIdent = Undefined,
        GET_BLOCK = Undefined,
        TypeAttribute = Undefined,
        ID_MOD = Undefined,
        notModifiedButFullPageBreakRemoved = Undefined,
        FamilyName = Undefined,
        Instance = Undefined,
        XRefInformation = Undefined,
        NvtDefaultInUse = Undefined,
        // Only set, combined or cleared, never tested, with no member above of their meaning.
        AttributeChanged = Undefined,
        CanMerge = Undefined,
        InvalidElementAdapting = Undefined,
        InvalidType = Undefined,
        ModifiedSymbolic = Undefined,
        TextChange_OnlyInternalForComputingUpdate = Undefined,
        TypeInstanceTypeIdent = Undefined,
        // Names the ident manager, the make, the library symbol check and the load and patch checks give the
        // unmodified state (it starts and is reset with them, and is compared with them as the make's copies compare
        // None).
        False = Undefined,
        notModified = Undefined,
        NOT_MODIFIED = Undefined,
        NoModification = Undefined,
        None = Undefined,
        NONE = Undefined,
        UnChanged = Undefined,
        No = Undefined,
        no = Undefined,
        NoNeed = Undefined,
        Yes = Undefined,
    }
}

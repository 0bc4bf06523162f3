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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AOIDENT_NAME = 274877906945,
        AOIDENT_TYPE = 274877906946,
        AOIDENT_VALUE = 274877906947,
        AO_TYPE = 274877906948,
        AttributeChanged = 274877906952,
        BlockName = 274877906955,
        BlockParameters = 274877906956,
        BuildUp = 274877906957,
        CanMerge = 274877906958,
        CheckIdent = 274877906959,
        Content3 = 274877906960,
        Content4 = 274877906961,
        Content6 = 274877906962,
        DataType = 274877906963,
        DataTypeIdent = 274877906964,
        DisplayOnly = 274877906967,
        Domain = 274877906969,
        FamilyName = 274877906973,
        FirstCreated = 274877906974,
        GET_BLOCK = 274877906975,
        HasDiffSymbolicAccess = 274877906976,
        HasTagTypeChanges = 274877906977,
        HasTagValidityChanges = 274877906978,
        HasUnknowParts = 274877906979,
        HorizontalType = 274877906980,
        ID_MOD = 274877906981,
        IdentBitSize = 274877906982,
        IdentNotImportable = 274877906983,
        IdentState = 274877906985,
        Instance = 274877906987,
        Interface = 274877906988,
        InterfaceModified = 274877906989,
        InvalidElementAdapting = 274877906990,
        InvalidMultInstAccessMember = 274877906991,
        InvalidType = 274877906992,
        LinkedToVersion = 274877906995,
        Local = 274877906996,
        LocalDependencies = 274877907002,
        Locked = 274877907003,
        MasterRevisionRefComparator = 274877907004,
        MembersOnlyAccess = 274877907005,
        Merged = 274877907006,
        ModifiedSymbolic = 274877907007,
        ModifyTypeOperand = 274877907008,
        NamespaceAttributeChanged = 274877907014,
        NewTagNameOnAdapt = 274877907015,
        NoNeed = 274877907018,
        NvtDefaultInUse = 274877907020,
        NvtInstanceInUse = 274877907021,
        Path = 274877907024,
        READ_ONLY = 274877907025,
        ReferenceOfBlockInterfaceInfo = 274877907027,
        Remanence = 274877907028,
        Representation = 274877907030,
        Shape = 274877907031,
        StorageAreaChanged = 274877907032,
        StructureModified = 274877907033,
        SymbolInformationPathOrSymbolInformationRequested = 274877907035,
        SymbolInformationPathRequestedKhpModified = 274877907036,
        SymbolInformationRequestedKhpModified = 274877907037,
        TagBitsize = 274877907040,
        TargetIsLibraryBlock = 274877907041,
        TextChange_OnlyInternalForComputingUpdate = 274877907042,
        Title = 274877907043,
        TypeAttribute = 274877907045,
        TypeBitsize = 274877907046,
        TypeInstanceLibraryFromOflineToOnlineModifiableTypeLibrary = 274877907047,
        TypeInstanceLibraryFromOnlineToOfflineModifiableTypeLibrary = 274877907048,
        TypeInstanceTypeIdent = 274877907049,
        TypeOperand = 274877907050,
        TypeOperand_TypeOperandVersion = 274877907051,
        UnitAccessibility = 274877907053,
        UserViewOnly = 274877907054,
        VALUE = 274877907055,
        Value = 274877907056,
        WorkaroundCreationIdOfCallInTempStateWasNull = 274877907058,
        XRefInformation = 274877907059,
        Yes = 274877907060,
        cBL = 274877907061,
        notModifiedButFullPageBreakRemoved = 274877907064,
        Unsupported = 0x40000,
        IECPLPartSymbolTableInformationNecessary = 0x8000000,
        IECPLSymbolTableInformationPathNecessary = 0x8000000000,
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
        Displayname = 0x40000000000,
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
        LibVersion = 0x4000000000000,
        LibPathGuid = 0x8000000000000,
        // Names the ident manager sets and tests for the changes above (aliases of the same members).
        FailSafe = Failsafe,
        FailsafeChanged = Failsafe,
        Accessibility = Accessibilty,
        AccessibilityChanged = Accessibilty,
        BIT_SIZE = BitSize,
        BitSizeChanged = BitSize,
        SwTypeChanged = SwType,
        ParentSpecificStatementChanged = ParentSpecificStatement,
        IdentTypeChanged = IdentTypeChange,
        SymbolicOnly = SymbolicAccessOnly,
        Display = DisplayChanged,
        ReadOnlyState = ReadOnlyChanged,
        // Names the ident manager, the make and the library symbol check give the unmodified state (it starts and is
        // reset with them, and is compared with them).
        False = Undefined,
        notModified = Undefined,
        NOT_MODIFIED = Undefined,
        NoModification = Undefined,
        None = Undefined,
        NONE = Undefined,
        UnChanged = Undefined,
        No = Undefined,
        no = Undefined,
    }
}

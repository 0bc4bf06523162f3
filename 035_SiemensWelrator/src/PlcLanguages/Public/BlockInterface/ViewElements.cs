using System;
using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;

namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>Elements of a block interface that can be shown or filtered by a member view.</summary>
    [Flags]
    [PublicUse]
    public enum ViewElements : ulong
    {
        /// <summary>No elements.</summary>
        None = 0,

        /// <summary>All structural elements.</summary>
        AllStructuralElements = 1023,

        /// <summary>Structural elements.</summary>
        StructuralElements = 1014,

        /// <summary>Elements used by the editor.</summary>
        EditorElements = 74749,

        /// <summary>Data elements.</summary>
        DataElements = 1023,

        /// <summary>All elements.</summary>
        AllElements = 5119,

        /// <summary>All elements except the sections.</summary>
        AllButSections = 1022,

        /// <summary>Section members.</summary>
        SectionMembers = 1,

        /// <summary>Hidden members.</summary>
        HiddenMembers = 2,

        /// <summary>Overlay members.</summary>
        OverlayMembers = 4,

        /// <summary>External types.</summary>
        ExternalTypes = 8,

        /// <summary>All base members.</summary>
        AllBaseMembers = 16,

        /// <summary>The base.</summary>
        TheBase = 32,

        /// <summary>All sections.</summary>
        AllSections = 960,

        /// <summary>Parameter sections.</summary>
        ParameterSections = 64,

        /// <summary>Static section.</summary>
        StaticSection = 128,

        /// <summary>Temp section.</summary>
        TempSection = 256,

        /// <summary>Constant section.</summary>
        ConstantSection = 512,

        /// <summary>Call parameter elements.</summary>
        CallParameterElements = 2130,

        /// <summary>Call parameter flag.</summary>
        CallParameterFlag = 2048,

        /// <summary>String characters.</summary>
        StringChars = 4096,

        /// <summary>Editor view filter.</summary>
        EditorViewFilter = 8192,

        /// <summary>Know-how protection is active.</summary>
        KnowHowProtectionActive = 16384,

        /// <summary>Read only.</summary>
        ReadOnly = 32768,

        /// <summary>Resolve 'this'.</summary>
        ResolveThis = 65536,
        Value = 0x20000,
        Const = 0x40000,
        Plus = 0x80000,
        UDA = 0x100000,
        Types = 0x200000,
        IBF = 0x400000,
        Members = 0x800000,
        ShowBase = 0x1000000,
        All = 0xFFFFFFFF,
        // Members the loader, online and Openness code names (aliases of the same members, or values after the highest).
        Array = 1024,
        Misc = 33554432,
        PlcBlockInterface = 67108864,
        StartValues = 134217728,
        Structure = 268435456,
        ShowSectionMembers = SectionMembers,
        Values = Value,
        Complete = All,
        Sections = AllSections,
        Readonly = ReadOnly,
        Type = Types,
        Statics = StaticSection,
        ShowAllBaseMembers = AllBaseMembers,
        Section = AllSections,
        Parameters = ParameterSections,
        Overlay = OverlayMembers,
        KnowHowProtect = KnowHowProtectionActive,
        Hidden = HiddenMembers,
        Full = All,
        ChildrenWithEditorViewFilter = EditorViewFilter,
        BaseSections = AllSections,
        StatGroup = StaticSection,
        ShowTemp = TempSection,
        ShowStatic = StaticSection,
        ShowLocal = TempSection,
        SectionElements = SectionMembers,
        STATIC = StaticSection,
        Parameter = ParameterSections,
        OverlayMember = OverlayMembers,
        Locals = TempSection,
        Local = TempSection,
        ExternalType = ExternalTypes,
        Everything = All,
        EditorFilter = EditorViewFilter,
        Datatypes = Types,
        Constant = ConstantSection,
        BaseMembers = AllBaseMembers,
        Base = TheBase,
        AllUDA = UDA,
        AllMembers = Members,
        Visible = 1UL << 29,
        PlcOptimizedOffsets = 1UL << 30,
        AnyWithComment = 1UL << 31,
        ShowFilteredMembers = 1UL << 32,
        Offsets = 1UL << 33,
        Datatype = 1UL << 34,
        AllowEditingOfInstanceDBFignore = 1UL << 35,
        ValueBasedOffsets = 1UL << 36,
        UserHiddenVisible = 1UL << 37,
        TypeInformation = 1UL << 38,
        Root = 1UL << 39,
        OnlyCaseOfInstanceDBFignore = 1UL << 40,
        NameTag = 1UL << 41,
        Name = 1UL << 42,
        MultiInstScalarBoundaries = 1UL << 43,
        MemberAndAttributesAndValue = 1UL << 44,
        IECProgram = 1UL << 45,
        HierarchyPositionReturn = 1UL << 46,
        HasInOutParams = 1UL << 47,
        DefaultForClassicCompare = 1UL << 48,
        Default = 1UL << 49,
        DeclarationTree = 1UL << 50,
        Data = 1UL << 51,
        Comments = 1UL << 52,
        Capabilities = 1UL << 53,
        ArraySupport = 1UL << 54,
        ZerodepthOrVisible = 1UL << 55,
        Writable = 1UL << 56,
        TypeParamsField = 1UL << 57,
        TypeParamsDefTypeDataDot = 1UL << 58,
        TypeParams = 1UL << 59,
        TrackingGuid = 1UL << 60,
        Symbolic = 1UL << 61,
        Structured = 1UL << 62,
        StructureBlockTypes = 1UL << 63,
        StructuralViewAllAttributes = 9223372036854775809,
        StringSubElement = 9223372036854775810,
        Return = 9223372036854775811,
        Retain = None,
        Position = None,
        Parent = None,
        Parameterattribute = None,
        Output = None,
        MemberComment = None,
        MarkerRules = None,
        LocalId = None,
        Lines = None,
        Levels = None,
        KnowHowInterfaceFignore = None,
        KnowHowDataFignore = None,
        InitialValue = None,
        Init = None,
        HierarchyPositionTemp = None,
        HierarchyPositionStaticTemp = None,
        HierarchyPositionStaticInludingStat = None,
        HierarchyPositionParameterInOut = None,
        HierarchyPositionIO = None,
        GroupOfMembers = None,
        Filter_Internal_Technological = None,
        ExternalChildren = None,
        ExpandedTags = None,
        DistinctionTreeBased = None,
        DirExpansion = None,
        Commentary = None,
        CommentPath = None,
        Block = None,
        BasicView = None,
        ArrayDataBlockProperties = None,
        Application = None,
        AllMembersIncludingPredefinedOrderedFlat = None,
        VisibleOnly = None,
        VarView = None,
        UpdateLocalsContext = None,
        UdtConstsAndName = None,
        Udt = None,
        TypeData = None,
        Text = None,
        Tags = None,
        System = None,
        StructuredMember = None,
        StructuralDefault = None,
        StatementList = None,
        Start_Value = None,
        StartValue = None,
        Start = None,
        Sldt = None,
        ShowReturn = None,
        ShowRealMembers = None,
        SetPoint = None,
        SeparateViewForExternalStructs = None,
        SectionViewForStruct = None,
        STRUCTURE = None,
        RuntimeIdentifier = None,
        RootMember = None,
        ReturnGroup = None,
        RetainSection = None,
        Remanence = None,
        RETURN = None,
        Properties = None,
        Predefined = None,
        Plc = None,
        PRIVATE = None,
        OverlaidMember = None,
        Outputs = None,
        OtherConstantContent = None,
        OptinalParameters = None,
        OmsSWithDataOffset = None,
        OUT = None,
        NestedIOSections = None,
        MemoryLayout = None,
        MemberRoots = None,
        MemberDisposed = None,
        LaunchpadMember = None,
        LabeledMemberParts = None,
        Inputs = None,
        Initial = None,
        InOutGroup = None,
        IN_OUT = None,
        IN = None,
        HmiWritable = None,
        HmiVisible = None,
        HmiUdtNaming = None,
        HiddenExternalSignature = None,
        GlobalRemanence = None,
        FenroViaimerCounter = None,
        ExtendedExtMemNaming = None,
        Exports = None,
        ExportOffset = None,
        DependingMember = None,
        DefaultInterfaceView = None,
        DefaultBlockEditorView = None,
        Declarations = None,
        Declaration = None,
        DbBase = None,
        DatatypeBaseInterface = None,
        DataOffsets = None,
        CopyPasteNaming = None,
        ConstructorParameters = None,
        Comment = None,
        ClassicElements = None,
        ClassicCompare = None,
        ByteWiseStringAccess = None,
        Both = None,
        BitOffsetOfElement0 = None,
        Attributes = None,
        AttributeList = None,
        AnyMember = None,
        AlwaysCreateDataBlockArrayCharMembers = None,
        AllUsedBlocks = None,
        AllSymbolInfos = None,
        AllMembersIncludingPredefined = None,
        AllLayouts = None,
        AllInEx = None,
        AllExceptValues = None,
        AllChildrenViewElements = None,
        AlarmLookup = None,
        AccessPath = None,
        Static = StaticSection,
        InOut = ParameterSections,
        Input = ParameterSections,
        External = ExternalTypes,
        IsHiddenElement = HiddenMembers,
        GlobalConstants = ConstantSection,
        OnlyInterfaceMembersEverything = AllElements,
        MemberView = Members,
        Interface = AllSections,
        DefaultBlockInterfacePublic = AllStructuralElements,
        Content = 9223372036854775812,
        NotKnowToAwl = 9223372036854775813,
        IsCollapsedPlus = 9223372036854775814,
        MinimumLimit = 9223372036854775815,
        MemoryLayoutInformation = 9223372036854775816,
        WithAddress = 9223372036854775817,
        // Names 009 and 011 give views above (no bit is free for more).
        Attachments = UDA,
        CompleteWithTempVar = All,
        InterfaceInformationSystemConstant = ConstantSection,
        UserDefinedMembers = Members,
    }
}

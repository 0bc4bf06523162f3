namespace Siemens.Welrator.Safety.Interface.FOM
{
    /// <summary>
    /// Data member context
    /// </summary>
    /// <remarks>
    /// Only used in case of elementary members.
    /// </remarks>
    [System.Flags]
    public enum DataMemberContext : long
    {
        /// <summary>
        /// No other context information available
        /// </summary>
        Normal = 0x00000000,

        /// <summary>
        /// Data member is a combined type <see cref="Siemens.Welrator.Safety.Interface.FOM.ICombinedTypeMember"/>
        /// </summary>
        CombinedType = 0x00000001,

        /// <summary>
        /// Data member is a combined type member <see cref="DataMemberType.ElementaryCombinedType"/>
        /// </summary>
        MemberOfCombinedType = 0x00000002,

        /// <summary>
        /// Data member is a udt <see cref="Siemens.Welrator.Safety.Interface.FOM.IUdtDataMember"/>
        /// </summary>
        Udt = 0x00000005,

        /// <summary>
        /// Data member is a udt member <see cref="DataMemberType.ElementaryUdt"/>
        /// </summary>
        MemberOfUdt = 0x0000000A,

        /// <summary>
        /// Data member is a struct <see cref="Siemens.Welrator.Safety.Interface.FOM.IStructuredDataMember"/>
        /// </summary>
        Struct = 0x00000011,

        /// <summary>
        /// Data member is a struct <see cref="DataMemberType.ElementaryStruct"/>
        /// </summary>
        MemberOfStruct = 0x00000022,

        /// <summary>
        /// Data member is a array <see cref="Siemens.Welrator.Safety.Interface.FOM.IArrayDataMember"/>
        /// </summary>
        Array = 0x00000041,

        /// <summary>
        /// Data member is a array <see cref="DataMemberType.ElementaryArray"/>
        /// </summary>
        MemberOfArray = 0x00000082,

        /// <summary>
        /// Data member is a multiinstance <see cref="DataMemberType.MultiInstance"/>
        /// </summary>
        MultiInstance = 0x00000101,

        /// <summary>
        /// Data member is a udt member <see cref="DataMemberType.ElementaryMultiInstance"/>
        /// </summary>
        MemberOfMultiInstance = 0x00000202,


        /// <summary>
        /// Data member is a GenericArray
        /// </summary>
        GenericArray = 0x00000441,

        /// <summary>
        /// Data member is a GenericArray
        /// </summary>
        MemberOfGenericArray = 0x00000882,

        /// <summary>
        /// No context given, as 073's compile interface members are created (the same as <see cref="Normal"/>)
        /// </summary>
        Undefined = Normal,

        /// <summary>
        /// Data member is an array of one or more dimensions with fixed bounds (as FDataMember tells every array): an
        /// <see cref="Array"/> with a bit of its own
        /// </summary>
        MultiDimensionalArray = 0x00001041,

        /// <summary>
        /// Data member is an element of a <see cref="MultiDimensionalArray"/>
        /// </summary>
        MemberOfMultiDimensionalArray = 0x00002082,

        /// <summary>
        /// Data member is an array with a dynamic dimension: a <see cref="GenericArray"/> of one or more dimensions
        /// </summary>
        MultiDimensionalDynamicArray = 0x00001441,

        /// <summary>
        /// Data member is an element of a <see cref="MultiDimensionalDynamicArray"/>
        /// </summary>
        MemberOfMultiDimensionalDynamicArray = 0x00002882,

        /// <summary>
        /// Data member is an element of an array (049's qualifiers name it so)
        /// </summary>
        ArrayElement = MemberOfArray,

        /// <summary>
        /// Data member is a sub instance of a cover type: 049's cover regeneration takes the multi instances among the
        /// statics of a cover schema so
        /// </summary>
        CoverTypeSubInstance = MultiInstance,
        // Names the safety editors (055) and the F plug-in (060) give: an element of an array, a member of a udt and an
        // instance are the contexts above; the others take free bits (after the multi-dimensional arrays'; no member is created with them, so their tests
        // read false).
        ARRAY_ELEMENT = MemberOfArray,
        ARRAY_MEMBER = MemberOfArray,
        UdtMember = MemberOfUdt,
        Instance = MultiInstance,
        Block = 0x00004000,
        FUpBox = 0x00008000,
        RegularMember = 0x00010000,
        SelfAndSub = 0x00020000,
        StaticVariable = 0x00040000,
        // The names 050's F-compiler gives these contexts (aliases of the same flags: the combined-type bit marks every
        // structured member; array-element checks read the array's name).
        None = Normal,
        Structure = CombinedType,
        Compound = CombinedType,
        Combined = CombinedType,
        ComplexType = CombinedType,
        STRUCT = Struct,
        Stuct = Struct,
        StructOrUnion = Struct,
        UDT = Udt,
        DataUDT = Udt,
        ARRAY = Array,
        ArrayLike = Array,
        HAVE_ARRAY = MemberOfArray,
        Element = MemberOfArray,
        Multi = MultiInstance,
        MultiInst = MultiInstance,
        Multiinstance = MultiInstance,
        DirectMultiInstance = MultiInstance,
        multiInstanceBlock = MultiInstance,
        // The names the safety program's compile interface and block interfaces (073) give. An element of an array (whose
        // array indices and name its derived members copy), a member of a struct, and the statics, as the contexts above;
        // the sections and kinds no member is created with take free bits (high ones, clear of the others'), so their
        // tests read false.
        ArrayMemberElement = MemberOfArray,
        ArrayElementMember = MemberOfArray,
        ArrayMember = MemberOfArray,
        FDataMember = MemberOfArray,
        StructMember = MemberOfStruct,
        Static = StaticVariable,
        StaticMember = Static,
        FBlockStaticMember = Static,
        InputOutput = 0x00800000,
        OutOnly = 0x01000000,
        Constant = 0x02000000,
        FormalParameter = 0x04000000,
        FBlockTemp = 0x08000000,
        IndividualElementaryType = 0x10000000,
        InstanceElementaryPassed = 0x20000000,
        StorageDb = 0x40000000,
        // The names 053's V13 signature calculation and 054's signature calculation give (aliases, matched by the
        // parallel handler tables of the two parts: combined type, udt, array, struct, a multi instance; a member of a
        // udt or a struct; a static member is the static variable).
        CombinedTypes = CombinedType,
        MultiInstanceStaticLeaf = CombinedType,
        UdtStaticLeaf = Udt,
        ArrayLeaf = Array,
        StructLeaf = Struct,
        FMultiInstanceType = MultiInstance,
        MultiInstanceMember = MultiInstance,
        UDTSimpleMember = MemberOfUdt,
        CaResultPlc = MemberOfUdt,
        UDTStructMember = MemberOfStruct,
        CaInterfaceMemberUdt = MemberOfStruct,
        IsStructure = Struct,
        IsUdtInstance = Udt,
        OnUdtInstance = Udt,
        UserDefinedType = Udt,
        STAT = StaticVariable,
        // A member of the temporary section and an input/output parameter: free bits after StaticVariable (no member is
        // created with them, so their tests read false).
        TemporaryVariable = 0x00080000,
        TEMP = TemporaryVariable,
        IO = 0x00100000,
        // 069's printing asks whether a multi-instance member has the role of a struct (a member with named children:
        // the combined-type bit, as Structure); 067's OPC UA check asks for members an SFC uses (a free bit, set by no
        // member created here, so AreYouNotA reads true).
        RoleStruct = CombinedType,
        SFC = 0x00200000,
        // The members 067's UDT byte lengths skip so that only elementary members count (the ones holding others: the
        // combined-type bit).
        Interface = CombinedType,
        IdentifierItems = CombinedType,
        // More of 050's names for these contexts: an element of an array (the doc of MemberOfArray names it ElementaryArray),
        // an array-like type, a struct and its part, an aggregate (combined) type, a UDT record, an FB-typed member (a multi
        // instance), a static.
        ElementaryArray = MemberOfArray,
        ArrayIndexed = MemberOfArray,
        TypeIsArrayLike = Array,
        StructVariable = Struct,
        StructPart = MemberOfStruct,
        Aggregate = CombinedType,
        UdtItemRecord = Udt,
        FB = MultiInstance,
        STATICS = StaticVariable,
        // 050's value factory resolves an array element on an instance by its index unless the element is wired as a
        // member of its own (looked up by name): a free bit (the last below InputOutput's), set by no member created
        // here, so every array element is resolved by its index.
        MemberIsWiredElementOfArray = 0x00400000,
        // 050's coded interface guideline passes a section override on to a compound's children unless the compound is
        // invisible: a bit above the int's (the enum is a long, as every int bit is taken), set by no member created
        // here, so every compound passes it on.
        Invisible = 0x80000000,
        // 073's UDT event source deletes the coded block's members of the F-context struct when a UDT changes its
        // structure (its method FindDataMemberWithContextStructAndDeleteThem), and a UDT's communication check rejects
        // the storage DB members without safety: free bits, set by no member created here.
        FailsafeContext = 0x100000000,
        NoSafety = 0x200000000,
        // More of 050's F-compiler names. The block interface updater takes the multi instances among a block's top-level
        // members (of the input, in/out, output and static sections, the only ones that hold an instance): every top-level
        // member, as Normal. The sections and kinds below are set by no member created here (the next free bits), so their
        // tests read false.
        NONE_INPUT_INOUT_OUTPUT_STATIC = Normal,
        INOUT_POINTER = 0x400000000,
        ARRAY_USER = 0x800000000,
        S7Reference = 0x1000000000,
        Input = 0x2000000000,
        VkeInstance = 0x4000000000,
        SHARED_DB = 0x8000000000,
        SFC_CONVERSION_BLOCK = 0x10000000000,
        TimerCounter = 0x20000000000,
        DB = 0x40000000000,
        SystemUDT = 0x80000000000,
        BoolVariable = 0x100000000000,
        Vardef = 0x200000000000,
        CpuIndependentAsInOut = 0x400000000000,
        ConfigurationData = 0x800000000000,
        SafetyGlobalStruct = 0x1000000000000,
        IsNormalRtgInput = 0x2000000000000,
        DataUDTArray = 0x4000000000000,
        FailsafeActivationParameter = 0x8000000000000,
        InDB = 0x10000000000000,
        DBContext = 0x20000000000000,
    }
}

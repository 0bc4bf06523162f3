namespace Siemens.Welrator.PlcLanguages.BlockLogic
{
    /// <summary>
    /// Language feature bits
    /// </summary>
    public enum LanguageFeature
    {
        /// <summary>
        /// Separated symbols and keywords for static elements
        /// </summary>
        SeparatedStatic = 0x01,
        /// <summary>
        /// Supports conversion with errors
        /// </summary>
        ImplicitConversionWithErrors = 0x02,
        /// <summary>
        /// Support for dynamic slice access
        /// </summary>
        SliceAccess = 0x03,
        /// <summary>
        /// Support for PEEK and POKE instructions
        /// </summary>
        PeekAndPoke = 0x04,
        /// <summary>
        /// Support for runtime type functionality
        /// </summary>
        TypeType = 0x05,
        /// <summary>
        /// Support for VARIANT handling
        /// </summary>
        VariantHandling = 0x06,
        /// <summary>
        /// Support for complex array assignment
        /// </summary>
        ComplexAarrayAssignment = 0x07,
        /// <summary>
        /// Support for array of struct assignment
        /// </summary>
        CopyArrayOfStruct = 0x08,
        /// <summary>
        /// Simplified version (no alignment handling) of array RID allocation
        /// </summary>
        SimplifiedArrayRIDAllocation = 0x09,
        /// <summary>
        /// Support for CRC calcuations
        /// </summary>
        CRCSupport = 0x0A,
        /// <summary>
        /// Support for BBOOL handling
        /// </summary>
        SupportsBBOOL = 0x0B,
        /// <summary>
        /// Support for implicit register passing
        /// </summary>
        ImplicitRegisterPassing = 0x0C,
        /// <summary>
        /// Support for DB of instance handling
        /// </summary>
        CopyDBOfInstance = 0x0D,
        /// <summary>
        /// Support for debug and breakpoint handling
        /// </summary>
        Breakpoint_DebugLevel = 0x0E,
        /// <summary>
        /// Support for library conformance
        /// </summary>
        LibraryConformance = 0x0F,
        /// <summary>
        /// Support for 64K extension area usage
        /// </summary>
        ExtensionMemory = 0x10,
        /// <summary>
        /// Support for discarding events
        /// </summary>
        DiscardingEvents = 0x11,

        /// <summary>
        /// Support for db-pointer in temporary AnyTypes
        /// </summary>
        DB_ANYInTemp = 0x12,

        /// <summary>
        /// Support for param EN/ENO
        /// </summary>
        ENAndENOCalculationOff = 0x13,

        /// <summary>
        /// Support for typified constants
        /// </summary>
        TypifiedConstants = 0x14,

        /// <summary>
        /// Support for configurable PEEK and POKE settings
        /// </summary>
        SetPointColumn = 0x15,

        /// <summary>
        /// Support for DINT as array boundary type
        /// </summary>
        DINTAsArrayBoundary = 0x16,

        /// <summary>
        /// Support for Switch from standard to optimized access data blocks
        /// </summary>
        SwitchStandardToOptimized = 0x17,
        /// <summary>
        /// Support for Multi-instance and local DB access data blocks in DB_OF and COPY_DBOF
        /// </summary>
        SupportsTHISAndINSTANCE = 0x18,

        /// <summary>
        /// Disable AWL-Transformation
        /// </summary>
        NoAWLTransformation = 0x19,

        /// <summary>
        /// Supports Structures in IQ
        /// </summary>
        StructuresInIQ = 0x1a,

        /// <summary>
        /// Supports copy structures
        /// </summary>
        CopyStructure = 0x1b,

        /// <summary>
        /// Supports DBOF mit structures
        /// </summary>
        CopyDBOfStruct = 0x1c,

        /// <summary>
        /// Supports auto mode for SFC-Types & SFB-Types
        /// </summary>
        AutoModeForTypes = 0x1D,

        /// <summary>
        /// Support for variable index (e.g. "ARRAY[j]")
        /// </summary>
        VariableIndex = 0x1E,

        /// <summary>
        /// Support for LAD branches
        /// </summary>
        MultiRung = 0x1F,

        /// <summary>
        /// Support for pointers pointing to NULL
        /// </summary>
        SupportsNULL = 0x20,

        /// <summary>
        /// ULINT and LINT are available for CONVERT instruction
        /// </summary>
        ConvertSupportsULINTAndLINT = 0x22,

        /// <summary>
        /// Sort configured types lids (as in LID_EXT_TYPELIST) to enable sequential DynItem reads
        /// </summary>
        LidSortedConfiguredTypes = 0x23,
        /// <summary>
        /// Support for arrays as data blocks
        /// </summary>
        ArrayDB = 0x24,

        /// <summary>
        /// Support strings in immediate longs
        /// </summary>
        SupportStringConstantsInImmLong = 0x25,

        /// <summary>
        /// Support for multi-elementary-tags in MC7Plus
        /// </summary>
        SupportsMultiES = 0x26,

        /// <summary>
        /// Correct handling of supervision instruction when drop-acknowledgement is set
        /// </summary>
        CorrectAckHandlingInSupervisionInstruction = 0x27,

        /// <summary>
        /// Support for registered local pointer (added by compiler) to enable movement of memory blocks,
        /// e.g. local interfaces.
        /// </summary>
        SupportsRegisteredLocalPointer = 0x28,

        /// <summary>
        /// Support the new Feature ProgrammingUnits
        /// </summary>
        SupportsProgrammingUnits = 0x29,

        /// <summary>
        /// Support to download the tag tables
        /// </summary>
        DownloadTagTables = 0x2A,

        /// <summary>
        /// Support te disabling of DB access for OPC UA 
        /// </summary>
        SupportsDisablingDBAccessForOPCUA = 0x2B,

        /// <summary>
        /// Support Array Length coding in optimization Info 
        /// </summary>
        SupportsArrayLengthCodingInOptimizationInfo = 0x2c,
        /// <summary>
        /// Support of the setting PLC_WEB0007 Webserver DB accessibility
        /// </summary>
        SupportsDBaccessibleForWebServer = 0x2d,

        /// <summary>
        /// Only one version of an UDT is allowed to be configured as type in the PLC
        /// When turned on, all usages of type Udt<X>_V2 will be replaced with Udt<X>
        /// so that the switch to a new PLC can be carried out smoothly 
        /// (there won't be any configured Udt<X> and a configured Udt<X>_V2 any longer)
        /// </summary>
        OnlyOneConfiguredTypePerUDT = 0x2e,

        /// <summary>
        /// Disable sorting of configured types, ensure that 
        /// </summary>
        DoNotSortConfiguredTypes = 0x2f,

        /// <summary>
        /// PlcLink: Support for fixed addresses, FrBits, to avoid discarding the users configured ones 
        /// </summary>
        GatherFixed = 0x30,
        /// <summary>
        /// Support for code offsets of arrays (structured variables)
        /// </summary>
        CodeOffsetArray = 0x31,
        // Members the PLC languages name that this copy lacked: the DB access features under the names their
        // callers give (the OPC UA one is 43, as the block compile support's copy of the OPC UA reset reads it);
        // the others follow the last one.
        ArrayLengthCodingInOptimizationInfo = SupportsArrayLengthCodingInOptimizationInfo,
        ArrayTypeCodingInOptimizationInfo = 51,
        DBAccessibleFromWebServer = SupportsDBaccessibleForWebServer,
        InstanceDbAccessibilityFromWebserver = 53,
        InstanceDbOpcUaAvailable = 54,
        LDTStringConstants = 55,
        LibraryOrInstructionsArrayLength = 56,
        OPCUA_ACCESSIBLE_DB = SupportsDisablingDBAccessForOPCUA,
        OpcUaAccess = SupportsDisablingDBAccessForOPCUA,
        Opcua = SupportsDisablingDBAccessForOPCUA,
        OpcuaViaDB = SupportsDisablingDBAccessForOPCUA,
        WebAccessForDBs = SupportsDBaccessibleForWebServer,
        WebserverForDB = SupportsDBaccessibleForWebServer,
        ProgUnit = SupportsProgrammingUnits,
        OnlineTagTable = 64,
        BumplessDownload = 65,
        ArrayDb = ArrayDB,
    }
}

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents the group a block belongs to.
    /// </summary>
    public enum BlockGroup
    {
        /// <summary>
        /// There is no valid group of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The block belongs to the I/O handling.
        /// </summary>
        IO = 1,

        /// <summary>
        /// The block belongs to the CPU communication.
        /// </summary>
        CommunicationCpu = 2,

        /// <summary>
        /// The block belongs to the runtime group communication.
        /// </summary>
        CommunicationRtg = 3,

        /// <summary>
        /// The block belongs to the source group.
        /// </summary>
        Source = 4,

        /// <summary>
        /// The block belongs to the FOB split group.
        /// </summary>
        FobSplit = 5,

        /// <summary>
        /// The block belongs to the global F-program context.
        /// </summary>
        GlobalFProgramContext = 6,

        /// <summary>
        /// The block belongs to the communication cover.
        /// </summary>
        CommunicationCover = 7,

        /// <summary>
        /// The block belongs to the provider.
        /// </summary>
        OpcProvider = 8,

        /// <summary>
        /// The block belongs to the consumer.
        /// </summary>
        OpcConsumer = 9,

        /// <summary>
        /// The block belongs to the provider diagnostic.
        /// </summary>
        OpcProviderDiagnostic = 10,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        All = 11,
        AllUserBlocks = 12,
        Blockincluded = 13,
        COMMUNICATION = 14,
        Code = 15,
        CommonBlocks = 16,
        Communication = 17,
        CommunicationBlocks = 18,
        CompileGenerated = 19,
        Constant = 20,
        Cover = 21,
        Cpu = 22,
        CpuCom = 23,
        CpuCom_Fb = 24,
        Cpu_Fcore = 25,
        Cpu_Fgc = 26,
        Cpu_Sgc = 27,
        Cpu_Std = 28,
        Crosslink = 29,
        DataBlock = 30,
        DbGlobalInstanceOfTF = 31,
        DbLocalInstanceOfTF = 32,
        Default = 33,
        Downlink = 34,
        Driver = 35,
        EmptyGroup = 36,
        ExampleCode = 37,
        F = 38,
        FB = 39,
        FBasisguete = 40,
        FBlockSystem = 41,
        FContext = 42,
        FCoverCom = 43,
        FCoverExternal = 44,
        FCoverInternal = 45,
        FDriverBlock = 46,
        FLib = 47,
        FOB = 48,
        FOpcUaDiagnosticProviderBlocks = 49,
        FOpcUaProviderBlocks = 50,
        FPlugin = 51,
        FProgramContext = 52,
        FSystem = 53,
        F_BCE_DB = 54,
        F_COM = 55,
        F_Cover = 56,
        F_DRIVER = 57,
        F_Function = 58,
        F_TONR = 59,
        F_Timer = 60,
        FailSafe = 61,
        FailsafeCodedBlock = 62,
        TechObject_0 = 63,
        FrameInstance = 64,
        Generated = 65,
        GlobalCorrection = 66,
        GlobalFContext = 67,
        IOBlock = 68,
        IdbFromFunction = 69,
        Initialization = 70,
        Internal = 71,
        Io = IO,
        IoModuleDriver = 72,
        Is_F_SFC = 73,
        LegacyCommunication = 74,
        Libraries = 75,
        LibraryBlock = 76,
        MiscellaneousProgramBlocks = 77,
        NetworkSplitFc = 78,
        NoGroup = 79,
        None = 80,
        NotSpecifiedFb = 81,
        NotSpecifiedFc = 82,
        Opc = 83,
        PLC = 84,
        Periphery = 85,
        Plain = 86,
        Plausibility = 87,
        PlcLibraryModule = 88,
        Plus = 89,
        PreRelease = 90,
        ProcessingBlocks = 91,
        ProgramStructure = 92,
        Remote = 93,
        RtgData = 94,
        Runtime = 95,
        RuntimeGroup = 96,
        SAFETY = 97,
        SELFDEFINED = 98,
        SFC_SPLIT_SYSTEM = 99,
        SF_ApplicationSafety = 100,
        SF_PERIPH = 101,
        SOURCE_CODE = 102,
        Safety = 103,
        SafetyInstanceData = 104,
        SafetyOutput = 105,
        SlaveSafetyInstanceData = 106,
        Standard = 107,
        StandardCodedBlock = 108,
        System = 109,
        SystemFbGroup = 110,
        SystemLibrary = 111,
        SystemSpecific = 112,
        TO_Without_InstanceDB = 113,
        Technology = 114,
        TechnologyObjects = 115,
        TestLibBlock = 116,
        Unknown = 117,
        UnknownSafetyFBs = 118,
        Uplink = 119,
        Welrator_0 = 120,
        access_BlockLauncher = 121,
        access_RuntimeGroup = 122,
        access_RuntimeUserProgram = 123,
        access_SafetyControl = 124,
        access_SafetyMode = 125,
        access_SafetyParameter = 126,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        BasicRuntextblocks = 127,
        CommunicationCpuDp = 128,
        Consumer = 129,
        DriverConcepts = 130,
        FbOperatingSystem = 131,
        LIB = 132,
        SIEMENS = 133,
        SimaticSafety = 134,
        SysBlockTemplateMap = 135,
    }
}

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// The role the block has.
    /// <para><b>Warning:</b> Currently this property is not wholly implemented and may change.</para>
    /// </summary>
    public enum BlockMainRole
    {
        /// <summary>
        /// There is no valid role of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The role is as the name of the block role suggest: It is a plain code block.
        /// </summary>
        PlainLogic = 1,

        /// <summary>
        /// The role is as the name of the block role suggest: It is a coded code block.
        /// </summary>
        CodedLogic = 2,

        /// <summary>
        /// The role is as the name of the block role suggest: It is a frame block that can be used as input for F-cover generation.
        /// </summary>
        FrameLogic = 3,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Application = 4,
        AssociatedFBlock = 5,
        Black = 6,
        Block = 7,
        Blocklibrary = 8,
        Boilerplate = 9,
        CPU_Safety = 10,
        Coded = 11,
        Cover = 12,
        CoveringBlock = 13,
        CpuComm = 14,
        DataBlockInstance = 15,
        Default = 16,
        Driver = 17,
        FB = 18,
        FBO = 19,
        FBlockStandard = 20,
        FBlockStandardOrphaned = 21,
        FEB = 22,
        FFailsafe = 23,
        FFixedDistr = 24,
        FRessource = 25,
        FSTEST = 26,
        FSystemBlock = 27,
        FUserBlock = 28,
        F_BLOCK = 29,
        F_Block = 30,
        F_DesigerDefinedLibrariesBlock = 31,
        F_FRAME_BLOCK = 32,
        F_INTERFACE_BLOCK = 33,
        Failsafe = 34,
        Fb = 35,
        FblockFrame = 36,
        Fcode = 37,
        Flib = 38,
        Frame = 39,
        Function = 40,
        Functional = 41,
        IFblock = 42,
        Idb = 43,
        Image = 44,
        Instance = 45,
        InstanceData = 46,
        Instruction = 47,
        Library = 48,
        Logic = 49,
        MAIN = 50,
        MAIN_COM_BLOCK = 51,
        Main = 52,
        Monitor = 53,
        None = 54,
        Notused = 55,
        OperatorControlProgram = 56,
        OrganisationBlock = 57,
        Organization = 58,
        Other = 59,
        PL = 60,
        PLAIN = 61,
        Plain = 62,
        PlainSource = 63,
        Profile_F = 64,
        Runtime = 65,
        SafeFCall = 66,
        ServerFCover = 67,
        SpecialFCFB = 68,
        Standard = 69,
        StandardBlock = 70,
        SysL = 71,
        SystemBlock = 72,
        SystemModificationBlock = 73,
        TestSuite = 74,
        USER = 75,
        UppL = 76,
        User = 77,
        UserFBInterface = 78,
        UserIDBInterface = 79,
        UserLogic = 80,
        UserOrStdLibrary = 81,
        WithCode_2 = 82,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        App = 83,
        CaseOriginBitAssignment = 84,
        Conversion = 85,
        Database = 86,
        FB_FC = 87,
        FEC = 88,
        FProxy = 89,
        FailureInjectionInterface = 90,
        Lib = 91,
        MultiTemplate = 92,
        OriginForProgrammingBitMaps = 93,
        OriginalBlock = 94,
        PARAMETER_MANAGER = 95,
        SAFETY_PROGRAM = 96,
        Sfb = 97,
        SystemFunctional = 98,
        UserBlock = 99,
        tPlainBlock = 100,
    }
}

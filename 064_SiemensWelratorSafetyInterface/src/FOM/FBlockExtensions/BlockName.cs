using System;

namespace Siemens.Welrator.Safety.Interface.FOM.FBlockExtensions
{
    /// <summary>
    /// Represents the flavour of a block.
    /// </summary>
    public enum BlockName
    {
        /// <summary>
        /// There is no valid business name of the block.
        /// </summary>
        Undefined = 0,

        /// <summary>
        /// The business name of the block describing that this block contains safety system information.
        /// </summary>
        FSystemInfoDb = 1,

        /// <summary>
        /// The business name of the block describing that this block contains data for F-runtime.
        /// </summary>
        FMetaInfoDb = 2,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block PreProcessingBlock.
        /// </summary>
        FPreprocessingBlock = 3,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block PostProcessingBlock.
        /// </summary>
        FPostprocessingBlock = 4,

        /// <summary>
        /// The business name of the block describing that this block contains coded data not to be changed by user.
        /// </summary>
        FIoCodedSignalDb = 5,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block DiagnosticBlock.
        /// </summary>
        FDiagnosticBlock = 6,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block DataCacheDb.
        /// </summary>
        FDataCacheDb = 7,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlBlock.
        /// </summary>
        FControlBlock = 8,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block Control1Block.
        /// </summary>
        FControl1Block = 9,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block Control2Block.
        /// </summary>
        FControl2Block = 10,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block Control1IDb.
        /// </summary>
        FControl1IDb = 11,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block Control2IDb.
        /// </summary>
        FControl2IDb = 12,

        /// <summary>
        /// The business name of the block describing that this block contains data to send F-messages to another CPU.
        /// </summary>
        FRtgCommunicationBlock = 13,

        /// <summary>
        /// The business name of the block describing that this block represents the driver schema block for the I/O F-cover.
        /// </summary>
        FIoDriverSchema = 14,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance block for the I/O F-cover.
        /// </summary>
        FIoDriverInstance = 15,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block EtLIIDb.
        /// </summary>
        FEtLI = 17,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block EtLIIDb.
        /// </summary>
        FEtLIIDb = 19,

        /// <summary>
        /// The business name of the block describing that this block contains F-SafetyGuard source code.
        /// </summary>
        [Obsolete("Vanished with V14.0. Only for historic upgrade reasons.")]
        SourceCode = 20,

        /// <summary>
        /// The business name of the block describing that this block contains F-SafetyGuard binary code.
        /// </summary>
        [Obsolete("Vanished with V14.0. Only for historic upgrade reasons.")]
        Binary = 21,

        /// <summary>
        /// The business name of the block describing that this block contains F-runtime send data for DP-Communication.
        /// </summary>
        FSendDpIdb = 22,

        /// <summary>
        /// The business name of the block describing that this block contains F-runtime receive data for DP-Communication.
        /// </summary>
        FRcvDpIdb = 23,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block SendDp.
        /// </summary>
        FSendDp = 24,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block RcvDp.
        /// </summary>
        FRcvDp = 25,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance shadow block for the I/O F-cover.
        /// </summary>
        FIoDriverInstanceShadow = 26,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlDBlock.
        /// </summary>
        FControlDBlock = 27,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlRTBlock.
        /// </summary>
        FControlRTBlock = 28,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard data block GlobFIOStatusBlock
        /// </summary>
        FGlobFIOStatusBlock = 29,

        /// <summary>
        /// The business name of the block describing that this block contains corrections generated during compilation.
        /// </summary>
        GlobalCorrectionDb = 30,

        /// <summary>
        /// The business name of the block describing that this block contains F-program global context adaption stuff.
        /// </summary>
        GlobalContextAdaption = 31,

        /// <summary>
        /// The business name of the block describing that this block represents a dearchived library block.
        /// </summary>
        DearchivedLibraryBlock = 32,

        /// <summary>
        /// The business name of the block describing that this block represents the driver schema block for the communications F-Cover.
        /// </summary>
        FComCoverSchema = 33,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance block for communications F-cover.
        /// </summary>
        FComCoverInstance = 34,

        /// <summary>
        /// The business name of the block describing that this block represents the driver schema block for the provider F-Cover.
        /// </summary>
        OpcProviderSchema = 35,

        /// <summary>
        /// The business name of the block describing that this block represents the driver instance block for the provider F-Cover.
        /// </summary>
        OpcProviderInstance = 36,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlSMBlock.
        /// </summary>
        FControlSMBlock = 37,

        /// <summary>
        /// The business name of the block describing that this block contains the schema for the Provider diagnostic block.
        /// </summary>
        OpcProviderDiagnosticSchema = 40,

        /// <summary>
        /// The business name of the block describing that this block contains the schema for the consumer response F-cover.
        /// </summary>
        OpcConsumerResponseSchema = 41,

        /// <summary>
        /// The business name of the block describing that this block contains the instance for the consumer response F-cover.
        /// </summary>
        OpcConsumerResponseInstance = 42,

        /// <summary>
        /// The business name of the block describing that this block contains the schema for the consumer request F-cover.
        /// </summary>
        OpcConsumerRequestSchema = 43,

        /// <summary>
        /// The business name of the block describing that this block contains the instance for the consumer request F-cover.
        /// </summary>
        OpcConsumerRequestInstance = 44,

        /// <summary>
        /// The business name of the block describing that this block represents the plain standard block ControlBDBlock.
        /// </summary>
        FControlBDBlock = 45,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ActualValueStorageIfFault = 46,
        AutomaticActivation = 47,
        AutomaticPassivation = 48,
        BLOCK_ID_232 = 49,
        BLOCK_ID_233 = 50,
        CCorr_FH = 51,
        CCorr_IH = 52,
        COVER_4x00 = 53,
        COutDB = 54,
        CPerDB = 55,
        CRefDB = 56,
        CSafeCyclDB = 57,
        CacheLoad_UN = 58,
        CheckArea = 59,
        CheckPLCSaveFailsafe = 60,
        CloneFDbData = 61,
        CommunicationCover = 62,
        CommunicationCoverInstanceDbMappingData = 63,
        CommunicationCoverSchema = 64,
        Compare = 65,
        CoverInstanceDbMappingData = 66,
        CoverTurbo = 67,
        CoverTurboCommFb = 68,
        CoverTurboCommFbInOut = 69,
        CoverTurboInOut = 70,
        CoverTurboOut = 71,
        CoverTurboSimulationBlock = 72,
        CycleTimeMonitoring = 73,
        DcDatablock = 74,
        Default = 75,
        DriverCover = 76,
        DriverCoverConnector = 77,
        EmergencyOff = 78,
        FB13 = 79,
        FB14 = 80,
        FCPULocal = 81,
        FCPUVirtual = 82,
        FControl1 = 83,
        FControl2 = 84,
        FControlD = 85,
        FCtrl = 86,
        FCtrlBase_Id = 87,
        FCtrlSm = 88,
        FGlobalContextAdaptationDB = 89,
        FIOModuleDriver = 90,
        FProgram = 91,
        FReceiveCrc32 = 92,
        FRun = 93,
        FSendCrc32 = 94,
        FStandardDriverModule = 95,
        FStandardDriverSubModule = 96,
        FSystem = 97,
        FTpcCouplerRX = 98,
        FTpcCouplerTX = 99,
        F_COM = 100,
        F_COMMB_DP_DP = 101,
        F_COMM_CTRL = 102,
        F_COMM_DP_DP = 103,
        F_COVER_DRV = 104,
        F_COVER_DRV_MK2 = 105,
        F_CYC_TIME = 106,
        F_CheckSum = 107,
        F_Common_Functiondescription = 108,
        F_CommunicationCoverInstance = 109,
        F_DRV = 110,
        F_DRVA = 111,
        F_EMUL_1001 = 112,
        F_FRAME_COMM = 113,
        F_HMI_S = 114,
        F_IO_S = 115,
        F_MOD = 116,
        F_OPC_UA_DIAGNOSTIC_PROVIDER = 117,
        F_OPC_UA_PROVIDER = 118,
        F_OPC_UA_PROVIDER_INSTANCE = 119,
        F_RCVBO = 120,
        F_RCVDP = FRcvDp,
        F_RCVS7 = 121,
        F_SENDBO = 122,
        F_SENDDP = FSendDp,
        F_SENDS7 = 123,
        F_SYS_SIMU_S = 124,
        F_Sys_UserApp_1 = 125,
        F_System_DB = 126,
        F_UBLK = 127,
        F_VMON = 128,
        FailsafeSDB = 129,
        FaultIndicationConnectionData = 130,
        Fchk = 131,
        Fctrl = 132,
        FrameUty = 133,
        Fsignal = 134,
        Ftemp = 135,
        GeneratorSupport = 136,
        GenericId = 137,
        GlobalData = 138,
        GlobalFioStatusBlock = 139,
        HandlingOfARepresentationDbg = 140,
        IOMap = 141,
        IOMapSwitchOver = 142,
        Inputs = 143,
        LIBRARY = 144,
        LibrarySource = 145,
        MODULE_PATH = 146,
        MODULE_PATH_PLUS = 147,
        MetaInformationDb = 148,
        None = 149,
        OPC_CONSUMER_DATABLOCK = 150,
        OPC_CONSUMER_REQUEST_DB = 151,
        OpMsgDBType = 152,
        OpMsgFBType = 153,
        OpcUaConsumerRequestCover = 154,
        OpcUaConsumerResponseCover = 155,
        Organization = 156,
        Other = 157,
        PlainLibrarySource = 158,
        PlausibilityData = 159,
        PreviewActuator = 160,
        Program = 161,
        SAFETY_PATH = 162,
        SAssignCoverTestState = 163,
        SCoverTestState = 164,
        SEvalCoverTestState = 165,
        SField = 166,
        SGossipCoverTestState = 167,
        STLD = 168,
        STSD = 169,
        SafetyDB = 170,
        ScalingActuator = 171,
        ScalingSensor = 172,
        ShadowActuator = 173,
        ShadowActuatorShared = 174,
        SignalFb = 175,
        Ste = 176,
        SystemInfoDb = 177,
        Tee = 178,
        TwoHandFb = 179,
        Unknown = 180,
        UnknownBlock = 181,
        WELRATOR_SAFETY_MONITOR = 182,
        WrapError = 183,
        _F_CheckProtMem = 184,
        fRcvBlocks = 185,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        AssignableDataBlock = 186,
        CoverAdapter = 187,
        CoverFB = 188,
        CreateInterfaceDb = 189,
        FB_PG_TSI_MCAGGR = 190,
        FCFld = 191,
        FCFldCoded = 192,
        FC_DiscrepancyTimeFc = 193,
        FFollowerStateCoverIdb = 194,
        FLinkCoverIdb = 195,
        F_Ctrl_Sm = FCtrlSm,
        F_OPC_UA_CONSUMER_RESPONSE = 196,
        IOData = 197,
        MyDataAreaProvider = 198,
        ReadData = 199,
        ScalComm = 200,
        WriteData = 201,
        // The name 049's CodedCreatorBase gives the identity of the coded blocks it creates (value after the last).
        WithControlDb_0 = 202,
    }
}

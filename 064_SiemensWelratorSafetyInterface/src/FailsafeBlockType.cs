namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Failsafe block types
    /// </summary>
    public enum FailsafeBlockType
    {
        /// <summary>
        /// unknown block type
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// FDB (user safety F-data block)
        /// No instance data block or F-subroutine 
        /// IE: block that has to be counted by the "number of global DBs" option.
        /// </summary>
        GlobDb = 1,
        /// <summary>
        /// FB that is called by FB1
        /// </summary>
        Proxy = 2,
        /// <summary>
        /// FC that is called by FB1, for Fblock-programming there is no differentiation between upper and lower proxy
        /// </summary>
        Coded = 3,
        /// <summary>
        /// Instance data block of an Proxy (FB)
        /// </summary>
        ProxyIdb = 4,
        /// <summary>
        /// Instance data block of an Coded (FC)
        /// </summary>
        CodedIdb = 5,
        /// <summary>
        /// FC that is called by FS1 - there is no differentiation between items called from AG_SAFETY and OB32
        /// </summary>
        User = 6,
        /// <summary>
        /// Instance data block of an User (FC)
        /// </summary>
        UserIdb = 7,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Image = 8,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        ImageIdb = 9,
        /// <summary>
        /// FC that calls PLZ from AG_SAFETY - there is no differentiation between items called from AG_SAFETY and OB32
        /// </summary>
        Call = 10,
        /// <summary>
        /// FDB (ID 6906-StepSync v 2.1)
        /// </summary>
        RtgDb = 11,
        /// <summary>
        /// FB that is called by FB1 
        /// </summary>
        Driver = 12,
        /// <summary>
        /// Instance DB of Driver
        /// </summary>
        DriverIdb = 13,
        /// <summary>
        /// Coded FC that is called by OB35 or AG_SAFETY
        /// </summary>
        Ctrl1 = 14,
        /// <summary>
        /// Instance DB of Ctrl1
        /// </summary>
        Ctrl1Idb = 15,
        /// <summary>
        /// FC that is called by OB35 or AG_SAFETY
        /// </summary>
        Ctrl2 = 16,
        /// <summary>
        /// Instance DB of Ctrl2
        /// </summary>
        Ctrl2Idb = 17,
        /// <summary>
        /// Central F-data block
        /// </summary>
        UserDb = 18,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        UserDbCopy = 19,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CodedDb = 20,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Std = 21,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Send = 22,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Rcv = 23,
        /// <summary>
        /// RtgCom (ID 6906-StepSync v 2.1)
        /// </summary>
        RtgCom = 24,
        /// <summary>
        /// FDB (ID 6906-StepSync v 2.1)
        /// </summary>
        ComDb = 25,
        /// <summary>
        /// DB of FB CDV
        /// </summary>
        CdvDb = 26,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        IoDiag = 27,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        IoDiagIdb = 28,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        WarmRs = 29,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        Wsprot = 30,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        EngineDb = 31,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlD = 32,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlDIdb = 33,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlRt = 34,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlRtIdb = 35,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlEtli = 36,
        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlEtliIdb = 37,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        CommCoverSchema = 38,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        CommCoverInstance = 39,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        RtgCacheDb = 40,

        /// <summary>
        /// Not in ID6906
        /// </summary>
        CtrlBaseIdIdb = 41,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        APPLICATION = 42,
        ActFailDetCycParValDb = 43,
        ActiveFailureDetectionDb = 44,
        AutomaticActivationAct = 45,
        AutomaticPassivationAct = 46,
        BackupActuator = 47,
        BaseDB = 48,
        CFB = 49,
        CIDB = 50,
        CVT = 51,
        Cmt1Block = 52,
        Cmt2Block = 53,
        CmtBlock = 54,
        CommFD = 55,
        Communication = 56,
        CompatibleFBlockType = 57,
        ConnectionBlock = 58,
        ControlBlock1 = 59,
        ControlBlock2 = 60,
        ControlBlockBaseID = 61,
        ControlBlockDCycleSwitch = 62,
        ControlBlockReIntegrationTime = 63,
        ConvGenAct = 64,
        Ctrl = 65,
        CtrlCEF = 66,
        CtrlDB = 67,
        CtrlFC = 68,
        CtrlFgv = 69,
        CtrlIDB = 70,
        CtrlTFC = 71,
        CtrlTMR = 72,
        DB = 73,
        DFB = 74,
        DIDB = 75,
        DVT = 76,
        Database = 77,
        Diag = 78,
        EmergencyOffAct = 79,
        FAILSAFE_ACTIVATOR = 80,
        FAILSAFE_ACTIVATORDB = 81,
        FAILSAFE_CODEBLOCKIMAGEDB = 82,
        FAILSAFE_CODEBLOCK_IMAGE = 83,
        FAILSAFE_CODEBLOCK_IMAGE_DB = 84,
        FAILSAFE_CODEBLOCK_IMAGE_DB_MULTIPLE = 85,
        FAILSAFE_COMMUNICATION_DB = 86,
        FAILSAFE_CONFIGURATION_BLOCK = 87,
        FAILSAFE_DRIVER = 88,
        FAILSAFE_DRIVERDB = 89,
        FAILSAFE_DRIVER_CALL = 90,
        FAILSAFE_DYNAMIC_DISCREPANCY = 91,
        FAILSAFE_DYNDB = 92,
        FAILSAFE_DYN_Command = 93,
        FAILSAFE_DYN_DOTDB = 94,
        FAILSAFE_DYN_DOT_AP_AP = 95,
        FAILSAFE_FB = 96,
        FAILSAFE_FB_DB = 97,
        FAILSAFE_MONITOR_BLOCK = 98,
        FAILSAFE_NONEQUILIBRATY_ASSIGNMENT = 99,
        FAILSAFE_NONEQUILIBRATY_ASSIGNMENT_WITH_QUIT = 100,
        FAILSAFE_RTG_DB = 101,
        FAILSAFE_SELFTEST = 102,
        FAILSAFE_SELFTESTDB = 103,
        FAILSAFE_SR_FF = 104,
        FAILSAFE_USER_BLOCK_FB = 105,
        FAILSAFE_USER_BLOCK_FC = 106,
        FAILSAFE_USER_BLOCK_FC_MULT = 107,
        FAILSAFE_USER_DB = 108,
        FAILSAFE_VALUE_STATUS_CONVERSION = 109,
        FB_F_FFB = 110,
        FB_F_PADT = 111,
        FB_INSTANCE = 112,
        FB_PROXY = 113,
        FBlock = 114,
        FBlockVersionChangeNeeded = 115,
        FC = 116,
        FC_F = 117,
        FCompilerBlock = 118,
        FControlBlock = 119,
        FDB = 120,
        FDP_Source = 121,
        FDiagnosticBlock = 122,
        FDriveDeviceType = 123,
        FDriverBlock = 124,
        FEtLIBlock = 125,
        FF = 126,
        FFB = 127,
        FGlobDB = 128,
        FIDB = 129,
        FIODataBlockType = 130,
        FImageBlock = 131,
        FLBDB = 132,
        FLibProxyBlock = 133,
        FModuleType = 134,
        FPROFIsafeDBV2 = 135,
        FRTGCOMBlock = 136,
        FReactionType = 137,
        FReceive = 138,
        FReceiveBlock = 139,
        FRuntimeGroupType = 140,
        FSend = 141,
        FSendBlock = 142,
        FSystemDataBlockType = 143,
        FUserBlock = 144,
        F_CTRLDB = 145,
        F_CommDB = 146,
        F_CommDBS7 = 147,
        F_CommDBX = 148,
        F_DB = 149,
        F_Diagnostic = 150,
        F_Driver = 151,
        F_FB = 152,
        F_FC = 153,
        F_FENGDB = 154,
        F_GLOBAL_DB = 155,
        F_GLOBDB = 156,
        F_IDB = 157,
        F_IDB_FEXT = 158,
        F_IDB_LIB = 159,
        F_IDB_MASTER = 160,
        F_IDB_MODULARIZED = 161,
        F_ISafety = 162,
        F_ISafety_Encapsulator = 163,
        F_Integer_Conversion = 164,
        F_LIB_DB = 165,
        F_LIB_FB = 166,
        F_LIB_FC = 167,
        F_OB = 168,
        F_RECEIVE = 169,
        F_RTC = 170,
        F_Receive_Port = 171,
        F_SEND = 172,
        F_SRVDCDCL = 173,
        F_STARTUP = 174,
        F_SYSRTG = 175,
        F_SYSTEM_DB = 176,
        F_Send_Port = 177,
        F_USERDB = 178,
        F_USER_IDB = 179,
        F_USRPLCBLK = 180,
        F_USRRTGBLK = 181,
        F_Unsafe_Int = 182,
        F_WatchDog = 183,
        Failsafe = 184,
        FailsafeBlockLibrary = 185,
        FailsafeFlglibDb = 186,
        FailsafeGlobalDB = 187,
        FailsafeUserDB = 188,
        FailsafeUserDBRtgCom = 189,
        Fb = 190,
        Fc = 191,
        FetlIBlock = 192,
        FlibInternalFModuleType = 193,
        FlibInternalFlibDBType = 194,
        FlibInternalFlibFBType = 195,
        FlibInternalFlibFCType = 196,
        FlibInternalGlobalDBType = 197,
        FlibInternalSubordinatedFBType = 198,
        FlibVersionChangeNeeded = 199,
        Function = 200,
        GlobDB = GlobDb,
        GlobalCorrectionBlock = 201,
        GlobalDbFailsafe = 202,
        Hmi = 203,
        IB_GLOBAL_DB = 204,
        IDB = 205,
        IDB_F_PADT = 206,
        InBool = 207,
        InternalAccessComDB = 208,
        InternalAccessPlainDB = 209,
        InvalidFailsafeBlock = 210,
        IoFailsafeDb = 211,
        LE = 212,
        MSHost = 213,
        Macro = 214,
        MainFBlockType = 215,
        MbrDB = 216,
        ModuleParameter = 217,
        NONE = 218,
        NativeFb = 219,
        NoFailsafe = 220,
        None = 221,
        Null = 222,
        OperatorMessagingDB = 223,
        OperatorMessagingFB = 224,
        OutBool = 225,
        PasFailDetCycParValDb = 226,
        PassiveFailureDetectionDb = 227,
        PasswordCheckingDB = 228,
        PlainDB = 229,
        Postprocessing = 230,
        ProgramErrorAction = 231,
        RcvDP = 232,
        ReceiveBlock = 233,
        RtgDET = 234,
        S7DFDB = 235,
        S7DFDBIMAGE = 236,
        S7DFDIDB = 237,
        S7FB = 238,
        S7FC = 239,
        S7FC_Master = 240,
        S7F_FEXT = 241,
        S7_1200_F_DB = 242,
        S7_1200_F_FB = 243,
        S7_1200_F_OB = 244,
        SEF = 245,
        SFB = 246,
        SFB_INSTANCE = 247,
        SFF = 248,
        STD_DB_TO = 249,
        SafetyCommunicationDataBlock = 250,
        SafetyControl = 251,
        SendBlock = 252,
        SendDP = 253,
        SfrgLimitsDb = 254,
        SfrgLimitsFixedParDb = 255,
        SfrgStartupCheckDb = 256,
        SfrgStartupCheckFixParDb = 257,
        SignalEvaluation = 258,
        Standard = 259,
        StandardBlockLibrary = 260,
        StandardFBType = 261,
        StandardImage = 262,
        StandardIntern = 263,
        StandardMulti = 264,
        StopFailuresFunc = 265,
        SubordinatedFBlock = 266,
        SubordinatedSafety = 267,
        System = 268,
        SystemBlock = 269,
        TimeErrorActionFunc = 270,
        TwoHandsEvaluation = 271,
        UNKNOW = 272,
        Undefined = 273,
        UserAsUsed = 274,
        WarmRS = WarmRs,
        unknown = Unknown,
        // The classic F-system's block types 050's F-program consistency check tells apart (the F-library block
        // families FPRI, FCDI, FUSI, FIMI, FRTC, FDRI, FCT1/2, F_GLOB, FCDV, FWSP, FDIA), free values.
        FRight = 5000,
        FPrimaryInput = 5001,
        FTrigger = 5002,
        FCallingProxy = 5003,
        FCDI = 5004,
        FUserInput = 5005,
        FIMMI = 5006,
        FRTC = 5007,
        FResultInput = 5008,
        FControlOutput = 5009,
        FControlValue = 5010,
        FGlobDb = 5011,
        FLibGlobDb = 5012,
        FOutputValue = 5013,
        FSetpointInput = 5014,
        FDiagnosticInput = 5015,
    }
}

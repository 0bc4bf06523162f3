namespace Siemens.Welrator.Safety.Interface
{
    using System;

    /// <summary>
    /// Failsafe protection instances compare results categories.  
    /// </summary>
    public enum FailsafeProtectionLeafComparisonResult
    {
        /// <summary>
        /// Unknown.
        /// </summary>
        Unknown,

        /// <summary>
        /// Different
        /// </summary>
        Different,

        /// <summary>
        /// Equal.
        /// </summary>
        Equal,

        /// <summary>
        /// Offline Missing
        /// </summary>
        OfflineMissing,

        /// <summary>
        /// Online Missing.
        /// </summary>
        OnlineMissing,

        /// <summary>
        /// FSI Compatibility Both Missing.
        /// </summary>
        BothMissing,

        /// <summary>
        /// FSI Compatibility Equal UMAC.
        /// </summary>
        UmacEqual,


        /// <summary>
        /// Different because of online password, in terms of UMAC checking. 
        /// </summary>
        OfflineUmacOnlinePassword,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        DifferentPasswordOrIdClass = 8,
        DifferentPasswordOrIdClassAndModified = 9,
        DifferentValues = 10,
        Discrepancy = 11,
        Identical = 12,
        IdenticalAndNoOnlineOfflineFProgramSettings = 13,
        IdenticalButModified = 14,
        IdenticalValues = 15,
        IdenticalValuesOfflineUmac = 16,
        LogicallyDifferent = 17,
        LogicallyDifferentButModified = 18,
        NoOnlineConnection = 19,
        NoPasswordOfflineUmacActive_AD = 20,
        NoPasswordOffline_AD = 21,
        NoPasswordOnline = 22,
        OnlineUmacOfflineValues = 23,
        OnlyOfflineValues = 24,
        OnlyOnlineValues = 25,
        PasswordIdentical = 26,
        PasswordOfflineNotAvailable = 27,
        PasswordOfflineNotAvailableUmacActive = 28,
        ProtectionPropertiesChanged = 29,
    }

    /// <summary>
    /// Version names of failsafe controller.
    /// </summary>
    public static class FailsafeVersionName
    {
        /// <summary>
        /// Step7 version name.
        /// </summary>
        public const string Step7 = "Step7";

        /// <summary>
        /// Safety version name.
        /// </summary>
        public const string Safety = "Safety";

        /// <summary>
        /// Safety system version name.
        /// </summary>
        public const string SafetySystem = "SafetySystem";
    }

    /// <summary>
    /// Version types of failsafe controller. 
    /// </summary>
    [Flags]
    public enum FailsafeVersionType
    {
        /// <summary>
        /// No controller version information.
        /// </summary>
        None = 0,

        /// <summary>
        /// Official controller version. 
        /// </summary>
        OfficialVersion = 0x1,

        /// <summary>
        /// Prototype controller version
        /// </summary>
        PrototypeVersion = 0x2,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Prototype = 4,
    }

    /// <summary>
    /// The failsafe block parameter types (for failsafe library block).
    /// </summary>
    public enum FailsafeLibBlkParamType
    {
        /// <summary>
        /// Unknown block parameter.
        /// </summary>
        Unknown = 0,

        /// <summary>Parameter NOT_F.</summary>
        NotCoded,
        /// <summary>
        /// Correlation has no explicit value, so it gets 2, one more than NotCoded. The same
        /// positional numbering holds for every member below: Unknown is 0 and each later member is
        /// one more than the one above it.
        /// </summary>
        Correlation,
        Attribute,
        /// <summary>
        /// Plk1, Plk2 and Plk3 take 4, 5 and 6, in this order. Reordering them swaps their numbers
        /// even though the names stay the same.
        /// </summary>
        Plk1,
        Plk2,
        Plk3,
        /// <summary>
        /// Laddr is 7. This name also exists in FailsafeLibraryPlusBlockParamType as LADDR, but
        /// there it is a separate member of a different enum with a different number. Cast between
        /// the two enums only through name-based mapping, never through the integer.
        /// </summary>
        Laddr,
        MaxCycletime,
        /// <summary>
        /// CrcIn is 9 and CrcOut is 10. Code that treats In and Out as a pair depends on them
        /// staying next to each other only if it does arithmetic on the numbers.
        /// </summary>
        CrcIn,
        CrcOut,
        BoByOut,
        BoByIn,
        AlgcomIdb,
        /// <summary>
        /// AlgcomDb, AlgcomDbSic, AlgcomDbLen and AlgcomDbX run from 14 to 17 in this order.
        /// </summary>
        AlgcomDb,
        AlgcomDbSic,
        AlgcomDbLen,
        AlgcomDbX,
        MultiinstOffset,
        /// <summary>
        /// The Pbkdb members run from 19 (PbkdbCrc) to 24 (PbkdbRealcount). Adding a new count kind
        /// between them renumbers everything from that point down to RuntimegroupId.
        /// </summary>
        PbkdbCrc,
        PbkdbBoolcount,
        PbkdbIntcount,
        PbkdbWordcount,
        PbkdbTimecount,
        PbkdbRealcount,
        UsendFb,
        UsendDb,
        UrcvFb,
        UrcvDb,
        /// <summary>
        /// CdvNr is 29. The CdvOffset group that follows fills 30 through 42 in a fixed order:
        /// first the PV block (BoolIn, IntIn, DIntIn, BoolOut, IntOut, DIntOut), then the QBAD
        /// block in the same sequence. Keep the two blocks in parallel order so matching entries
        /// stay exactly six apart. For example, CdvOffsetPVBoolIn is 31 and CdvOffsetQBADBoolIn is
        /// 37.
        /// </summary>
        CdvNr,
        CdvOffset,
        CdvOffsetPVBoolIn,
        CdvOffsetPVIntIn,
        CdvOffsetPVDIntIn,
        CdvOffsetPVBoolOut,
        CdvOffsetPVIntOut,
        CdvOffsetPVDIntOut,
        /// <summary>
        /// QBAD offsets start here at 37, six after the matching PV entry that begins at 31.
        /// </summary>
        CdvOffsetQBADBoolIn,
        CdvOffsetQBADIntIn,
        CdvOffsetQBADDIntIn,
        CdvOffsetQBADBoolOut,
        CdvOffsetQBADIntOut,
        CdvOffsetQBADDIntOut,
        /// <summary>
        /// BoByIfIn is 43 and BOoByIfOut is 44. The second name is used exactly as declared, so any
        /// lookup by name must spell it this way.
        /// </summary>
        BoByIfIn,
        BOoByIfOut,
        /// <summary>
        /// FparVersionMode1 is 45.
        /// </summary>
        FparVersionMode1,
        /// <summary>
        /// MaskPvOut is 46 and MaskPvIn is 47. Here Out comes before In, which is the reverse of
        /// the CrcIn/CrcOut order above.
        /// </summary>
        MaskPvOut,
        MaskPvIn,
        DbnrDiag,
        ChGranPass,
        /// <summary>
        /// Ackop is 50.
        /// </summary>
        Ackop,
        Crcimp,
        DrvSendlen,
        DrvRcvlen,
        /// <summary>
        /// Warmstartdb and its Sic, Len and Prot variants take 54 through 57.
        /// </summary>
        Warmstartdb,
        WarmstartdbSic,
        WarmstartdbLen,
        WarmstartdbProt,
        Permsafety,
        /// <summary>
        /// The Driver channel members run from 59 to 62 in the order BoolIn, BoolOut, IntIn,
        /// IntOut. This grouping is by data type, not by direction, unlike the CdvOffset groups.
        /// </summary>
        DriverBoolChannelsIn,
        DriverBoolChannelsOut,
        DriverIntChannelsIn,
        DriverIntChannelsOut,
        /// <summary>
        /// DriverTimeout is 63 and DriverCalculation is 64.
        /// </summary>
        DriverTimeout,
        DriverCalculation,
        /// <summary>
        /// ValueCheck is 65.
        /// </summary>
        ValueCheck,
        /// <summary>
        /// RuntimegroupId is the last member and has the value 66. Appending new members after it
        /// is the only kind of change that leaves every existing number the same. Inserting,
        /// removing or reordering members anywhere above it changes the integer of every member
        /// that follows. That breaks any value stored, compared or exchanged as a number rather
        /// than as a name.
        /// </summary>
        RuntimegroupId,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Additional = 67,
        AlgcomFB = 68,
        AlgcomFB_P = 69,
        AlgcomIDB = AlgcomIdb,
        AlgcomIDB_P = 70,
        BoByIfOut = 71,
        CPUSIL = 72,
        CRCIMPVersionFCommunicationBlock = 73,
        CalculationForDriver = 74,
        CdvDataBlock = 75,
        CdvOff = 76,
        CdvOffPvBoolIn = 77,
        CdvOffPvBoolOut = 78,
        CdvOffPvDIntIn = 79,
        CdvOffPvDIntOut = 80,
        CdvOffPvIntIn = 81,
        CdvOffPvIntOut = 82,
        CdvOffQBadBoolIn = 83,
        CdvOffQBadBoolOut = 84,
        CdvOffQBadDIntIn = 85,
        CdvOffQBadDIntOut = 86,
        CdvOffQBadIntIn = 87,
        CdvOffQBadIntOut = 88,
        CftVer = 89,
        CheckOnlyBoundaryValues = 90,
        ConnectedBlock = 91,
        Connection = 92,
        CountBool = 93,
        CountDintDwordTime = 94,
        CountIntWord = 95,
        CrcImp = Crcimp,
        DbNrDiag = DbnrDiag,
        DrvRcvLen = DrvRcvlen,
        DrvSendLen = DrvSendlen,
        HwconfigAttr = 96,
        InBoolProcessImage = 97,
        InCombinedBool = 98,
        InCombinedDint = 99,
        InCombinedInt = 100,
        InDintProcessImage = 101,
        InIntProcessImage = 102,
        InterfVar = 103,
        MULTIINSTOFST = 104,
        MaskPvBoolIn = 105,
        MaskPvBoolOut = 106,
        MaxCycTimeKnowHow = 107,
        MaxCycleTime = MaxCycletime,
        ModuleIdentAttrib = 108,
        MultiinstanzOffset = 109,
        OnlySafetyModeAllowed = 110,
        OtherVar = 111,
        OutBoolProcessImage = 112,
        OutCombinedBool = 113,
        OutCombinedDint = 114,
        OutCombinedInt = 115,
        OutDintProcessImage = 116,
        OutIntProcessImage = 117,
        PBK_DB_1_BOOL_CNT = 118,
        PBK_DB_1_NUM_32 = 119,
        PBK_DB_1_SIZE = 120,
        PBK_DB_2_BOOL_CNT = 121,
        PBK_DB_2_NUM_32 = 122,
        PbkDBStandard = 123,
        PbkDb = 124,
        PbkDbCrc = PbkdbCrc,
        PbkDbF = 125,
        PbkDbF_P = 126,
        PbkDb_P = 127,
        PermSafety = Permsafety,
        PfcbydbxAlgcomDb = 128,
        PfcbydbxAlgcomDbPartner = 129,
        PfcbydbxAlgcomDbRef = 130,
        PfcmIdbPartner = 131,
        PlzIn = 132,
        PlzOut = 133,
        PlzWd = 134,
        RuntimeGroup = 135,
        RuntimeSystemStructDB_Len = 136,
        RuntimeSystemStructDB_NR = 137,
        RuntimeSystemStructDB_SIG = 138,
        RuntimeSystemStructIDB_NR = 139,
        SIL_SLAVE_HIGH = 140,
        Signature1 = 141,
        Signature2 = 142,
        Signature32 = 143,
        TLIB_B_ADRESS = 144,
        VALCURFIX = 145,
        Warmstart = 146,
        Warmstart_P = 147,
        Warmstart_PF = 148,
        Warmstart_TF = 149,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        PLZ_A1 = 150,
        PLZ_FB1_CONTROL = 151,
        PLZ_FB1_FEEDBACK = 152,
    }

    /// <summary>
    /// Failsafe library plus block parameter types.
    /// </summary>
    public enum FailsafeLibraryPlusBlockParamType
    {
        /// <summary>
        /// Unknown parameter type.
        /// </summary>
        Unknown = 0,

        /// <summary>FROM_VALUE.</summary>
        FromValue,
        /// <summary>FROM_ARRAY_VALUE.</summary>
        FromArrayValue,
        /// <summary>FROM_VALUE_C.</summary>
        FromValue_C,
        /// <summary>FROM_VALUE_TO_UDT.</summary>
        FromValueToUdt,
        /// <summary>FROM_MODULE_B_SIGNATURE.</summary>
        FromModuleBSignature,
        /// <summary>CYCLE_TIME.</summary>
        CYCLE_TIME,
        /// <summary>CYCLE_TIME_C.</summary>
        CYCLE_TIME_C,
        /// <summary>KEEP_FORMER_VALUE.</summary>
        KEEP_FORMER_VALUE,
        /// <summary>LADDR.</summary>
        LADDR,
        /// <summary>NO_RIO_NO_CHG.</summary>
        NO_RIO_NO_CHG,
        /// <summary>NO_RIO_NO_CHG_C.</summary>
        NO_RIO_NO_CHG_C,
        /// <summary>NOT_F_CRC_SEED.</summary>
        NOT_F_CRC_SEED,
        /// <summary>NOT_F_CRC_SEED_C.</summary>
        NOT_F_CRC_SEED_C,
        /// <summary>F_WD_TIME2.</summary>
        F_WD_TIME2,
        /// <summary>NUM_BYTE_HOST_RCV_CRC.</summary>
        NUM_BYTE_HOST_RCV_CRC,
        /// <summary>NUM_BYTE_HOST_SEND_CRC.</summary>
        NUM_BYTE_HOST_SEND_CRC,
        /// <summary>CRC2_HOST_RCV.</summary>
        CRC2_HOST_RCV,
        /// <summary>PDU_INITIALIZATION.</summary>
        PDU_INITIALIZATION,
        /// <summary>RIO_NO_CHG.</summary>
        RIO_NO_CHG,
        /// <summary>RIO_NO_CHG_C.</summary>
        RIO_NO_CHG_C,
        /// <summary>CRC_CORR_VALUE.</summary>
        CRC_CORR_VALUE,
        /// <summary>COMPL_LADDR_VALUE.</summary>
        COMPL_LADDR_VALUE,
        /// <summary>LADDR_VALUE.</summary>
        LADDR_VALUE,
        /// <summary>DPDPID_VALUE.</summary>
        DPDPID_VALUE,
        /// <summary>CRC_SEED.</summary>
        CRC_SEED,
        /// <summary>CRC_SEED_CORR.</summary>
        CRC_SEED_CORR,
        /// <summary>CN_INCR_NR_64_1.</summary>
        CNincrNr_64_1,
        /// <summary>CN_INCR_NR_64_2.</summary>
        CNincrNr_64_2,
        /// <summary>ARRAY_B_SIGNATURES.</summary>
        ArrayBSignatures,
        /// <summary>ARRAY_B_SIGNATURES_XP.</summary>
        ArrayBSignaturesXP,
        /// <summary>PROFISAFE_STRUCTURED_DATA_CRC.</summary>
        ProfisafeStructuredDataCrc,
        /// <summary>ARRAY_LENGTH_VALUE_SUPPLIER.</summary>
        ArrayLengthValueSupplier,
        /// <summary>ARRAY_B_SIGNATURE_SUM.</summary>
        ArrayBSignatureSum,
        /// <summary>DN_SUM.</summary>
        DnSum,
        /// <summary>CLEAR_START_VALUE.</summary>
        CLEAR_START_VALUE,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        ArraySize = 36,
        BSignatureArray = 37,
        BSignatureArrayXP = 38,
        ClearStartValue = CLEAR_START_VALUE,
        CommLAddr = 39,
        ComplementaryLaddr = 40,
        CrcCorrection = 41,
        DpDpId = 42,
        F_BS_COV_EchoRef = 43,
        F_BS_COV_EchoRefCRC = 44,
        F_CRC_SeedCorr_ModuleA = 45,
        F_RIO_COV_Add = 46,
        F_RIO_COV_Nr = 47,
        F_RIO_HostRcvCrc = 48,
        F_TargetAdd = 49,
        F_TargetTimeoutArray = 50,
        F_USER_STRUC_DS_CRC = 51,
        GlobalQueryWatchProg = 52,
        ICommOppositeCommLAddr = 53,
        ISelfCycleTime = 54,
        ISelfCycleTimeCoded = 55,
        KeepFormerValue = KEEP_FORMER_VALUE,
        Laddr = LADDR,
        None = 56,
        NumByteHostRcvCrc = NUM_BYTE_HOST_RCV_CRC,
        NumByteHostSendCrc = NUM_BYTE_HOST_SEND_CRC,
        PduInitArray = 57,
        PresetCrcValuesCpu = 58,
        dnCN_incrNr_64_1 = 59,
        dnCN_incrNr_64_2 = 60,
        dnF_CRC_SeedCorr_ModuleA = 61,
    }

    /// <summary>
    /// The failsafe library plus block wiring types.
    /// </summary>
    public enum FailsafeLibraryPlusBlockWiringType
    {

        /// <summary>
        /// The input connector is unconnected. 
        /// | (Default value is wired).
        /// </summary>
        None,

        /// <summary>
        /// The input connector of a failsafe router block is from one coded value. (From value coded）
        /// | fromValue, fromArrayValue, fromModuleBSignature, arrayBSignatures, arrayBSignaturesXP
        /// | arrayBSignatureSum, CNincrNr_64_1, CNincrNr_64_2
        /// </summary>
        FromOneCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from one plain value. (From value plain) 
        /// | NUM_BYTE_HOST_RCV_CRC, NUM_BYTE_HOST_SEND_CRC, CycleTimeValue, KeepFormerValue, fFwdTime2
        /// </summary>
        FromOnePlain,

        /// <summary>
        /// The input connector of a failsafe router block is from a formula. (from formula converter)
        /// | RIO_NO_CHG, RIO_NO_CHG_C, NO_RIO_NO_CHG, NO_RIO_NO_CHG_C， NOT_F_CRC_SEED,NOT_F_CRC_SEED_C,
        /// | CrcSeed, CrcSeedCorr, ArrayBSignatureSum 
        /// </summary>
        FromFormula,

        /// <summary>
        /// The input connector of a failsafe router block is from one user safety (coded) signal. （Process image end tag）
        /// </summary>
        FromOneUserSignal,

        /// <summary>
        /// The input connector of a failsafe router block is from one coded value of user safety (coded) signal. （Process image end tag)
        /// </summary>
        FromOneUserSignalCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from the coordinaton signal. （Coordination end tag）
        /// </summary>
        FromCoordinationSignal,

        /// <summary>
        /// The input connector of a failsafe router block is from the coded value of the coordination signal. （Coordination end tag）
        /// </summary>
        FromCoordinationSignalCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from the inputs of value (namely numeral signal) group. （Process image value group tag）
        /// | GetGroupOfValue 
        /// </summary>
        FromInputsValue,

        /// <summary>
        /// The input connector of a failsafe router block is from the inputs of coded value (namely numeral signal) group. （Process image value group tag）
        /// | GetGroupOfValueCoded
        /// </summary>
        FromInputsValueCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from the inputs of qualifier (namely boolean signal) group. （Process image value group tag）
        /// | GetGroupOfQualifier
        /// </summary>
        FromInputsQualifier,

        /// <summary>
        /// The input connector of a failsafe router block is from the inputs of qualifier (namely boolean signal) coded group. （Process image value group tag）
        /// | GetGroupOfQualifierCoded
        /// </summary>
        FromInputsQualifierCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from multiple channels of the plain safety input. (AddMultiChannel converter)
        /// | fromValue
        /// </summary>
        FromMultiPlains,

        /// <summary>
        /// The input connector of a failsafe router block is from multiple coded channels of the plain safety input. (AddMultiChannel converter)
        /// | arrayBSignatures, arrayBSignaturesXP, ArrayBSignatureSum
        /// </summary>
        FromMultiCodeds,

        /// <summary>
        /// The input connector of a failsafe router block is from one channel or multiple channels of the plain safety input. (BooleanOrValue converter) 
        /// | F_WD_TIME2
        /// </summary>
        FromOneOrMultiChannels,

        /// <summary>
        /// The input connector of a failsafe router block is from one coded channel or multiple channels of the plain safety input. (BooleanOrValue converter) 
        /// | F_WD_TIME2
        /// </summary>
        FromOneOrMultiChannelsCoded,

        /// <summary>
        /// The output connector of a failsafe router block is wired to the qualifier of the process image. (Process image end tag) (Router queries only)
        /// </summary>
        FromProcessImageQualifier,

        /// <summary>
        /// The output connector of a failsafe router block is wired to the value of the process image. (Process image end tag) (Router queries only)
        /// </summary>
        FromProcessImageValue,

        /// <summary>
        /// The output connector of a failsafe router block is wired to a coded process image or unconnected.
        /// | MASK_PV_OUT
        /// </summary>
        FromCodedProcessImageOrUnconnected,

        /// <summary>
        /// The output connector of a failsafe router block is wired to the coded process image. (Process image end tag)
        /// </summary>
        ToCodedProcessImage, 

        /// <summary>
        /// The output connector of a failsafe router block is wired to the coded process image qualifier. (Process image end tag)
        /// </summary>
        ToCodedProcessImageQualifier, 

        /// <summary>
        /// The output connector of a failsafe router block is wired to the FOB interface.
        /// </summary>
        ToFobInterface,

        /// <summary>
        /// The input connector of a failsafe router block is from a plain diff safety datapoint.
        /// </summary>
        FromOneDiff,

        /// <summary>
        /// The input connector of a failsafe router block is from a coded diff safety datapoint.
        /// </summary>
        FromOneDiffCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from a AckGlGlob Coded.
        /// </summary>
        FromAckGlGlobCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from AckGlGlob Plain.
        /// </summary>
        FromAckGlGlob,

        /// <summary>
        /// The input connector of a failsafe router block is wiring for system AckGlob AckNeeded.
        /// </summary>
        VirtualSystemAckOpWiring,

        /// <summary>
        /// The input connector of a failsafe router block is wiring for User AckGlob AckNeeded.
        /// </summary>
        VirtualUserAckOpWiring,

        /// <summary>
        /// On AckOp plain.
        /// </summary>
        FromOnePlainAckOp,

        /// <summary>
        /// On AckOp coded.
        /// </summary>
        FromOneCodedAckOp,

        /// <summary>
        /// Sytem AckGlob wired to AckOp
        /// </summary>
        SystemAckOpAckIdWiring,

        /// <summary>
        /// To one plain single data from router.
        /// </summary>
        ToOnePlain,

        /// <summary>
        /// To one coded single data from router.
        /// </summary>
        ToOneCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from one plain conditional data.
        /// </summary>
        FromOnePlainConditional,

        /// <summary>
        /// The input connector of a failsafe router block is to one plain conditional data.
        /// </summary>
        ToOnePlainConditional,

        /// <summary>
        /// The input connector of a failsafe router block is from one coded conditional data.
        /// </summary>
        FromOneCodedConditional,

        /// <summary>
        /// The input connector of a failsafe router block is from one plain value or qualifier data for F_QBAD_CNV_ANALOG.
        /// </summary>
        FromOneQualifierConverterPlain,

        /// <summary>
        /// The input connector of a failsafe router block is from one coded value or qualifier data for F_QBAD_CNV_ANALOG.
        /// </summary>
        FromOneQualifierConverterCoded,

        /// <summary>
        /// The input connector of a failsafe router block is from one plain single value or qualifier analog safety input for F_QBAD_CNV_ANALOG.
        /// </summary>
        FromInputsAnalogQualifierPlainWiring,

        /// <summary>
        /// The input connector of a failsafe router block is from one coded value or qualifier analog safety input for F_QBAD_CNV_ANALOG.
        /// </summary>
        FromInputsAnalogQualifierCodedWiring,
    }
}

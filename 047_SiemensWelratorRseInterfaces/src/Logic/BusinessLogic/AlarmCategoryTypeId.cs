/*
 * Numbers the categories that RSE alarms are registered under, as
 * IDiagnosticAlarmManager.RegisterAlarm takes one of them. Members are not declared in value
 * order, and Enum.GetValues lists them by value, not in this order. Many members in the upper part
 * come in pairs whose second value is the first plus 256, the value of AlarmCategoryStandard. The
 * block of caller members fills the numbers left free, so every value from 0 to 232 is named
 * exactly once.
 */
using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// Backed by int, so any int casts to this type. A number outside the named set, such as 268
    /// between the DREPEAT_E value 267 and 269, gives an unnamed value: Enum.IsDefined returns
    /// false for it and ToString gives its digits.
    /// </summary>
    public enum AlarmCategoryTypeId
    {
        /// <summary>
        /// Zero, so this is what default(AlarmCategoryTypeId), a new array element or an unassigned
        /// field of this type holds.
        /// </summary>
        None = 0,
        /// <summary>
        /// Rack 4, Device 5, Module_DS0 3, Channel_module_DS1 1 and Ios 6 reappear in the SDIAG
        /// block with 256 added: 260, 261, 259, 257 and 262.
        /// </summary>
        Rack = 4,
        Device = 5,
        Module_DS0 = 3,
        /// <summary>
        /// Module_GSD 46 and Channel_SubModule_GSD 47 pair with SDIAG_ALCAT_MODUL_MAN_SPEC 302 and
        /// SDIAG_ALCAT_SUBMODUL_MAN_SPEC 303, which are also 256 higher.
        /// </summary>
        Module_GSD = 46,
        Channel_SubModule_GSD = 47,
        Channel_module_DS1 = 1,

        /// <summary>
        /// 17 and 18 pair with SDIAG_ALCAT_CPU_MD_MSG 273 and SDIAG_ALCAT_CPU_MR_MSG 274; for
        /// example, 17 + 256 = 273.
        /// </summary>
        ZENTRALE_BG_MAINTENANCE_DEMANDED = 17,
        ZENTRALE_BG_MAINTENANCE_REQUIRED = 18,

        Ios = 6,

        // Diagnostic Repeater Alarms
        SDIAG_ALCAT_DREPEAT_A_MSG = 263,
        SDIAG_ALCAT_DREPEAT_B_MSG = 264,
        SDIAG_ALCAT_DREPEAT_C_MSG = 265,
        SDIAG_ALCAT_DREPEAT_D_MSG = 266,
        SDIAG_ALCAT_DREPEAT_E_MSG = 267,

        /// <summary>
        /// DiagRepeater_Type_A to _E take 7 to 11. Adding 256 gives the SDIAG_ALCAT_DREPEAT_A to _E
        /// values 263 to 267 above, letter for letter.
        /// </summary>
        DiagRepeater_Type_A = 7,
        DiagRepeater_Type_B = 8,
        DiagRepeater_Type_C = 9,
        DiagRepeater_Type_D = 10,
        DiagRepeater_Type_E = 11,

        /// <summary>
        /// Unlike its neighbours, 12 has no member at 12 + 256 = 268.
        /// </summary>
        channel_message_of_a_moduleEx = 12,

        /// <summary>
        /// 13 pairs with SDIAG_ALCAT_CPU_OST_MSG_STANDARD on the next line, because 13 + 256 = 269.
        /// </summary>
        SDIAG_ALCAT_CPU_OST_MSG = 13,        // DPV1: System State Message
        SDIAG_ALCAT_CPU_OST_MSG_STANDARD = 269,        // DPV1: System State Message Standard

        //PNIO-Submodul
        PNIO_Submodule = 30,
        /// <summary>
        /// 21, 27 and 24 pair with the PROFINET Standard members 277, 283 and 280. PNIO_Submodule
        /// 30 pairs with SDIAG_ALCAT_SUB_ERR_MSG 286.
        /// </summary>
        PNIO_channel_submodule = 21,
        PNIO_Maintenance_required_channel_submodule = 27,
        PNIO_Maintenance_demand_channel_submodule = 24,

        //PNIO-Extended-Submodul
        PNIO_Extended_Submodule = 31,
        /// <summary>
        /// The extended members pair with the SDIAG E-members: 31 with ESUB_ERR 287, 37 with
        /// ESUB_MR 293, 34 with ESUB_MD 290, 22 with ECH_ERR 278, 28 with ECH_MR 284 and 25 with
        /// ECH_MD 281.
        /// </summary>
        PNIO_Extended_Maintenance_required_Submodule = 37,
        PNIO_Extended_Maintenance_demand_Submodule = 34,
        PNIO_Ext_channel_submodule = 22,
        PNIO_Ext_Maintenance_required_channel_submodule = 28,
        PNIO_Ext_Maintenance_demand_channel_submodule = 25,

        // PROFINET
        PNIO_channel_submodule_Standard = 277,                    //Meldung_eines Kanals im Submodul
        PNIO_Maintenance_required_submodule_Standard = 283,       //Hilfebedarf_Submodul
        PNIO_Maintenance_demand_submodule_Standard = 280,         //Wartungsbedarf_Submodul
        /// <summary>
        /// 112 to 118, meaning these three and the four ET200 SP members, form one consecutive run
        /// with no member 256 higher.
        /// </summary>
        channel_message_of_a_module_Flat = 112,        // DPV1: channel_message_of_a_module_Flat: Directly the FPGA reports an asynchronous message flat
        channel_maintenance_required_module_Flat = 113,// DPV1: channel_maintenance_required_module Flat: Directly the FPGA reports an "maint required" message flat
        channel_maintenance_demand_module_Flat = 114,   // DPV1: channel_maintenance_demand_module: Directly the FPGA reports an "maint demand" message flat

        // ET200 SP
        PB_Device_Info = 115,
        PN_Device_Info = 116,
        PNIO_channel_hera_8000 = 117,
        PNIO_channel_6_8000 = 118,

        SDIAG_ALCAT_CH_MSG = 257,       // DPV1: channel_msg -> forward and store
        /// <summary>
        /// In this block the _Standard members 258, 272, 289, 292 and 296 are 256 above
        /// SUBMODUL_MSG 2, CPU_ERR_MSG 16, SUB_MD_MSG 33, SUB_MR_MSG 36 and CONFIG_INFO 40.
        /// CPU_INFO 15, CPU_TMPERR 19, CPU_INTERN 20 and CONFIG_REPORT 41 have no such partner.
        /// </summary>
        SDIAG_ALCAT_SUBMODUL_MSG = 2, // submodule_errors -> forward and store
        SDIAG_ALCAT_SUBMODUL_MSG_Standard = 258, // submodule_errors -> forward and store
        SDIAG_ALCAT_CPU_INFO_MSG = 15, // cpu_state_information -> forward only
        SDIAG_ALCAT_CPU_ERR_MSG = 16, // cpu_state_error -> forward only
        SDIAG_ALCAT_CPU_ERR_MSG_Standard = 272, // cpu_state_error -> forward only
        SDIAG_ALCAT_CPU_TMPERR_MSG = 19, // cpu_status_temporary_error -> forward only
        SDIAG_ALCAT_CPU_INTERN_MSG = 20, // CPU_INTERN_MSG -> forward only
        SDIAG_ALCAT_SUB_MD_MSG = 33, // SUB_MD_MSG -> forward and store
        SDIAG_ALCAT_SUB_MD_MSG_Standard = 289, // SUB_MD_MSG -> forward and store
        SDIAG_ALCAT_SUB_MR_MSG = 36, // SUB_MR_MSG -> forward and store
        SDIAG_ALCAT_SUB_MR_MSG_Standard = 292, // SUB_MR_MSG -> forward and store
        SDIAG_ALCAT_CPU_MD_MSG = 273, // CPU_MD_MSG -> forward only
        SDIAG_ALCAT_CPU_MR_MSG = 274, // CPU_MR_MSG -> forward only
        /// <summary>
        /// 259 to 262 continue the run that AlarmCategoryStandard 256, SDIAG_ALCAT_CH_MSG 257 and
        /// SUBMODUL_MSG_Standard 258 begin, and the DREPEAT members carry it on to 267.
        /// </summary>
        SDIAG_ALCAT_MODUL_MSG = 259, // submodule_errors + storage
        SDIAG_ALCAT_RACK_MSG = 260, // submodule_errors, info_rack_msg
        SDIAG_ALCAT_DEVICE_MSG = 261, // submodule_errors, info_device_msg
        SDIAG_ALCAT_IOSYSTEM_MSG = 262, // submodule_errors, info_iosys_msg
        SDIAG_ALCAT_SUB_ERR_MSG = 286, // SUB_ERR_MSG -> forward and store
        SDIAG_ALCAT_ESUB_ERR_MSG = 287, // ESUB_ERR_MSG -> forward and store
        SDIAG_ALCAT_ESUB_MD_MSG = 290, // ESUB_MD_MSG -> forward and store
        SDIAG_ALCAT_ESUB_MR_MSG = 293, // ESUB_MR_MSG -> forward and store
        SDIAG_ALCAT_ECH_ERR_MSG = 278, // ECH_ERR_MSG -> forward and store
        SDIAG_ALCAT_ECH_MD_MSG = 281, // ECH_MD_MSG -> forward and store
        SDIAG_ALCAT_ECH_MR_MSG = 284, // ECH_MR_MSG -> forward and store
        SDIAG_ALCAT_MODUL_MAN_SPEC = 302, //Module maintenane related specific Diagnosis -> forward and store
        SDIAG_ALCAT_SUBMODUL_MAN_SPEC = 303, //SubModule maintenane related specific Diagnosis -> forward and store
        SDIAG_ALCAT_CONFIG_INFO = 40,       // config_info -> there is no written specification
        SDIAG_ALCAT_CONFIG_INFO_Standard = 296,       // config_info -> there is no written specification
        SDIAG_ALCAT_CONFIG_REPORT = 41, // config_report -> there is no written specification
        /// <summary>
        /// 94, 95 and USER_MSG 128 lie inside the range that the caller block fills. That block
        /// skips exactly these numbers and 112 to 118: it jumps from 93 to 96, from 111 to 119 and
        /// from 127 to 129.
        /// </summary>
        SDIAG_ALCAT_SECU_EV_MSG = 94,           // DPV1: Security user event (log)
        SDIAG_ALCAT_SECU_EV_INFO = 95,           // DPV1: Security user alarm (diagnostic)
        SDIAG_ALCAT_USER_MSG = 128,          // on_board_msg_status_user_message

        /// <summary>
        /// PLC_MSG 255 is the largest one-byte value, while PLC_MSG_STANDARD 511 is 255 + 256 and
        /// needs nine bits.
        /// </summary>
        SDIAG_ALCAT_PLC_MSG = 255,
        SDIAG_ALCAT_PLC_MSG_STANDARD = 511,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        ALCT_ARRAYDIAG_STATUSINFO_CONSISTENT = 14,
        /// <summary>
        /// From here the values rise in declaration order from 14 to 48, and again from AlarmS 49
        /// to Warning 232, taking only numbers the upper part leaves free. A new member therefore
        /// needs an unused value, or the members that follow must be renumbered.
        /// </summary>
        ALCT_CHANNEL_DIAGNOSTICS_INFO = 23,
        ALCT_CHANNEL_DIAGNOSTICS_INFO_CONSISTENT = 26,
        ALCT_DP_INFO = 29,
        ALCT_MASTER_SYSTEM = 32,
        ALCT_MFS_DIAGNOSTICS_INFO = 35,
        ALCT_MFS_DIAGNOSTICS_INFO_CONSISTENT = 38,
        ALCT_MODULF_CLASS = 39,
        ALCT_SUBMOD_DIAGNOSTICS_INFO = 42,
        ALCT_SUBMOD_DIAGNOSTICS_INFO_CONSISTENT = 43,
        AS_I_MultipleSLVFailure = 44,
        AS_I_OneSLVFailure = 45,
        AS_I_Power_Down = 48,
        /// <summary>
        /// 256 is the offset between each paired member and its _Standard partner, for example 13 +
        /// 256 = 269. As 0x100 it is bit 8, so an unchecked cast of a non-constant _Standard value
        /// to byte drops that bit and yields its partner, turning 511 into 255.
        /// </summary>
        AlarmCategoryStandard = 256,
        AlarmS = 49,
        Analog = 50,
        AssemblyASiLink = 51,
        AssemblyASiLinkMaint = 52,
        BitMessageNonArea = 53,
        BitMessageNonAreaPNIOChannelErrors = 54,
        BlockErrChannelPNIOChannelErrors = 55,
        BlockErrChannelflatPNIOChannelErrors = 56,
        BlockErrSubmodulePNIOChannelErrors = 57,
        BlockError = 58,
        BlockSignal = 59,
        BlockSignalPowerSupply = 60,
        Channel = 61,
        ChannelStatus = 62,
        Command = 63,
        CpuFaultTask = 64,
        CpuMultipleTestCode = 65,
        CpuProcessingInformation = 66,
        CpuProcessingInformationGsdml = 67,
        CustomerSpecific1 = 68,
        CustomerSpecific2 = 69,
        CustomerSpecific3 = 70,
        CustomerSpecific4 = 71,
        CustomerSpecific5 = 72,
        CustomerSpecific6 = 73,
        CustomerSpecific7 = 74,
        CustomerSpecific8 = 75,
        D10 = 76,
        D13_PSUPN_KANAL = 77,
        D14_PSUPN_KANAL = 78,
        D17_GENERIC_OUT_OF_SERVICE = 79,
        D18R = 80,
        D1_GENERIC_MODULE_ADDRESS = 81,
        D2R_K10 = 82,
        D8R = 83,
        D9R = 84,
        DEV_DIAGNOSTICS = 85,
        DIAG_REPEATER = 86,
        DISABLE = 87,
        DNNExternerKanalfehler = 88,
        DNNFehler = 89,
        DNNKanalFaultDisappearedMessage = 90,
        DNNKanalFaultMessage = 91,
        DNNKanalFaultResMessage = 92,
        DNNKanalWiederdaMeldung = 93,
        DNNKanalfehler = 96,
        DNNKanalverschwundenMeldung = 97,
        DNNMeldung = 98,
        DNNNichtRegress = 99,
        DNNRegressfaehigeMeldung = 100,
        DNNWarnung = 101,
        DNNresNichtRegress = 102,
        DP_Module_DS1_Tunnel = 103,
        DP_SLAVE = 104,
        DiagFiredEvent = 105,
        DiagNormalEvent = 106,
        DiagnosticAsyncGeneric = 107,
        DiagnosticEvent = 108,
        Diagnostics = 109,
        DiagnosticsEvents = 110,
        DiagnosticsMessage = 111,
        DnnModuleBmkFlatKanalfehler = 119,
        DnnModuleBmkFlatKanalfehler1 = 120,
        DnnModuleBmkFlatKanalfehler2 = 121,
        DpHeadModuleBmkGSDMLDiag = 122,
        Drive = 123,
        DynamicEngineering = 124,
        ET200SP_DP = 125,
        ET200SP_DPV1 = 126,
        Error = 127,
        HardwareStateInformationMessages = 129,
        InconsistentSubmodule = 130,
        InconsistentSubmoduleOut = 131,
        IoDeviceDevdiag = 132,
        IoDevicePrzl = 133,
        K1_GENERIC_KANAL_USER = 134,
        K4_GENERIC_KANAL = 135,
        KanalAlarm = 136,
        KanalNonRetE = 137,
        MODULE_UPDATE = 138,
        MaintenanceDemanded = 139,
        MaintenanceRequired = 140,
        MessageText = 141,
        ModCat = 142,
        ModbusTCPAlarm = 143,
        ModbusTCPDiagnosis = 144,
        ModeInspection = 145,
        ModeService = 146,
        Module = 147,
        ModuleDiagnostics = 148,
        ModuleDpDS1Tunnel = 149,
        ModuleDpDS1TunnelErrorCleared = 150,
        ModuleErrorExt = 151,
        ModuleGhpAlarm = 152,
        ModuleProcTriggerState = 153,
        ModuleStatus = 154,
        ModuleUpdateDiagnosticsState = 155,
        OB1 = 156,
        OB10 = 157,
        OB100 = 158,
        OB1000 = 159,
        OB82 = 160,
        Operation = 161,
        PROFIBUS_ControlSystem = 162,
        PROFIBUS_Dp_Master_System = 163,
        PnioHeadModuleBmkDpDiagMsgData = 164,
        PnioHeadModuleBmkGSDML = 165,
        PnioHeadModuleBmkKanalfehler = 166,
        PnioHeadModuleBmkPrzl = 167,
        PnioHeadModuleBmkSystemextented = 168,
        PnioHeadModuleBmkSystemfehler = 169,
        PowerModuleDiagnostics = 170,
        PowerModuleUpdateDiagnosticsState = 171,
        Process = 172,
        ProcessAsyncLvl3 = 173,
        ProcessAsyncLvl4 = 174,
        RedundancyEvent = 175,
        RunningMotionTask = 176,
        Runtime = 177,
        Slot = 178,
        StateChange = 179,
        StationFaults = 180,
        StockStateVariableRead = 181,
        StockStateVariableWrite = 182,
        StockStateVariableWriteAndRead = 183,
        SubmoduleError = 184,
        SubmoduleSignal = 185,
        SynchronousCycleTimeExceeded = 186,
        SystemDiagnostics = 187,
        SystemDiagnosticsOut = 188,
        TechFunctionDevice = 189,
        /// <summary>
        /// UNKNOWN_CATEGORY 190 and Undefined 191 are ordinary named values, distinct from None 0,
        /// which is what default gives.
        /// </summary>
        UNKNOWN_CATEGORY = 190,
        Undefined = 191,
        UnitClassDevice = 192,
        V1ActuatorValueAdjustmentCanceled = 193,
        V1ActuatorValueAdjustmentCompleted = 194,
        V1ActuatorValueAdjustmentStarted = 195,
        V1ConnectionChangeAgreementEvent = 196,
        V1ConnectionChangeFromMismatchEvent = 197,
        V1ConnectionChangeMismatchEvent = 198,
        V1ConstAssigned = 199,
        V1ConstDetails = 200,
        V1ConstNew = 201,
        V1ControllerFaultFlushEvent = 202,
        V1ControllerFaultStateEvent = 203,
        V1ControllerNormalStateEvent = 204,
        V1CounterSpecialFired = 205,
        V1CounterSpecialGoing = 206,
        V1CounterSpecialGone = 207,
        V1DeviceReplacementCanceledEvent = 208,
        V1DeviceReplacementCompletedEvent = 209,
        V1DeviceReplacementStartedEvent = 210,
        V1DiagnosticAreaEntryFired = 211,
        V1DiagnosticAreaEntryGoing = 212,
        V1DiagnosticAreaEntryGone = 213,
        V1DiagnosticSpecialFiredEvent = 214,
        V1DiagnosticSpecialFlushEvent = 215,
        V1DiagnosticSpecialGoingEvent = 216,
        V1DiagnosticSpecialGoneEvent = 217,
        V1DynamicConfigurationChange = 218,
        V1LimitChangeDownEvent = 219,
        V1LimitChangeUpEvent = 220,
        V1LimitExceededEvent = 221,
        V1LoopVarCodeEvent = 222,
        V1ModePLTest = 223,
        V1ModePrepareRun = 224,
        V1ModeStop = 225,
        V1SpecialRedundancyActiveEvent = 226,
        V1SpecialRedundancyLostEvent = 227,
        V1SpecialRedundancyNotActive = 228,
        V1SynchronizationStateDlockEnd = 229,
        V1SynchronizationStateDlockStart = 230,
        V1SynchronizationStateDlockStop = 231,
        /// <summary>
        /// Warning 232 ends the run from 0 to 232 in which every number has exactly one name.
        /// </summary>
        Warning = 232,

    }
}

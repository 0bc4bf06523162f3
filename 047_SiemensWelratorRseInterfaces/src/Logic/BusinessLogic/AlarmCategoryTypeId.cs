using Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic;

namespace Siemens.Welrator.Rse.Interfaces.Logic.BusinessLogic
{
    /// <summary>
    /// The numeric values are not in declaration order and several members pair a legacy value with
    /// a "_Standard" or "_STANDARD" value 256 higher, for example 13 and 269 or 2 and 258. Keep
    /// each number unchanged, because the values identify categories rather than positions.
    /// </summary>
    public enum AlarmCategoryTypeId
    {
        None = 0,
        Rack = 4,
        Device = 5,
        Module_DS0 = 3,
        Module_GSD = 46,
        Channel_SubModule_GSD = 47,
        Channel_module_DS1 = 1,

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
        /// These five values are consecutive, so A to E map to 7 to 11 in order.
        /// </summary>
        DiagRepeater_Type_A = 7,
        DiagRepeater_Type_B = 8,
        DiagRepeater_Type_C = 9,
        DiagRepeater_Type_D = 10,
        DiagRepeater_Type_E = 11,

        channel_message_of_a_moduleEx = 12,

        SDIAG_ALCAT_CPU_OST_MSG = 13,        // DPV1: System State Message
        SDIAG_ALCAT_CPU_OST_MSG_STANDARD = 269,        // DPV1: System State Message Standard

        //PNIO-Submodul
        PNIO_Submodule = 30,
        PNIO_channel_submodule = 21,
        PNIO_Maintenance_required_channel_submodule = 27,
        PNIO_Maintenance_demand_channel_submodule = 24,

        //PNIO-Extended-Submodul
        PNIO_Extended_Submodule = 31,
        PNIO_Extended_Maintenance_required_Submodule = 37,
        PNIO_Extended_Maintenance_demand_Submodule = 34,
        PNIO_Ext_channel_submodule = 22,
        PNIO_Ext_Maintenance_required_channel_submodule = 28,
        PNIO_Ext_Maintenance_demand_channel_submodule = 25,

        // PROFINET
        PNIO_channel_submodule_Standard = 277,                    //Meldung_eines Kanals im Submodul
        PNIO_Maintenance_required_submodule_Standard = 283,       //Hilfebedarf_Submodul
        PNIO_Maintenance_demand_submodule_Standard = 280,         //Wartungsbedarf_Submodul
        channel_message_of_a_module_Flat = 112,        // DPV1: channel_message_of_a_module_Flat: Directly the FPGA reports an asynchronous message flat
        channel_maintenance_required_module_Flat = 113,// DPV1: channel_maintenance_required_module Flat: Directly the FPGA reports an "maint required" message flat
        channel_maintenance_demand_module_Flat = 114,   // DPV1: channel_maintenance_demand_module: Directly the FPGA reports an "maint demand" message flat

        // ET200 SP
        PB_Device_Info = 115,
        PN_Device_Info = 116,
        PNIO_channel_hera_8000 = 117,
        PNIO_channel_6_8000 = 118,

        /// <summary>
        /// The trailing notes record whether a category is only forwarded or is also stored, so
        /// keep that note when adding a member.
        /// </summary>
        SDIAG_ALCAT_CH_MSG = 257,       // DPV1: channel_msg -> forward and store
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
        SDIAG_ALCAT_SECU_EV_MSG = 94,           // DPV1: Security user event (log)
        SDIAG_ALCAT_SECU_EV_INFO = 95,           // DPV1: Security user alarm (diagnostic)
        SDIAG_ALCAT_USER_MSG = 128,          // on_board_msg_status_user_message

        /// <summary>
        /// 511 is 255 plus 256, following the same Standard offset as the pairs above.
        /// </summary>
        SDIAG_ALCAT_PLC_MSG = 255,
        SDIAG_ALCAT_PLC_MSG_STANDARD = 511,

    }
}

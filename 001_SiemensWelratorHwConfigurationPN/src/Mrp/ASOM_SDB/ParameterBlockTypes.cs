namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    /// <summary>The block types of the media-redundancy parameter blocks (their versions are in <see cref="IoParaVersions"/>).</summary>
    internal enum ParameterBlockTypes
    {
        /// <summary>The interface's MRP adjust data (PDInterfaceMrpDataAdjust), versions 1.0 and 1.1.</summary>
        PE_CMD_MRP_R_PR_V_1_0 = 0x0211,
        PE_CMD_MRP_R_PR_V_1_1 = 0x0211,

        /// <summary>The interface's MRP check data (PDInterfaceMrpDataCheck), versions 1.0 and 1.1.</summary>
        PE_CMD_MRP_C_1_0 = 0x0213,
        PE_CMD_MRP_C_1_1 = 0x0213,

        /// <summary>The port's MRP adjust data (PDPortMrpDataAdjust).</summary>
        PE_CMD_MRP_R_PRP_1_0 = 0x0214,

        /// <summary>The ring manager's real-time mode data (MrpRTModeManagerData).</summary>
        PE_CMD_MRRTMODE = 0x0218,

        /// <summary>The ring client's real-time mode data (MrpRTModeClientData).</summary>
        PE_ECA_MRRTMODE = 0x021C
    }
}

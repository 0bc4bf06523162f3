/*
 * Flag set of link information for a hardware node.
 */
using System;

namespace Siemens.Welrator.Rse.Interfaces.StlStructures
{
    #region CLinkInfos
    [Flags]
    public enum CLinkInfos
    {
        None = 0,
        CLinkMasterPeriPnio = 1,
        CLinkMasterPeriPB = 2,
        /// <summary>
        /// 3 is CLinkMasterPeriPnio | CLinkMasterPeriPB, so a test for either of those bits also
        /// matches it.
        /// </summary>
        CLinkMasterToIEPBLinkMasterSystem = 3,
        CLinkASi = 4,
        CLinkIOSystem = 8,
        CLinkPort = 16,
        CLinkIEPB = 32,
        CASiLinkCPMaster = 64,
        CLinkASiCPSlave = 128,
        // Members the RSE's callers name (values chosen free, bits where the callers combine them):
        CI_ASINTERFACE = 129,
        /// <summary>
        /// Values 129 to 138 all include bit 128, so they also match a CLinkASiCPSlave test.
        /// </summary>
        CI_PROFIBUS = 130,
        CLINK_IE_INT = 131,
        CL_S7300_CP = 132,
        ClassicLinkOnly = 133,
        DP_SYSTEM = 134,
        HasIepbLinkInformation = 135,
        IO_SYSTEM = 136,
        Null = 137,
        cfiCLinkOnNode4 = 138,
    }
    #endregion
}

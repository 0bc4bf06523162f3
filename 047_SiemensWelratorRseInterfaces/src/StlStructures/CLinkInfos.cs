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
        CLinkMasterToIEPBLinkMasterSystem = 3,
        CLinkASi = 4,
        CLinkIOSystem = 8,
        CLinkPort = 16,
        CLinkIEPB = 32,
        CASiLinkCPMaster = 64,
        CLinkASiCPSlave = 128
    }
    #endregion
}

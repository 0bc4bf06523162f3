using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.ConsistencyCheckers
{
    /// <summary>
    /// Checks frame lengths of an interface submodule against controller and device limits.
    /// </summary>
    internal interface IFrameLengthConsistencyChecker
    {
        /// <summary>
        /// Checks the frame lengths on IF level. 
        /// 
        /// - Row 1402: For non-iDevice: Controller  is PCR Check the maximum supported length of the selected controller [GSDML section vendor] after change of InterfaceSubmodule*   
        /// - Row 1406: For non-iDevice: Controller is PCR Check for elements that may be assigned to the selected IO-System [GSDML section vendor] (IODevice, Controller or CP-Port) if so check whether amount of supported data of the IO-device resp. or the CPs port is enough to satisfy data requirements of the selected controller resp. IO-System[GSDML section vendor] after change of SIM*  
        /// - Row 1433: For non-iDevice: InterfaceSubmodule has IO Device connectors that   have already device items connectedCheck the maximum supported length of every local IO device [GSDML section device] after change of InterfaceSubmodule* *   
        /// - Row 1342: For non-iDevice: InterfaceSubmodule has IO Device connectors that   have already device items connectedCheck the maximum supported length of every IODevice connected to an increased subnet [GSDML section   vendor] after change of InterfaceSubmodule** ** 
        /// - Row 1358: For iDevice: comparing PN IO Device interface submodule length values, if at least one is not supported by the other the IDevice.GSDML vendor supplier does not support them         
        /// </summary>
        /// <param name="deviceInterfaceSubmodule"></param>
        void CheckNetFrameLengths(IConfigBase deviceInterfaceSubmodule);

        /// <summary>
        /// - Row 1404: For non-iDevice: Controller  is PCR Check the maximum supported gross data length of the selected controller [GSDML section vendor] after change of InterfaceSubmodule    
        /// - Row 1408: For non-iDevice: Controller is PCR Check for elements that may be assigned to the selected IO-System [GSDML section vendor] (IODevice, Controller or CP-Port) if so check whether amount of supported data of the IO-device resp. or the CPs port is enough to satisfy data requirements of the selected controller resp. IO-System[GSDML section vendor] after change of SIM 
        /// - Row 1435: For non-iDevice: InterfaceSubmodule has IO Device connectors that   have already device items connectedCheck the maximum supported gross data length of every local IO device [GSDML section device] after change of InterfaceSubmodule * *   
        /// - Row 1344: For non-iDevice: InterfaceSubmodule has IO Device connectors that   have already device items connectedCheck the maximum supported gross data length of every IODevice connected to an increased subnet [GSDML   section vendor] after change of InterfaceSubmodule  ** * 
        /// - Row 1360: For iDevice: comparing PN IO Device interface submodule length values, if at least one is not supported by the other the IDevice.GSDML vendor supplier does not support them                                 
        /// - Row 1409: For non-iDevice and iDevice: comparing PN IO Device interface submodule length values, if at least one is not supported by the other the IDevice.GSDML  vendor supplier does not support them          /// </summary>
        /// <param name="deviceInterfaceSubmodule"></param>
        void CheckGrossFrameLengths(IConfigBase deviceInterfaceSubmodule, ParamObjectRefreshSlcInput slcInputIDevice = null);
    }
}

/*
 * Navigation and type checks for connection support: from a device item to the IO device or
 * controller head module, from a head module to its redundant partner, and whether a module is
 * PROFINET.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.ConnectionSupported
{
    #region ConnectionSupportedCheckerHelper
    internal interface IConnectionSupportedCheckerHelper
    {
        ICoreObject GetIoDeviceHeadModule(ICoreObject deviceItem);
        ICoreObject GetControllerHeadModule(ICoreObject deviceItem);
        ICoreObject GetRedundantPartner(ICoreObject headModule);
        bool IsProfinetModule(ICoreObject module);
    }
    #endregion
}

/*
 * Extends the watchdog factor role with the decentral interface submodule and the IO connector, so
 * a check that reports against those objects gets them from one argument.
 */
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.Assignment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed
{
    internal interface IWatchdogFactorConsistencyRoleExtended: IWatchdogFactorConsistencyRole
    {
        IConfigBase DecentralInterfaceSubmodule{ get; }
        IConfigBase IOConnector{ get; }
    }
}

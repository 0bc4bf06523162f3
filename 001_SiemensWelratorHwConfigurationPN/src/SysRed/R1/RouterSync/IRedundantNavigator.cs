using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Acf.Networks.Ethernet;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.R1.RouterSync
{
    internal interface IRedundantNavigator
    {
        /// <summary>
        /// Gets the redundant partner interface. If the given interface is no redundant target
        /// or no redundant partner can be found, null is returned.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule for which the partner should be found.</param>
        /// <returns>The redundant partner interface or null.</returns>
        ICoreObject GetRedundantPartnerInterface(ICoreObject interfaceSubmodule);
    }
}

/*
 * Answers the different-MRP-domain question for a device interface submodule by reading the
 * attribute from the IO controller found for that device, not from the submodule.
 */
using System;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed
{
    internal class DeviceDifferentMrpDomainSupported : BaseDifferentMrpDomainSupported, IDifferentMrpDomainSupported
    {
        public DeviceDifferentMrpDomainSupported(IConfigBase decentralInterfaceSubmodule)
        {
            if (decentralInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("decentralInterfaceSubmodule");
            }
            ICoreObject ioController = NavigationUtilities.GetIOControllerFromIODevice(decentralInterfaceSubmodule.CoreObject);
            // When no controller is found the base property stays null, so the base check returns
            // false instead of throwing.
            CentralInterfaceSubmodule = ioController?.GetConfigObject();
        }
    }
}

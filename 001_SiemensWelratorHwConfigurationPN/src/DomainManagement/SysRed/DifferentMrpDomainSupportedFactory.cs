using System;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement.SysRed
{
    /// <summary>
    /// Factory to create a IDifferentMrpDomainSupported.
    /// </summary>
    internal class DifferentMrpDomainSupportedFactory : IMrpDomainSupportFactory
    {
        /// <summary>
        /// Create a instance of the IDifferentMrpDomainSupported for an given interface submodule, 
        /// they maybe belongs to an I/O controller or to an I/O device.
        /// </summary>
        /// <param name="interfaceSubmodule">An interface submodule of an I/O controller or I/O device.</param>
        /// <returns>An instance of the IDifferentMrpDomainSupported interface.</returns>
        public IDifferentMrpDomainSupported GetDifferentMrpDomainSupported(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            // The submodule must be an IConfigObject, or this cast throws. Controller submodules
            // answer for themselves; anything else is treated as a device and asks its IO
            // controller.
            if (AttributeUtilities.IsControllerInterfaceSubmodule((IConfigObject)interfaceSubmodule))
            {
                return new ControllerDifferentMrpDomainSupported(interfaceSubmodule);
            }
            return new DeviceDifferentMrpDomainSupported(interfaceSubmodule);
        }
    }
}

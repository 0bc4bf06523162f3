using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager
{
    /// <summary>
    /// The IO device connectors an interface submodule carries (one per IO system it can be a device of).
    /// </summary>
    internal interface IInterfaceSubmoduleIODeviceCarrierAspect
    {
        IList<ICoreObject> IoDevices { get; }

        int NumberOfIODevices { get; }

        /// <summary>The first of the connectors that is assigned to an IO system, or null.</summary>
        ICoreObject GetFirstAssignedIoConnectorOrDefault();

        /// <summary>The first of the connectors that is not an engineering-system-only object (else the first), or null.</summary>
        ICoreObject GetNotEsObjectOnlyIoConnector();
    }
}

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem.CommonInterface
{
    using System.Collections.Generic;
    using Siemens.Automation.ObjectFrame;

    /// <summary>Connects a decentral interface to one of the given controller interfaces' IO systems, or tells whether it can.</summary>
    public interface IIOSystemConnectionCreator
    {
        bool ConnectInterfaceToControllerInterfaces(ICoreObject decentralInterface, IEnumerable<ICoreObject> controllerInterfaceCollection);

        bool CheckInterfaceToControllerInterfacesCanConnect(ICoreObject decentralInterface, IEnumerable<ICoreObject> controllerInterfaceCollection);
    }
}

/*
 * Navigates from a decentral interface submodule to its first assigned IO device connector or its
 * controller interface, and from a connector to its frame data.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.PropertyAdapters.UpdateTime
{
    internal interface INavigator
    {
        ICoreObject GetFirstAssignedIODeviceConnector(ICoreObject decentralInterfaceSubmodule);
        ICoreObject GetControllerInterfaceSubmodule(ICoreObject decentralInterfaceSubmodule);
        IList<IPnFrameData> GetPnFrameDataListOfIODevice(ICoreObject ioDeviceConnector);
    }
}

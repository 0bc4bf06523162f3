/*
 * Helpers that keep the device connectors of a redundant setup aligned. They find the assigned PLC
 * head and the redundant partner, list other or partner connectors, count connections, copy an
 * attribute list between connectors, and reset a connector's attributes.
 */
using Siemens.Automation.ObjectFrame;
using System.Collections.Generic;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.RedundantAttributeSynchronizer
{
    public interface ISysRedSynchronizationHelper
    {
        ICoreObject GetAssignedPlcHead(ICoreObject ioDeviceConnector);
        ICoreObject GetRedundantPartner(ICoreObject coreObject);
        List<ICoreObject> GetOtherConnectors(ICoreObject ioDeviceConnector);
        List<ICoreObject> GetAllConnectorsFromRedundantPartnerIfR1ConnectionAvailable(ICoreObject ioDeviceConnector);
        int GetConnectionCount(ICoreObject ioDeviceConnector);
        void SyncAttributes(ICoreObject targetConnector, ICoreObject sourceConnector, List<string> attributeList);
        void ResetAttributes(ICoreObject ioDeviceConnector);
    }
}

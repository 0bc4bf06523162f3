/*
 * Steps for finding a PN station number: get the PISD service and IO connectors of an interface,
 * test a connector's flag, find a connector through assignment relations and read its station
 * number.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnStationNumberProvider
{
    internal interface IPnStationNumberProviderHelper
    {
        IPisdServiceInternal GetPisdService(ICoreObject pnInterface);

        IList<ICoreObject> GetIOConnectorList(ICoreObject pnInterface);

        bool HasEsObjectOnlyFlag(ICoreObject ioConnector);

        /// <summary>
        /// Try-style call: when it returns true, the out list holds the relation items that
        /// GetIoConnectorFromRelation takes.
        /// </summary>
        bool HasPisdAssignmentRelevantRelation(ICoreObject pnInterface, out IList<ICoreObject> relationItems);

        ICoreObject GetIoConnectorFromRelation(IList<ICoreObject> relationItems);

        int GetPnStationNumber(ICoreObject ioConnector);
    }
}

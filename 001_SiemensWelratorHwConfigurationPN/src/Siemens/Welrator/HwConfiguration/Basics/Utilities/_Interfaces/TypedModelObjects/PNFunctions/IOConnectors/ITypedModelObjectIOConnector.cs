/*
 * The view that the controller and device interfaces share: a sync role held as a raw byte, the
 * PROFINET interface, the update time mode, the user-adjusted update time and the station numbers.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;

namespace Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors
{
    public interface ITypedModelObjectIOConnector : ITypedModelObjectBase
    {
        byte PnIrtSyncRole { get; }

        Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface.ITypedModelObjectPNInterface PNInterface { get; }

        PnUpdateTimeMode PnUpdateTimeMode { get; }

        long PnIoUserAdjustedUpdTime { get; }

        IEnumerable<int> PnStationNumbers { get; }
    }
}

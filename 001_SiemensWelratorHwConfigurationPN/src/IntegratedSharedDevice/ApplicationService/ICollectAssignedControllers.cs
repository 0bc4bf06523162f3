/*
 * Collects the controller head modules assigned to a head module given by its string id.
 */
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Dto;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ApplicationService
{
    internal interface ICollectAssignedControllers
    {
        IList<IControllerHeadmodule> Collect(string headModuleId);
    }
}

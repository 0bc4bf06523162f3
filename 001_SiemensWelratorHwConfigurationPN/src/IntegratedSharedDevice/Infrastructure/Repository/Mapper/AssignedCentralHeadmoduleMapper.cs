/*
 * Finds the central headmodule an IO device connector is assigned to and wraps its id in a role.
 * From the connector it looks up the matching IO controller connector, then climbs two parents up.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class AssignedCentralHeadmoduleMapper
    {
        internal IAssignedCentralHeadmoduleRole Apply(ICoreObject ioDeviceConnector)
        {
            if (null == ioDeviceConnector) throw new ArgumentNullException("ioDeviceConnector");
            var cts = GetCentralHeadmodule(ioDeviceConnector);
            // With no controller connector found, the role still exists but carries a null id.
            if (null == cts) return new AssignedCentralHeadmoduleRole(null);
            return new AssignedCentralHeadmoduleRole(cts.Id.ToString());
        }

        #region Private methods

        private ICoreObject GetCentralHeadmodule(ICoreObject ioDeviceConnector)
        {
            var ioController = NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(ioDeviceConnector);
            if (null == ioController) return null;
            // Takes the grandparent of the controller connector; AssignedControllerMapper stops
            // one level lower, at the parent.
            return ioController.GetParent().GetParent();
        }
        #endregion
    }
}

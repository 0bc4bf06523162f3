/*
 * Finds the controller interface an IO device connector is assigned to. It looks up the IO
 * controller connector for the connector, takes that object's parent and returns the parent's id
 * inside a role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;

    internal sealed class AssignedControllerMapper
    {
        internal IAssignedControllerInterfaceRole Apply(ICoreObject ioDeviceConnector)
        {
            if (null == ioDeviceConnector) throw new ArgumentNullException("ioDeviceConnector");
            var cts = GetCentralInterface(ioDeviceConnector);
            // A connector without a controller yields a role with a null id rather than a null
            // role, so a caller always receives an object unless the argument check throws.
            if (null == cts) return new AssignedControllerInterfaceRole(null);
            return new AssignedControllerInterfaceRole(cts.Id.ToString());
        }

        #region Private methods

        private ICoreObject GetCentralInterface(ICoreObject ioDeviceConnector)
        {
            var ioController = NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(ioDeviceConnector);
            if (null == ioController) return null;
            return ioController.GetParent();
        }
        #endregion
    }
}

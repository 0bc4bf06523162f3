/*
 * Reports which decentral interface contains an IO device connector, taken as the connector's
 * direct parent, and wraps that id in a role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class ContainerDecentralInterfaceMapper
    {
        internal IContainerDecentralInterfaceRole Apply(ICoreObject ioDeviceConnector)
        {
            if (null == ioDeviceConnector) throw new ArgumentNullException("ioDeviceConnector");
            var dcts = GetDecentralInterface(ioDeviceConnector);
            // A connector with no parent gives a role holding a null id. ContainerHeadmoduleMapper
            // goes one level further up to reach the headmodule.
            if (null == dcts) return new ContainerDecentralInterfaceRole(null);
            return new ContainerDecentralInterfaceRole(dcts.Id.ToString());
        }

        #region Private methods

        private ICoreObject GetDecentralInterface(ICoreObject ioDeviceConnector)
        {
            return ioDeviceConnector.GetParent();
        }
        #endregion
    }
}

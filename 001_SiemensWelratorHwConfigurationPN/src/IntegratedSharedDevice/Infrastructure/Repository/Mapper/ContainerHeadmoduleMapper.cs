/*
 * Gives the headmodule containing an IO device connector as the connector's grandparent, wrapped
 * with its id in a role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;
    using Siemens.Automation.ObjectFrame;

    internal sealed class ContainerHeadmoduleMapper
    {
        internal IContainerHeadmoduleRole Apply(ICoreObject ioDeviceConnector)
        {
            if (null == ioDeviceConnector) throw new ArgumentNullException("ioDeviceConnector");
            var dcts = GetDecentralInterface(ioDeviceConnector);
            if (null == dcts) return new ContainerHeadmoduleRole(null);
            return new ContainerHeadmoduleRole(dcts.Id.ToString());
        }

        #region Private methods

        private ICoreObject GetDecentralInterface(ICoreObject ioDeviceConnector)
        {
            // Returns the grandparent of the connector, one level above what
            // ContainerDecentralInterfaceMapper reports. A null here makes Apply build a role with
            // a null id.
            return ioDeviceConnector.GetParent().GetParent();
        }
        #endregion
    }
}

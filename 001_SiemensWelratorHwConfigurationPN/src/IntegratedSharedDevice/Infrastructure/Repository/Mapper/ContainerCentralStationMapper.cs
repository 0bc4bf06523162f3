/*
 * Wraps the id of the object two levels above a central interface in a container central station
 * role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;
    using Siemens.Automation.ObjectFrame;

    internal sealed class ContainerCentralStationMapper
    {
        internal IContainerCentralStationRole Apply(ICoreObject centralInterface)
        {
            if (null == centralInterface) throw new ArgumentNullException("centralInterface");
            var station = GetStation(centralInterface);
            // A null grandparent still produces a role, with a null id.
            if (null == station) return new ContainerCentralStationRole(null);
            return new ContainerCentralStationRole(station.Id.ToString());
        }

        #region Private methods
        private ICoreObject GetStation(ICoreObject centralInterface)
        {
            // Climbs to the parent, then to the grandparent. ContainerHeadmoduleMapper uses the
            // same two-step climb, starting from an IO device connector.
            return centralInterface.GetParent().GetParent();
        }
        #endregion
    }
}

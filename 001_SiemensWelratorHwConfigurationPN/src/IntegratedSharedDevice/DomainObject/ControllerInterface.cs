/*
 * Bundles a controller interface's id with two roles, its redundancy type and its containing
 * central station, into an immutable object. All three values are checked at construction and
 * cannot change afterwards.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class ControllerInterface : IControllerInterface
    {
        #region Construction

        public ControllerInterface(string id, ICentralRedundancyTypeRole redundancyTypeRole, IContainerCentralStationRole containerCentralStationRole)
        {
            // Only null is rejected here, so an empty id string is accepted. Each missing argument
            // throws ArgumentNullException naming that parameter.
            if(null == id) throw new ArgumentNullException("id");
            if (null == redundancyTypeRole) throw new ArgumentNullException("redundancyTypeRole");
            if(null == containerCentralStationRole) throw new ArgumentNullException("containerCentralStationRole");
            this.Id = id;
            this.RedundancyTypeRole = redundancyTypeRole;
            this.ContainerCentralStationRole = containerCentralStationRole;
        }
        #endregion

        #region Implementation of IBaseDomainObject

        /// <inheritdoc />
        public string Id { get; }
        #endregion

        public ICentralRedundancyTypeRole RedundancyTypeRole { get; }

        public IContainerCentralStationRole ContainerCentralStationRole { get; }
    }
}

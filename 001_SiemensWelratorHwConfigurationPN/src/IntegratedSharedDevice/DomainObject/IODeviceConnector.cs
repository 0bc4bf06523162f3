/*
 * Represents one IO device connector as an immutable object: its id plus five roles for the
 * assigned controller interface, the containing headmodule, the containing decentral interface,
 * its device item features and the assigned central headmodule. The repository below builds it by
 * running one mapper per role over the same core object. That repository's update path writes back
 * only the device item feature role.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject
{
    using System;

    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Role;

    internal sealed class IODeviceConnector : IIODeviceConnector
    {
        #region Construction

        public IODeviceConnector(string id,
                                 IAssignedControllerInterfaceRole assignedControllerInterfaceRole,
                                 IContainerHeadmoduleRole containerHeadmoduleRole,
                                 IContainerDecentralInterfaceRole containerDecentralInterfaceRole,
                                 IDeviceItemFeatureRole deviceItemFeatureRole,
                                 IAssignedCentralHeadmoduleRole assignedCentralHeadmoduleRole)
        {
            // Every role must be supplied even when it refers to nothing. The mappers express an
            // absent target by a role built with a null id, not by a null role, so these checks
            // pass for such connectors.
            if (null == id) throw new ArgumentNullException("id");
            if (null == assignedControllerInterfaceRole) throw new ArgumentNullException("assignedControllerInterfaceRole");
            if (null == containerHeadmoduleRole) throw new ArgumentNullException("containerHeadmoduleRole");
            if (null == containerDecentralInterfaceRole) throw new ArgumentNullException("containerDecentralInterfaceRole");
            if (null == deviceItemFeatureRole) throw new ArgumentNullException("deviceItemFeatureRole");
            if (null == assignedCentralHeadmoduleRole) throw new ArgumentNullException("assignedCentralHeadmoduleRole");

            this.Id = id;
            this.AssignedControllerInterfaceRole = assignedControllerInterfaceRole;
            this.ContainerHeadmoduleRole = containerHeadmoduleRole;
            this.ContainerDecentralInterfaceRole = containerDecentralInterfaceRole;
            this.DeviceItemFeatureRole = deviceItemFeatureRole;
            this.AssignedCentralHeadmoduleRole = assignedCentralHeadmoduleRole;
        }
        #endregion
        #region Implementation of IBaseDomainObject

        /// <inheritdoc />
        public string Id { get; }
        #endregion

        public IAssignedControllerInterfaceRole AssignedControllerInterfaceRole { get; }

        public IContainerHeadmoduleRole ContainerHeadmoduleRole { get; }

        public IContainerDecentralInterfaceRole ContainerDecentralInterfaceRole { get; }

        public IDeviceItemFeatureRole DeviceItemFeatureRole { get; }

        public IAssignedCentralHeadmoduleRole AssignedCentralHeadmoduleRole { get; }
    }
}

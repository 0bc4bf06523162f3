/*
 * Loads and saves IO device connectors on top of the base repository, whose two hooks it
 * overrides. Building reads the core object through five mappers, each deriving one role from the
 * connector's place in the object tree or from its attributes. Updating writes back only the
 * device item feature flag, and only when that role reports itself dirty.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper;

    internal sealed class IntegratedSharedDeviceIODeviceConnectorRepository : IntegratedSharedDeviceBaseRepository
    {
        #region Construction

        public IntegratedSharedDeviceIODeviceConnectorRepository(ICoreContext database) : base(database)
        {
        }

        #endregion Construction

        #region Overrides of IntegratedSharedDeviceBaseRepository

        /// <inheritdoc />
        protected override T BuildDomainObject<T>(ICoreObject deviceItem)
        {
            // The as cast returns null instead of throwing when T is not a type an
            // IODeviceConnector can be assigned to.
            return new IODeviceConnector(deviceItem.Id.ToString(),
                                         new AssignedControllerMapper().Apply(deviceItem),
                                         new ContainerHeadmoduleMapper().Apply(deviceItem),
                                         new ContainerDecentralInterfaceMapper().Apply(deviceItem),
                                         new DeviceItemFeaturesMapper().Apply(deviceItem),
                                         new AssignedCentralHeadmoduleMapper().Apply(deviceItem)) as T;
        }

        /// <inheritdoc />
        protected override bool UpdateDomainObject(ICoreObject deviceItem, IBaseDomainObject domainObject)
        {
            var ioDeviceConnector = domainObject as IIODeviceConnector;
            if (ioDeviceConnector == null) return false;

            // Update all properties with valid roles and dirty = true

            return ioDeviceConnector.DeviceItemFeatureRole.Dirty
                && new DeviceItemFeaturesMapper().Apply(deviceItem, ioDeviceConnector.DeviceItemFeatureRole)
                && ioDeviceConnector.DeviceItemFeatureRole.Update();
        }
        #endregion
    }
}

/*
 * Repository that builds a ControllerInterface from a device item. It combines the item's id with
 * the redundancy type and the containing central station, which two mappers read from the item.
 * Its update hook returns false for every item, so Update through it never reports a write.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper;

    internal sealed class IntegratedSharedDeviceControllerInterfaceRepository : IntegratedSharedDeviceBaseRepository
    {
        public IntegratedSharedDeviceControllerInterfaceRepository(ICoreContext database) : base(database)
        {
        }

        protected override T BuildDomainObject<T>(ICoreObject deviceItem)
        {
            var centralHeadmodule =
                new ControllerInterface(
                    deviceItem.Id.ToString(),
                    new CentralRedundancyTypeMapper().Apply(deviceItem),
                    new ContainerCentralStationMapper().Apply(deviceItem));

            // Gives null when T is neither ControllerInterface nor one of its base types or
            // interfaces.
            return centralHeadmodule as T;
        }

        protected override bool UpdateDomainObject(ICoreObject deviceItem, IBaseDomainObject domainObject)
        {
            return false;
        }
    }
}

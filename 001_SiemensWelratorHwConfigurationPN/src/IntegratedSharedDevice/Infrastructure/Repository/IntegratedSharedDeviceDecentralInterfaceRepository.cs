/*
 * Repository that builds a DecentralInterface from a device item's id and the subordinated IO
 * device connectors that its mapper reads. The update hook returns false for every item.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper;

    internal sealed class IntegratedSharedDeviceDecentralInterfaceRepository : IntegratedSharedDeviceBaseRepository
    {
        public IntegratedSharedDeviceDecentralInterfaceRepository(ICoreContext database) : base(database)
        {
        }

        protected override T BuildDomainObject<T>(ICoreObject deviceItem)
        {
            // Each call creates a new mapper, so nothing is cached between lookups.
            var centralHeadmodule =
                new DecentralInterface(
                    deviceItem.Id.ToString(),
                    new SubordinatedIODeviceConnectorMapper().Apply(deviceItem));

            // Gives null when T cannot hold a DecentralInterface.
            return centralHeadmodule as T;
        }

        protected override bool UpdateDomainObject(ICoreObject deviceItem, IBaseDomainObject domainObject)
        {
            return false;
        }
    }
}

/*
 * Repository that builds a DecentralHeadmodule from a device item. It passes the item's id and the
 * results of three mappers: the redundancy type, the redundant partner and the subordinated
 * decentral interfaces. Its update hook returns false for every item, so Update through this
 * repository gives false even when the item exists.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper;

    internal sealed class IntegratedSharedDeviceDecentralHeadmoduleRepository : IntegratedSharedDeviceBaseRepository
    {
        public IntegratedSharedDeviceDecentralHeadmoduleRepository(ICoreContext database) : base(database)
        {
        }

        protected override T BuildDomainObject<T>(ICoreObject deviceItem)
        {
            var centralHeadmodule =
                new DecentralHeadmodule(
                    deviceItem.Id.ToString(),
                    new DecentralRedundancyTypeMapper().Apply(deviceItem),
                    new RedundantPartnerMapper().Apply(deviceItem),
                    new SubordinatedDecentralInterfaceMapper().Apply(deviceItem));

            // A T outside DecentralHeadmodule's type hierarchy gives null.
            return centralHeadmodule as T;
        }

        protected override bool UpdateDomainObject(ICoreObject deviceItem, IBaseDomainObject domainObject)
        {
            return false;
        }
    }
}

/*
 * Repository that builds a CentralHeadmodule from a device item, using the item's id and the name
 * that NameMapper reads from it. Its update hook returns false for every item, so Update through
 * this repository gives false even when the item exists.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository.Mapper;

    internal sealed class IntegratedSharedDeviceCentralHeadmoduleRepository : IntegratedSharedDeviceBaseRepository
    {
        public IntegratedSharedDeviceCentralHeadmoduleRepository(ICoreContext database) : base(database)
        {
        }

        protected override T BuildDomainObject<T>(ICoreObject deviceItem)
        {
            var centralHeadmodule =
                new CentralHeadmodule(
                    deviceItem.Id.ToString(),
                    new NameMapper().Apply(deviceItem));

            // The as cast gives null when T is neither CentralHeadmodule nor one of its base types
            // or interfaces.
            return centralHeadmodule as T;
        }

        protected override bool UpdateDomainObject(ICoreObject deviceItem, IBaseDomainObject domainObject)
        {
            return false;
        }
    }
}

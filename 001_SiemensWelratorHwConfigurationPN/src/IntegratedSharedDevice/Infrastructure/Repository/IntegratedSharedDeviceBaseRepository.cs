/*
 * Base for repositories that turn items of the object database into domain objects and write them
 * back. Both public methods parse the string id, look the item up in the database given to the
 * constructor, and pass a found item to an abstract hook that each subclass implements. A missing
 * item gives null or false, and the hook is not called.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Infrastructure.Repository
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.DomainObject;

    internal abstract class IntegratedSharedDeviceBaseRepository : IIntegratedSharedDeviceBaseRepository
    {
        /// <summary>
        /// Set once by the constructor, which rejects null, so it is never null afterwards.
        /// </summary>
        private ICoreContext m_Database;

        protected abstract T BuildDomainObject<T>(ICoreObject deviceItem) where T : class;

        protected abstract bool UpdateDomainObject(ICoreObject deviceItem, IBaseDomainObject domainObject);

        protected IntegratedSharedDeviceBaseRepository(ICoreContext database)
        {
            if (database == null)
            {
                throw new ArgumentNullException(nameof(database));
            }

            m_Database = database;
        }

        public T GetObjectById<T>(string id) where T : class
        {
            if (id == null)
            {
                throw new ArgumentNullException(nameof(id));
            }

            var coreObject = m_Database.LookupInstance(ObjectId.Parse(id));

            if (coreObject == null)
            {
                // An id with no matching item gives null here, because T is constrained to a
                // class.
                return default(T);
            }

            var domainObject = BuildDomainObject<T>(coreObject);

            return domainObject;
        }

        public bool Update(IBaseDomainObject domainObject)
        {
            if (domainObject == null)
            {
                throw new ArgumentNullException(nameof(domainObject));
            }

            var deviceItem = m_Database.LookupInstance(ObjectId.Parse(domainObject.Id));

            if (deviceItem == null)
            {
                return false;
            }

            return UpdateDomainObject(deviceItem, domainObject);
        }
    }
}

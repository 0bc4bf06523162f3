namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache
{
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Safety.Interface.FOM;

    /// <summary>
    /// Cache that can be used if instance caching is not needed.
    /// </summary>
    internal class DisabledObjectCache : IFailsafeObjectCache
    {
        /// <summary>
        /// Clears the cache.
        /// </summary>
        public void Clear()
        {
        }

        /// <summary>
        /// Nothing to release: the cache holds no objects.
        /// </summary>
        public void Dispose()
        {
        }

        /// <summary>
        /// Removes the cache entry for objects with the given id.
        /// </summary>
        /// <param name="id">The object id to remove any cache entry for.</param>
        public void Remove(ObjectId id)
        {
        }

        /// <summary>
        /// Tries the get failsafe object from the cache for the given core object.
        /// </summary>
        /// <param name="coreObject">The core object.</param>
        /// <param name="result">The result.</param>
        /// <returns>A value indicating that a valid object could be found</returns>
        public bool TryGetValidObject(ICoreObject coreObject, out IFObject result)
        {
            // Always reports a miss, so callers create a new object on every lookup.
            result = null;
            // Register keeps nothing, so this never returns true.
            return false;
        }

        /// <summary>
        /// Registers the failsafe object with the given core object as key.
        /// </summary>
        /// <param name="failsafeObject">The failsafe object.</param>
        /// <param name="coreObject">The core object.</param>
        public void Register(IFObject failsafeObject, ICoreObject coreObject)
        {
        }
    }
}

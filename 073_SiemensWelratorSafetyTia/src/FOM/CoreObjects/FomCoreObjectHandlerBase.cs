/*
 * Returns the failsafe object for a core object, reusing a valid cached one when the injected
 * cache has it and otherwise building one through the subclass's CreateNewFailsafeObject. A newly
 * built object enters the cache only if it is non-null and reports IsRegisterAllowed, so any other
 * result is built again on every request. Clear, Remove and Dispose pass straight through to the
 * cache, which the handler owns and disposes.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Tia.FOM.CoreObjects.Cache;
using System;

namespace Siemens.Welrator.Safety.Tia.FOM.CoreObjects
{
    internal abstract class FomCoreObjectHandlerBase : IFomCoreObjectHandler
    {
        protected abstract IFObject CreateNewFailsafeObject(ICoreObject coreObject);

        IFailsafeObjectCache m_FailsafeObjectCache;

        protected FomCoreObjectHandlerBase(IFailsafeObjectCache failsafeObjectCache)
        {
            if (failsafeObjectCache == null)
                throw new ArgumentNullException(nameof(failsafeObjectCache));

            m_FailsafeObjectCache = failsafeObjectCache;
        }

        public IFObject GetFailsafeObject(ICoreObject coreObject)
        {
            IFObject iFailsafeObject;

            // An entry that the cache does not report as valid falls through to a rebuild, just
            // like a missing one.
            if (!m_FailsafeObjectCache.TryGetValidObject(coreObject, out iFailsafeObject))
            {
                iFailsafeObject = CreateNewFailsafeObjectAndRegister(coreObject);
            }

            return iFailsafeObject;
        }

        IFObject CreateNewFailsafeObjectAndRegister(ICoreObject coreObject)
        {
            var failsafeObject = CreateNewFailsafeObject(coreObject);

            if (failsafeObject != null && failsafeObject.IsRegisterAllowed)
                m_FailsafeObjectCache.Register(failsafeObject, coreObject);

            return failsafeObject;
        }

        public void Clear()
        {
            m_FailsafeObjectCache.Clear();
        }

        public void Remove(ObjectId id)
        {
            m_FailsafeObjectCache.Remove(id);
        }

        public void Dispose()
        {
            // The null check together with resetting the field makes a second Dispose call do
            // nothing.
            if (m_FailsafeObjectCache != null)
            {
                m_FailsafeObjectCache.Dispose();
                m_FailsafeObjectCache = null;
            }
        }
    }
}

/*
 * Adapts two lookup delegates to ICoreObjectLookup, routing the plain overload to the first
 * delegate and the overload with load parameters to the second. As a struct, a default instance
 * holds null delegates, so both calls need an instance built through Create or the constructor.
 */
using System;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.Lang.Common.Notification
{
    internal struct CoreObjectLookup : ICoreObjectLookup
    {
        #region Fields
        private readonly Func<ObjectId, ICoreObject> m_LookupInstance;
        private readonly Func<ObjectId, ILoadParams, ICoreObject> m_LookupInstanceExt;
        #endregion

        #region Construction
        internal CoreObjectLookup(Func<ObjectId, ICoreObject> lookupInstance, Func<ObjectId, ILoadParams, ICoreObject> lookupInstanceExt)
        {
            m_LookupInstance = lookupInstance;
            m_LookupInstanceExt = lookupInstanceExt;
        }
        #endregion Construction

        #region Creator
        internal static CoreObjectLookup Create(Func<ObjectId, ICoreObject> lookupInstance, Func<ObjectId, ILoadParams, ICoreObject> lookupInstanceExt)
        {
            return new CoreObjectLookup(lookupInstance, lookupInstanceExt);
        }
        #endregion

        #region ICoreObjectLookup Interface
        public ICoreObject LookupInstance(ObjectId id)
        {
            return m_LookupInstance(id);
        }

        /// <summary>
        /// Lets callers such as the deleted-object lookup pass options like ReturnDeletedObjects
        /// through to the second delegate.
        /// </summary>
        public ICoreObject LookupInstance(ObjectId id, ILoadParams loadParams)
        {
            return m_LookupInstanceExt(id, loadParams);
        }
        #endregion
    }
}

namespace Siemens.Welrator.Lang.IPI.File.BL
{
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Collections.Generic;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Extensions;
    using Siemens.Automation.ObjectFrame.Filter;
    using Siemens.Welrator.Lang.Common.Toolbox;
    using Siemens.Welrator.Lang.IPI.Target.Model;
    using System;
    using System.Collections.Generic;

    /// <summary>
    /// Implementation of the IPI target lookup service.
    /// </summary>
    internal class IpiTargetLookupService : AbstractDlc, IIpiTargetLookupService
    {
        private ICoreObject m_TargetRoot;

        /// <summary>
        /// Keyed by the IPI id together with the target root id, so entries from different target
        /// roots never collide.
        /// </summary>
        private readonly IDictionary<KeyValuePair<Guid, ObjectId>, ICoreObject> m_TargetInstanceCache;

        private readonly IDictionary<KeyValuePair<Guid, ObjectId>, ICoreObject> m_TargetTypeCache;

        // Query to retrieve all ipi instances in a given target project root object.
        private IQueryExpression m_QueryOnGivenTargetForIpiInstanceById;

        // Query to retrieve all ipi types in a given target project root object.
        private IQueryExpression m_QueryOnGivenTargetForIpiTypeById;

        /// <summary>
        /// Default Constructor.
        /// </summary>
        public IpiTargetLookupService()
        {
            m_TargetInstanceCache = new PEDictionary<KeyValuePair<Guid, ObjectId>, ICoreObject>();
            m_TargetTypeCache = new PEDictionary<KeyValuePair<Guid, ObjectId>, ICoreObject>();
        }

        private ICoreObject TargetRoot
        {
            get
            {
                if(m_TargetRoot == null)
                {

                    m_TargetRoot = IpiTargetLookupUtilities.Instance.GetTargetRoot(WorkingContext);
                }

                return m_TargetRoot;
            }
        }
        #region Implemenation of IIpiTargetLookupService

        /// <summary>
        /// Gets an IPI target instance for the given IPI instance id.
        /// </summary>
        /// <param name="instanceId">The corresponding IPI instance id.</param>
        /// <returns>The IPI target instance for the given instance id or null if such an IPI target instance could not be found.</returns>
        public ICoreObject GetInstance(Guid instanceId)
        {
            // Reading TargetRoot.Id requires the target root to be resolvable; the first call
            // resolves it and caches it.
            var key = new KeyValuePair<Guid, ObjectId>(instanceId, TargetRoot.Id);

            if (m_TargetInstanceCache.TryGetValue(key, out var instance))
            {
                // Cached entries can become stale; a deleted object is evicted and then looked up
                // again by query.
                if (instance.IsDeleted)
                {
                    m_TargetInstanceCache.Remove(key);
                }
                else
                {
                    return instance;
                }
            }           

            var context = TargetRoot.Context;

            // The query object is shared, so setting its parameter and running the query must not
            // interleave with another lookup.
            m_QueryOnGivenTargetForIpiInstanceById.Parameters["paramInstanceId"].Value = instanceId;

            using (var result = context.GetCoreObjectCollection(m_QueryOnGivenTargetForIpiInstanceById,
                                                                new[] { TargetRoot }, CollectionFlag.None))
            {
                var instances = result.Count;

                // Zero hits means the object is not linked yet. Exactly one hit is cached. More
                // than one violates the uniqueness of the id and throws.
                switch (instances)
                {
                    case 0:
                        {
                            // Not (yet) in the target => no link!

                            return null;
                        }

                    case 1:
                        {
                            var ipiTargetInstance = result[0];
                            // Add rather than an indexer assignment: a stale key was removed
                            // above, so this key is not present.
                            m_TargetInstanceCache.Add(key, ipiTargetInstance);
                            return ipiTargetInstance;
                        }

                    default:
                        {
                            throw new InvalidOperationException("Multiple IpiInstances found in target project having the same IpiInstanceId.");
                        }
                }
            }
        }
        
        public ICoreObject TryGetInstanceOrTRef(Guid instanceId, string instanceName)
        {
            // An exact id match takes precedence; the name is used only when the id is unknown.
            var ipiTargetInstance = GetInstance(instanceId);

            if (ipiTargetInstance == null)
            {
                //In that case, search for a TRef not solved yet with the same name.
                var tRefs = IpiTargetLookupUtilities.Instance.GetIpiTargetInstanceTRefs(TargetRoot);

                // The first unresolved textual reference with an equal name wins, using an
                // ordinal, case-sensitive comparison.
                foreach (ICoreObject ipiTargetInstanceTRef in tRefs)
                {
                    if (ipiTargetInstanceTRef.GetAttributeSet<ICoreAttributes>().Name == instanceName)
                    {
                        ipiTargetInstance = ipiTargetInstanceTRef;
                        break;
                    }
                }
            }

            return ipiTargetInstance;
        }

        /// <summary>
        /// Gets an IPI target type for the given IPI type id.
        /// </summary>
        /// <param name="typeId">The corresponding IPI type id.</param>
        /// <returns>The IPI target type for the given type id or null if such an IPI target instance could not be found.</returns>
        public ICoreObject GetType(Guid typeId)
        {
            // Same caching and staleness rules as GetInstance, applied to types.
            var key = new KeyValuePair<Guid, ObjectId>(typeId, TargetRoot.Id);

            if (m_TargetTypeCache.TryGetValue(key, out var type))
            {
                if (type.IsDeleted)
                {
                    m_TargetTypeCache.Remove(key);
                }
                else
                {
                    return type;
                }
            }

            var context = TargetRoot.Context;

            // Same shared query parameter rule as for instances.
            m_QueryOnGivenTargetForIpiTypeById.Parameters["paramTypeId"].Value = typeId;

            using (var result = context.GetCoreObjectCollection(m_QueryOnGivenTargetForIpiTypeById,
                                                                new[] { TargetRoot }, CollectionFlag.None))
            {
                var types = result.Count;

                switch (types)
                {
                    case 0:
                        {
                            // Not (yet) in the target => no link!

                            return null;
                        }

                    case 1:
                        {
                            var ipiTargetType = result[0];
                            m_TargetTypeCache.Add(key, ipiTargetType);                            
                            return ipiTargetType;
                        }

                    default:
                        {
                            throw new InvalidOperationException("Multiple IpiTypes found in target project having the same IpiTypeId.");
                        }
                }
            }
        }

        public ICoreObject TryGetTypeOrTRef(Guid typeId, string typeName)
        {
            var ipiTargetType = GetType(typeId);

            if (ipiTargetType == null)
            {
                //In that case, search for a TRef not solved yet with the same name.
                var tRefs = IpiTargetLookupUtilities.Instance.GetIpiTargetInstanceTRefs(TargetRoot);

                foreach (ICoreObject ipiTargetInstanceTRef in tRefs)
                {
                    if (ipiTargetInstanceTRef.GetAttributeSet<ICoreAttributes>().Name == typeName)
                    {
                        ipiTargetType = ipiTargetInstanceTRef;
                        break;
                    }
                }
            }

            return ipiTargetType;
        }
        #endregion

        #region AbstractDlc overrides

        /// <summary>
        /// Attachment code for the higher abstraction layer.
        /// </summary>
        /// <returns>Must return true on success.</returns>
        protected override bool OnAttach()
        {
            return true;
        }

        /// <summary>
        /// Initialisation code for the higher abstraction layer.
        /// </summary>
        protected override void OnPostAttach()
        {
            // Queries and cache are built after attach, because they need the working context to
            // resolve the target root.
            base.OnPostAttach();

            // create query to speed up lookup for instances.
            m_QueryOnGivenTargetForIpiInstanceById =
                        TargetRoot.Persistence.CreateQuery(
                        "USING Siemens.Welrator.Lang.IPI.Target.Model USING Siemens.Automation.ObjectFrame "+
                        "SELECT  item.OBJECTS "+
                        "FROM    OBJECTS(DERIVED(CoreTarget)) target, target->InverseTarget<IpiTargetInstance> item "+
                        "WHERE   item.IIpiTargetInstance.IpiInstanceId = $paramInstanceId");

            m_QueryOnGivenTargetForIpiTypeById =
                        TargetRoot.Persistence.CreateQuery(
                        "USING Siemens.Welrator.Lang.IPI.Target.Model USING Siemens.Automation.ObjectFrame " +
                        "SELECT  item.OBJECTS " +
                        "FROM    OBJECTS(DERIVED(CoreTarget)) target, target->InverseTarget<IpiTargetType> item " +
                        "WHERE   item.IIpiTargetType.IpiTypeId = $paramTypeId");

            // Pre-fills both caches, so later lookups for existing objects avoid the query.
            InitialiseCache();

        }

        private void InitialiseCache()
        {
            foreach (var o in IpiTargetLookupUtilities.Instance.GetIpiTargetInstances(TargetRoot))
            {

                var ipiTargetInstance = o.GetAttributeSet<IIpiTargetInstance>();

                var key = new KeyValuePair<Guid, ObjectId>(ipiTargetInstance.IpiInstanceId, TargetRoot.Id);

                // Add throws if two target instances share an IpiInstanceId; GetInstance would
                // throw for the same data.
                m_TargetInstanceCache.Add(key, o);
            }

            foreach (var o in IpiTargetLookupUtilities.Instance.GetIpiTargetTypes(TargetRoot))
            {

                var ipiTargetType = o.GetAttributeSet<IIpiTargetType>();

                var key = new KeyValuePair<Guid, ObjectId>(ipiTargetType.IpiTypeId, TargetRoot.Id);

                // Add throws if two target types share an IpiTypeId, matching the rule in GetType.
                m_TargetTypeCache.Add(key, o);
            }
        }



        /// <summary>
        /// DLC creation code for the higher abstraction layer.
        /// </summary>
        /// <returns>The new instance. Must be an object implementing IIpiTargetLookupService.</returns>
        protected override IDlc OnRequestNewInstance()
        {
            return new IpiTargetLookupService();
        }
        #endregion
    }
}

/*
 * Reads a target proxy's type and instance proxies through lookup utilities and turns them into
 * dictionaries of IpiTargetObjectData keyed by Guid. The type dictionary from CollectTypeObjects
 * is the filter for CollectInstanceObjects, so the types must be collected first. Only instances
 * whose InstanceType parses to a Guid found among those types are kept.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IPI.File.BL;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    internal class IpiTargetMuxableObjectCollector : IIpiTargetMuxableObjectCollector
    {
        private readonly ICoreObject m_TargetProxy;
        private readonly IIpiTargetLookupUtilities m_LookupUtils;

        public IpiTargetMuxableObjectCollector(ICoreObject targetProxy, IIpiTargetLookupUtilities lookupUtils)
        {
            // Both dependencies are required; a null argument throws here rather than on first
            // use.
            m_TargetProxy = targetProxy ?? throw new ArgumentNullException(nameof(targetProxy));
            m_LookupUtils = lookupUtils ?? throw new ArgumentNullException(nameof(lookupUtils));
        }

        public IDictionary<Guid, IpiTargetObjectData> CollectTypeObjects()
        {
            Dictionary<Guid, IpiTargetObjectData> allMuxableTypes = new Dictionary<Guid, IpiTargetObjectData>();
            
            foreach (var targetTypeProxy in m_LookupUtils.GetIpiTargetTypeProxies(m_TargetProxy))
            {
                // The indexer overwrites, so a repeated IpiTypeId keeps the last proxy instead of
                // throwing.
                allMuxableTypes[targetTypeProxy.IpiTypeId] = new IpiTargetObjectData
                {
                    Guid = targetTypeProxy.IpiTypeId,
                    Name = targetTypeProxy.Name,
                    RId = 0,                 // types do not have an rId
                    TypeGuid = Guid.Empty    // types do not have an rId type
                };
            }

            return allMuxableTypes;
        }

        public IDictionary<Guid, IpiTargetObjectData> CollectInstanceObjects(IDictionary<Guid, IpiTargetObjectData> types)
        {
            var allInstanceObjects = new Dictionary<Guid, IpiTargetObjectData>();

            // With no types, the instance proxies are never queried and an empty dictionary comes
            // back.
            if (types == null || !types.Any())
            {
                return allInstanceObjects;
            }

            foreach (var instanceProxy in m_LookupUtils.GetIpiTargetInstanceProxies(m_TargetProxy))
            {
                // TryParse leaves Guid.Empty on failure, so an empty or malformed InstanceType
                // also takes the skip branch below.
                Guid.TryParse(instanceProxy.InstanceType, out Guid rIdType);
                
                if (rIdType == Guid.Empty)
                {
                    // we work with non-muxed dbs
                    continue;
                }

                // An instance of a type missing from the dictionary is dropped; a repeated
                // instance id keeps the last one.
                if (types.ContainsKey(rIdType) == true)
                {
                    allInstanceObjects[instanceProxy.IpiInstanceId] = new IpiTargetObjectData
                    {
                        Guid = instanceProxy.IpiInstanceId,
                        Name = instanceProxy.Name,
                        RId = instanceProxy.RId,
                        TypeGuid = rIdType
                    };
                }
            }

            return allInstanceObjects;
        }

        public IEnumerable<IIpiTargetTypeProxy> CollectTypeProxies()
        {
            // Hands back the lookup's sequence as it is, without building a dictionary.
            return m_LookupUtils.GetIpiTargetTypeProxies(m_TargetProxy);
        }
    }
}

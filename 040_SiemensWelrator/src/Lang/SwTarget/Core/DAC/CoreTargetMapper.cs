/*
 * Maps in both directions between byte-array software-target ids and core objects in the project
 * context. It accepts only controller targets or card-reader slots for which the services don't
 * report IECPL as disabled. The enabled flag is cached per object id for the mapper's lifetime, so
 * IsIecplDisabledForTarget is asked at most once per object and later changes to that answer are
 * not seen.
 */
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using System;
using System.Collections.Generic;

namespace Siemens.Welrator.Lang.SwTarget.Core.DAC
{
    internal interface ICoreTargetMapper
    {
        ICoreObject TryGetCoreTarget(byte[] swTargetId);
        byte[] TryGetSwTargetId(ICoreObject coreTarget);
    }

    internal class CoreTargetMapper : ICoreTargetMapper
    {
        internal interface IServices
        {
            ICoreContext ProjectContext { get; }
            bool IsIecplDisabledForTarget(ICoreObject controllerTarget);
        }

        /// <summary>
        /// Holds the enabled flag per object id; it is never cleared, and objects of other types
        /// are never added.
        /// </summary>
        private IDictionary<ObjectId, bool> m_IsIecplEnabledForTargetCache;
        private readonly IServices m_Services;

        public CoreTargetMapper(IServices services)
        {
            if (services == null)
                throw new ArgumentNullException(nameof(services));

            m_Services = services;
            m_IsIecplEnabledForTargetCache = new Dictionary<ObjectId, bool>();
        }

        public ICoreObject TryGetCoreTarget(byte[] swTargetId)
        {
            if(swTargetId == null)
                throw new ArgumentNullException(nameof(swTargetId));

            var id = ObjectId.Parse(swTargetId);
            var coreTarget = m_Services.ProjectContext.LookupInstance(id);
            // A failed lookup gives null here, which the check turns into a null result.
            if (!IsTargetWithIecplSoftwarePart(coreTarget))
                return null;

            return coreTarget;
        }

        public byte[] TryGetSwTargetId(ICoreObject coreTarget)
        {
            if (coreTarget == null)
                throw new ArgumentNullException(nameof(coreTarget));

            if (!IsTargetWithIecplSoftwarePart(coreTarget))
                return null;

            // These bytes are the form that ObjectId.Parse reads back in TryGetCoreTarget.
            return coreTarget.Id.ToByteArray();
        }

        private bool IsTargetWithIecplSoftwarePart(ICoreObject coreObject)
        {
            // The type test runs before the cache, so objects of other types are rejected without
            // a services call.
            if (coreObject == null || !(coreObject.IsTypeOf(typeof(ControllerTargetData)) || coreObject.IsTypeOf(typeof(CardReaderSlotData))))
                return false;

            var coreObjectId = coreObject.Id;
            bool forPlc;
            if (!m_IsIecplEnabledForTargetCache.TryGetValue(coreObjectId, out forPlc))
            {
                forPlc = !m_Services.IsIecplDisabledForTarget(coreObject);
                // Add can't collide here, because TryGetValue just found no entry for this id.
                m_IsIecplEnabledForTargetCache.Add(coreObjectId, forPlc);
            }

            return forPlc;
        }
    }
}

/*
 * Lists the project's software targets as TargetData name/id pairs. The constructor builds a query
 * once over all objects derived from ControllerTargetData, and each GetTargetData call runs it
 * afresh. Objects whose IECPLDisabled expando is true are skipped, the rest go through the
 * optional resolver to their main target, and those that get an id from the core support are kept.
 * Results are keyed by the resolved object, so several controller targets that resolve to the same
 * main target give one entry.
 */
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Extensions;
using Siemens.Automation.ObjectFrame.Filter;
using System;
using System.Collections.Generic;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.Lang.SwTarget.Core.LegacyInternal;
using Siemens.Welrator.Lang.SwTarget.Core.DACPrivate;

namespace Siemens.Welrator.Lang.SwTarget.Core.DAC
{
    internal class TargetDataProvider : ITargetDataProvider
    {
        private readonly ICorePersistence m_CorePersistence;
        private readonly ISwTargetCoreObjectSupport m_CoreSupport;
        private readonly ISWTargetResolver m_TargetResolver;
        private readonly IQueryExpression m_Query;

		internal TargetDataProvider(ICorePersistence corePersistence, ISwTargetCoreObjectSupport coreSupport, ISWTargetResolver targetResolver)
        {
            m_CorePersistence = corePersistence ?? throw new ArgumentNullException(nameof(corePersistence)); 
			m_CoreSupport = coreSupport ?? throw new ArgumentNullException(nameof(coreSupport));
			// Unlike the other arguments, the resolver may be null; then each target stands for
			// itself.
			m_TargetResolver = targetResolver;
            
            const string query = @"USING Siemens.Automation.DomainModel 
                                            USING Siemens.Automation.ObjectFrame 
                                            SELECT target.OBJECTS 
                                            FROM DERIVED(ControllerTargetData) target";

            // The query is bound to the project context present at construction.
            m_Query = m_CorePersistence.ProjectContext.CreateQuery(query);
        }

        public IEnumerable<TargetData> GetTargetData()
        {
          return GetSwControllerTargetData();
        }
        private IEnumerable<TargetData> GetSwControllerTargetData()
        {
            var dict = new Dictionary<ICoreObject, TargetData>();
            // The using block disposes the object collection once the loop ends.
            using (var targets = m_CorePersistence.ProjectContext.GetCoreObjectCollection(m_Query))
                foreach (var t in targets)
                {
                    if (!t.GetExpandoAttribute<bool>("IECPLDisabled"))
                    {
                        var actualTarget = GetMainTargetForHPlc(t);
                        // A null id drops the target, for example when the mapper finds IECPL
                        // disabled for it.
                        var targetId = m_CoreSupport.TryGetSwTargetId(actualTarget);
                        if (targetId != null &&
                            !dict.ContainsKey(actualTarget))
                        {
                            var data = new TargetData(actualTarget.GetName(), targetId);
                            dict.Add(actualTarget, data);
                        }
                    }
                }

            // The values come from a dictionary, so callers shouldn't rely on their order.
            return dict.Values;
        }

        private ICoreObject GetMainTargetForHPlc(ICoreObject target)
        {
            ICoreObject controllerTarget = target;
            // Deleted or deleting targets are returned unresolved.
            if (target.IsDeleted || target.IsDeleting)
                return controllerTarget;

            if (m_TargetResolver != null)
                controllerTarget = m_TargetResolver.GetSWTarget(target);

            // A null result from the resolver falls back to the target itself.
            return controllerTarget ?? target;
        }
    }
}

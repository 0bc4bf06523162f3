/*
 * Runs the global model check. It takes the ident business-logic types that the latest storage
 * provider reports as stored in XML. It then asks ModelConsistencyCheckLogic for obsolete model
 * instances of those types in the given persistence and context. One error is logged for each such
 * instance, and success is reported only when none were found.
 */
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.IdentManager.DAC.Storage;
using Siemens.Welrator.Lang.IdentManager.DOLInternal.Consistency;
using Siemens.Welrator.PlcLanguages.SharedServices.Consistency.Model;

namespace Siemens.Welrator.Lang.IdentManager.DOL.Consistency
{
    internal class IdentManagerGlobalCheckConsistencyLogic : IIMCGlobalheckConsistencyLogic
    {
        private readonly IdentManagerConsistencyLogger m_Logger;
        private readonly ICorePersistence m_CorePersistence;
        private readonly ICoreContext m_CoreContext;

        private IdentManagerConsistencyLogger ConsistencyLogger
        {
            get
            {
                return m_Logger;
            }
        }

        public IdentManagerGlobalCheckConsistencyLogic(IdentManagerConsistencyLogger logger,
                                                       ICorePersistence persistence,
                                                       ICoreContext context)
        {
            m_Logger = logger;
            m_CorePersistence = persistence;
            m_CoreContext = context;
        }

        public bool CheckAndRepairModelConsistency(bool repair)
        {
            var coreObjectTypes = DAC.Storage.IdentServiceProvider.IdentServiceProvider_Latest.IdentBLsStoredInXml();

            ModelConsistencyCheckLogic modelConsistencyCheckLogic = new ModelConsistencyCheckLogic(m_CorePersistence, m_CoreContext);
            IList<ICoreObject> obsoleteModelInstances = modelConsistencyCheckLogic.GetObsoleteModelInstances(coreObjectTypes);

            foreach (var instance in obsoleteModelInstances)
            {
                // Each instance is reported by the text of its Id and the full name of its runtime
                // type.
                ConsistencyLogger.LogCheckError_ObsoleteModelInstances(instance.Id.ToString(), instance.GetType().FullName);
            }

            // True means consistent; one or more obsolete instances gives false.
            return obsoleteModelInstances.Count == 0;
        }
    }
}

/*
 * Indexes the IPI instances and IPI types stored in one IPI file so callers can find them by Guid
 * or by name. OnPostAttach loads the core persistence, queries for the single TargetData object of
 * the file, then walks its TargetItems links to build proxy dictionaries. Types are indexed only
 * while the database multiplexing toggle is on. The lookup methods only read these dictionaries,
 * which are built once, and return null on a miss, so post-attach must finish before any lookup
 * runs.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Filter;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Automation.CommonServices.IPI.File.Model;
using Siemens.Welrator.Lang.Common.Toolbox;
using Siemens.Welrator.Lang.IPI.BL;
using Siemens.Welrator.Lang.IPI.File.BL;
using Siemens.Welrator.Lang.IPI.File.Model;
using Siemens.Welrator.Lang.IPI.Utilities.Toggles;
using Siemens.Automation.DomainModel;
using IpiTypeProxy = Siemens.Welrator.Lang.IPI.File.BL.IpiTypeProxy;

namespace Siemens.Welrator.Lang.IPI.Target.BL
{
    [DlcServiceId("Siemens.Welrator.Lang.IPI.Target.BL.IpiFileAccessService")]
    internal sealed class IpiFileAccessService : AbstractDlc, IIpiFileAccessService
    {
        /// <summary>
        /// The single TargetData object of the file; its TargetItems links are the source of every
        /// indexed instance and type.
        /// </summary>
        private ICoreObject m_FileTarget;

        /// <summary>
        /// Set in post-attach and used to build and run the query that finds the file target.
        /// </summary>
        private ICorePersistence m_CorePersistence;

        /// <summary>
        /// Instance proxies keyed by IpiInstanceId; its Values are what GetIpiInstances returns.
        /// </summary>
        private PEDictionary<Guid, IpiInstanceProxy> m_IpiInstancesById;

        /// <summary>
        /// The same instance proxies keyed by Name, filled in the same loop as m_IpiInstancesById.
        /// </summary>
        private PEDictionary<string, IpiInstanceProxy> m_IpiInstancesByName;

        /// <summary>
        /// Type proxies keyed by IpiTypeId; filled only when the multiplexing toggle is on, and
        /// never holds a proxy whose id is Guid.Empty.
        /// </summary>
        private PEDictionary<Guid, IpiTypeProxy> m_IpiTypesById;

        /// <summary>
        /// The same type proxies keyed by Name, filled in the same loop as m_IpiTypesById.
        /// </summary>
        private PEDictionary<string, IpiTypeProxy> m_IpiTypesByName;


        /// <summary>
        /// Gets the IPI instance by id.
        /// </summary>
        /// <param name="ipiInstanceId">The ipi instance id.</param>
        /// <returns>
        /// the <code>IpiInstanceProxy</code> specified by the id if exists, null otherwise.
        /// </returns>
        public IIpiInstanceProxy GetInstanceById(Guid ipiInstanceId)
        {
            IpiInstanceProxy instanceProxy;
            if (!m_IpiInstancesById.TryGetValue(ipiInstanceId, out instanceProxy))
            {
                return null;
            }

            return instanceProxy;
        }

        /// <summary>
        /// Gets the IPI instance by name.
        /// </summary>
        /// <param name="ipiInstanceName">Name of the ipi instance.</param>
        /// <returns>
        /// the <code>IpiInstanceProxy</code> specified by the name if exits, null otherwise.
        /// </returns>
        public IIpiInstanceProxy GetInstanceByName(string ipiInstanceName)
        {
            IpiInstanceProxy instanceProxy;
            if (!m_IpiInstancesByName.TryGetValue(ipiInstanceName, out instanceProxy))
            {
                return null;
            }

            return instanceProxy;
        }

        /// <summary>
        /// Gets the IPI instances.
        /// </summary>
        /// <returns>
        ///IPI instances in this file.
        /// </returns>
        public IEnumerable<IIpiInstanceProxy> GetIpiInstances()
        {
            return m_IpiInstancesById.Values;
        }

        /// <summary>
        /// Gets the IPI type by id.
        /// </summary>
        /// <param name="ipiTypeId">The ipi type id.</param>
        /// <returns>
        /// the <code>IpiTypeProxy</code> specified by the id if exits, null otherwise.
        /// </returns>
        public IIpiTypeProxy GetTypeById(Guid ipiTypeId)
        {
            IpiTypeProxy typeProxy;
            if (!m_IpiTypesById.TryGetValue(ipiTypeId, out typeProxy))
            {
                return null;
            }

            return typeProxy;
        }

        /// <summary>
        /// Gets the IPI type by name.
        /// </summary>
        /// <param name="ipiTypeName">Name of the ipi type.</param>
        /// <returns>
        /// the <code>IpiTypeProxy</code> specified by the name if exits, null otherwise.
        /// </returns>
        public IIpiTypeProxy GetTypeByName(string ipiTypeName)
        {
            IpiTypeProxy typeProxy;
            if (!m_IpiTypesByName.TryGetValue(ipiTypeName, out typeProxy))
            {
                return null;
            }

            return typeProxy;
        }

        /// <summary>
        /// Gets the IPI types.
        /// </summary>
        /// <returns>
        ///IPI types in this file.
        /// </returns>
        public IEnumerable<IIpiTypeProxy> GetIpiTypes()
        {
            return m_IpiTypesById.Values;
        }

        /// <summary>
        /// Gets the muxable IPI types.
        /// </summary>
        /// <returns>
        ///IPI types in this file which are muxable.
        /// </returns>
        public IEnumerable<IIpiTypeProxy> GetMuxableIpiTypes()
        {
            // Lazy iterator: the IsMuxable filter runs each time the result is enumerated, not
            // when the method is called.
            foreach (var type in m_IpiTypesById.Values)
            {
                if (type.IsMuxable())
                {
                    yield return type;
                }
            }
        }

        protected override bool OnAttach()
        {
            // Attach fails only if the base attach fails; the index is built later, in
            // OnPostAttach.
            if (!base.OnAttach())
            {
                return false;
            }

            return true;
        }

        protected override void OnPostAttach()
        {
            base.OnPostAttach();

            // Order matters: GetFileTarget queries through m_CorePersistence, and both Init
            // methods read m_FileTarget, so each field must be set before the next step uses it.
            m_CorePersistence = GetCorePersistence();
            m_FileTarget = GetFileTarget();
            InitIpiInstances();
            // With the toggle off, InitIpiTypes is not called and both type dictionaries stay
            // null.
            if (ToggleDbMultiplexing.Instance.IsON)
            {
                InitIpiTypes();
            }
        }

        private void InitIpiTypes()
        {
            var fileTargetAdapter = new CoreObjectAdapter(m_FileTarget);
            var ipiTypeType = fileTargetAdapter.CoreContext.Meta.GetObjectType(IpiType.TypeId);
            // Takes only objects linked from the file target through TargetItems whose type is the
            // IpiType meta type; their count pre-sizes both dictionaries.
            var coreObjects = fileTargetAdapter.GetLinkObjectsOfType(TargetData.TargetItems, ipiTypeType);
            m_IpiTypesById = new PEDictionary<Guid, IpiTypeProxy>(coreObjects.Count);
            m_IpiTypesByName = new PEDictionary<string, IpiTypeProxy>(coreObjects.Count);
            foreach (var coreObject in coreObjects)
            {
                var ipiTypeProxy = IpiTypeProxy.GetBusinessLogic(coreObject);
                // Type proxies with an empty id go into neither dictionary, so neither lookup can
                // return them; instances get no such filter.
                if (ipiTypeProxy.IpiTypeId == Guid.Empty)
                {
                    continue;
                }

                // Each proxy is added under both keys, keeping the by-id and by-name dictionaries
                // in step.
                m_IpiTypesById.Add(ipiTypeProxy.IpiTypeId, ipiTypeProxy);
                m_IpiTypesByName.Add(ipiTypeProxy.Name, ipiTypeProxy);
            }
        }

        private void InitIpiInstances()
        {
            var fileTargetAdapter = new CoreObjectAdapter(m_FileTarget);
            var ipiInstanceType = fileTargetAdapter.CoreContext.Meta.GetObjectType(IpiInstance.TypeId);
            // Mirrors InitIpiTypes for IpiInstance objects; each call creates new dictionaries,
            // replacing any earlier index.
            var coreObjects = fileTargetAdapter.GetLinkObjectsOfType(TargetData.TargetItems, ipiInstanceType);
            m_IpiInstancesById = new PEDictionary<Guid, IpiInstanceProxy>(coreObjects.Count);
            m_IpiInstancesByName = new PEDictionary<string, IpiInstanceProxy>(coreObjects.Count);
            foreach (var coreObject in coreObjects)
            {
                var ipiInstance = IpiInstanceProxy.GetBusinessLogic(coreObject);
                m_IpiInstancesById.Add(ipiInstance.IpiInstanceId, ipiInstance);
                m_IpiInstancesByName.Add(ipiInstance.Name, ipiInstance);
            }
        }

        protected override IDlc OnRequestNewInstance()
        {
            return new IpiFileAccessService();
        }

        private ICorePersistence GetCorePersistence()
        {
            // A null result from the DLC manager becomes an IpiException, so post-attach stops
            // before any query is attempted.
            var corePersistence = (ICorePersistence)WorkingContext.DlcManager.Load("Siemens.Automation.ObjectFrame.CorePersistence", true); 
            if (corePersistence == null)
            {
                throw new IpiException("The DLC \"IpiFileAccessService\" can not get the CorePersistence via CommonServices.ProjectManager.");
            }

            return corePersistence;
        }

        private ICoreObject GetFileTarget()
        {
            IQueryExpression query = CreateQueryForFileTarget();
            using (var fileTargets = m_CorePersistence.ProjectContext.GetCoreObjectCollection(query, CollectionFlag.Default))
            {
                // A null collection, zero matches or several matches all raise IpiException,
                // because each file must hold exactly one TargetData object.
                if (fileTargets == null || fileTargets.Count != 1)
                {
                    throw new IpiException("There is exactly one \"Automation.CommonServices.IPI.File.Model.TargetData\" instance expected to exist in an IPI file.");
                }

                // The element is read before the using block disposes the collection.
                return fileTargets[0];
            }
        }

        private IQueryExpression CreateQueryForFileTarget()
        {
            // TargetData is named by its full CLR type name, taken from
            // typeof(TargetData).FullName, inside the DERIVED clause of the query text.
            string query = string.Format("SELECT o.OBJECTS FROM DERIVED({0}) o ", typeof(TargetData).FullName);
            return m_CorePersistence.CreateQuery(query);
        }
    }
}

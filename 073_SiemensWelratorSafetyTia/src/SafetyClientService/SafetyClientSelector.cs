/*
 * Collects safety clients from two sources and picks the first one that claims a given CPU as in
 * its domain. External clients are loaded lazily from the DLC manager, filtered by the interface
 * ids passed to the constructor, and then cached. Additional clients are added in process through
 * RegisterAdditional. Lookups search the external set alone, the additional set alone, or both
 * with external clients first, so an external client wins over an additional one that claims the
 * same CPU.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;

namespace Siemens.Welrator.Safety.Tia.SafetyClientService
{
    internal class SafetyClientSelector<TSafetyClient> : ISafetyClientSelector<TSafetyClient>
        where TSafetyClient : class, ISafetyCpuClassifier
    {
        private readonly ICollection<TSafetyClient> m_AdditionalSafetyClients;
        private readonly IDlcManager m_DlcManager;
        private readonly string[] m_PossibleInterfaceIds;
        /// <summary>
        /// Null until the first load finishes, then holds the cached external clients. Nothing
        /// assigns it again, so the DLC manager is queried at most once per selector after a
        /// successful load.
        /// </summary>
        private ICollection<TSafetyClient> m_AllExternalSafetyClients;

        public SafetyClientSelector(IDlcManager dlcManager, string[] possibleInterfaceIds)
        {
            if (dlcManager == null)
            {
                throw new ArgumentNullException(nameof(dlcManager));
            }

            if (possibleInterfaceIds == null)
            {
                throw new ArgumentNullException(nameof(possibleInterfaceIds));
            }

            m_DlcManager = dlcManager;
            m_PossibleInterfaceIds = possibleInterfaceIds;
            m_AdditionalSafetyClients = new Collection<TSafetyClient>();
        }

        /// <summary>
        /// The cast check below throws before this field is assigned, so a failed load is retried
        /// on the next call.
        /// </summary>
        private IEnumerable<TSafetyClient> GetAllExternalSafetyClients()
        {
            if (m_AllExternalSafetyClients == null)
            {
                // The list is assigned only after loading, so if a cast below throws, later calls
                // load again.
                var externalSafetyClients = new List<TSafetyClient>();
                DlcLoadFilter dlcLoadFilter = new DlcLoadFilter
                {
                    InterfaceIds = m_PossibleInterfaceIds
                };
                //Load all safety clients
                var safetyClients = m_DlcManager.Load(dlcLoadFilter);
                // A null result from Load is cached as an empty list, so a selector with no
                // external clients does not query again.
                if (safetyClients != null)
                {
                    foreach (var safetyClient in safetyClients)
                    {
                        // A loaded object that does not implement TSafetyClient aborts the whole
                        // load instead of being skipped.
                        if (!(safetyClient is TSafetyClient client))
                        {
                            throw new InvalidOperationException($"Cannot cast {safetyClient.GetType()} to {typeof(TSafetyClient)}");
                        }

                        externalSafetyClients.Add(client);
                    }
                }

                m_AllExternalSafetyClients = externalSafetyClients;
            }

            return m_AllExternalSafetyClients;
        }

        public bool TryGetAdditionalSafetyClientWhichIsInDomain(ICoreObject cpu, out TSafetyClient safetyClient)
        {
            safetyClient = m_AdditionalSafetyClients.FirstOrDefault(t => t.IsInDomain(cpu));
            return safetyClient != null;
        }

        /// <summary>
        /// Returns a new list on each call, with external clients first and then additional ones in
        /// registration order. This order decides which client TryGetSafetyClientWhichIsInDomain
        /// returns when several claim the same CPU.
        /// </summary>
        public ICollection<TSafetyClient> GetAllSafetyClients()
        {
            var allSafetyClients = new List<TSafetyClient>();
            allSafetyClients.AddRange(GetAllExternalSafetyClients());
            allSafetyClients.AddRange(m_AdditionalSafetyClients);
            return allSafetyClients;
        }

        public void RegisterAdditional(TSafetyClient safetyClient)
        {
            if (safetyClient == null)
            {
                throw new ArgumentNullException(nameof(safetyClient));
            }
            // Duplicates are not checked, so registering the same client twice adds it twice.
            m_AdditionalSafetyClients.Add(safetyClient);
        }

        public bool TryGetSafetyClientWhichIsInDomain(ICoreObject cpu, out TSafetyClient safetyClient)
        {
            safetyClient = GetAllSafetyClients().FirstOrDefault(t => t.IsInDomain(cpu));
            return safetyClient != null;
        }

        public bool TryGetExternalSafetyClientWhichIsInDomain(ICoreObject cpu, out TSafetyClient safetyClient)
        {
            safetyClient = GetAllExternalSafetyClients().FirstOrDefault(t => t.IsInDomain(cpu));
            return safetyClient != null;
        }
    }
}

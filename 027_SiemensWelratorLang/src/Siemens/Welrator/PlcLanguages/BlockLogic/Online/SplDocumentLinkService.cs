/*
 * Creates and removes links between an offline SplDocument and its online counterpart. Each
 * document's Id is resolved to an ICoreObject handle through the handle service for its side, and
 * the pair of handles is passed to the online service. AddOffline2OnlineLink stores the resolved
 * handles in two caches, one per side, keyed by document Id. RemoveOffline2OnlineLink takes a
 * handle from its cache when present and removes that entry, and otherwise asks the handle service
 * again. Both methods reject null documents and throw InvalidOperationException before calling the
 * online service when either handle is missing.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Documents.DOLExternal.DocumentService.Handles;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Handles;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal class SplDocumentLinkService : IOfflineOnlineMatchService<SplDocument, SplDocument>
    {
        /// <summary>
        /// Receives only the pairs of resolved handles to link or unlink; in this class the
        /// SplDocument objects themselves are not passed to it.
        /// </summary>
        private readonly ISplOnlineService m_OnlineService;

        /// <summary>
        /// Service, with which one can retrieve a document handle by referring to the document ID (<see cref="SplDocumentId"/>).
        /// </summary>
        private readonly ISplDocumentHandleService m_OnlineDocumentHandleService;

        /// <summary>
        /// Offline intance of <seealso cref="ISplDocumentHandleService"/>.
        /// </summary>
        private readonly ISplDocumentHandleService m_OfflineDocumentHandleService;

        /// <summary>
        /// Cache table for offline document handles.
        /// </summary>
        private readonly IDictionary<SplDocumentId, ICoreObject> m_OfflineCache = new Dictionary<SplDocumentId, ICoreObject>();

        /// <summary>
        /// Cache table for online document handles.
        /// </summary>
        private readonly IDictionary<SplDocumentId, ICoreObject> m_OnlineCache = new Dictionary<SplDocumentId, ICoreObject>();

        /// <summary>
        /// INIT
        /// </summary>
        public SplDocumentLinkService(
                        ISplOnlineService onlineService,
            ISplDocumentHandleService onlineDocumentHandleService,
            ISplDocumentHandleService offlineDocumentHandleService)
        {
            // All three services are required at construction, so the methods below can use them
            // without null checks.
            this.m_OnlineService = onlineService ?? throw new ArgumentNullException(nameof(onlineService));
            this.m_OnlineDocumentHandleService = onlineDocumentHandleService ?? throw new ArgumentNullException(nameof(onlineDocumentHandleService));
            this.m_OfflineDocumentHandleService = offlineDocumentHandleService ?? throw new ArgumentNullException(nameof(offlineDocumentHandleService));
        }

        public void AddOffline2OnlineLink(SplDocument offline, SplDocument online)
        {
            if (offline == null)
            {
                throw new ArgumentNullException(nameof(offline));
            }

            if (online == null)
            {
                throw new ArgumentNullException(nameof(online));
            }

            // Both handles are resolved before either cache is written, so a missing handle on one
            // side leaves both caches unchanged.
            ICoreObject offlineHandle = this.m_OfflineDocumentHandleService.TryGetDocumentHandle(offline.Id);
            ICoreObject onlineHandle = this.m_OnlineDocumentHandleService.TryGetDocumentHandle(online.Id);

            if (offlineHandle == null || onlineHandle == null)
            {
                throw new InvalidOperationException("DocumentHandle is unavailable");
            }

            // Assigning through the indexer overwrites an existing entry, so adding a link for the
            // same Id twice keeps only the latest handle. The caches are filled before the online
            // service call, so the entries remain even if that call throws.
            this.m_OfflineCache[offline.Id] = offlineHandle;
            this.m_OnlineCache[online.Id] = onlineHandle;
            this.m_OnlineService.AddOffline2OnlineLink(offlineHandle, onlineHandle);
        }

        public void RemoveOffline2OnlineLink(SplDocument offline, SplDocument online)
        {
            if (offline == null)
            {
                throw new ArgumentNullException(nameof(offline));
            }

            if (online == null)
            {
                throw new ArgumentNullException(nameof(online));
            }

            // A cached handle is used and its entry dropped at once, so a second removal for the
            // same Id falls back to a fresh lookup through the handle service.
            if (!this.m_OfflineCache.TryGetValue(offline.Id, out ICoreObject offlineHandle))
            {
                offlineHandle = this.m_OfflineDocumentHandleService.TryGetDocumentHandle(offline.Id);
            }
            else
            {
                this.m_OfflineCache.Remove(offline.Id);
            }

            // The online side follows the same rule as the offline side: use the cached handle and
            // drop its entry, or else look the handle up again.
            if (!this.m_OnlineCache.TryGetValue(online.Id, out ICoreObject onlineHandle))
            {
                onlineHandle = this.m_OnlineDocumentHandleService.TryGetDocumentHandle(online.Id);
            }
            else
            {
                this.m_OnlineCache.Remove(online.Id);
            }

            // By this point any cache entries for these Ids are already removed, even when the
            // exception below is thrown.
            if (offlineHandle == null || onlineHandle == null)
            {
                throw new InvalidOperationException("DocumentHandle is unavailable");
            }

            this.m_OnlineService.RemoveOffline2OnlineLink(offlineHandle, onlineHandle);
        }
    }
}

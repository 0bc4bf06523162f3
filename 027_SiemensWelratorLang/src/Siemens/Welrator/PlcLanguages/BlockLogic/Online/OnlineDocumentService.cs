/*
 * Hands out one document cache per online target object and builds each cache on first request
 * through the injected factory. A cache stays in the map until the target's deleted event fires or
 * ClearTargetCache runs. Either path unsubscribes from that event and disposes any cache that
 * implements IDisposable. CleanupOnlineObjects deletes the target's path-forward documents through
 * a document service resolved from the target's working context. OnlineDocumentServiceDlc builds
 * this service with its default factories and forwards every call to it.
 */
#pragma warning disable
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Events;
using Siemens.Welrator.Common;
using Siemens.Welrator.Common.Toolbox;
using Siemens.Welrator.Common.Toolbox.DlcServices;
using Siemens.Welrator.Lang.Documents.DOLInternal.DocumentService;
using Siemens.Welrator.Lang.Documents.DOLInternal.TIA.DocumentService.Scope;
using Siemens.Welrator.Lang.Loader.PlcContent.DOLInternal;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online
{
    internal class OnlineDocumentService : IOnlineDocumentService
    {
        private readonly IOnlinePlusTargetDocumentCacheFactory m_DocumentCacheFactory;
        /// <summary>
        /// Keys use the dictionary's default comparer. Each key added here has exactly one
        /// deleted-event subscription.
        /// </summary>
        private readonly Dictionary<ICoreObject, IOnlinePlusTargetDocumentCache> m_AllTargetCaches = new Dictionary<ICoreObject, IOnlinePlusTargetDocumentCache>();

        public OnlineDocumentService(IOnlinePlusTargetDocumentCacheFactory documentCacheFactory)
        {
            m_DocumentCacheFactory = documentCacheFactory ?? throw new ArgumentNullException(nameof(documentCacheFactory));
        }

        public void CleanupOnlineObjects(ICoreObject onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException();
            }

            try
            {
                var workingContext = onlineTarget.GetWorkingContext();
                var dlcResolver = workingContext.DlcResolver;
                var splDocumentServiceFactory =
                    dlcResolver.Get<Lang.Documents.DOLInternal.TIA.DocumentService.ISplDocumentServiceTiaFactory>();
                // The scope covers all units in the target, but only documents of type
                // PathForward.
                var documentService = splDocumentServiceFactory.Create(
                    SplDocumentScope.AllUnitsInTarget(onlineTarget, SplDocumentType.PathForward));
                // The documents are copied into a list first, so the loop does not enumerate the
                // service's own result while documents are being deleted.
                var documents = new List<Lang.Documents.DOLInternal.DocumentService.SplDocument>(documentService.GetDocuments());
                foreach (var document in documents)
                {
                    documentService.DeleteDocument(document.Id);
                }
            }
            catch (Automation.Basics.DlcManagerInitException)
            {
                //We don't add the dlc cleanup to the online tests, it isn't CI relevant, so in this case just don't clean up if we can't create the DLCManager
            }
        }

        public IOnlinePlusTargetDocumentCache GetOnlineTargetDocumentCache(ICoreObject onlineTarget)
        {
            if (onlineTarget == null)
            {
                throw new ArgumentNullException(nameof(onlineTarget));
            }

            // A target that is being deleted or is already deleted gets null, and no cache is
            // created or subscribed for it.
            if (onlineTarget.IsDeleting || onlineTarget.IsDeleted)
            {
                return null;
            }

            if (!m_AllTargetCaches.TryGetValue(onlineTarget, out var documentCache))
            {
                documentCache = m_DocumentCacheFactory.Create(onlineTarget);
                // A null result from the factory is not stored, so the next call for the same
                // target asks the factory again.
                if (documentCache != null)
                {
                    m_AllTargetCaches.Add(onlineTarget, documentCache);
                    // The subscription happens only when an entry is added, so repeated calls
                    // never subscribe twice.
                    RegisterTargetDeleted(onlineTarget);
                }
            }

            return documentCache;
        }

        public void ClearTargetCache()
        {
            // Each key is unsubscribed first, so a later delete of that target no longer touches
            // this service.
            foreach (var cache in m_AllTargetCaches)
            {
                UnregisterTargetDeleted(cache.Key);

                (cache.Value as IDisposable)?.Dispose();
            }

            // The map is cleared only after the loop, because removing entries while enumerating
            // it would throw.
            m_AllTargetCaches.Clear();
        }

        private void RegisterTargetDeleted(ICoreObject target)
        {
            if (target is ICoreObjectEvents coreTargetObjectEvents)
            {
                coreTargetObjectEvents.ObjectDeletedEvent += OnTargetObjectDeletedEvent;
            }
        }

        private void OnTargetObjectDeletedEvent(object sender, CoreObjectEventArgs e)
        {
            // Unsubscribing before removal means this handler runs at most once per cached target.
            UnregisterTargetDeleted(e.Object);

            // An event for an object that has no cache only unsubscribes.
            if (m_AllTargetCaches.TryGetValue(e.Object, out var deletedObject))
            {
                (deletedObject as IDisposable)?.Dispose();

                m_AllTargetCaches.Remove(e.Object);
            }
        }

        private void UnregisterTargetDeleted(ICoreObject target)
        {
            if (target is ICoreObjectEvents coreTargetObjectEvents)
            {
                coreTargetObjectEvents.ObjectDeletedEvent -= OnTargetObjectDeletedEvent;
            }
        }
    }

    internal class OnlineDocumentServiceDlc : IOnlineDocumentService, IDisposable
    {
        private static IOnlineDocumentService CreateOnlineDocumentService()
        {
            var onlineTargetCacheFactory =
                new Lang.Online.Adapters.SwControllerTargetFactory();
            var matchServiceFactory =
                new Lang.Online.Matching.MatchServiceFactory();
            var documentCacheFactory =
                new OnlinePlusTargetDocumentCacheFactory(onlineTargetCacheFactory, matchServiceFactory);
            return new OnlineDocumentService(documentCacheFactory);

        }

        /// <summary>
        /// The default instance is built when the object is created. Setting this property replaces
        /// the service that every call below forwards to.
        /// </summary>
        internal IOnlineDocumentService OnlineDocumentService { get; set; } = CreateOnlineDocumentService();

        public IOnlinePlusTargetDocumentCache GetOnlineTargetDocumentCache(ICoreObject onlineTarget)
        {
            return OnlineDocumentService.GetOnlineTargetDocumentCache(onlineTarget);
        }

        public void CleanupOnlineObjects(ICoreObject onlineTarget)
        { 
            OnlineDocumentService.CleanupOnlineObjects(onlineTarget);
        }

        public void ClearTargetCache()
        {
            OnlineDocumentService.ClearTargetCache();
        }

        public void Dispose()
        {
            // Disposing only clears the forwarded service's caches. The service itself remains
            // usable afterwards.
            ClearTargetCache();
        }
    }
}

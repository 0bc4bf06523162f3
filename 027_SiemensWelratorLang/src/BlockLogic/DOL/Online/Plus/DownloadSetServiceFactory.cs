/*
 * Hands out one DownloadSetService per target object and caches it between Attach and Detach.
 * Attach creates the cache; GetOrCreateDownloadSetService checks the target and either returns the
 * cached service or builds one over a new DownloadSetStore with change tracking switched on.
 * Detach switches tracking off for every cached service before emptying the cache, so a later
 * request builds a fresh service.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox;

namespace Siemens.Welrator.Lang.BlockLogic.DOL.Online.Plus
{
    internal class DownloadSetServiceFactory : DlcBase, IDownloadSetServiceFactory
    {
        #region Private Data Members

        /// <summary>
        /// Keyed by the object passed to GetOrCreateDownloadSetService; it is created in Attach, so
        /// lookups must come after Attach.
        /// </summary>
        private IDictionary<ICoreObject, DownloadSetService> m_DownloadSetServiceCache; 

        #endregion

        #region Protected Methods

        protected override void Attach()
        {
            m_DownloadSetServiceCache = new Dictionary<ICoreObject, DownloadSetService>();
            base.Attach();
        }

        protected override void Detach()
        {
            // Deactivating releases each service's store subscription before the services are
            // dropped from the cache.
            foreach (IDownloadSetEvent downloadSetService in m_DownloadSetServiceCache.Values)
            {
                downloadSetService.DeactivateInternalUpdate();
            }

            m_DownloadSetServiceCache.Clear();
        }
        #endregion

        #region Public Methods

        public IDownloadSetService GetOrCreateDownloadSetService(ICoreObject offlineTarget)
        {
            if (offlineTarget == null)
            {
                // ReSharper disable once NotResolvedInText
                throw new ArgumentNullException("offlineTarget");
            }

            // Only objects in project scope are accepted; anything else raises
            // InvalidCastException.
            if (!((IIecplWorkingContextScopeFacade)IecplUtilitiesFacade.Instance).IsScopeProject(offlineTarget))
            {
                throw new InvalidCastException("target is not offline");
            }

            if (m_DownloadSetServiceCache.TryGetValue(offlineTarget, out var downloadSetService))
            {
                return downloadSetService;
            }
            downloadSetService = CreateDownloadSetServiceAndRegisterEvent(offlineTarget);
            m_DownloadSetServiceCache.Add(offlineTarget, downloadSetService);
            return downloadSetService;
        }

        #endregion

        #region Private Methods

        /// <summary>
        /// Tracking is switched on before the service is cached, so every cached service reloads
        /// when its stored log changes.
        /// </summary>
        private DownloadSetService CreateDownloadSetServiceAndRegisterEvent(ICoreObject offlineTarget)
        {
            IDownloadSetStore downloadSetStore = new DownloadSetStore(offlineTarget);

            var downloadSetService = new DownloadSetService(downloadSetStore);
            ((IDownloadSetEvent) downloadSetService).ActivateInternalUpdate();
            return downloadSetService;
        }

        #endregion
    }
}

/*
 * Resolves one DLC, identified by a service id, in a working context, and caches it unless its
 * metadata marks it as instance mode. The presence check and id come from an IDlcStorageInfo. The
 * load behavior and registration options come from an IDlcStorageSetup, whose
 * ParametersChangedEvent clears the cache. A cached DLC is also dropped when its own working
 * context raises its closed event, so the next resolve loads it again.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    internal class DlcStorage : StorageBase, IDlcStorage
    {
        public IDlcRegistrationOptions DlcRegistrationOptions
        {
            get
            {
                CheckForDisposed();

                // With StorageFactory this is the DlcStorageSetup itself; a setup that is not also
                // IDlcRegistrationOptions gives null.
                return m_DlcStorageSetup as IDlcRegistrationOptions;
            }
        }

        public DlcStorage(IWorkingContext workingContext, IDlcStorageInfo dlcStorageInfo,
            IDlcStorageSetup dlcStorageSetup)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (dlcStorageInfo == null)
            {
                throw new ArgumentNullException(nameof(dlcStorageInfo));
            }

            if (dlcStorageSetup == null)
            {
                throw new ArgumentNullException(nameof(dlcStorageSetup));
            }

            m_WorkingContext = workingContext;
            m_DlcStorageInfo = dlcStorageInfo;
            m_DlcStorageSetup = dlcStorageSetup;
            m_DlcStorageSetup.ParametersChangedEvent += DlcStorageSetupParametersChangedEvent;
        }

        /// <inheritdoc cref="IDlcStorage.CheckServiceId"/>
        public void CheckServiceId(string serviceId)
        {
            // string.Equals is ordinal and case-sensitive, so ids that differ only in case
            // conflict; reading ServiceId also fetches the metadata on first use.
            if (!m_DlcStorageInfo.ServiceId.Equals(serviceId))
            {
                throw new InvalidOperationException(
                    $"Dlc with different service id already registered. {serviceId} != {m_DlcStorageInfo.ServiceId}");
            }
        }

        #region HelperMethods
        protected override void OnDispose()
        {
            // Unsubscribing must happen before the fields are cleared; the cached DLC itself is
            // only dropped, not disposed.
            UnregisterWorkingContextAndDelete();
            m_DlcStorageSetup.ParametersChangedEvent -= DlcStorageSetupParametersChangedEvent;
            m_DlcStorageSetup = null;

            m_WorkingContext = null;

            if (m_DlcStorageInfo != null)
            {
                m_DlcStorageInfo.Dispose();
                m_DlcStorageInfo = null;
            }
        }

        protected override IStorage CloneStorageInternal(IServiceContainer serviceContainer,
            IStorageFactory storageFactory)
        {
            // The clone targets the other container's working context with the same id and the
            // same behavior object; the cache is not copied, so the clone loads its own DLC.
            return storageFactory.CreateDlcStorage(serviceContainer.WorkingContext,
                m_DlcStorageInfo.ServiceId, m_DlcStorageSetup.DlcStorageBehavior);
        }

        /// <inheritdoc cref="StorageBase.GetResolvedObjectInternal"/>
        protected override object GetResolvedObjectInternal()
        {
            CheckForDisposed();

            var dlc = m_DlcBuffer;
            // Instance-mode DLCs are loaded again on every resolve; others are loaded only when
            // nothing is cached.
            if (LoadingNeeded(dlc))
            {
                dlc = LoadDlc();
            }

            return dlc;
        }

        private IDlc LoadDlc()
        {
            IDlc dlc = null;
            var serviceId = m_DlcStorageInfo.ServiceId;
            // Drops any previous cache and subscription before loading, so a reload never leaves a
            // handler on an old context.
            UnregisterWorkingContextAndDelete();

            if (m_DlcStorageInfo.IsPresent)
            {
                dlc = m_WorkingContext.DlcManager.Load(serviceId, true);
            }

            // A missing service gives null only when the behavior allows it; nothing is cached
            // then, so each later resolve tries again.
            if (dlc == null && !m_DlcStorageSetup.DlcStorageBehavior.ServiceNotPresentAllowed)
            {
                throw new InvalidOperationException($"Cannot load dlc: {serviceId}");
            }
            RegisterWorkingContext(dlc);

            return dlc;
        }

        private void OnWorkingContextClosedEvent(object sender, EventArgs eventArgs)
        {
            UnregisterWorkingContextAndDelete();
        }

        private void RegisterWorkingContext(IDlc dlc)
        {
            // Only a non-instance DLC is cached and watched; for instance mode both fields stay
            // null.
            if (dlc != null && !m_DlcStorageInfo.IsInstance)
            {
                m_DlcWorkingContext = dlc.WorkingContext;
                m_DlcWorkingContext.WorkingContextClosedEvent += OnWorkingContextClosedEvent;
                m_DlcBuffer = dlc;
            }
        }

        private void UnregisterWorkingContextAndDelete()
        {
            if (m_DlcWorkingContext != null)
            {
                m_DlcWorkingContext.WorkingContextClosedEvent -= OnWorkingContextClosedEvent;
            }

            m_DlcBuffer = null;
            m_DlcWorkingContext = null;
        }

        private bool LoadingNeeded(IDlc dlc)
        {
            return dlc == null || m_DlcStorageInfo.IsInstance;
        }

        private void DlcStorageSetupParametersChangedEvent(object sender, EventArgs e)
        {
            m_DlcBuffer = null;
        }
        #endregion HelperMethods

        private IWorkingContext m_WorkingContext;

        private IDlc m_DlcBuffer;
        private IWorkingContext m_DlcWorkingContext;
        private IDlcStorageSetup m_DlcStorageSetup;
        private IDlcStorageInfo m_DlcStorageInfo;
    }
}

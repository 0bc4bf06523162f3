/*
 * Answers presence, instance mode and id for one DLC service, fetching its metadata from the DLC
 * manager lazily on the first property read. A null metadata result is not kept, so every later
 * read asks the manager again until the service appears; once found, the metadata is kept.
 */
using System;
using Siemens.Automation.Basics;

namespace Siemens.Welrator.Safety.Interface.ServiceContainer.Storages
{
    internal class DlcStorageInfo : IDlcStorageInfo
    {
        /// <inheritdoc cref="IDlcStorageInfo.IsInstance"/>
        public bool IsInstance
        {
            get
            {
                if (!IsPresent)
                {
                    return false;
                }
                
                // IsPresent runs first, so this read also performs the lookup and the disposal
                // check.
                return m_DlcMetaInfo.Mode == DlcMode.Instance;
            }
        }

        /// <inheritdoc cref="IDlcStorageInfo.IsPresent"/>
        public bool IsPresent
        {
            get
            {
                CheckForDisposed();
                Init();

                return m_DlcMetaInfo != null;
            }
        }

        /// <inheritdoc cref="IDlcStorageInfo.ServiceId"/>
        public string ServiceId
        {
            get
            {
                CheckForDisposed();
                Init();

                return m_ServiceId;
            }
        }

        /// <summary>
        /// Only the working context's DLC manager is kept, not the context itself; an empty id is
        /// also rejected with ArgumentNullException.
        /// </summary>
        public DlcStorageInfo(IWorkingContext workingContext, string serviceId)
        {
            if (workingContext == null)
            {
                throw new ArgumentNullException(nameof(workingContext));
            }

            if (string.IsNullOrEmpty(serviceId))
            {
                throw new ArgumentNullException(nameof(serviceId));
            }

            m_DlcManager = workingContext.DlcManager;
            m_ServiceId = serviceId;
        }

        #region IDisposable
        /// <inheritdoc cref="IDisposable.Dispose"/>
        public void Dispose()
        {
            // After Dispose every property throws ObjectDisposedException, including ServiceId,
            // although the id itself is still held.
            if (!m_Disposed)
            {
                m_DlcManager = null;
                m_Disposed = true;
            }
        }
        #endregion IDisposable

        #region HelperMethods
        private void CheckForDisposed()
        {
            if (m_Disposed)
            {
                throw new ObjectDisposedException(GetType().FullName);
            }
        }

        private void Init()
        {
            if (m_DlcMetaInfo == null)
            {
                m_DlcMetaInfo = m_DlcManager.GetMetaInfo(m_ServiceId);
            }
        }
        #endregion HelperMethods

        private bool m_Disposed;
        private IDlcManager m_DlcManager;
        private readonly string m_ServiceId;
        private IDlcMetaInfo m_DlcMetaInfo;
    }
}

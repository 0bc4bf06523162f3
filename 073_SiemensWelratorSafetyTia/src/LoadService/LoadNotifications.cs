/*
 * Base class that raises the failsafe load service events for derived managers. It keeps a
 * deduplicated list of active load connection ids; FireLoadServiceCanBeDisposed raises one dispose
 * event per id and then empties the list. The SAE close event fires only for targets the
 * classifier places in its domain, and load started fires only for ids the derived class accepts
 * through IsValidLoadId. Data-modified events carry the offline target, optionally extended with
 * lazily computed changed online data.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interfaces;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class LoadNotifications : IFLoadServiceNotifications
    {
        /// <summary>
        /// Filled by StoreLoadConnectionIdForDispose and emptied only by
        /// FireLoadServiceCanBeDisposed.
        /// </summary>
        private readonly IList<string> m_ActiveLoadConnections;
        protected IClassifier Classifier { get; }

        public event EventHandler<LoadStartedNotificationEventArgs> OnLoadStarted;
        public event EventHandler<LoadModifiedFailsafeDataEventArgs> FailsafeDataModified;
        public event EventHandler<OnLoadServiceCanBeDisposedEventArgs> OnLoadServiceCanBeDisposed;
        public event EventHandler<SaeCloseLoadEventArgs> OnSaeCloseLoadEventStarted;

        protected LoadNotifications(IClassifier classifier)
        {
            m_ActiveLoadConnections = new List<string>();
            Classifier = classifier;
        }

        protected void FireLoadEventToCloseSaeFor(ICoreObject offlineTarget)
        {
            if (Classifier.IsInDomain(offlineTarget) == ClassifierResult.InDomain)
            {
                OnSaeCloseLoadEventStarted?.Invoke(this, new SaeCloseLoadEventArgs(offlineTarget));
            }
        }

        protected void FireLoadServiceCanBeDisposed()
        {
            foreach (string loadConnectionId in m_ActiveLoadConnections)
            {
                OnLoadServiceCanBeDisposed?.Invoke(this, new OnLoadServiceCanBeDisposedEventArgs(loadConnectionId));
            }

            m_ActiveLoadConnections.Clear();
        }

        /// <summary>
        /// Duplicate ids are ignored, so each connection receives at most one dispose event per
        /// cycle.
        /// </summary>
        protected void StoreLoadConnectionIdForDispose(string loadConnectionId)
        {
            if (!m_ActiveLoadConnections.Contains(loadConnectionId))
            {
                m_ActiveLoadConnections.Add(loadConnectionId);
            }
        }

        protected void FireFailsafeDataModified(ILoadServiceData loadServiceData)
        {
            ICoreObject offlineTarget = loadServiceData.LoadConnection.OfflineTarget;
            FailsafeDataModified?.Invoke(this, new LoadModifiedFailsafeDataEventArgs(offlineTarget));
        }

        /// <summary>
        /// The online data is passed as a Lazy value, so it is only computed if a subscriber reads
        /// it.
        /// </summary>
        protected void FireFailsafeDataModified(ILoadServiceData loadServiceData, Lazy<OnlineService.ChangedOnlineData> changedOnlineData)
        {
            ICoreObject offlineTarget = loadServiceData.LoadConnection.OfflineTarget;
            FailsafeDataModified?.Invoke(this, new OnlineService.ExtendedLoadModifiedFailsafeDataEventArgs(offlineTarget, changedOnlineData));
        }

        protected void FireLoadStarted(int id)
        {
            if (IsValidLoadId(id))
            {
                OnLoadStarted?.Invoke(this, new LoadStartedNotificationEventArgs());
            }
        }

        protected abstract bool IsValidLoadId(int id);
    }
}

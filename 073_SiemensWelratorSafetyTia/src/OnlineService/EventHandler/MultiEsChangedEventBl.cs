/*
 * Keeps, for each offline object, a list of callbacks for multi-ES changes, and forwards change
 * events from the online connection to them. When a PE online state change reports OfflineInit,
 * the online object is mapped to its offline object, the go-online connection for it is fetched or
 * created, and a CpuGranularCallbackbroker is subscribed on that connection. The broker is wired
 * to the private dispatcher, which looks up the offline object and invokes its callbacks. Callers
 * subscribe with offline objects, while state changes arrive for online ones.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

namespace Siemens.Welrator.Safety.Tia.OnlineService.EventHandler
{
    internal class MultiEsChangedEventBl : EventProviderBlBase, IMultiEsChangedEventBl
    {
        #region fields

        internal static OnlineMultiEsSubscriptionStatus FatalErrorStatus => OnlineMultiEsSubscriptionStatus.GlobalError;

        private readonly IFOnlineDlc m_FOnlineDlc;
        private readonly IMultiEsChangeFeedbackProvider m_MultiEsChangeFeedbackProvide;
        private readonly ISynchronizeInvoke m_SynchronizeInvoke;
        private readonly IClassifier m_Classifier;
        /// <summary>
        /// Keyed by offline object. Each list holds no duplicate delegates, and unsubscribing
        /// removes a key once its list is empty, so a present key has at least one callback until
        /// Dispose clears the map.
        /// </summary>
        private readonly IDictionary<ICoreObject, ICollection<Action<OnlineValueChanged>>> m_CallbackDictionary;
        private bool m_IsDisposed;
        
        #endregion

        #region ctor, dispose
        public MultiEsChangedEventBl(IFailsafeObjectFactory failsafeObjectFactory, IFOnlineDlc fOnlineDlc, IMultiEsChangeFeedbackProvider multiEsChangeFeedbackProvide, ISynchronizeInvoke synchronizeInvoke, 
                                     IClassifier classifier)
                                     : base(failsafeObjectFactory)
        {
            m_FOnlineDlc = fOnlineDlc;
            m_MultiEsChangeFeedbackProvide = multiEsChangeFeedbackProvide;
            m_SynchronizeInvoke = synchronizeInvoke;
            m_Classifier = classifier;

            m_CallbackDictionary = new Dictionary<ICoreObject, ICollection<Action<OnlineValueChanged>>>();
            m_IsDisposed = false;           
        }

        #endregion

        #region public methods 

        /// <summary>
        /// Creates the list on the first subscription for a target. Adding a delegate that is
        /// already in the list does nothing, because Contains compares delegates by equality.
        /// </summary>
        public void SubscribeForMultiEsChange(ICoreObject offlineTarget, Action<OnlineValueChanged> callBack)
        {
            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }
            if (callBack == null)
            {
                throw new ArgumentNullException("callBack");
            }

            ICollection<Action<OnlineValueChanged>> callbacks;
            if (!m_CallbackDictionary.TryGetValue(offlineTarget, out callbacks))
            {
                callbacks = new List<Action<OnlineValueChanged>>();
                m_CallbackDictionary.Add(offlineTarget, callbacks);
            }
            if (!callbacks.Contains(callBack))
            {
                callbacks.Add(callBack);
            }
        }

        /// <summary>
        /// An unknown target or callback is ignored without error. Removing the last callback also
        /// drops the key, so the dispatcher finds no entry and skips that target.
        /// </summary>
        public void UnSubscribeMultiEsChangeEvent(ICoreObject offlineTarget, Action<OnlineValueChanged> callBack)
        {
            if (offlineTarget == null)
            {
                throw new ArgumentNullException("offlineTarget");
            }
            if (callBack == null)
            {
                throw new ArgumentNullException("callBack");
            }

            if (m_CallbackDictionary.ContainsKey(offlineTarget) && m_CallbackDictionary[offlineTarget].Contains(callBack))
            {
                m_CallbackDictionary[offlineTarget].Remove(callBack);

                if (m_CallbackDictionary[offlineTarget].Count == 0)
                {
                    m_CallbackDictionary.Remove(offlineTarget);
                }
            }
        }

        #endregion

        #region protected and private methods

        /// <summary>
        /// Responsible only if the offline object is outside the classifier's domain and the
        /// factory can build an IFCpu from it. The created IFCpu is discarded; only the success of
        /// TryCreate matters.
        /// </summary>
        protected override bool OnSpecificResponsiblity(ICoreObject onlineTarget)
        {
            ICoreObject offlineTarget = m_FOnlineDlc.GetOfflineObject(onlineTarget);
            IFCpu _;
            return m_Classifier.IsInDomain(offlineTarget) == ClassifierResult.NotInDomain &&
                   m_FailsafeObjectFactory.TryCreate(offlineTarget, out _);
        }

        /// <summary>
        /// Every other online state is ignored here.
        /// </summary>
        public override void HandlePeOnlineStateChanged(OnlineState onlineState, ICoreObject onlineTarget)
        {
            // OfflineInit is neccessary because on "GoOnlineFromHwCn" the online device is not yet established. 
            if (onlineState == OnlineState.OfflineInit)
            {
                RegisterForMultiEsChange(onlineTarget);
            }
        }

        public void Dispose()
        {
            Dispose(true);
            GC.SuppressFinalize(this);
        }

        #endregion

        #region helper methods
        
        /// <summary>
        /// Runs its body at most once, and only when disposing is true. Only the callback map is
        /// cleared; later events then find no entry and reach no callback.
        /// </summary>
        private void Dispose(bool disposing)
        {
            if (!this.m_IsDisposed && disposing)
            {
                m_CallbackDictionary.Clear();
                m_IsDisposed = true;
            }
        }

        private void RegisterForMultiEsChange(ICoreObject onlineTarget)
        {
            var offlineTarget = m_FOnlineDlc.GetOfflineObject(onlineTarget);
            // The as cast yields null for any other connection type, which leads to the exception
            // below.
            var connection = m_FOnlineDlc.GetOrCreateConnection(offlineTarget) as IGoOnlineConnection;

            if (connection == null)
            {
                throw new InvalidOperationException("RegisterForMultiEsChange can just be called for a IGoOnlineConnection");
            }

            // The broker receives the offline object together with the dispatcher, so events come
            // back keyed by the same offline object that subscribers use.
            ICpuGranularCallbackbroker cpuGranularCallbackbroker = new CpuGranularCallbackbroker(m_SynchronizeInvoke, offlineTarget, CallbackFromOmspToMultiEsBl, m_MultiEsChangeFeedbackProvide.ShowMessageCallback);

            connection.SubscribeMultiEsChangesFor(cpuGranularCallbackbroker);
        }

        /// <summary>
        /// Called through the broker. If no callbacks exist for the target, the event is dropped.
        /// </summary>
        private void CallbackFromOmspToMultiEsBl(ICoreObject offlineTarget, OnlineValueChanged onlineValueChanged)
        {
            ICollection<Action<OnlineValueChanged>> callbacks;
            if (m_CallbackDictionary.TryGetValue(offlineTarget, out callbacks))
            {
                // Callbacks run on a copy of the list, so a callback may subscribe or unsubscribe
                // for this same target while it runs.
                foreach (var callback in new List<Action<OnlineValueChanged>>(callbacks))
                {
                    callback(onlineValueChanged);
                }
            }
        }
        #endregion
    }
}

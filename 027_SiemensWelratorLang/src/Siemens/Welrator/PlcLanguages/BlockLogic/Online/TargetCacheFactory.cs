/*
 * Keeps one target cache per controller target and hands out its object provider, block service,
 * culture service or card content inquirer, creating the cache on first request. The cache kind
 * depends on the working context scope and on whether the target is classic or plus. Outside the
 * NUnitTest case, plus targets end in NotSupportedException. Each stored cache is registered for
 * online and tied to its target's deletion event. Deleting the target, replacing the cache or
 * pre-detaching the component unregisters and disposes the cache. Attach stores the context and
 * PostAttach loads the services that creation uses.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.CommonServices.Library.Interfaces;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.Lang.Online;
using Siemens.Welrator.Lang.Online.OnlineLogic;
using Siemens.Welrator.Lang.Online.DomainModel;
using Siemens.Welrator.Lang.Online.Impl;
using Siemens.Welrator.Lang.Online.Notifications;
using Siemens.Welrator.Lang.Online.RequiredServices;
using Siemens.Welrator.PlcLanguages.Online;
using Siemens.Welrator.PlcLanguages.Utilities;
using Siemens.Welrator.PlcLanguages.Utilities.Toolbox.Extensions;
using IOnlineService = Siemens.Welrator.Lang.Online.RequiredServices.IOnlineService;
using IConnectionService = Siemens.Welrator.Lang.Online.RequiredServices.IConnectionService;
using WorkingContextScope = Siemens.Welrator.Lang.Online.WorkingContextScope;

namespace Siemens.Welrator.PlcLanguages.BlockLogic.Online {
    internal class TargetCacheFactory : IDlc, IOnlineTargetLogicProvider {
        /// <summary>
        /// Maps each target to its cache. While an entry exists, its cache is registered for online
        /// and the target's TargetDeleted event is hooked.
        /// </summary>
        private Dictionary<ISwControllerTarget, TargetLogicTuple> m_targetLogicTuples;

        private IWorkingContext m_WorkingContext;
        private IOnlineService m_onlineService;
        private ISynchronizeContext m_syncContext;
        private IOnlineNotificationRegistryService m_notificationRegistryService;

        public TargetCacheFactory() {
            m_targetLogicTuples = new Dictionary<ISwControllerTarget, TargetLogicTuple>();
        }

        /// <summary>
        /// Resolved through the DLC manager on every access rather than kept in a field, so each
        /// register and unregister call loads the provider again.
        /// </summary>
        private ISplOnlineService SplOnlineService {
            get {
                IServiceProvider splOnlineServiceProvider = (IServiceProvider)m_WorkingContext.DlcManager.Load("Siemens.Welrator.Lang.Online.Adapters.OfferedServices.SplOnlineServiceProvider", true);
                return (ISplOnlineService)splOnlineServiceProvider.GetService(typeof(ISplOnlineService));
            }
        }

        /// <summary>
        /// Returns the stored tuple or creates one. A null result is not stored, so the next call
        /// tries to create it again.
        /// </summary>
        private TargetLogicTuple CreateOrGetTargetLogicTuple(ISwControllerTarget onlineTarget) {
            TargetLogicTuple logic;
            if (!m_targetLogicTuples.TryGetValue(onlineTarget, out logic)) {
                logic = CreateTargetLogicTuple(onlineTarget);
            }
            return logic;
        }

        private TargetLogicTuple CreateTargetLogicTuple(ISwControllerTarget onlineTarget) {
            TargetLogicTuple logic = CreateTargetLogicTupleInternal(onlineTarget);
            if (logic != null) {
                AddToDictionary(onlineTarget, logic);
            }

            return logic;
        }

        /// <summary>
        /// Scope checks run in a fixed order: online project, then life list, then card reader, and
        /// any other scope throws. In an online project under the NUnitTest application id, a test
        /// cache is built for any target type.
        /// </summary>
        private TargetLogicTuple CreateTargetLogicTupleInternal(ISwControllerTarget target) {
            if (WorkingContextScope.IsOnlineProject(m_WorkingContext)) {
                if ((string)m_WorkingContext.ApplicationId == "NUnitTest") {
                    return TargetLogicTuple.Create(new NUnitTargetCache(target, m_WorkingContext));
                }

                return CreateOnlineProjectTargetCache(target);
            }

            if (WorkingContextScope.IsLifeList(m_WorkingContext)) {
                return CreateLifelistTargetCache(target);
            }

            if (WorkingContextScope.IsCardReader(m_WorkingContext)) {
                return CreateCardReaderTargetCache(target);
            }

            throw new WorkingContextException("Unsupported working context scope : " + m_WorkingContext.Scope);
        }

        /// <summary>
        /// For a plus target, the offline counterpart is still looked up first, so a missing one
        /// raises ArgumentException before the NotSupportedException. A classic target is paired
        /// with its offline target, which is found through the online service loaded in PostAttach.
        /// </summary>
        private TargetLogicTuple CreateOnlineProjectTargetCache(ISwControllerTarget onlineTarget) {
            ISwControllerPlusTarget targetPlus = onlineTarget as ISwControllerPlusTarget;
            if (targetPlus != null) {
                ISwControllerPlusTarget offlineTarget = (ISwControllerPlusTarget)m_onlineService.FindOfflineTarget(onlineTarget);
                if (offlineTarget == null) {
                    throw new ArgumentException("Could not retrieve the offline-target from the online-target!");
                }

                throw new NotSupportedException("the plus controllers' online target cache is left out of the build with the import model it needs");
            }

            ISwControllerClassicTarget targetClassic = onlineTarget as ISwControllerClassicTarget;
            if (targetClassic != null) {
                ISwControllerClassicTarget offlineTarget = (ISwControllerClassicTarget)m_onlineService.FindOfflineTarget(onlineTarget);
                if (offlineTarget == null) {
                    throw new ArgumentException("Could not retrieve the offline-target from the online-target!");
                }

                return TargetLogicTuple.Create(new OnlineTargetCache(targetClassic, offlineTarget, m_WorkingContext));
            }

            throw new ArgumentException("targetCoreObj is neither a plus target nor a classic target!");
        }

        /// <summary>
        /// The connection service is loaded before the type test and passed to the EPROM cache. It
        /// is null if the loaded object is not an IConnectionService.
        /// </summary>
        private TargetLogicTuple CreateCardReaderTargetCache(ISwControllerTarget onlineTarget) {
            IConnectionService connectionService = m_WorkingContext.DlcManager.Load(typeof(IConnectionService).FullName) as IConnectionService;

            ISwControllerPlusTarget targetPlus = onlineTarget as ISwControllerPlusTarget;
            if (targetPlus != null) {
                throw new NotSupportedException("the plus controllers' memory card target cache is left out of the build with the import model it needs");
            }

            var targetClassic = onlineTarget as ISwControllerClassicTarget;
            if (targetClassic != null) {
                return TargetLogicTuple.Create(new EpromTargetCache(targetClassic, m_WorkingContext, connectionService));
            }

            throw new ArgumentException("targetCoreObj is neither a plus target nor a classic target!");
        }

        private TargetLogicTuple CreateLifelistTargetCache(ISwControllerTarget onlineTarget) {
            ISwControllerPlusTarget targetPlus = onlineTarget as ISwControllerPlusTarget;
            if (targetPlus != null) {
                throw new NotSupportedException("the plus controllers' accessible-devices target cache is left out of the build with the import model it needs");
            }

            var targetClassic = onlineTarget as ISwControllerClassicTarget;
            if (targetClassic != null) {
                return TargetLogicTuple.Create(new LifelistTargetCache(targetClassic, m_WorkingContext));
            }

            throw new ArgumentException("targetCoreObj is neither a plus target nor a classic target!");
        }

        /// <summary>
        /// DisposeEntry removes this handler again, so the event link lasts exactly as long as the
        /// entry.
        /// </summary>
        private void RegisterTargetDeleted(ISwControllerTarget target) {
            target.TargetDeleted += OnTargetObjectDeletedEvent;
        }

        private void OnTargetObjectDeletedEvent(ISwControllerTarget target) {
            RemoveFromDictionary(target);
        }

        /// <summary>
        /// Dictionary.Add throws on a key that is already present. Callers therefore check first
        /// (CreateOrGetTargetLogicTuple) or remove first (SetTargetCacheForTarget).
        /// </summary>
        private void AddToDictionary(ISwControllerTarget target, TargetLogicTuple tuple) {
            m_targetLogicTuples.Add(target, tuple);
            SplOnlineService.RegisterForOnline(tuple.TargetCache);
            RegisterTargetDeleted(target);
        }

        /// <summary>
        /// For a target with no entry, tuple stays null, so DisposeEntry only unhooks the deletion
        /// event.
        /// </summary>
        private void RemoveFromDictionary(ISwControllerTarget target) {
            TargetLogicTuple tuple;
            if (m_targetLogicTuples.TryGetValue(target, out tuple)) {
                m_targetLogicTuples.Remove(target);
            }

            DisposeEntry(target, tuple);
        }

        /// <summary>
        /// Shared by removal and PreDetach. The unconditional unhook and the null check let it run
        /// for a target that has no cache.
        /// </summary>
        private void DisposeEntry(ISwControllerTarget target, TargetLogicTuple tuple) {
            target.TargetDeleted -= OnTargetObjectDeletedEvent;

            if (tuple != null) {
                //if there is a target-cache, unregister it
                SplOnlineService.UnregisterForOnline(tuple.TargetCache);
                tuple.Dispose();
            }
        }

        #region IDlc implementation

        /// <summary>
        /// Only stores the context. Cache creation relies on the services that PostAttach loads
        /// afterwards.
        /// </summary>
        bool IDlc.Attach(IWorkingContext workingContext) {
            if (workingContext == null) {
                throw new ArgumentNullException("workingContext", "The parameter must not be null!");
            }

            m_WorkingContext = workingContext;

            return true;
        }

        PreDetachResults IDlc.CanUnload {
            get { return PreDetachResults.Undecided; }
        }

        string IDlc.ClassName {
            get { return GetType().Name; }
        }

        IDlc IDlc.Clone(IWorkingContext workingContext) {
            throw new NotSupportedException();
        }

        /// <summary>
        /// After this the map is null, so any later lookup or create call on this instance throws.
        /// </summary>
        void IDlc.Detach() {
            m_targetLogicTuples.Clear();
            m_targetLogicTuples = null;

            m_onlineService = null;
            m_syncContext = null;
            m_notificationRegistryService = null;
        }

        /// <summary>
        /// Each service is resolved from a name string, and a loaded object of the wrong type
        /// becomes null through the as cast. The online service loaded here is what online-project
        /// creation uses to find offline targets.
        /// </summary>
        void IDlc.PostAttach() {
            IRequiredServiceProvider requiredServiceProvider = m_WorkingContext.DlcManager.Load($"{typeof(IRequiredServiceProvider).Namespace}.{nameof(IRequiredServiceProvider)}") as IRequiredServiceProvider;
            m_onlineService = requiredServiceProvider.LoadOnlineService(m_WorkingContext);
            m_syncContext = m_WorkingContext.DlcManager.Load($"{typeof(ISynchronizeContext).Namespace}.ThreadSynchronizerContext") as ISynchronizeContext;
            m_notificationRegistryService = m_WorkingContext.DlcManager.Load(
                    $"{typeof(IOnlineNotificationRegistryService).Namespace}.INotificationService") as IOnlineNotificationRegistryService;
        }

        /// <summary>
        /// Disposes every cache and unhooks every deletion event, but leaves the entries in the
        /// map. Detach empties it later.
        /// </summary>
        void IDlc.PreDetach() {
            //make sure all caches are disposed
            foreach (KeyValuePair<ISwControllerTarget, TargetLogicTuple> item in m_targetLogicTuples) {
                DisposeEntry(item.Key, item.Value);
            }
        }

        IWorkingContext IDlc.WorkingContext {
            get {
                return m_WorkingContext;
            }
        }

        #endregion

        #region IOnlineTargetLogicProvider implementation

        /// <summary>
        /// Creates the cache on demand. Because each tuple uses its cache as the object provider
        /// too, this method and the block and culture service methods all return the same cache
        /// object for a target.
        /// </summary>
        bool IOnlineTargetLogicProvider.TryCreateOrGetObjectProvider(ISwControllerTarget onlineTarget, out IOnlineTargetObjectProvider objectProvider) {
            TargetLogicTuple logic = CreateOrGetTargetLogicTuple(onlineTarget);

            objectProvider = logic?.ObjectProvider;
            return objectProvider != null;
        }

        /// <summary>
        /// Never creates anything: for a target that has no cache yet, it returns false with a null
        /// provider.
        /// </summary>
        bool IOnlineTargetLogicProvider.TryGetObjectProvider(ISwControllerTarget onlineTarget, out IOnlineTargetObjectProvider objectProvider) {
            TargetLogicTuple logic;
            if (m_targetLogicTuples.TryGetValue(onlineTarget, out logic)) {
                objectProvider = logic.ObjectProvider;
                return true;
            }

            objectProvider = null;
            return false;
        }

        bool IOnlineTargetLogicProvider.TryCreateOrGetBlockService(ISwControllerTarget onlineTarget, out IOnlineTargetBlockService blockService) {
            TargetLogicTuple logic = CreateOrGetTargetLogicTuple(onlineTarget);

            blockService = logic?.TargetCache;
            return blockService != null;
        }

        bool IOnlineTargetLogicProvider.TryCreateOrGetCultureService(ISwControllerTarget onlineTarget, out IOnlineTargetCultureService cultureService) {
            TargetLogicTuple logic = CreateOrGetTargetLogicTuple(onlineTarget);

            cultureService = logic?.TargetCache;
            return cultureService != null;
        }

        /// <summary>
        /// Only valid in card reader scope, where a newly created classic cache is an
        /// EpromTargetCache. The result is null when the stored cache does not implement
        /// ICardContentInquirer.
        /// </summary>
        ICardContentInquirer IOnlineTargetLogicProvider.GetOrCreateContentInquirer(ISwControllerTarget onlineTarget) {
            if (!WorkingContextScope.IsCardReader(m_WorkingContext)) {
                throw new WorkingContextException("Unsupported working context scope : " + m_WorkingContext.Scope);
            }

            TargetLogicTuple logic = CreateOrGetTargetLogicTuple(onlineTarget);
            if (logic == null) {
                return null;
            }
            return logic.TargetCache as ICardContentInquirer;
        }

        #endregion

        /// <summary>
        /// Installs a caller-supplied cache for a plus target. Any earlier cache for that target is
        /// first unregistered and disposed, which also keeps the following Add from meeting a
        /// duplicate key.
        /// </summary>
        internal void SetTargetCacheForTarget(ISwControllerPlusTarget onlineTarget, TargetCache targetCache) {
            //Teardown of old TargetCache, if an target cache was already created.
            RemoveFromDictionary(onlineTarget);
            AddToDictionary(onlineTarget, TargetLogicTuple.Create(targetCache));
        }

        /// <summary>
        /// Holds one cache under both roles, so disposing the tuple disposes the object provider as
        /// well.
        /// </summary>
        private class TargetLogicTuple : IDisposable {
            public TargetCache TargetCache { get; }
            public IOnlineTargetObjectProvider ObjectProvider { get; }

            private TargetLogicTuple(TargetCache targetCache, IOnlineTargetObjectProvider objectProvider) {
                TargetCache = targetCache;
                ObjectProvider = objectProvider;
            }

            /// <summary>
            /// The same object fills both properties, so for every tuple created here
            /// ObjectProvider and TargetCache are identical.
            /// </summary>
            public static TargetLogicTuple Create(TargetCache targetCache) {
                return new TargetLogicTuple(targetCache, targetCache);
            }

            public void Dispose() {
                TargetCache.Dispose();
            }
        }
    }
}

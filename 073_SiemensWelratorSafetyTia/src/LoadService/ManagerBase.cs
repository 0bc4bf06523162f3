/*
 * Shared base for failsafe load managers. It keeps the load handlers keyed by load id, builds the
 * load service data for a load, routes feedback to a handler's data and decides whether the
 * failsafe side is responsible for a load connection. Offline target data are cached per offline
 * target core object and reused across loads, with their caches reset on each reuse. The SPL
 * online extension handler is created on first access and then shared. A load id is valid only
 * while a handler is registered under it.
 */
using System.Collections.Generic;
using Siemens.Automation.CommonServices;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.Safety.Interface;
using Siemens.Welrator.Safety.Interface.FOM;
using Siemens.Welrator.Safety.Interface.InternalQuality.Annotations;
using Siemens.Welrator.Safety.Interfaces;
using Siemens.Welrator.Safety.Tia.LoadService.Factories;
using Siemens.Welrator.Safety.Tia.OnlineService.Connections;

namespace Siemens.Welrator.Safety.Tia.LoadService
{
    internal abstract class ManagerBase : LoadNotifications
    {
        #region Fields

        private readonly IFOnlineDlc m_FOnlineDlc;

        private ISPLOnlineExtensionHandler m_SplOnlineExtension;

        #endregion

        #region Properties

        protected ILoadServiceBLFactory LoadServiceBlFactory { get; }

        protected ILoadServiceHandlerFactory LoadServiceHandlerFactory { get; }

        /// <summary>
        /// Created through the factory on first read and reused by every later read.
        /// </summary>
        protected ISPLOnlineExtensionHandler SplOnlineExtension =>
            m_SplOnlineExtension ?? (m_SplOnlineExtension = LoadServiceBlFactory.CreateSPLOnlineExtensionHandler());

        internal IDictionary<int, IFailsafeLoadBase> LoadHandlers { get; [UsedImplicitly] private set; }

        /// <summary>
        /// Cache of offline target data keyed by the offline target core object. This class adds
        /// entries on first use and never removes them.
        /// </summary>
        protected readonly IDictionary<ICoreObject, ILoadServiceOfflineTargetData> m_LoadServiceOfflineTargetDatas;
        protected ILoadManagerFeedbackSupport FeedbackSupport { get; }

        #endregion

        #region Constructor
        protected ManagerBase(
            ILoadServiceBLFactory loadServiceBlFactory,
            ILoadServiceHandlerFactory handlerFactory,
            IClassifier classifier,
            IFOnlineDlc fOnlineDlc,
            ILoadManagerFeedbackSupport feedbackSupport)
            : base(classifier)
        {
            m_FOnlineDlc = fOnlineDlc;
            LoadServiceBlFactory = loadServiceBlFactory;
            LoadServiceHandlerFactory = handlerFactory;
            LoadHandlers = new Dictionary<int, IFailsafeLoadBase>();
            m_LoadServiceOfflineTargetDatas = new Dictionary<ICoreObject, ILoadServiceOfflineTargetData>();
            FeedbackSupport = feedbackSupport;
        }


        #endregion

        #region Methods
        protected override bool IsValidLoadId(int id)
        {
            return LoadHandlers.ContainsKey(id);
        }

        protected ILoadServiceData CreateLoadServiceData(
            ILoadServiceBLFactory loadServiceBlFactory,
            ICommand command,
            IMessagePathFactory messagePathFactory,
            ILoadMessageHeadline loadMessageHeadline,
            ILoadConnectionDecorator loadConnection,
            ILoadData loadData)
        {
            // Reading the two treated-as-equal values here creates the SPL extension handler if it
            // does not exist yet.
            IFLoadData fLoadData = loadServiceBlFactory.CreateFLoadData(
                loadData,
                SplOnlineExtension.BlocksIecplTreatedAsEqual,
                SplOnlineExtension.BlocksFTreatedAsEqual);

            return loadServiceBlFactory.CreateLoadServiceData(
                command,
                messagePathFactory,
                loadMessageHeadline,
                loadConnection,
                fLoadData,
                GetLoadServiceOfflineTargetData(loadServiceBlFactory, loadConnection.OfflineTarget));
        }

        protected void Feedback(int id, string messageId, LoadContext context = LoadContext.Upload)
        {
            // The dictionary is indexed directly, so an id with no registered handler throws
            // KeyNotFoundException instead of being ignored.
            ILoadServiceData loadServiceData = LoadHandlers[id].LoadServiceData;
            FeedbackSupport.WriteFeedback(loadServiceData, messageId, context);
        }
     
        protected bool IsFResponsibleForLoad(ILoadConnectionDecorator loadConnection)
        {
            if (loadConnection == null)
            {
                return false;
            }

            // If no failsafe connection can be obtained or created, the failsafe side is not
            // responsible for the load.
            bool successfulGetOrCreateLoadConnection = m_FOnlineDlc.TryGetOrCreateLoadConnection(
                loadConnection,
                out IFailsafeConnection connection);
            if (!successfulGetOrCreateLoadConnection)
            {
                return false;
            }

            ILoadResponsibilityDeterminer responsibilityDeterminer = LoadServiceBlFactory.CreateLoadResponsibilityDeterminer(
                Classifier,
                m_FOnlineDlc);

            LoadResponsibilityReason reason = responsibilityDeterminer.GetLoadResponsibility(loadConnection, connection);
            
            // For a non-F PLC, the connection id is kept for later disposal instead of
            // disconnecting. For any other reason, a card reader connection is disconnected right
            // away.
            if (reason == LoadResponsibilityReason.NotFPlc)
            {
                // this online connection could be use by fsmanager in progress -> keep conenction in dictionary and don not dispose it here
                StoreLoadConnectionIdForDispose(connection.FConnectionIdentifier);
            }
            else if (connection is ICardReaderConnection)
            {
                connection.Disconnect();
            }

            // Every reason other than NotFPlc counts as responsible.
            return reason != LoadResponsibilityReason.NotFPlc;
        }

        private ILoadServiceOfflineTargetData GetLoadServiceOfflineTargetData(
            ILoadServiceBLFactory loadServiceBlFactory,
            ICoreObject offlineTarget)
        {
            // Example: the first load for a target creates its data and caches it. A second load
            // for the same target reuses that object, and both calls reset its caches before
            // returning it.
            bool success = m_LoadServiceOfflineTargetDatas.TryGetValue(offlineTarget, out ILoadServiceOfflineTargetData offlineTargetData);
            if (!success)
            {
                offlineTargetData = loadServiceBlFactory.CreateLoadServiceOfflineTargetData(offlineTarget);
                m_LoadServiceOfflineTargetDatas.Add(offlineTarget, offlineTargetData);
            }

            offlineTargetData.ResetCaches();
            return offlineTargetData;
        }
        #endregion
    }
}

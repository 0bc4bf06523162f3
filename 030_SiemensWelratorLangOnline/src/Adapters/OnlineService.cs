/*
 * Adapts the plugin's target and block abstractions to the core-object based ISplOnlineService.
 * Each method casts its arguments to ICoreObjectConvertible to get the underlying core objects and
 * hands them to the wrapped service. For lookups, any core object that comes back is wrapped into
 * a controller target through the target factory. The class keeps no state beyond the two injected
 * collaborators, so its methods can be called in any order. One instance serves as the online
 * service and, through the link methods, as the offline/online match service.
 */
namespace Siemens.Welrator.Lang.Online.Adapters
{
    using System;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.Lang.Online.DomainModel;
    using Siemens.Welrator.Lang.Online.RequiredServices;
    using Siemens.Welrator.PlcLanguages.Online;

    internal class OnlineService : IOnlineService, IOfflineOnlineMatchService, IOfflineOnlineMatchService<ISoftwareBlock, ISoftwareBlock>
    {
        private readonly ISplOnlineService m_onlineService;
        private readonly ISwControllerTargetFactory m_targetFactory;

        public OnlineService(ISplOnlineService onlineService, ISwControllerTargetFactory targetFactory)
        {
            if (onlineService == null) throw new ArgumentNullException(nameof(onlineService));
            if (targetFactory == null) throw new ArgumentNullException(nameof(targetFactory));

            m_onlineService = onlineService;
            m_targetFactory = targetFactory;
        }

        /// <summary>
        /// Maps an online target to its offline counterpart and returns null, without throwing,
        /// when the service finds no match. The cast throws InvalidCastException if the target does
        /// not implement ICoreObjectConvertible.
        /// </summary>
        public ISwControllerTarget FindOfflineTarget(ISwControllerTarget onlineTarget)
        {
            if (onlineTarget == null) throw new ArgumentNullException(nameof(onlineTarget));

            ICoreObject onlineTargetCoreObj = ((ICoreObjectConvertible)onlineTarget).ToCoreObject();
            ICoreObject offlineTargetCoreObj = m_onlineService.FindOfflineTarget(onlineTargetCoreObj);
            if (offlineTargetCoreObj != null)
            {
                return m_targetFactory.CreateTarget(offlineTargetCoreObj);
            }
            return null;
        }

        public ISwControllerTarget FindOnlineTarget(ISwControllerTarget offlineTarget)
        {
            if (offlineTarget == null) throw new ArgumentNullException(nameof(offlineTarget));

            ICoreObject offlineTargetCoreObj = ((ICoreObjectConvertible)offlineTarget).ToCoreObject();
            ICoreObject onlineTargetCoreObj = m_onlineService.FindOnlineTarget(offlineTargetCoreObj);
            if (onlineTargetCoreObj != null)
            {
                return m_targetFactory.CreateTarget(onlineTargetCoreObj);
            }
            return null;
        }

        /// <summary>
        /// Only the exact Online state yields true, and every other state the service reports, such
        /// as an ambiguous one, yields false. ignoreHSystem is passed through unchanged.
        /// </summary>
        public bool IsTargetOnline(ISwControllerTarget onlineTarget, bool ignoreHSystem)
        {
            if (onlineTarget == null) throw new ArgumentNullException(nameof(onlineTarget));

            ICoreObject coreEx = ((ICoreObjectConvertible)onlineTarget).ToCoreObject();
            return m_onlineService.GetOnlineState(coreEx, ignoreHSystem) == Automation.DomainModel.TargetOnlineState.Online;
        }

        /// <summary>
        /// Arguments reach the service in offline, online order, and RemoveOffline2OnlineLink keeps
        /// the same order when it removes the link.
        /// </summary>
        public void AddOffline2OnlineLink(ISoftwareBlock offlineBlock, ISoftwareBlock onlineBlock)
        {
            if (offlineBlock == null) throw new ArgumentNullException(nameof(offlineBlock));
            if (onlineBlock == null) throw new ArgumentNullException(nameof(onlineBlock));

            ICoreObject offlineCoreObj = ((ICoreObjectConvertible)offlineBlock).ToCoreObject();
            ICoreObject onlineCoreObj = ((ICoreObjectConvertible)onlineBlock).ToCoreObject();
            m_onlineService.AddOffline2OnlineLink(offlineCoreObj, onlineCoreObj);
        }

        public void RemoveOffline2OnlineLink(ISoftwareBlock offlineBlock, ISoftwareBlock onlineBlock)
        {
            if (offlineBlock == null) throw new ArgumentNullException(nameof(offlineBlock));
            if (onlineBlock == null) throw new ArgumentNullException(nameof(onlineBlock));

            ICoreObject onlineCoreObj = ((ICoreObjectConvertible)onlineBlock).ToCoreObject();
            ICoreObject offlineCoreObj = ((ICoreObjectConvertible)offlineBlock).ToCoreObject();
            m_onlineService.RemoveOffline2OnlineLink(offlineCoreObj, onlineCoreObj);
        }
    }
}

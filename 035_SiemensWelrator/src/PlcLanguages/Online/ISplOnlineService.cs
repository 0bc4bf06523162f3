/*
 * Manages the pairing of offline project objects with their online counterparts on controllers. It
 * finds partners, targets and controllers in either direction, and records or removes
 * offline-to-online links. It creates online objects and moves targets online and offline. It also
 * reports the online and compare states through events and through registered notification
 * receivers.
 */
#pragma warning disable 1591

namespace Siemens.Welrator.PlcLanguages.Online
{
    using Siemens.Automation.DomainModel;
    using Siemens.Automation.DomainServices;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.Lang.Infrastructure.ComponentContracts;
    using System;

    #region Publicly accessible and usable API

    [PublicUse]
    public interface ISplOnlineService
    {
        event EventHandler<OnlineStateChangedEventArgs> OnlineStateChanged;

        event EventHandler<CompareStateChangedEventArgs> CompareStateChanged;

        bool IsOnline { get; }
        bool IsOnlineDisconnected { get; }
        bool IsOnlineObject(ICoreObject instance);
        bool HasOnlinePartnerType(ICoreObject offlineObject);
        IObjectTypeInfo GetOnlineType(IObjectTypeInfo offlineType);
        bool IsOnlineController(ICoreObject instance);
        bool IsOnlineTarget(ICoreObject instance);
        bool IsOfflineTarget(ICoreObject instance);
        bool IsLifelistNode(ICoreObject instance);
        /// <summary>
        /// Returns the online partner of an offline object, with mode controlling how it is
        /// obtained. CreateOnlineObject builds one from a type and a parent, and FindOnlineObject
        /// only looks up an existing one.
        /// </summary>
        ICoreObject GetOnlineObject(ICoreObject offlineObject, bool initializeState, OnlineCreateMode mode);
        ICoreObject CreateOnlineObject(IObjectTypeInfo onlineType, ICoreObject onlineParent, bool initializeState);
        ICoreObject FindOfflineObject(ICoreObject onlinePartner);
        ICoreObject FindOnlineObject(ICoreObject offlinePartner);
        void AddOffline2OnlineLink(ICoreObject offline, ICoreObject online);
        void RemoveOffline2OnlineLink(ICoreObject offline, ICoreObject online);
        ICoreObject FindOfflineTarget(ICoreObject startObject);
        ICoreObject FindOnlineTarget(ICoreObject startObject);
        ICoreObject FindOfflineController(ICoreObject startObject);
        ICoreObject FindOnlineController(ICoreObject startObject);
        IOnlineItemAccess FindOnlineItemProxy(ICoreObject startObject);
        void RegisterForOnline(IOnlineNotification notificationTarget);
        /// <summary>
        /// The priority overload lets a receiver set where it falls among other receivers. The
        /// other overload leaves the priority to the implementation.
        /// </summary>
        void RegisterForOnline(IOnlineNotification notificationTarget, int priority);
        void UnregisterForOnline(IOnlineNotification notificationTarget);
        void GoOnline(ICoreObject offlineTarget);
        /// <summary>
        /// Lets a caller test whether GoOffline is permitted for this target before requesting it.
        /// </summary>
        bool CanGoOffline(ICoreObject offlineTarget);
        void GoOffline(ICoreObject offlineTarget);
        TargetOnlineState GetOnlineState(ICoreObject target);
        /// <summary>
        /// The ignoreHSystem flag alters how the state is computed. The one-argument overload
        /// leaves that choice to the implementation.
        /// </summary>
        TargetOnlineState GetOnlineState(ICoreObject target, bool ignoreHSystem);
        bool IsInCompareMode(ICoreObject offlineItem);
    }

    #endregion
}

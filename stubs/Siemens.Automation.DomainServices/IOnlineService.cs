// Stands in for the host framework's Siemens.Automation.DomainServices.IOnlineService.
using Siemens.Automation.DomainModel;
namespace Siemens.Automation.DomainServices
{
    public interface IOnlineService
    {
        bool IsOnline { get; }
        Siemens.Automation.ObjectFrame.ICoreObject FindOfflineTarget(Siemens.Automation.ObjectFrame.ICoreObject onlineTarget);
        Siemens.Automation.ObjectFrame.ICoreObject FindOnlineTarget(Siemens.Automation.ObjectFrame.ICoreObject offlineTarget);
        TargetOnlineState GetOnlineState(Siemens.Automation.ObjectFrame.ICoreObject target);
        bool IsOfflineTarget(Siemens.Automation.ObjectFrame.ICoreObject target);
        /// <summary>Whether the online connection of the project was broken off.</summary>
        bool IsOnlineDisconnected { get; }
        void AddOffline2OnlineLink(Siemens.Automation.ObjectFrame.ICoreObject offline, Siemens.Automation.ObjectFrame.ICoreObject online);
        void RemoveOffline2OnlineLink(Siemens.Automation.ObjectFrame.ICoreObject offline, Siemens.Automation.ObjectFrame.ICoreObject online);
        bool CanGoOffline(Siemens.Automation.ObjectFrame.ICoreObject offlineTarget);
        void GoOffline(Siemens.Automation.ObjectFrame.ICoreObject offlineTarget);
        void GoOnline(Siemens.Automation.ObjectFrame.ICoreObject offlineTarget);
        Siemens.Automation.ObjectFrame.ICoreObject CreateOnlineObject(Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo onlineType, Siemens.Automation.ObjectFrame.ICoreObject onlineParent, bool initializeState);
        Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo GetOnlineType(Siemens.Automation.ObjectFrame.Meta.IObjectTypeInfo offlineType);
        Siemens.Automation.ObjectFrame.ICoreObject FindOfflineController(Siemens.Automation.ObjectFrame.ICoreObject startObject);
        Siemens.Automation.ObjectFrame.ICoreObject FindOnlineController(Siemens.Automation.ObjectFrame.ICoreObject startObject);
        Siemens.Automation.ObjectFrame.ICoreObject FindOfflineObject(Siemens.Automation.ObjectFrame.ICoreObject onlinePartner);
        Siemens.Automation.ObjectFrame.ICoreObject FindOnlineObject(Siemens.Automation.ObjectFrame.ICoreObject offlinePartner);
        IOnlineItemAccess FindOnlineItemProxy(Siemens.Automation.ObjectFrame.ICoreObject startObject);
        bool HasOnlinePartnerType(Siemens.Automation.ObjectFrame.ICoreObject offlineObject);
        bool IsInCompareMode(Siemens.Automation.ObjectFrame.ICoreObject offlineItem);
        bool IsLifelistNode(Siemens.Automation.ObjectFrame.ICoreObject instance);
        bool IsOnlineController(Siemens.Automation.ObjectFrame.ICoreObject instance);
        bool IsOnlineObject(Siemens.Automation.ObjectFrame.ICoreObject instance);
        bool IsOnlineTarget(Siemens.Automation.ObjectFrame.ICoreObject instance);
        /// <summary>The online partner of the offline object; created where it is missing and the caller asks for it.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject GetOnlineObject(Siemens.Automation.ObjectFrame.ICoreObject offlineObject, bool createIfNotExist = false);
        /// <summary>As GetOnlineObject(offlineObject, createIfNotExist), the partner created as the mode allows.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject GetOnlineObject(Siemens.Automation.ObjectFrame.ICoreObject offlineObject, bool initializeState, OnlineCreateMode mode);
        /// <summary>The notification hears of the online changes from now on.</summary>
        void RegisterForOnline(IOnlineNotification notificationTarget);
        /// <summary>As RegisterForOnline, heard in the order of the priority.</summary>
        void RegisterForOnline(IOnlineNotification notificationTarget, int priority);
        void UnregisterForOnline(IOnlineNotification notificationTarget);
        /// <summary>Deletes the online object (an online partner the program made).</summary>
        void DeleteOnlineObject(Siemens.Automation.ObjectFrame.ICoreObject onlineObject);
        /// <summary>Creates the online partner of the offline object below the online parent, with the create params given.</summary>
        Siemens.Automation.ObjectFrame.ICoreObject CreateOnlinePartner(Siemens.Automation.ObjectFrame.ICoreObject offlineObject, Siemens.Automation.ObjectFrame.ICreateParams createParams, Siemens.Automation.ObjectFrame.ICoreObject onlineParent);
        /// <summary>Raised when a target goes online or offline.</summary>
        event System.EventHandler<OnlineStateChangedEventArgs> OnlineStateChanged;
        /// <summary>Raised when the compare state of an object changes.</summary>
        event System.EventHandler<CompareStateChangedEventArgs> CompareStateChanged;
    }
}

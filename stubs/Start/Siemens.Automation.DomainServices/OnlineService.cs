// Stands in for the host framework's online service (the DLC Siemens.Automation.DomainServices.OnlineService): takes the
// project's controller targets online to the stand-in controller (stubs/Devices) and back offline, keeps each target's
// online state and the links of offline objects to their online partners, and tells the objects registered for online
// and the state's listeners. A target goes online where the controller answers at its address (the setting of
// Stubs.Devices.Controller); the start makes no online objects of the model (their types are the framework's).
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Start.Entries;
using Stubs.Devices;

namespace Siemens.Automation.DomainServices
{
    [DlcServiceId("Siemens.Automation.DomainServices.OnlineService")]
    public sealed class OnlineService : ServiceDlc, IOnlineService
    {
        readonly Dictionary<ICoreObject, TargetOnlineState> m_States = new Dictionary<ICoreObject, TargetOnlineState>();
        readonly Dictionary<ICoreObject, ICoreObject> m_OnlineByOffline = new Dictionary<ICoreObject, ICoreObject>();
        readonly List<KeyValuePair<int, IOnlineNotification>> m_Registered = new List<KeyValuePair<int, IOnlineNotification>>();

        public bool IsOnline => m_States.Values.Contains(TargetOnlineState.Online);

        public bool IsOnlineDisconnected => m_States.Values.Contains(TargetOnlineState.ConnectionBroken);

        public TargetOnlineState GetOnlineState(ICoreObject target) => target != null && m_States.TryGetValue(target, out TargetOnlineState state) ? state : TargetOnlineState.Offline;

        /// <summary>Connects to the controller at its address; the target stays offline (state ConnectingFailed) where none answers.</summary>
        public void GoOnline(ICoreObject offlineTarget)
        {
            if (offlineTarget == null)
            {
                throw new ArgumentNullException(nameof(offlineTarget));
            }
            ICoreObjectCollection targets = Targets(offlineTarget);
            foreach (IOnlineNotification notification in Notifications())
            {
                notification.GoingOnline(targets);
            }
            bool answers = Controller.At(Controller.Address) != null;
            m_States[offlineTarget] = answers ? TargetOnlineState.Online : TargetOnlineState.ConnectingFailed;
            OnlineStateChanged?.Invoke(this, new OnlineStateChangedEventArgs(offlineTarget, answers ? OnlineStateTransition.OfflineToOnline : OnlineStateTransition.Offline));
            if (answers)
            {
                foreach (IOnlineNotification notification in Notifications())
                {
                    notification.GoneOnline(offlineTarget);
                }
            }
        }

        /// <summary>A target may go offline where it is online and every object registered for online lets it.</summary>
        public bool CanGoOffline(ICoreObject offlineTarget) => GetOnlineState(offlineTarget) == TargetOnlineState.Online && Notifications().All(n => n.CanGoOffline(offlineTarget));

        public void GoOffline(ICoreObject offlineTarget)
        {
            if (GetOnlineState(offlineTarget) != TargetOnlineState.Online)
            {
                return;
            }
            ICoreObjectCollection targets = Targets(offlineTarget);
            foreach (IOnlineNotification notification in Notifications())
            {
                notification.GoingOffline(targets);
            }
            m_States[offlineTarget] = TargetOnlineState.Offline;
            OnlineStateChanged?.Invoke(this, new OnlineStateChangedEventArgs(offlineTarget, OnlineStateTransition.OnlineToOffline));
        }

        public void AddOffline2OnlineLink(ICoreObject offline, ICoreObject online) => m_OnlineByOffline[offline] = online;

        public void RemoveOffline2OnlineLink(ICoreObject offline, ICoreObject online)
        {
            if (m_OnlineByOffline.TryGetValue(offline, out ICoreObject linked) && ReferenceEquals(linked, online))
            {
                m_OnlineByOffline.Remove(offline);
            }
        }

        public ICoreObject FindOnlineObject(ICoreObject offlinePartner) => offlinePartner != null && m_OnlineByOffline.TryGetValue(offlinePartner, out ICoreObject online) ? online : null;

        public ICoreObject FindOfflineObject(ICoreObject onlinePartner) => m_OnlineByOffline.FirstOrDefault(link => ReferenceEquals(link.Value, onlinePartner)).Key;

        public ICoreObject FindOnlineTarget(ICoreObject offlineTarget) => FindOnlineObject(offlineTarget);

        public ICoreObject FindOfflineTarget(ICoreObject onlineTarget) => FindOfflineObject(onlineTarget);

        public ICoreObject FindOfflineController(ICoreObject startObject) => IsOnlineObject(startObject) ? FindOfflineObject(startObject)?.GetTarget() : startObject?.GetTarget();

        public ICoreObject FindOnlineController(ICoreObject startObject) => FindOnlineTarget(FindOfflineController(startObject));

        public ICoreObject GetOnlineObject(ICoreObject offlineObject, bool createIfNotExist = false) => GetOnlineObject(offlineObject, false, createIfNotExist ? OnlineCreateMode.AllowCreate : OnlineCreateMode.NoCreate);

        public ICoreObject GetOnlineObject(ICoreObject offlineObject, bool initializeState, OnlineCreateMode mode)
        {
            ICoreObject online = FindOnlineObject(offlineObject);
            if (online == null && mode != OnlineCreateMode.NoCreate && mode != OnlineCreateMode.NormalOnlineMode)
            {
                throw new NotSupportedException("the start's object frame has no online types: no online object is created");
            }
            return online;
        }

        public bool IsOfflineTarget(ICoreObject target) => target != null && m_States.ContainsKey(target);

        public bool IsOnlineObject(ICoreObject instance) => instance != null && m_OnlineByOffline.Values.Contains(instance);

        public bool IsOnlineTarget(ICoreObject instance) => IsOnlineObject(instance) && ReferenceEquals(instance.GetTarget(), instance);

        public bool IsOnlineController(ICoreObject instance) => IsOnlineTarget(instance);

        /// <summary>The start compares no online object with its offline partner.</summary>
        public bool IsInCompareMode(ICoreObject offlineItem) => false;

        /// <summary>The stand-in controller is no node of an accessible-devices list.</summary>
        public bool IsLifelistNode(ICoreObject instance) => false;

        /// <summary>The start's object frame has no online types.</summary>
        public bool HasOnlinePartnerType(ICoreObject offlineObject) => false;

        public IObjectTypeInfo GetOnlineType(IObjectTypeInfo offlineType) => null;

        public ICoreObject CreateOnlineObject(IObjectTypeInfo onlineType, ICoreObject onlineParent, bool initializeState) =>
            throw new NotSupportedException("the start's object frame has no online types: no online object is created");

        public ICoreObject CreateOnlinePartner(ICoreObject offlineObject, ICreateParams createParams, ICoreObject onlineParent) =>
            throw new NotSupportedException("the start's object frame has no online types: no online object is created");

        public void DeleteOnlineObject(ICoreObject onlineObject)
        {
            foreach (ICoreObject offline in m_OnlineByOffline.Where(link => ReferenceEquals(link.Value, onlineObject)).Select(link => link.Key).ToArray())
            {
                m_OnlineByOffline.Remove(offline);
            }
        }

        /// <summary>The stand-in controller serves no operating mode.</summary>
        public IOnlineItemAccess FindOnlineItemProxy(ICoreObject startObject) => null;

        public void RegisterForOnline(IOnlineNotification notificationTarget) => RegisterForOnline(notificationTarget, 0);

        public void RegisterForOnline(IOnlineNotification notificationTarget, int priority) => m_Registered.Add(new KeyValuePair<int, IOnlineNotification>(priority, notificationTarget));

        public void UnregisterForOnline(IOnlineNotification notificationTarget) => m_Registered.RemoveAll(r => ReferenceEquals(r.Value, notificationTarget));

        /// <summary>A list of the one target, as the objects registered for online are told.</summary>
        static ICoreObjectCollection Targets(ICoreObject target)
        {
            ICoreObjectCollection targets = target.Persistence.CreateCoreObjectCollection();
            targets.Add(target);
            return targets;
        }

        /// <summary>The objects registered for online, the highest priority first.</summary>
        IEnumerable<IOnlineNotification> Notifications() => m_Registered.OrderByDescending(r => r.Key).Select(r => r.Value).ToArray();

        public event EventHandler<OnlineStateChangedEventArgs> OnlineStateChanged;

        /// <summary>The start compares nothing: the event is not raised.</summary>
        public event EventHandler<CompareStateChangedEventArgs> CompareStateChanged
        {
            add { }
            remove { }
        }
    }
}

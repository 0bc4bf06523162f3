// Stands in for the host framework's online service (the DLC Siemens.Automation.DomainServices.OnlineService): takes the
// project's controller targets online to the stand-in controller (stubs/Devices) and back offline, keeps each target's
// online state and the links of offline objects to their online partners, and tells the objects registered for online
// and the state's listeners (the state's event names the target's online partner where it has one). A target goes
// online where the controller answers at the address the user gave its online partner (the connection service's; the
// controller stands at the setting of Stubs.Devices.Controller). An offline object whose type has an online partner
// type (an S7 controller target: the online controller target) gets its online object where a mode allows it: made
// transient in the online working context, named as it, of its subtype, its own target, linked to it; not connected
// (the target's online state stays as it is).
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics;
using Siemens.Automation.DomainModel;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Online.Model;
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

        /// <summary>The online partner types of the model's offline types, as the framework's meta model pairs them.</summary>
        static readonly Dictionary<TypeId, TypeId> s_OnlineTypes = new Dictionary<TypeId, TypeId>
        {
            [S7ControllerTargetData.TypeId] = S7ControllerOnlineTargetData.TypeId,
        };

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
            bool answers = Controller.At(ConnectionServiceDlc.GetAddress(FindOnlineTarget(offlineTarget))) != null;
            m_States[offlineTarget] = answers ? TargetOnlineState.Online : TargetOnlineState.ConnectingFailed;
            OnlineStateChanged?.Invoke(this, new OnlineStateChangedEventArgs(FindOnlineTarget(offlineTarget) ?? offlineTarget, answers ? OnlineStateTransition.OfflineToOnline : OnlineStateTransition.Offline));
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
            OnlineStateChanged?.Invoke(this, new OnlineStateChangedEventArgs(FindOnlineTarget(offlineTarget) ?? offlineTarget, OnlineStateTransition.OnlineToOffline));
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
                online = CreateOnlinePartner(offlineObject, new CreateParams { Transient = true }, null);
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

        public bool HasOnlinePartnerType(ICoreObject offlineObject) => offlineObject != null && GetOnlineType(offlineObject.GetObjectType()) != null;

        public IObjectTypeInfo GetOnlineType(IObjectTypeInfo offlineType) =>
            offlineType != null && s_OnlineTypes.TryGetValue(offlineType.Id, out TypeId online) ? offlineType.MetaInfo.GetObjectType(online) : null;

        public ICoreObject CreateOnlineObject(IObjectTypeInfo onlineType, ICoreObject onlineParent, bool initializeState) =>
            throw new NotSupportedException("the start makes an online object only as the partner of an offline one");

        /// <summary>The offline object's online object, of its online partner type, named as it, of its subtype and linked to
        /// it; an online target is its own target. Refused where its type has no online partner.</summary>
        public ICoreObject CreateOnlinePartner(ICoreObject offlineObject, ICreateParams createParams, ICoreObject onlineParent)
        {
            IObjectTypeInfo onlineType = GetOnlineType(offlineObject.GetObjectType())
                ?? throw new NotSupportedException($"{offlineObject.GetObjectType().FullName} has no online partner type: no online object is created");
            ICoreObject online = (onlineParent?.Context ?? OnlineObjects).CreateObject(onlineType.Id, onlineParent, createParams);
            var attributes = (ICoreAttributes)online.GetAttributeSet(typeof(ICoreAttributes));
            var offlineAttributes = (ICoreAttributes)offlineObject.GetAttributeSet(typeof(ICoreAttributes));
            attributes.Name = offlineAttributes.Name;
            attributes.Subtype = offlineAttributes.Subtype;
            if (ReferenceEquals(offlineObject.GetTarget(), offlineObject))
            {
                ((CoreContext)online.Context).SetTarget(online);
            }
            AddOffline2OnlineLink(offlineObject, online);
            return online;
        }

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

        /// <summary>The objects of the online working context (scope OnlineProject) the online objects are made in, opened on first use.</summary>
        ICoreContext OnlineObjects => m_OnlineObjects ?? (m_OnlineObjects = (ICoreContext)new OnlineWorkingContext().Load("Siemens.Automation.ObjectFrame.CoreContext"));

        ICoreContext m_OnlineObjects;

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

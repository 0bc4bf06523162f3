using System;
using System.Diagnostics.CodeAnalysis;
using Siemens.Automation.DomainModel;
using Siemens.Automation.DomainServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.PlcLanguages.Online;

namespace Siemens.Welrator.Lang.Online.Adapters
{
    /// <summary>
    /// Facade over the domain online service that replaces controller targets returned by lookups
    /// with their software targets, taking H-systems into account.
    /// </summary>
    internal class SplOnlineService : ISplOnlineService
    {
        #region Fields
        readonly IOnlineService m_DomainServiceOnlineService;
        readonly ISplOfflineOnlineControllerTargetMapper m_TargetMapper;
        readonly IInternalOnlineNotificationBroker m_InternalOnlineNotificationBroker; 
        #endregion

        #region Public methods
        /// <summary>
        /// Initializes a new instance of the <see cref="SplOnlineService" /> class.
        /// </summary>
        /// <param name="domainServiceOnlineService">The domain service online service.</param>
        /// <param name="targetResolver">The target resolver.</param>
        /// <param name="hSystemInformation">The h system information.</param>
        /// <exception cref="ArgumentNullException">
        /// domainServiceOnlineService
        /// or
        /// targetResolver
        /// or
        /// hSystemInformation
        /// </exception>
        internal SplOnlineService(IOnlineService domainServiceOnlineService, ISWTargetResolver targetResolver, IHSystemInformation hSystemInformation)
        {
            if (domainServiceOnlineService == null)
                throw new ArgumentNullException(nameof(domainServiceOnlineService));

            if (targetResolver == null)
                throw new ArgumentNullException(nameof(targetResolver));

            if (hSystemInformation == null)
                throw new ArgumentNullException(nameof(hSystemInformation));

            m_DomainServiceOnlineService = domainServiceOnlineService;
            // The mapper and the broker are built from the same domain service, so all three agree
            // on online state.
            m_TargetMapper = new SplOfflineOnlineControllerTargetMapper(domainServiceOnlineService, targetResolver, hSystemInformation);
            m_InternalOnlineNotificationBroker = new InternalOnlineNotificationBroker(m_DomainServiceOnlineService, m_TargetMapper);
        }

        /// <summary>
        /// Null returns false, so lookups that find nothing return null instead of passing null to
        /// the mapper, which would throw.
        /// </summary>
        bool AskTargetMapperForSwTarget(ICoreObject onlineOrOfflineObject)
        {
            if (onlineOrOfflineObject == null)
                return false;

            // Both offline and online controller target types qualify; the mapper call chosen by
            // each caller decides which kind it accepts.
            return onlineOrOfflineObject.IsTypeOf(ControllerTargetData.FullName) ||
                   onlineOrOfflineObject.IsTypeOf(OnlineControllerTargetData.FullName);
        }

        /// <summary>
        /// Occurs when the online state changed, with controller targets mapped to their online sw targets.
        /// </summary>
        /// <value>
        /// The routed online state changed.
        /// </value>
        public event EventHandler<OnlineStateChangedEventArgs> RoutedOnlineStateChanged;

        /// <summary>
        /// Occurs when the online state changed.
        /// </summary>
        public event EventHandler<OnlineStateChangedEventArgs> OnlineStateChanged
        {
            add
            {
                if (value == null)
                {
                    return;
                }

                // The flag is read before adding, so only the first subscriber attaches the
                // handler to the domain service, and it is attached exactly once.
                bool addEventHandler = this.RoutedOnlineStateChanged == null;

                this.RoutedOnlineStateChanged += value;

                if (addEventHandler)
                {
                    m_DomainServiceOnlineService.OnlineStateChanged += this.OnRoutedOnlineStateChanged;
                }
            }
            remove
            {
                // Removing when nobody is subscribed is ignored, which keeps the domain
                // subscription from being detached twice.
                if (value == null ||
                    this.RoutedOnlineStateChanged == null)
                {
                    return;
                }

                this.RoutedOnlineStateChanged -= value;

                // The domain subscription is detached only when the last subscriber leaves, to
                // match the single attach in the add accessor.
                if (this.RoutedOnlineStateChanged == null)
                {
                    m_DomainServiceOnlineService.OnlineStateChanged -= this.OnRoutedOnlineStateChanged;
                }
            }
        }

        /// <summary>
        /// Occurs when the compare state changed.
        /// </summary>
        public event EventHandler<CompareStateChangedEventArgs> CompareStateChanged
        {
            // Compare-state events are passed straight through with no target mapping.
            add { m_DomainServiceOnlineService.CompareStateChanged += value; }
            remove { m_DomainServiceOnlineService.CompareStateChanged -= value; }
        }

        /// <summary>
        /// Called when [routed online state changed].
        /// </summary>
        /// <param name="s">The s.</param>
        /// <param name="args">The <see cref="OnlineStateChangedEventArgs"/> instance containing the event data.</param>
        public void OnRoutedOnlineStateChanged(object s, OnlineStateChangedEventArgs args)
        {
            // Returns early when there are no subscribers, so no target is mapped and no event
            // args are created.
            if (RoutedOnlineStateChanged != null)
            {
                // The online partner is mapped with the online navigation, which throws if the
                // target is not also an online object.
                ICoreObject newOnlineTarget = AskTargetMapperForSwTarget(args.OnlineTarget)
                    ? m_TargetMapper.NavigateToOnlineSwControllerTarget(args.OnlineTarget)
                    : args.OnlineTarget;

                // The args are rebuilt with the mapped target and the original state transition;
                // the original sender is kept.
                OnlineStateChangedEventArgs arg = new OnlineStateChangedEventArgs(args.StateTransition, newOnlineTarget);
                RoutedOnlineStateChanged(s, arg);
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is online.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is online; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnline
        {
            get
            {
                return m_DomainServiceOnlineService.IsOnline;
            }
        }

        /// <summary>
        /// Gets a value indicating whether this instance is online disconnected.
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is online disconnected; otherwise, <c>false</c>.
        /// </value>
        public bool IsOnlineDisconnected
        {
            get
            {
                return m_DomainServiceOnlineService.IsOnlineDisconnected;
            }
        }

        /// <summary>
        /// Determines whether the specified instance is online object.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified instance is online object; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOnlineObject(ICoreObject instance)
        {
            return m_DomainServiceOnlineService.IsOnlineObject(instance);
        }

        /// <summary>
        /// Determines whether the specified offline object has online partner type].
        /// </summary>
        /// <param name="offlineObject">The offline object.</param>
        /// <returns>
        /// true, if type has online partner.
        /// </returns>
        public bool HasOnlinePartnerType(ICoreObject offlineObject)
        {
            return m_DomainServiceOnlineService.HasOnlinePartnerType(offlineObject);
        }

        /// <summary>
        /// Finds the online type to the given offline type
        /// </summary>
        /// <param name="offlineType">online offline type</param>
        /// <returns>online type</returns>
        public IObjectTypeInfo GetOnlineType(IObjectTypeInfo offlineType)
        {
            return m_DomainServiceOnlineService.GetOnlineType(offlineType);
        }

        /// <summary>
        /// Determines whether the specified instance is online controller.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified instance is online controller; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOnlineController(ICoreObject instance)
        {
            return m_DomainServiceOnlineService.IsOnlineController(instance);
        }

        /// <summary>
        /// Determines whether the specified instance is target.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified instance is target; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOnlineTarget(ICoreObject instance)
        {
            return m_DomainServiceOnlineService.IsOnlineTarget(instance);
        }

        /// <summary>
        /// Determines whether the specified instance is target.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified instance is target; otherwise, <c>false</c>.
        /// </returns>
        public bool IsOfflineTarget(ICoreObject instance)
        {
            return m_DomainServiceOnlineService.IsOfflineTarget(instance);
        }

        /// <summary>
        /// Determines whether the specified instance is target.
        /// </summary>
        /// <param name="instance">The instance.</param>
        /// <returns>
        ///   <c>true</c> if the specified instance is target; otherwise, <c>false</c>.
        /// </returns>
        public bool IsLifelistNode(ICoreObject instance)
        {
            return m_DomainServiceOnlineService.IsLifelistNode(instance);
        }

        /// <summary>
        /// Finds the online partner to the given, offline project object (module, controller, application).
        /// </summary>
        /// <param name="offlineObject">The offline object.</param>
        /// <param name="initializeState">if set to <c>true</c> [initialize state].</param>
        /// <param name="mode">The mode.</param>
        /// <returns>
        /// null or the index
        /// </returns>
        public ICoreObject GetOnlineObject(ICoreObject offlineObject, bool initializeState, OnlineCreateMode mode)
        {
            var result = m_DomainServiceOnlineService.GetOnlineObject(offlineObject, initializeState, mode);

            if (!AskTargetMapperForSwTarget(result))
                return result;

            // An offline controller target returned here would make the online navigation throw,
            // because it also requires the online-object type.
            return m_TargetMapper.NavigateToOnlineSwControllerTarget(result);
        }
        
        /// <summary>
        /// Creates the online controller target.
        /// </summary>
        /// <param name="onlineType">online controller target type</param>
        /// <param name="onlineParent">The online parent.</param>
        /// <param name="initializeState">x</param>
        /// <returns>online controller target</returns>
        public ICoreObject CreateOnlineObject(IObjectTypeInfo onlineType, ICoreObject onlineParent, bool initializeState)
        {
            return m_DomainServiceOnlineService.CreateOnlineObject(onlineType, onlineParent, initializeState);
        }

        /// <summary>
        /// Finds the offline partner to the given, online project object (module, controller, application).
        /// </summary>
        /// <param name="onlinePartner">The online partner.</param>
        /// <returns>
        /// null or the index
        /// </returns>
        public ICoreObject FindOfflineObject(ICoreObject onlinePartner)
        {
            var result = m_DomainServiceOnlineService.FindOfflineObject(onlinePartner);

            if (!AskTargetMapperForSwTarget(result))
                return result;

            // An online controller target that is not an offline controller target is rejected by
            // the offline navigation with an ArgumentException.
            return m_TargetMapper.NavigateToOfflineSwControllerTarget(result);
        }

        /// <summary>
        /// Finds the offline partner to the given, offline project object (module, controller, application).
        /// </summary>
        /// <param name="offlinePartner">The offline partner.</param>
        /// <returns>
        /// null or the index
        /// </returns>
        public ICoreObject FindOnlineObject(ICoreObject offlinePartner)
        {
            var result = m_DomainServiceOnlineService.FindOnlineObject(offlinePartner);

            if (!AskTargetMapperForSwTarget(result))
                return result;

            // For an H-system, the unit currently connected is returned in place of the system
            // object.
            return m_TargetMapper.NavigateToOnlineSwControllerTarget(result);
        }

        /// <summary>
        /// Adds the offline2 online link.
        /// </summary>
        /// <param name="offline">The offline.</param>
        /// <param name="online">The online.</param>
        public void AddOffline2OnlineLink(ICoreObject offline, ICoreObject online)
        {
            m_DomainServiceOnlineService.AddOffline2OnlineLink(offline, online);
        }

        /// <summary>
        /// Removes the offline2 online link.
        /// </summary>
        /// <param name="offline">The offline.</param>
        /// <param name="online">The online.</param>
        public void RemoveOffline2OnlineLink(ICoreObject offline, ICoreObject online)
        {
            m_DomainServiceOnlineService.RemoveOffline2OnlineLink(offline, online);
        }

        /// <summary>
        /// Finds the offline target.
        /// </summary>
        /// <param name="startObject">The start object.</param>
        /// <returns>
        /// null or the index
        /// </returns>
        public ICoreObject FindOfflineTarget(ICoreObject startObject)
        {
            var result = m_DomainServiceOnlineService.FindOfflineTarget(startObject);

            if (!AskTargetMapperForSwTarget(result))
                return result;

            // The offline navigation resolves the software target through the target resolver.
            return m_TargetMapper.NavigateToOfflineSwControllerTarget(result);
        }

        /// <summary>
        /// Finds the online target.
        /// </summary>
        /// <param name="startObject">The start object.</param>
        /// <returns>
        /// null or the index
        /// </returns>
        public ICoreObject FindOnlineTarget(ICoreObject startObject)
        {
            var result = m_DomainServiceOnlineService.FindOnlineTarget(startObject);

            if (!AskTargetMapperForSwTarget(result))
                return result;

            // Same online mapping as FindOnlineObject, so H-systems resolve to their connected
            // unit.
            return m_TargetMapper.NavigateToOnlineSwControllerTarget(result);
        }

        /// <summary>
        /// Returns the corresponding offline controller for an online partner or controller.
        /// </summary>
        /// <param name="startObject">The start object.</param>
        /// <returns>
        /// offline controller
        /// </returns>
        public ICoreObject FindOfflineController(ICoreObject startObject)
        {
            var result = m_DomainServiceOnlineService.FindOfflineController(startObject);

            if (!AskTargetMapperForSwTarget(result))
                return result;

            // The offline navigation throws for results of the online controller target type.
            return m_TargetMapper.NavigateToOfflineSwControllerTarget(result);
        }

        /// <summary>
        /// Returns the corresponding online controller for an offline partner or controller.
        /// </summary>
        /// <param name="startObject">The start object.</param>
        /// <returns>
        /// online controller
        /// </returns>
        public ICoreObject FindOnlineController(ICoreObject startObject)
        {
            var result = m_DomainServiceOnlineService.FindOnlineController(startObject);

            if (!AskTargetMapperForSwTarget(result))
                return result;

            // The returned object can be a single unit of an H-system, not the object the domain
            // service found.
            return m_TargetMapper.NavigateToOnlineSwControllerTarget(result);
        }

        /// <summary>
        /// Returns the corresponding online controller for an offline partner or controller.
        /// </summary>
        /// <param name="startObject">online controller</param>
        /// <returns></returns>
        public IOnlineItemAccess FindOnlineItemProxy(ICoreObject startObject)
        {
            return m_DomainServiceOnlineService.FindOnlineItemProxy(startObject);
        }

        /// <summary>
        /// Registers for online, use if goingOnline called after goneOnline
        /// </summary>
        /// <param name="notificationTarget">instance of the Notification callback</param>
        public void RegisterForOnline(IOnlineNotification notificationTarget)
        {
            // Registration goes through the broker, so notification targets receive mapped
            // software targets.
            m_InternalOnlineNotificationBroker.RegisterForOnline(notificationTarget);
        }

        /// <summary>
        /// Registers for online.
        /// </summary>
        /// <param name="notificationTarget">The notification target.</param>
        /// <param name="priority">The priority.</param>
        /// <seealso cref="OnlineUpdatePriority" />
        public void RegisterForOnline(IOnlineNotification notificationTarget, int priority)
        {
            m_InternalOnlineNotificationBroker.RegisterForOnline(notificationTarget, priority);
        }

        /// <summary>
        /// Unregister for online, use if goingOnline is called after goneOnline
        /// </summary>
        /// <param name="notificationTarget">instance of the Notification callback</param>
        public void UnregisterForOnline(IOnlineNotification notificationTarget)
        {
            m_InternalOnlineNotificationBroker.UnRegisterForOnline(notificationTarget);
        }

        /// <summary>
        /// Requests online devices linked with the given offline targets. Fires <see cref="RoutedOnlineStateChanged" /> events.
        /// </summary>
        /// <param name="offlineTarget">List of offline targets which should go online</param>
        public void GoOnline(ICoreObject offlineTarget)
        {
            m_DomainServiceOnlineService.GoOnline(offlineTarget);
        }

        /// <summary>
        /// Determines whether [can go offline] [the specified offline target].
        /// </summary>
        /// <param name="offlineTarget">The offline target.</param>
        /// <returns>
        ///   <c>true</c> if [can go offline] [the specified offline target]; otherwise, <c>false</c>.
        /// </returns>
        public bool CanGoOffline(ICoreObject offlineTarget)
        {
            return m_DomainServiceOnlineService.CanGoOffline(offlineTarget);
        }

        /// <summary>
        /// Requests offline devices needed to converted into online devices.
        /// </summary>
        /// <param name="offlineTarget">List of offline devices which are the subject of the goOffline request</param>
        public void GoOffline(ICoreObject offlineTarget)
        {
            m_DomainServiceOnlineService.GoOffline(offlineTarget);
        }

        /// <summary>
        /// Gets the state of the online.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <returns></returns>
        public TargetOnlineState GetOnlineState(ICoreObject target)
        {
            // This overload is H-system aware: an H-system reports connected when either unit is
            // connected.
            return m_TargetMapper.GetOnlineState(target);
        }

        /// <summary>
        /// Gets the state of the online.
        /// </summary>
        /// <param name="target">The target.</param>
        /// <param name="ignoreHSystem">if set to <c>true</c> the device wont be converted to a h-system device.</param>
        /// <returns></returns>
        public TargetOnlineState GetOnlineState(ICoreObject target, [SuppressMessage("Increased Complexity", "S2234:\"Parameters\" should be passed in the correct order", Justification = "according to TFS")]bool ignoreHSystem)
        {
            // Passing true skips the per-unit check and returns the domain service's state for the
            // object itself.
            if (ignoreHSystem)
            {
                return m_DomainServiceOnlineService.GetOnlineState(target);
            }
            return GetOnlineState(target);
        }

        /// <summary>
        /// Determines whether the specified item is in compare mode.
        /// </summary>
        /// <param name="offlineItem">The offline item.</param>
        /// <returns>
        ///   <c>true</c> if the specified item is in compare mode; otherwise, <c>false</c>.
        /// </returns>
        public bool IsInCompareMode(ICoreObject offlineItem)
        {
            return m_DomainServiceOnlineService.IsInCompareMode(offlineItem);
        }
        #endregion
    }
}

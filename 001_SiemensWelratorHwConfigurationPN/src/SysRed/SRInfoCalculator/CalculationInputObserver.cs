/*
 * Watches the objects around one decentral interface submodule whose changes affect the
 * system-redundancy calculation, and turns those changes into the two input-changed events. The
 * constructor sets up all of it: time trackers and link and deletion handlers on each IO device
 * connector, handlers on each attached controller interface, the sync domain's dirty-flag
 * observer, link and deletion handlers on the interface itself, and the forced-redundancy-level
 * attribute. Link events on connectors and on the interface then add or drop controller-interface
 * and domain subscriptions, recorded in m_AttachedInterfaces and m_TimeChangeTrackers so they can
 * be undone. Deleting the interface undoes these subscriptions and sets the interface field to
 * null.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.Extensions;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO.TimeChangeTracker;
using Siemens.Welrator.HwConfiguration.PNFunctions.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.SysRed.SRInfoCalculator
{
    internal class CalculationInputObserver : ICalculationInputObserver
    {
        #region Members

        /// <summary>
        /// Not readonly because the deletion handler sets it to null; every subscribe and
        /// unsubscribe helper goes through it, so those helpers must run before that happens.
        /// </summary>
        private ICoreObject m_DecentralInterfaceSubmodule;
        /// <summary>
        /// Filled once from GetIODevices and may be null, which the subscribe and teardown paths
        /// check; connector deletions remove entries from it.
        /// </summary>
        private readonly IList<ICoreObject> m_IODeviceConnectors;
        /// <summary>
        /// At most one observer is held at a time; it is replaced or cleared as DiscreteControl
        /// domains are linked and unlinked.
        /// </summary>
        private IDomainDirtyFlagObserver m_DomainDirtyFlagObserver;
        /// <summary>
        /// One tracker per connector, keyed by the connector; Dictionary.Add throws on a duplicate
        /// key, so a connector must be untracked before it is tracked again.
        /// </summary>
        private readonly IDictionary<ICoreObject, ITimeChangeTracker> m_TimeChangeTrackers = new Dictionary<ICoreObject, ITimeChangeTracker>();
        /// <summary>
        /// Controller interfaces that currently have handlers attached; it acts as a guard so that
        /// repeated link events do not attach the same handlers twice.
        /// </summary>
        private readonly IList<ICoreObject> m_AttachedInterfaces = new List<ICoreObject>();

        #endregion

        #region Constructor

        public CalculationInputObserver(ICoreObject decentralInterface)
        {
            // The null check comes first because every subscription below navigates from this
            // object.
            m_DecentralInterfaceSubmodule = decentralInterface ?? throw new ArgumentNullException(nameof(decentralInterface));
            m_IODeviceConnectors = m_DecentralInterfaceSubmodule.GetIODevices();
            SubscribeToIoDeviceConnectorChanges();
            SubscribeToAllAttachedControllerInterfaceConfigurationChanges();
            SubscribeToDomainDirtyFlagChanges();
            SubscribeToDecentralInterfaceChanges();
            SubscribeToSysRedRelevantAttributeChanges();
        }

        #endregion

        #region Events

        public event EventHandler InputChangedBLEvent;
        public event EventHandler InputChangedPAEvent;

        /// <summary>
        /// Raises BL first and then PA; if a BL handler throws, the PA event is not raised.
        /// </summary>
        private void FireCalculationInputChanged()
        {
            InputChangedBLEvent?.Invoke(this, EventArgs.Empty);
            InputChangedPAEvent?.Invoke(this, EventArgs.Empty);
        }

        #endregion

        #region Useful methods

        /// <summary>
        /// Increases the SLC counters of the address containers in the interface's sync domain; it
        /// does nothing when the interface has no sync domain.
        /// </summary>
        protected void IncreaseSlc()
        {
            var syncDomain = m_DecentralInterfaceSubmodule.GetConfigObject().GetSyncDomainOfInterface();
            if (syncDomain != null)
            {
                syncDomain.IncreaseSLCCountersOfAddressContainersInSyncDomain();
            }
        }

        #endregion

        #region DomainDirtyFlagObserver

        /// <summary>
        /// The observer is looked up by the hash code of the sync domain Id; if the DLC cannot be
        /// loaded or there is no sync domain, the observer already held is kept unchanged.
        /// </summary>
        private void SubscribeToDomainDirtyFlagChanges()
        {
            var configObject = m_DecentralInterfaceSubmodule.GetConfigObject();
            var syncDomain = NavigationUtilities.GetSyncDomainOfInterface(configObject.HwcnBasicsFacade, m_DecentralInterfaceSubmodule);
            var domainDirtyFlagDlc = configObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
            if (domainDirtyFlagDlc != null && syncDomain != null)
            {
                var syncDomainId = syncDomain.Id.GetHashCode();
                UnsubscribeFromDomainDirtyFlagChanges();
                m_DomainDirtyFlagObserver = domainDirtyFlagDlc.GetDomainObserver(syncDomainId);
                // A second call, for example from a newly linked DiscreteControl domain,
                // detaches the previous handler before the field is overwritten.
                m_DomainDirtyFlagObserver.DirtyFlagChangedEvent += HandleDomainDirtyFlagChangedEvent;
            }
        }

        private void UnsubscribeFromDomainDirtyFlagChanges()
        {
            if (m_DomainDirtyFlagObserver != null)
            {
                m_DomainDirtyFlagObserver.DirtyFlagChangedEvent -= HandleDomainDirtyFlagChangedEvent;
                m_DomainDirtyFlagObserver = null;
            }
        }

        /// <summary>
        /// Only a report that the flag is dirty counts as an input change; clearing the flag is
        /// ignored, and so are senders that are not dirty-flag observers.
        /// </summary>
        private void HandleDomainDirtyFlagChangedEvent(object sender, EventArgs e)
        {
            if (!(sender is IDomainDirtyFlagObserver eventArgs))
                return;

            if (eventArgs.IsDirty)
            {
                FireCalculationInputChanged();
            }
        }

        #endregion

        #region DecentralInterface Links/Destructor

        /// <summary>
        /// The handlers are attached to the config object's events, so
        /// UnsubscribeFromDecentralInterfaceChanges must reach the same config object to detach
        /// them.
        /// </summary>
        private void SubscribeToDecentralInterfaceChanges()
        {
            var decentralInterface = m_DecentralInterfaceSubmodule.GetConfigObject();
            decentralInterface.Events.LinkCreated += OnDecentralInterfaceLinkCreated;
            decentralInterface.Events.LinkDeleted += OnDecentralInterfaceLinkDeleted;
            decentralInterface.Events.ObjectDeleted += OnDecentralInterfaceDeleted;
        }

        private void UnsubscribeFromDecentralInterfaceChanges()
        {
            var decentralInterface = m_DecentralInterfaceSubmodule.GetConfigObject();
            decentralInterface.Events.LinkCreated -= OnDecentralInterfaceLinkCreated;
            decentralInterface.Events.LinkDeleted -= OnDecentralInterfaceLinkDeleted;
            decentralInterface.Events.ObjectDeleted -= OnDecentralInterfaceDeleted;
        }

        /// <summary>
        /// ObjectDeleted can report other objects, so the Id is compared before anything is torn
        /// down.
        /// </summary>
        private void OnDecentralInterfaceDeleted(object sender, ConfigObjectEventArgs e)
        {
            if (e.ConfigObject.CoreObject.Id == m_DecentralInterfaceSubmodule.Id)
            {
                // These unsubscriptions read m_DecentralInterfaceSubmodule, so they must run
                // before it is set to null at the end.
                UnsubscribeFromSysRedRelevantAttributeChanges();
                UnsubscribeFromDecentralInterfaceChanges();
                UnsubscribeFromDomainDirtyFlagChanges();
                // Iterates over a copy because UnsubscribeFromControllerInterfaceChanges removes
                // entries from m_AttachedInterfaces, and changing the live list during enumeration
                // would throw.
                foreach (var controllerInterface in new List<ICoreObject>(m_AttachedInterfaces))
                {
                    UnsubscribeFromControllerInterfaceChanges(controllerInterface.GetConfigObject());
                }
                if (m_IODeviceConnectors != null)
                {
                    // Each connector loses its time tracker and its three handlers; the loop runs
                    // over a copy of the connector list.
                    foreach (var connector in new List<ICoreObject>(m_IODeviceConnectors))
                    {
                        UnsubscribeFromTimeChanges(connector);
                        var connectorConfig = connector.GetConfigObject();
                        connectorConfig.Events.LinkCreated -= OnIoDeviceConnectorLinkCreated;
                        connectorConfig.Events.LinkDeleted -= OnIoDeviceConnectorLinkDeleted;
                        connectorConfig.Events.ObjectDeleted -= OnIoDeviceConnectorDeleted;
                    }
                }
                m_DecentralInterfaceSubmodule = null;
            }
        }

        /// <summary>
        /// A newly linked domain matters in two ways: a DiscreteControl domain means subscribing
        /// again to the sync domain's dirty flag, and an Isochron domain is itself an input change.
        /// For example, a domain whose PnDomainType reads DiscreteControl with an okay access code
        /// leads to SubscribeToDomainDirtyFlagChanges, which replaces the observer it holds.
        /// </summary>
        private void OnDecentralInterfaceLinkCreated(object sender, ConfigObjectEventArgs e)
        {
            var eventArgs = e as LinkCreatedEventArgs;
            if (eventArgs != null && eventArgs.Relation.Id == DeviceItemBaseData.Domains)
            {
                var attributeAccessCode = new Basics.Basics.AttributeAccessCode();
                var addedObject = eventArgs.AddedObject;
                var domainType = addedObject.GetAttribute<byte>("PnDomainType", (byte)AttributeValues.PnDomainType.Undefined, out attributeAccessCode);

                if (attributeAccessCode.IsOkay && domainType == (byte)AttributeValues.PnDomainType.DiscreteControl)
                {
                    SubscribeToDomainDirtyFlagChanges();
                }
                else if (domainType == (byte)AttributeValues.PnDomainType.Isochron)
                {
                    FireCalculationInputChanged();
                }
            }
        }

        /// <summary>
        /// Unlinking a DiscreteControl domain drops the dirty-flag observer; unlinking a domain of
        /// any other type raises no event here.
        /// </summary>
        private void OnDecentralInterfaceLinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            var eventArgs = e as LinkDeletedEventArgs;
            if (eventArgs != null && eventArgs.Relation.Id == DeviceItemBaseData.Domains)
            {
                var attributeAccessCode = new Basics.Basics.AttributeAccessCode();
                var removedObject = eventArgs.RemovedObject;
                var domainType = removedObject.GetAttribute<byte>("PnDomainType", (byte)AttributeValues.PnDomainType.Undefined, out attributeAccessCode);

                if (attributeAccessCode.IsOkay && domainType == (byte)AttributeValues.PnDomainType.DiscreteControl)
                {
                    UnsubscribeFromDomainDirtyFlagChanges();
                }
            }
        }

        #endregion

        #region DeviceInterface

        /// <summary>
        /// Registers for PnIoForcedRedundancyLevel only when the interface has that attribute,
        /// judged by the access code of a probe read whose value is discarded.
        /// </summary>
        private void SubscribeToSysRedRelevantAttributeChanges()
        {
            var decentralInterface = m_DecentralInterfaceSubmodule.GetConfigObject();
            var accessCode = new Basics.Basics.AttributeAccessCode();
            decentralInterface.GetAttribute("PnIoForcedRedundancyLevel", 0U, out accessCode);
            if (accessCode.IsOkay)
            {
                decentralInterface.BaseActions.Events.RegisterAttributeChanged("PnIoForcedRedundancyLevel", HandleSysRedRelevantAttributeChanged);
            }
        }

        /// <summary>
        /// Repeats the same probe, so unregistering happens under the same condition as
        /// registering.
        /// </summary>
        private void UnsubscribeFromSysRedRelevantAttributeChanges()
        {
            var decentralInterface = m_DecentralInterfaceSubmodule.GetConfigObject();
            var accessCode = new Basics.Basics.AttributeAccessCode();
            decentralInterface.GetAttribute("PnIoForcedRedundancyLevel", 0U, out accessCode);
            if (accessCode.IsOkay)
            {
                decentralInterface.BaseActions.Events.UnregisterAttributeChanged("PnIoForcedRedundancyLevel", HandleSysRedRelevantAttributeChanged);
            }
        }

        /// <summary>
        /// Any change of the forced redundancy level is an input change, whatever the new value.
        /// </summary>
        private void HandleSysRedRelevantAttributeChanged(object sender, ConfigObjectEventArgs e)
        {
            FireCalculationInputChanged();
        }

        #endregion

        #region Time

        /// <summary>
        /// The base version throws if the connector already has a tracker, because it uses
        /// Dictionary.Add.
        /// </summary>
        protected virtual void SubscribeToTimeChanges(ICoreObject ioDeviceConnector)
        {
            var timeChangeTracker = new TimeChangeTracker(ioDeviceConnector);
            timeChangeTracker.ObjectChanged += OnTimeSettingsChanged;
            m_TimeChangeTrackers.Add(ioDeviceConnector, timeChangeTracker);
        }

        /// <summary>
        /// Connectors without a tracker are ignored, so a second call for the same connector does
        /// nothing.
        /// </summary>
        protected virtual void UnsubscribeFromTimeChanges(ICoreObject ioDeviceConnector)
        {
            if (!m_TimeChangeTrackers.TryGetValue(ioDeviceConnector, out var timeChangeTracker))
            {
                return;
            }

            timeChangeTracker.ObjectChanged -= OnTimeSettingsChanged;
            m_TimeChangeTrackers.Remove(ioDeviceConnector);
        }

        /// <summary>
        /// The link handlers attached here follow each connector's mastersystem assignment to find
        /// the controller interfaces to watch.
        /// </summary>
        private void SubscribeToIoDeviceConnectorChanges()
        {
            if (m_IODeviceConnectors != null && m_IODeviceConnectors.Count > 0)
            {
                m_IODeviceConnectors.ForEach(d =>
                {
                    SubscribeToTimeChanges(d);
                    var configObject = d.GetConfigObject();
                    configObject.Events.LinkCreated += OnIoDeviceConnectorLinkCreated;
                    configObject.Events.LinkDeleted += OnIoDeviceConnectorLinkDeleted;
                    configObject.Events.ObjectDeleted += OnIoDeviceConnectorDeleted;
                });
            }
        }

        /// <summary>
        /// Only connectors of this interface are handled; the handlers are detached through the
        /// event's own config object, and then the connector is removed from m_IODeviceConnectors.
        /// </summary>
        private void OnIoDeviceConnectorDeleted(object sender, ConfigObjectEventArgs e)
        {
            if (!m_IODeviceConnectors.Contains(e.ConfigObject.CoreObject))
                return;

            UnsubscribeFromTimeChanges(e.ConfigObject.CoreObject);
            e.ConfigObject.Events.LinkCreated -= OnIoDeviceConnectorLinkCreated;
            e.ConfigObject.Events.LinkDeleted -= OnIoDeviceConnectorLinkDeleted;
            e.ConfigObject.Events.ObjectDeleted -= OnIoDeviceConnectorDeleted;
            m_IODeviceConnectors.Remove(e.ConfigObject.CoreObject);
        }

        /// <summary>
        /// A time change on any connector increases the SLC counters once and then resets every
        /// tracker, not only the one that fired.
        /// </summary>
        private void OnTimeSettingsChanged(object sender, EventArgs e)
        {
            IncreaseSlc();
            m_TimeChangeTrackers.ForEach(t => t.Value.Reset());
        }

        /// <summary>
        /// For HeadModuleToMastersystem, the grandparent of the removed object is taken as the
        /// controller interface and its subscription is dropped; a missing parent or grandparent
        /// leaves everything as it is.
        /// </summary>
        private void OnIoDeviceConnectorLinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            var eventArgs = e as LinkDeletedEventArgs;
            if (eventArgs != null && eventArgs.Relation.Id == DeviceItemBaseData.HeadModuleToMastersystem)
            {
                var ctrlObject = eventArgs.RemovedObject.CoreObject.GetParent()?.GetParent();
                if (ctrlObject != null)
                {
                    var ctrlInterface = ctrlObject.GetConfigObject();
                    UnsubscribeFromControllerInterfaceChanges(ctrlInterface);
                }
            }
        }

        /// <summary>
        /// The grandparent of the added mastersystem object is subscribed; the guard in
        /// SubscribeToControllerInterfaceChanges prevents a duplicate subscription.
        /// </summary>
        private void OnIoDeviceConnectorLinkCreated(object sender, ConfigObjectEventArgs e)
        {
            var eventArgs = e as LinkCreatedEventArgs;
            if (eventArgs == null || eventArgs.Relation.Id != DeviceItemBaseData.HeadModuleToMastersystem) return;
            var ctrlObject = eventArgs.AddedObject.CoreObject.GetParent()?.GetParent();
            if (ctrlObject != null)
            {
                SubscribeToControllerInterfaceChanges(ctrlObject);
            }
        }

        #endregion

        #region ControllerInterface

        /// <summary>
        /// At construction, every controller interface already connected to this device interface
        /// is subscribed.
        /// </summary>
        private void SubscribeToAllAttachedControllerInterfaceConfigurationChanges()
        {
            var controllerInterfaces = m_DecentralInterfaceSubmodule.GetControllerInterfacesOfDeviceInterface();
            if (controllerInterfaces != null && controllerInterfaces.Count > 0)
            {
                controllerInterfaces.ForEach(SubscribeToControllerInterfaceChanges);
            }
        }

        /// <summary>
        /// One handler serves PnMrpRole changes, link creation and deletion; recording the
        /// controller makes a second call a no-op and lets unsubscription find it.
        /// </summary>
        private void SubscribeToControllerInterfaceChanges(ICoreObject controllerInterface)
        {
            if (m_AttachedInterfaces.Contains(controllerInterface))
                return;

            var configObject = controllerInterface.GetConfigObject();
            configObject.Events.RegisterAttributeChanged("PnMrpRole", OnControllerInterfaceConfigurationChanged);
            configObject.Events.LinkCreated += OnControllerInterfaceConfigurationChanged;
            configObject.Events.ObjectDeleted += OnControllerInterfaceConfigurationChanged;
            m_AttachedInterfaces.Add(controllerInterface);
        }

        /// <summary>
        /// Takes a config object because the deletion handler and the link handlers hold config
        /// objects; membership is checked through its CoreObject.
        /// </summary>
        private void UnsubscribeFromControllerInterfaceChanges(IConfigBase controllerInterface)
        {
            if (!m_AttachedInterfaces.Contains(controllerInterface.CoreObject))
                return;

            controllerInterface.Events.UnregisterAttributeChanged("PnMrpRole", OnControllerInterfaceConfigurationChanged);
            controllerInterface.Events.LinkCreated -= OnControllerInterfaceConfigurationChanged;
            controllerInterface.Events.ObjectDeleted -= OnControllerInterfaceConfigurationChanged;
            m_AttachedInterfaces.Remove(controllerInterface.CoreObject);
        }

        /// <summary>
        /// One handler serves three kinds of event, told apart by the runtime type of the args: a
        /// change event is an input change, a deletion drops the subscription, and a link creation
        /// counts only for an Isochron domain.
        /// </summary>
        private void OnControllerInterfaceConfigurationChanged(object sender, ConfigObjectEventArgs e)
        {
            switch (e)
            {
                case ObjectChangedEventArgs _:
                    FireCalculationInputChanged();
                    return;
                case ObjectDeletedEventArgs _:
                    UnsubscribeFromControllerInterfaceChanges(e.ConfigObject);
                    return;
            }

            // Link events for other relations are ignored, and so are domains of other types or
            // domains whose type cannot be read.
            if (!(e is LinkCreatedEventArgs eventArgs))
                return;
            if (eventArgs.Relation.Id != DeviceItemBaseData.Domains)
                return;

            var attributeAccessCode = new Basics.Basics.AttributeAccessCode();
            var addedObject = eventArgs.AddedObject;
            var domainType = addedObject.GetAttribute("PnDomainType", (byte)AttributeValues.PnDomainType.Undefined, out attributeAccessCode);

            if (attributeAccessCode.IsOkay && domainType == (byte)AttributeValues.PnDomainType.Isochron)
            {
                FireCalculationInputChanged();
            }
        }

        #endregion
    }
}

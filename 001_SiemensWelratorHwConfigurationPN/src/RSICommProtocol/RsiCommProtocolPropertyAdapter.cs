/*
 * Exposes a boolean property that reports whether the RSI protocol is in use, either for a
 * controller interface submodule alone or for a device interface paired with one of its controller
 * interfaces. Each constructor resolves the IRsiIplessCommunication service from the controller's
 * working context, computes the starting value and then registers handlers for the controller's
 * PnIoUseRsiProtocol attribute, the device connector's PnIrtSyncRole attribute and the device's
 * sync domain dirty flag. Every one of these events leads to Recalculate, which re-reads the value
 * and refreshes the base adapter. Writes through PropertyValue go through the command processor,
 * while SetValueWithoutCommand writes the attribute directly; Dispose detaches the handlers.
 */
using System;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.RSI;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.RSICommProtocol
{
    /// <summary>
    /// Represents a property adapter for the RSI communication protocol.
    /// </summary>
    internal class RsiCommProtocolPropertyAdapter : PropertyAdapterBase, IDisposable
    {
        /// <summary>
        /// Stays null when the two-argument constructor is used; that null selects the
        /// controller-only path in IsRsiEnabled and makes the IRT and dirty-flag subscriptions do
        /// nothing.
        /// </summary>
        private ICoreObject m_DecentralInterfaceSubmodule;
        private ICoreObject m_ControllerInterfaceSubmodule;
        private IRsiIplessCommunication m_IplessCommunicationService;
        private IDomainDirtyFlagObserver m_DomainDirtyFlagObserver;
        /// <summary>
        /// Cached result returned by the PropertyValue getter; only the constructors and
        /// Recalculate update it.
        /// </summary>
        private bool m_Protocol;

        /// <summary>
        /// Initializes a new instance of the RsiCommProtocolPropertyAdapter class.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule.</param>
        public RsiCommProtocolPropertyAdapter(string propertyName, ICoreObject controllerInterfaceSubmodule)
            : base(controllerInterfaceSubmodule, controllerInterfaceSubmodule, typeof(string), true)
        {
            // A whitespace-only name such as "  " is rejected too, with ArgumentNullException even
            // though it is not null.
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            m_ControllerInterfaceSubmodule = controllerInterfaceSubmodule ?? throw new ArgumentNullException("controllerInterfaceSubmodule");
            // Only this constructor sets ReadOnly and Enable; the three-argument constructor does
            // not set them.
            ReadOnly = false;
            Enable = true;
            PropertyName = propertyName;
            PropertyType = typeof(bool);
            // The service must be resolved before IsRsiProtocol runs, because IsRsiEnabled calls
            // it without a null check.
            m_IplessCommunicationService = m_ControllerInterfaceSubmodule?.GetConfigObject().HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
            // The starting value is read before any handler is registered, so Recalculate only
            // needs to handle later changes.
            m_Protocol = IsRsiProtocol();
            SubScribeToRSIChanges();
            // Here m_DecentralInterfaceSubmodule is still null, so this call and the next return
            // without subscribing.
            SubscribeToIRTChanges();
            SubscribeToDomainDirtyFlagChanges();
        }

        /// <summary>
        /// Initializes a new instance of the RsiCommProtocolPropertyAdapter class.
        /// </summary>
        /// <param name="propertyName">The name of the property.</param>
        /// <param name="deviceInterfaceSubmodule">The device interface submodule.</param>
        /// <param name="controllerInterfaceSubmodule">The controller interface submodule.</param>
        public RsiCommProtocolPropertyAdapter(string propertyName, ICoreObject deviceInterfaceSubmodule, ICoreObject controllerInterfaceSubmodule)
            : base(deviceInterfaceSubmodule, deviceInterfaceSubmodule, typeof(string), true)
        {
            if (string.IsNullOrWhiteSpace(propertyName))
            {
                throw new ArgumentNullException("propertyName");
            }
            m_DecentralInterfaceSubmodule = deviceInterfaceSubmodule ?? throw new ArgumentNullException("deviceInterfaceSubmodule");
            m_ControllerInterfaceSubmodule = controllerInterfaceSubmodule ?? throw new ArgumentNullException("controllerInterfaceSubmodule");
            // The pair is accepted only if the controller's config object is among the controller
            // interfaces that navigation finds for the device interface.
            if (!NavigationUtilities.GetControllerInterfacesOfDeviceInterface(m_DecentralInterfaceSubmodule.GetConfigObject()).Contains(m_ControllerInterfaceSubmodule.GetConfigObject()))
            {
                throw new ArgumentException("The provided controller interface submodule is not connected to the provided device interface submodule.");
            }
            PropertyName = propertyName;
            PropertyType = typeof(bool);
            m_IplessCommunicationService = m_ControllerInterfaceSubmodule?.GetConfigObject().HwcnBasicsFacade.WorkingContext.DlcResolver.Get<IRsiIplessCommunication>();
            m_Protocol = IsRsiProtocol();
            SubScribeToRSIChanges();
            SubscribeToIRTChanges();
            SubscribeToDomainDirtyFlagChanges();
        }

        /// <summary>
        /// Gets or sets the value of the property.
        /// </summary>
        public override object PropertyValue
        {
            get { return m_Protocol; }
            set
            {
                if (ReadOnly)
                {
                    throw new InvalidOperationException("Property is read-only");
                }
                if (m_ControllerInterfaceSubmodule == null)
                {
                    throw new InvalidOperationException("Controller interface submodule is not available");
                }
                // The command processor is loaded from the owner's working context; if it cannot
                // be loaded, or no command is created, the setter returns without a change or an
                // error.
                ICommandProcessor commandProcessor = ((ICoreObject)PropertyOwner).GetConfigObject().HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
                if (commandProcessor != null)
                {
                    ICommand command = commandProcessor.CreateCommand("Common.SetProperty");
                    if (command == null)
                    {
                        return;
                    }
                    // The command gets this adapter and the raw value; m_Protocol is not changed
                    // here and follows the model only when an attribute event reaches Recalculate.
                    command.Arguments = new PEPropertySetValueCmdArgsCollection(this, value);
                    commandProcessor.Execute(command);
                }
            }
        }

        /// <summary>
        /// Sets the value of the property without executing a command.
        /// </summary>
        /// <param name="value">The value to set.</param>
        public override void SetValueWithoutCommand(object value)
        {
            // Only a bool or a string that bool.TryParse accepts is written: "True" gives true,
            // while "yes" or an int 1 leaves desiredValue null and nothing is set.
            bool? desiredValue = null;
            if (value is string valueAsString)
            {
                if (bool.TryParse(valueAsString, out var parsedFromString))
                {
                    desiredValue = parsedFromString;
                }
            }
            else if (value is bool valueAsBool)
            {
                desiredValue = valueAsBool;
            }
            // PropertyOwner is the controller submodule with the two-argument constructor and the
            // device submodule with the three-argument one, so the attribute lands on that object.
            if (desiredValue.HasValue)
            {
                ((ICoreObject)PropertyOwner).GetConfigObject().AttributeAccess.SetAnyAttribute("PnIoUseRsiProtocol", desiredValue.Value);
            }
        }

        /// <summary>
        /// Disposes the resources used by the property adapter.
        /// </summary>
        /// <param name="disposing">Indicates whether the method is being called by the Dispose method.</param>
        protected virtual void Dispose(bool disposing)
        {
            if (disposing)
            {
                // Handlers are removed before the fields are cleared, because
                // UnsubscribeFromIRTChanges needs m_DecentralInterfaceSubmodule to find the
                // connector again.
                UnsubscribeFromDomainDirtyFlagChanges();
                UnsubscribeFromRSIChanges();
                UnsubscribeFromIRTChanges();
                // With the controller cleared, IsRsiEnabled returns false if Recalculate is still
                // called afterwards.
                m_DecentralInterfaceSubmodule = null;
                m_ControllerInterfaceSubmodule = null;
                m_IplessCommunicationService = null;
                m_DomainDirtyFlagObserver = null;
            }
        }

        /// <summary>
        /// Disposes the resources used by the property adapter.
        /// </summary>
        public void Dispose()
        {
            Dispose(disposing: true);
            // Finalization is suppressed because all cleanup is done by the disposing path.
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// Recalculates the value of the property.
        /// </summary>
        protected void Recalculate(object sender, EventArgs e)
        {
            // Shared handler for the RSI attribute, the IRT sync role and the domain dirty flag;
            // it updates the cache and then asks the base class to refresh with
            // PropertyChangedReason.Any.
            m_Protocol = IsRsiProtocol();
            Refresh(PropertyChangedReason.Any, true);
        }

        private bool IsRsiProtocol()
        {
            return IsRsiEnabled;
        }

        private bool IsRsiEnabled
        {
            get
            {
                if (m_ControllerInterfaceSubmodule == null)
                {
                    return false;
                }
                // Without a device, RSI counts as on when the controller's enabled service
                // protocols contain IsochronousOnRsiProtocol; with a device, the service decides
                // for that controller and device pair.
                if (m_DecentralInterfaceSubmodule == null)
                {
                    return m_IplessCommunicationService.GetEnabledServiceProtocols(m_ControllerInterfaceSubmodule).Contains(PnIoSupportedServiceProtocols.IsochronousOnRsiProtocol);
                }
                return m_IplessCommunicationService.IsRsiProtocolEnabled(m_ControllerInterfaceSubmodule, m_DecentralInterfaceSubmodule);
            }
        }

        private void SubScribeToRSIChanges()
        {
            m_ControllerInterfaceSubmodule?.GetConfigObject().Events.RegisterAttributeChanged("PnIoUseRsiProtocol", Recalculate);
        }

        private void SubscribeToIRTChanges()
        {
            if (!(m_DecentralInterfaceSubmodule == null))
            {
                // The connector whose PnIrtSyncRole is watched is the device interface's
                // synchronization-relevant connector; if navigation finds none, nothing is
                // registered.
                ICoreObject syncronizationRelevantConnector = NavigationUtilities.GetSyncronizationRelevantConnector(m_DecentralInterfaceSubmodule.GetConfigObject());
                syncronizationRelevantConnector?.GetConfigObject().Events.RegisterAttributeChanged("PnIrtSyncRole", Recalculate);
            }
        }

        private void UnsubscribeFromRSIChanges()
        {
            // Unregistering uses the same attribute name and handler that SubScribeToRSIChanges
            // registered.
            m_ControllerInterfaceSubmodule?.GetConfigObject().Events.UnregisterAttributeChanged("PnIoUseRsiProtocol", Recalculate);
        }

        private void UnsubscribeFromIRTChanges()
        {
            if (!(m_DecentralInterfaceSubmodule == null))
            {
                // The connector is looked up again here instead of being kept from subscription.
                ICoreObject syncronizationRelevantConnector = NavigationUtilities.GetSyncronizationRelevantConnector(m_DecentralInterfaceSubmodule.GetConfigObject());
                syncronizationRelevantConnector?.GetConfigObject().Events.UnregisterAttributeChanged("PnIrtSyncRole", Recalculate);
            }
        }

        private void SubscribeToDomainDirtyFlagChanges()
        {
            if (!(m_DecentralInterfaceSubmodule == null))
            {
                IConfigBase configBase = m_DecentralInterfaceSubmodule.GetConfigObject();
                ICoreObject syncDomainOfInterface = NavigationUtilities.GetSyncDomainOfInterface(configBase.HwcnBasicsFacade, m_DecentralInterfaceSubmodule);
                // Both the dirty-flag service and the device's sync domain must be found;
                // otherwise no observer is kept and domain changes do not trigger Recalculate.
                IDomainDirtyFlag domainDirtyFlag = configBase.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.PNFunctions.Common.DomainDirtyFlagDlc") as IDomainDirtyFlag;
                if (domainDirtyFlag != null && syncDomainOfInterface != null)
                {
                    // The observer is fetched by the hash code of the sync domain's Id, so
                    // adapters on interfaces of the same domain ask for it with the same key.
                    int hashCode = syncDomainOfInterface.Id.GetHashCode();
                    m_DomainDirtyFlagObserver = domainDirtyFlag.GetDomainObserver(hashCode);
                    m_DomainDirtyFlagObserver.DirtyFlagChangedEvent += HandleDomainDirtyFlagChangedEvent;
                }
            }
        }

        private void UnsubscribeFromDomainDirtyFlagChanges()
        {
            if (m_DomainDirtyFlagObserver != null)
            {
                m_DomainDirtyFlagObserver.DirtyFlagChangedEvent -= HandleDomainDirtyFlagChangedEvent;
                // Clearing the field makes a second Dispose skip the removal.
                m_DomainDirtyFlagObserver = null;
            }
        }

        private void HandleDomainDirtyFlagChangedEvent(object sender, EventArgs e)
        {
            // Only a change to the dirty state triggers a recalculation; events that arrive while
            // IsDirty is false are ignored.
            if (sender is IDomainDirtyFlagObserver observer && observer.IsDirty)
            {
                Recalculate(sender, e);
            }
        }
    }
}

/*
 * Presents one port value from the topology table as a read-only, string-valued property for a
 * property grid, chosen by a fixed attribute key such as cable data, comment or partner names. The
 * getter reads the value from the port or from its partner port's interface, device or station.
 * Event subscription is lazy: when the first handler is added, the adapter starts listening to the
 * port's link events and to the underlying model attributes, and when the last handler is removed
 * it stops. When a partner link is created or deleted, the stored partner changes and listeners
 * are told to refresh. Writes are routed through a "Common.SetProperty" command on a command
 * processor loaded from the port's working context.
 */
using System;
using System.ComponentModel;
using System.Globalization;
using System.Linq;
using System.Text;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Diagnostics;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.UserInterface.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    /// <summary>
    /// Proxy that represents all modifiable items of a port at the online vs offline
    /// topological windows in a common way.
    /// </summary>
    public class TopologicalViewPortPropertyAdapter : IPropertyAdapter, IServiceProvider, IPropertyValidateValue
    {
        /// <summary>
        /// Created lazily on the first write, either in the PropertyValue setter or through
        /// CreateCommandProcessor, and reused afterwards.
        /// </summary>
        private ICommandProcessor m_DDECommandProcessor;
        private IConfigBase m_Port;
        /// <summary>
        /// Partner port on the other end of the cable; it may start as null and is set or cleared
        /// by the link events.
        /// </summary>
        private ILeanConfigObject m_PartnerPort;

        /// <summary>
        /// Remember exactly what was subscribed, so that unsubscribing can undo the same
        /// registrations even after the partner port has changed.
        /// </summary>
        private string[] m_AdvisedConfigAttributeNames = null;
        private IConfigBase m_AdvisedConfigObject = null;
        /// <summary>
        /// Backing delegate for the explicit event; whether it is null decides when model
        /// subscriptions are made and released.
        /// </summary>
        event EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;
        private string m_AttributeName = string.Empty;

        /// <summary>
        /// One editor instance is shared by all reads of TypeEditor.
        /// </summary>
        TopoPortTypeEditor m_TypeEditor = new TopoPortTypeEditor();

        event EventHandler<PropertyAdapterUpdateEventArgs> IPropertyAdapter.PropertyChanged
        {
            add
            {
                // Model events are attached only for the first subscriber, so that several grid
                // listeners do not cause duplicate model subscriptions.
                if (m_PropertyChanged == null)
                {
                    m_Port.Events.LinkCreated += OnPortLinkCreated;
                    m_Port.Events.LinkDeleted += OnPortLinkDeleted;

                    RegisterOnAttributeChangedEvent();
                }
                m_PropertyChanged += value;
            }
            remove
            {
                m_PropertyChanged -= value;
                // After the last subscriber leaves, all model subscriptions are dropped, so the
                // port no longer holds a reference to this adapter through its events.
                if (m_PropertyChanged == null)
                {
                    m_Port.Events.LinkCreated -= OnPortLinkCreated;
                    m_Port.Events.LinkDeleted -= OnPortLinkDeleted;

                    UnregisterOnAttributeChangedEvent();
                }
            }
        }

        /// <summary>
        /// Constructor
        /// </summary>
        protected TopologicalViewPortPropertyAdapter(IConfigBase port, string attributeName)
        {
            // Both arguments are required; the partner port is optional and supplied only by the
            // public constructor.
            m_Port = port ?? throw new ArgumentNullException("port");
            m_AttributeName = attributeName ?? throw new ArgumentNullException("attributeName");
        }

        /// <summary>
        /// Constructor
        /// </summary>
        public TopologicalViewPortPropertyAdapter(IConfigBase port, ILeanConfigObject partnerPort, string attributeName)
            : this(port, attributeName)
        {
            // A null partner is allowed, and a later PortToPorts link can fill it in.
            m_PartnerPort = partnerPort;
        }

        bool IPropertyAdapter.Browsable
        {
            get { return true; }
        }

        bool IPropertyAdapter.Enable
        {
            get { return true; }
        }

        string IPropertyAdapter.PropertyName
        {
            get { return m_AttributeName; }
        }

        object IPropertyAdapter.PropertyOwner
        {
            get { return m_Port; }
        }

        Type IPropertyAdapter.PropertyType
        {
            get { return typeof(ICoreObject); }
        }

        object IPropertyAdapter.PropertyValue
        {
            get
            {
                // Any key not listed below shows the placeholder "-".
                object retValue = "-";
                switch (m_AttributeName)
                {
                    case "TopoTable_CableData":
                        bool isConnectionMulptipleEnabled = false;
                        isConnectionMulptipleEnabled = m_Port.AttributeAccess.GetAnyAttribute("PnIsMultipleConnectionEnabled", new AttributeAccessCode(), false);
                        // Cable data is shown only when a partner exists, the pair supports cable
                        // data and multiple connections are disabled; otherwise the triple-dash
                        // placeholder is shown.
                        if (m_PartnerPort != null && PortUtility.AreCableDataSupported(m_Port.CoreObject, m_PartnerPort.CoreObject) && !isConnectionMulptipleEnabled)
                        {
                            retValue = GetCableDataAsString();
                        }
                        else
                        {
                            retValue = "- - -";
                        }
                        break;
                    case "TopoTable_Comment":
                        // Reads the comment as a text object and shows its Text; a missing comment
                        // leaves the "-" placeholder.
                        ICoreText comment = m_Port.AttributeAccess.GetAnyAttribute("Comment", new AttributeAccessCode(), null as ICoreText);
                        if (comment != null)
                        {
                            retValue = comment.Text;
                        }
                        break;
                    case "TopoTable_PartnerDeviceName":
                        // These three partner lookups return an empty string instead of "-" when
                        // there is no partner port or the lookup finds nothing.
                        retValue = GetDeviceNameofPort(m_PartnerPort);
                        break;
                    case "TopoTable_PartnerInterfaceName":
                        retValue = GetInterfaceNameofPort(m_PartnerPort);
                        break;
                    case "TopoTable_PartnerStationName":
                        retValue = GetStationNameofPort(m_PartnerPort);
                        break;
                    default:
                        break;
                }

                return retValue;
            }
            set
            {
                IWorkingContext workingContext = null;

                // The processor is created only on the first write, and the command is dropped
                // silently when no processor or working context is available.
                if (m_DDECommandProcessor == null)
                {
                    m_DDECommandProcessor = CreateCommandProcessor();
                }

                if (m_Port.HwcnBasicsFacade != null)
                {
                    workingContext = m_Port.HwcnBasicsFacade.WorkingContext;
                }

                if (m_DDECommandProcessor != null && workingContext != null)
                {
                    ICommand command = m_DDECommandProcessor.CreateCommand("Common.SetProperty");
                    command.CommandTarget = null;
                    command.WorkingContext = workingContext;
                    // The argument collection carries the adapter itself, so the command knows
                    // which property and owner it is setting.
                    command.Arguments = new PEPropertySetValueCmdArgsCollection(this as IPropertyAdapter, value);
                    m_DDECommandProcessor.Execute(command);
                }
            }
        }

        bool IPropertyAdapter.ReadOnly
        {
            // Reports read-only to the grid in every case, although the setter above would still
            // issue a command.
            get { return true; }
        }

        void IPropertyAdapter.SetValueWithoutCommand(object value)
        {

        }

        TypeConverter IPropertyAdapter.TypeConverter
        {
            // A new string converter is returned on each access, matching the string values
            // produced by the getter.
            get { return new StringConverter(); }
        }

        object IPropertyAdapter.TypeEditor
        {
            get { return m_TypeEditor; }
        }

        object IServiceProvider.GetService(Type serviceType)
        {
            // Returns the adapter itself for both known service types and null for any other.
            if (serviceType == typeof(IPropertyContainer))
            {
                return this;
            }
            else if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            return null;
        }

        bool IPropertyValidateValue.ValidateValue(object inputValue,
                ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            // Every input value is accepted.
            return true;
        }

        /// <summary>
        /// Create the command processer to execute the commands
        /// </summary>
        public ICommandProcessor CreateCommandProcessor()
        {
            // Loads the processor through the working context's component manager and caches it in
            // the field; it returns null when the port has no facade, no working context or the
            // load yields nothing.
            IWorkingContext workingContext = null;

            if (m_Port.HwcnBasicsFacade != null)
            {
                workingContext = m_Port.HwcnBasicsFacade.WorkingContext;
            }

            if (workingContext != null)
            {
                m_DDECommandProcessor = workingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
            }

            if (m_DDECommandProcessor == null)
            {
                return null;
            }

            return m_DDECommandProcessor;
        }

        /// <summary>
        /// Subscribes to the model attributes that feed the current key; nothing is stored when the
        /// key is unknown or the source object cannot be found, for example a partner-based key
        /// with no partner.
        /// </summary>
        private void RegisterOnAttributeChangedEvent()
        {
            string[] attributeNames;
            IConfigBase configObject;

            if (GetAttributeNamesAndConfigObject(out attributeNames, out configObject))
            {
                if (configObject != null)
                {
                    // With a single attribute the whole-object change event is used, so any change
                    // on that object triggers a refresh; with several attributes each one is
                    // registered separately.
                    if (attributeNames != null && attributeNames.Length == 1)
                    {
                        configObject.Events.ObjectChanged += OnAttributeChangedEvent;
                    }
                    else
                    {
                        foreach (string attributeName in attributeNames)
                        {
                            configObject.Events.RegisterAttributeChanged(attributeName, new ConfigObjectEventHandler(OnAttributeChangedEvent));
                        }
                    }

                    // Saved so that unregistering removes exactly these handlers from this object.
                    m_AdvisedConfigAttributeNames = attributeNames;
                    m_AdvisedConfigObject = configObject;
                }
            }
        }

        private void UnregisterOnAttributeChangedEvent()
        {
            // Takes the same single-versus-many branch as the register step, based on the saved
            // names, so each event removed is one that was added.
            if (m_AdvisedConfigObject != null)
            {
                if (m_AdvisedConfigAttributeNames != null && m_AdvisedConfigAttributeNames.Length == 1)
                {
                    m_AdvisedConfigObject.Events.ObjectChanged -= OnAttributeChangedEvent;
                }
                else
                {
                    foreach (string attributeName in m_AdvisedConfigAttributeNames)
                    {
                        m_AdvisedConfigObject.Events.UnregisterAttributeChanged(attributeName, new ConfigObjectEventHandler(OnAttributeChangedEvent));
                    }
                }

                m_AdvisedConfigAttributeNames = null;
                m_AdvisedConfigObject = null;
            }
        }

        private void OnAttributeChangedEvent(object sender, ConfigObjectEventArgs e)
        {
            // The event arguments are ignored; every attribute change simply causes a full
            // refresh.
            OnPropertyChanged();
        }

        private bool GetAttributeNamesAndConfigObject(out string[] attributeNames, out IConfigBase configObject)
        {
            // Maps each display key to the model attribute names and the object that holds them;
            // it returns false only for unknown keys.
            bool retValue = true;

            attributeNames = null;
            configObject = null;

            switch (m_AttributeName)
            {
                case "TopoTable_CableData":
                    // Cable data depends on four port attributes, so a change to line length,
                    // delay, delay selection or the multiple-connection flag refreshes the cell.
                    attributeNames = new string[4];
                    attributeNames[0] = "PnIrtLineLength";
                    attributeNames[1] = "PnIrtSignalDelayTime";
                    attributeNames[2] = "PnIrtLineDelaySelection";
                    attributeNames[3] = "PnIsMultipleConnectionEnabled";
                    configObject = m_Port;
                    break;
                case "TopoTable_Comment":
                    attributeNames = new string[1];
                    attributeNames[0] = "Comment";
                    configObject = m_Port;
                    break;
                case "TopoTable_PartnerDeviceName":
                    attributeNames = new string[1];
                    attributeNames[0] = "Name";
                    // The partner device name comes from the container of the partner port's
                    // interface; if no interface is found, the config object stays null and
                    // nothing is subscribed.
                    IConfigBase partnerInterface = NavigationUtilities.GetInterfaceOfPort(m_PartnerPort);
                    if (partnerInterface != null)
                    {
                        configObject = NavigationUtilities.GetContainer(partnerInterface);
                    }
                    break;
                case "TopoTable_PartnerInterfaceName":
                    attributeNames = new string[1];
                    attributeNames[0] = "Name";
                    configObject = NavigationUtilities.GetInterfaceOfPort(m_PartnerPort);
                    break;
                case "TopoTable_PartnerStationName":
                    attributeNames = new string[1];
                    attributeNames[0] = "Name";
                    configObject = NavigationUtilities.GetDevice(m_PartnerPort);
                    break;
                default:
                    retValue = false;
                    break;
            }

            return retValue;
        }

        private void OnPropertyChanged()
        {
            if (m_PropertyChanged != null)
            {
                // Raises the event with reason All and without a control-state update; nothing
                // happens when no listener is attached.
                PropertyAdapterUpdateEventArgs adapterArgs = new PropertyAdapterUpdateEventArgs();
                adapterArgs.UpdateControlState = false;
                adapterArgs.PropertyChangedReason = PropertyChangedReason.All;
                m_PropertyChanged(this, adapterArgs);
            }
        }

        private void OnPortLinkCreated(object sender, ConfigObjectEventArgs args)
        {
            // Only a missing partner is filled in; while a partner is known, further created links
            // are ignored.
            if (m_PartnerPort == null)
            {
                LinkCreatedEventArgs linkArgs = args as LinkCreatedEventArgs;
                // Only port-to-port links count as a new partner.
                if (linkArgs.Relation.Id == DeviceItemData.PortToPorts)
                {
                    m_PartnerPort = linkArgs.AddedObject as ILeanConfigObject;
                    // The registrations are rebuilt because partner-based keys must now listen to
                    // the new partner's interface, device or station.
                    UnregisterOnAttributeChangedEvent();
                    RegisterOnAttributeChangedEvent();
                    OnPropertyChanged();
                }
            }
        }

        private void OnPortLinkDeleted(object sender, ConfigObjectEventArgs args)
        {
            // The partner is cleared only when the removed object has the same core id as the
            // current partner; any other deleted link is ignored.
            LinkDeletedEventArgs linkArgs = args as LinkDeletedEventArgs;
            if (linkArgs.Relation.Id == DeviceItemData.PortToPorts &&
                m_PartnerPort != null &&
                m_PartnerPort.CoreObject.Id == linkArgs.RemovedObject.CoreObject.Id)
            {
                m_PartnerPort = null;
                OnPropertyChanged();
            }
        }

        private string GetCableDataAsString()
        {
            // Produces "line length (signal delay)". For example, a length L and delay D give "L
            // (D)"; a manually set delay gives " -  (D)"; with neither a manual delay nor a
            // specified length, the result is "- - -".
            string dash = " - ";
            bool isSignalTimeManuallySet = PortUtility.IsSignalTimeManuallySet(m_Port);
            string lineLength = isSignalTimeManuallySet ? dash : PortUtility.GetLineLength(m_Port);
            string signalDelayTime = PortUtility.GetSignalDelayTime(m_Port);

            // A manually set delay is shown even when no line length was specified.
            if (!isSignalTimeManuallySet && !PortUtility.IsLineLengthSpecified(m_Port))
            {
                return "- - -";
            }

            StringBuilder builder = new StringBuilder(lineLength);
            builder.Append(" (");
            builder.Append(signalDelayTime);
            builder.Append(")");
            return builder.ToString();
        }

        /// <summary>
        /// Returns the name of the device configuration object  which is part of a given interface object.
        /// </summary>
        /// <param name="port">Port configuration interface.</param>
        /// <returns>The device name of the specified interface or an empty string if not assigned.</returns>
        private static string GetDeviceNameofPort(IConfigBase port)
        {
            // The name is taken from the container of the port's interface, not from the interface
            // itself; a null port or interface gives an empty string.
            object retValue = string.Empty;

            ICoreObject interfaceObject = port != null ? NavigationUtilities.GetInterfaceOfPort(port.CoreObject) : null;
            if (interfaceObject != null)
            {
                retValue = AttributeUtilities.GetAttribute(NavigationUtilities.GetContainer(interfaceObject), "Siemens.Automation.ObjectFrame.ICoreAttributes", "Name");
            }
            return retValue.ToString();
        }

        /// <summary>
        /// Returns the name of the interface configuration object which is part of a given interface object.
        /// </summary>
        /// <param name="port">Port configuration interface.</param>
        /// <returns>The interface name of the specified interface or an empty string if not assigned.</returns>
        private static string GetInterfaceNameofPort(IConfigBase port)
        {
            object retValue = string.Empty;

            // Same lookup as the device name, but the name is read from the interface object
            // itself.
            ICoreObject interfaceObject = port != null ? NavigationUtilities.GetInterfaceOfPort(port.CoreObject) : null;
            if (interfaceObject != null)
            {
                retValue = AttributeUtilities.GetAttribute(interfaceObject, "Siemens.Automation.ObjectFrame.ICoreAttributes", "Name");
            }

            return retValue.ToString();
        }

        /// <summary>
        /// Returns the station name of the port.
        /// </summary>
        /// <param name="port">The port to be checked.</param>
        /// <returns>The station name of the station to which the given port belongs. String.Empty in
        /// error case.</returns>
        private static string GetStationNameofPort(IConfigObject port)
        {
            string retValue = string.Empty;
            // An empty string is returned when the device found for the port is not a lean config
            // object, or when its Name attribute is missing.
            ILeanConfigObject station = NavigationUtilities.GetDevice(port) as ILeanConfigObject;
            if (station != null)
            {
                retValue = station.GetAttributeLean<string>("Name", new AttributeAccessCode(), string.Empty);
            }
            return retValue;
        }
    }
}

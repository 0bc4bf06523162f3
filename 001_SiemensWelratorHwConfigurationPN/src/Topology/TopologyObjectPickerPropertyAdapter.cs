/*
 * Exposes a port's partner-port link as one editable property with an object picker, and turns
 * each selection into a connect, switch, disconnect or partner-mode command run by the command
 * processor. SetValueWithoutCommand resolves the old and new values to configuration objects and
 * compares their core object ids to pick the command. ValidateValue and IsSelectable decide which
 * picker entries are accepted, using read-only state, interconnection rules, MRP ring support and
 * tool changer consistency. The first PropertyChanged subscriber attaches handlers for the link
 * collection, read-only attributes and UI language, and removing the last one detaches them. Those
 * handlers refresh the cached partner value and notify the grid; a nested converter supplies the
 * display name.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Topology
{
    using Basics = HwConfiguration.Basics.Basics;
    using Model = HwConfiguration.Model;
    using System;
    using System.Collections.Generic;
    using System.ComponentModel;
    using System.Drawing.Design;
    using System.Globalization;
    using Siemens.Automation.Basics;
    using Siemens.Automation.Basics.Browsing;
    using Siemens.Automation.Basics.DataBinding;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.CommonServices.SettingsService;
    using Siemens.Automation.FrameApplication.ObjectPicker;
    using Siemens.Automation.ObjectFrame;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
    using Siemens.Welrator.HwConfiguration.Basics.Services;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
    using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port._Interfaces;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Port;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.Commands;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;
    using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;

    /// <summary>
    /// The object picker property adapter for user interface
    /// </summary>
    public sealed class TopologyObjectPickerPropertyAdapter : PropertyAdapterBase, IPropertyValidateValue, IPnPartnerPortPropertyAdapterGUI
    {
        #region Constants
        /// <summary>
        /// Argument key for the default line length of this adapter's own port, sent with connect
        /// and disconnect commands.
        /// </summary>
        private const string s_LocalPortCableData = "LocalPortCableData";
        /// <summary>
        /// Resource key of the error text shown when a port interconnection is refused because of
        /// an MRP ring.
        /// </summary>
        private const string s_MsgMrpPortInterConnRingError = "Msg_Mrp_PortInterConn_RingError";
        /// <summary>
        /// Argument key for the new partner's default line length; only SwitchPort sends it.
        /// </summary>
        private const string s_NewPartnerPortCableData = "NewPartnerPortCableData";
        /// <summary>
        /// Argument key for the partner's default line length. Connect and disconnect send the
        /// given port's length under it, and SwitchPort sends the old partner's length.
        /// </summary>
        private const string s_PartnerPortCableData = "PartnerPortCableData";
        #endregion
        #region Fields

        /// <summary>
        /// Store the associate port 
        /// </summary>
        private readonly Basics.IConfigBase m_Port;

        /// <summary>
        /// Gives access to the working context, used to load the command processor and settings
        /// service, and maps core objects to configuration objects.
        /// </summary>
        private readonly IHwcnBasicsFacade m_HwcnBasicsFacade;

        /// <summary>
        /// Returned as is by PropertyName.
        /// </summary>
        private readonly string m_PropertyName;

        /// <summary>
        /// Created on the first read of TypeConverter and reused after that.
        /// </summary>
        private System.ComponentModel.TypeConverter m_TypeConverter;

        /// <summary>
        /// Returned as is by PropertyOwner.
        /// </summary>
        private readonly Object m_Owner;

        /// <summary>
        /// Passed inverted to PortTopoTypeConverter: true here means the picker's standard values
        /// are not exclusive.
        /// </summary>
        private readonly bool m_UseFilterFunction;

        /// <summary>
        /// object returned by the property grids object picker, if no adjacent partner is selected
        /// </summary>
        private readonly PnPortBrowsableObject m_EmptyValue;

        /// <summary>
        /// Built from the port in the constructor. It supplies the programmable peer object that
        /// can stand in for a real partner, and the flag that says whether that object is used as
        /// the initial value.
        /// </summary>
        private readonly ProgrammablePeerGUIPort m_ProgrammablePeerGUIPort;

        /// <summary>
        /// Backing delegate for PropertyChanged. Whether it is null decides when external
        /// subscriptions are attached and released.
        /// </summary>
        private EventHandler<PropertyAdapterUpdateEventArgs> m_PropertyChanged;

        /// <summary>
        /// Live PortToPorts link collection of the port. It exists only while PropertyChanged has
        /// at least one handler, and it drives m_PartnerPorts_CollectionChanged.
        /// </summary>
        private Basics.IConfigLinkCollection m_PartnerPorts;
        /// <summary>
        /// Value shown in the grid: the partner's core object, the programmable peer, or a special
        /// placeholder object. It changes directly only on the peer and AnyPartner path; otherwise
        /// it follows the link collection.
        /// </summary>
        private IBrowsable m_PartnerPortValue;
        /// <summary>
        /// Handed to each new picker context. In IsSelectable, an empty filter together with an
        /// empty value triggers a full refresh.
        /// </summary>
        private string m_FilterText;
        /// <summary>
        /// Holds the GUI' selecte language.
        /// </summary>
        private ISettingsService m_SettingsService;
        /// <summary>
        /// Holds the picker context from the most recent GetService request; each request replaces
        /// it.
        /// </summary>
        private IObjectPickerContext m_PnPortObjectPickerContext;
        /// <summary>
        /// Recorded on every SetValueWithoutCommand call. It decides whether an emptied link
        /// collection shows the programmable peer or the empty value, and it is passed to the
        /// commands.
        /// </summary>
        private bool m_IsProgrammablePeerSelected;
        #endregion Fields

        /// <summary>
        ///  gets or sets the filter to be applied by the object picker
        /// </summary>
        internal string FilterText { get => m_FilterText; set => m_FilterText = value; }
        #region constructor

        /// <summary>
        /// Creates the adapter for the partner port property of a port.
        /// </summary>
        /// <param name="port">the associate port </param>
        /// <param name="propName">the property name</param>
        /// <param name="initialPartnerPort">the initial partner port, use null if there is no partner</param>
        /// <param name="hwcnBasicsFacade">hwcn basics fascade</param>
        /// <param name="owner">The owner object</param>
        /// <param name="useFilterFunction">determines whether or not to apply the filter function</param>
        /// <param name="emptyValue">An empty value, that can be set by the user</param>
        /// <param name="isReadOnly">True for object with read only system constants</param>
        internal TopologyObjectPickerPropertyAdapter(Basics.IConfigBase port, string propName, Basics.IConfigBase initialPartnerPort, IHwcnBasicsFacade hwcnBasicsFacade, object owner, bool useFilterFunction, PnPortBrowsableObject emptyValue, bool isReadOnly = false)
        {
            // The programmable peer wrapper is created from the port before the initial value is
            // chosen, because that choice depends on it.
            this.m_Port = port;
            this.m_PropertyName = propName;
            this.m_EmptyValue = emptyValue;
            this.m_UseFilterFunction = useFilterFunction;
            this.m_ProgrammablePeerGUIPort = new ProgrammablePeerGUIPort(port);

            // Without an initial partner, the shown value is the programmable peer if it is
            // enabled and the supplied empty value otherwise.
            if (initialPartnerPort == null)
            {
                this.m_PartnerPortValue = this.m_ProgrammablePeerGUIPort.ProgrammablePeerEnabled
                    ? (IBrowsable)this.m_ProgrammablePeerGUIPort.ProgrammablePeer
                    : emptyValue;
            }
            else
            {
                // With a partner, its core object is shown; the as cast yields null if that object
                // is not IBrowsable.
                this.m_PartnerPortValue = initialPartnerPort.CoreObject as IBrowsable;
            }
            this.m_HwcnBasicsFacade = hwcnBasicsFacade;
            this.m_Owner = owner;
            // Combined with the port's own read-only state in the ReadOnly getter.
            this.m_ReadOnly = isReadOnly;
        }

        #endregion constructor

        #region PropertyAdapter overrides

        /// <summary>
        /// The getter returns the cached value, which may lag behind a command just issued until
        /// the link collection reports the change.
        /// </summary>
        public override Object PropertyValue
        {
            get
            {
                return this.m_PartnerPortValue;
            }

            set
            {
                // Assigning the property never stores the value itself. It goes through
                // SetValueWithoutCommand, which issues commands instead.
                this.SetValueWithoutCommand(value);
            }
        }

        public override void SetValueWithoutCommand(Object value)
        {
            // Null is rejected. Clearing the partner is expressed by a placeholder object, not by
            // null.
            if (value == null)
            {
                throw new ArgumentNullException("value");
            }

            // Null for values that are not IBrowsable; GetConfigBaseObject then returns null for
            // them.
            var newPartnerPort = value as IBrowsable;

            // Reference comparison with the peer instance. The flag is set before any command is
            // built, so every command below sees the new choice.
            this.m_IsProgrammablePeerSelected = value == m_ProgrammablePeerGUIPort.ProgrammablePeer; 

            // Because && binds tighter than ||, this reads as (peer chosen while AnyPartner is
            // shown) or (AnyPartner chosen while the peer is shown). Both sides compare display
            // texts. Example: AnyPartner shown and the peer picked leads to the partner-mode
            // command and the peer as the new value.
            if (m_IsProgrammablePeerSelected && m_PartnerPortValue.ToString() == AnyPartner.ToString()
                || value.ToString() == AnyPartner.ToString() && (m_PartnerPortValue.ToString() == m_ProgrammablePeerGUIPort.ProgrammablePeer.ToString()))
            {
                this.SwitchBetween_AnyPartner_PartnerSetByUserProgram();
                // Set directly here, because this toggle does not change the PortToPorts links
                // that normally refresh the value.
                this.m_PartnerPortValue = newPartnerPort;
                return;
            }      

            // Placeholder objects that have no ICoreObject service resolve to null here, so they
            // count as having no partner.
            var oldPartnerPort = this.GetConfigBaseObject(this.m_PartnerPortValue);
            var newPort = this.GetConfigBaseObject(newPartnerPort);

            // Both sides have no port, for example a change from AnyPartner to AddNewPartner, so
            // no command is needed.
            if (oldPartnerPort == null && newPort == null)
            {
                return;
            }

            // The same port was selected again, by core object id, so the existing link is kept.
            if (oldPartnerPort != null && newPort != null
                && oldPartnerPort.CoreObject.Id == newPort.CoreObject.Id)
            {
                return;
            }

            // Decision table: no partner to port is a connect, port to a different port is a
            // switch, and port to no port is a disconnect.
            if (oldPartnerPort == null)
            {
                if (newPort != null)
                {
                    this.ConnectPort(newPort);
                    return;
                }
            }
            else
            {
                if (newPort != null)
                {
                    if (newPort.CoreObject.Id != oldPartnerPort.CoreObject.Id)
                    {
                        this.SwitchPort(oldPartnerPort, newPort);
                        return;
                    }
                }
                else
                {
                    // The old partner is passed, because the disconnect command needs the port
                    // being detached.
                    this.DisconnectPort(oldPartnerPort);
                    return;
                }
            }
        }
        
        public override String PropertyName
        {
            get
            {
                return this.m_PropertyName;
            }
        }

        public override Type PropertyType
        {
            get
            {
                // Values are handled as IBrowsable, which covers real ports as well as the
                // placeholder objects.
                return typeof(IBrowsable);
            }
        }

        /// <summary>
        /// To open the "..." button on the property grid
        /// </summary>
        public override Object TypeEditor
        {
            get
            {
                // A new editor instance is returned on every read.
                return new ObjectPickerUITypeEditor();
            }
        }

        public override TypeConverter TypeConverter
        {
            get
            {
                if (m_TypeConverter == null)
                {
                    // Example: with useFilterFunction true, the converter is created with false,
                    // so GetStandardValuesExclusive reports non-exclusive values.
                    m_TypeConverter = new PortTopoTypeConverter(m_HwcnBasicsFacade, !m_UseFilterFunction);
                }

                return m_TypeConverter;
            }
        }

        public override Object PropertyOwner
        {
            get
            {
                return this.m_Owner;
            }
        }

        public override Boolean Browsable
        {
            get
            {
                return true;
            }
        }

        public override Boolean ReadOnly
        {
            // Re-read by the grid after OnReadOnlyChanged fires, when either read-only attribute
            // of the port changes.
            get
            {
                // if this adapter is associated with an object with read-only System Constants or if the attribute is readony
                return this.m_ReadOnly || this.m_Port.IsReadOnly();
            }
        }

        /// <summary>
        /// Always enabled; editing is blocked only through ReadOnly.
        /// </summary>
        public override Boolean Enable
        {
            get
            {
                return true;
            }
        }

        /// <summary>
        /// Shared subscriptions follow the handler count: the first added handler attaches them,
        /// and removing the last one detaches them.
        /// </summary>
        public override event EventHandler<PropertyAdapterUpdateEventArgs> PropertyChanged
        {
            add
            {
                // Checked before the handler is added, so the setup runs only on the transition
                // from no handlers to one.
                if (m_PropertyChanged == null)
                {
                    // Each first subscription gets a fresh collection; the remove accessor
                    // disposes it.
                    this.m_PartnerPorts = this.m_Port.LinkAccess.GetLinkCollection(Model.DeviceItemData.PortToPorts);
                    this.m_PartnerPorts.CollectionChanged += m_PartnerPorts_CollectionChanged;

                    this.m_Port.Events.RegisterAttributeChanged("IsReadOnly", this.OnReadOnlyChanged);

                    // "IsSessionReadOnly" is a constraint for editing, whereas IsReadOnly is specified by the plc programm. IsSessionReadOnly gets set by adapter commands,
                    // so it's not part of IsReadOnly (which also protects from other editing ways)
                    this.m_Port.Events.RegisterAttributeChanged("IsSessionReadOnly", this.OnReadOnlyChanged);

                    // Access settings for UI language to get an update for the LANINF substitution text in IsPortInterconnectionPossible method
                    if(m_SettingsService == null)
                    {
                        // The settings service is loaded lazily. The culture handler is registered
                        // only if the language setting exists, and the remove accessor applies the
                        // same check.
                        m_SettingsService = (ISettingsService)m_HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.SettingsService");
                        if (m_SettingsService.SettingExists(m_SettingsIdUICulture))
                        {
                            m_SettingsService.AddSettingChangedEventHandler(m_SettingsIdUICulture, OnUICultureChanged);
                        }
                    }
                }

                // Added after setup, so the handlers attached above are in place before the first
                // subscriber can receive events.
                this.m_PropertyChanged += value;
            }
            remove
            {
                // Removed first, so the null check below sees whether this was the last handler.
                this.m_PropertyChanged -= value;
                if (m_PropertyChanged == null)
                {
                    if (this.m_PartnerPorts != null)
                    {
                        this.m_PartnerPorts.CollectionChanged -= m_PartnerPorts_CollectionChanged;
                        // Disposed after unhooking, and the field is cleared so a later first
                        // subscriber obtains a new collection.
                        this.m_PartnerPorts.Dispose();
                        this.m_PartnerPorts = null;
                    }

                    this.m_Port.Events.UnregisterAttributeChanged("IsReadOnly", this.OnReadOnlyChanged);

                    // "IsSessionReadOnly" is a constraint for editing, whereas IsReadOnly is specified by the plc programm. IsSessionReadOnly gets set by adapter commands,
                    // so it's not part of IsReadOnly (which also protects from other editing ways)
                    this.m_Port.Events.UnregisterAttributeChanged("IsSessionReadOnly", this.OnReadOnlyChanged);
                    
                    // Cleanup settings for UI language
                    if(m_SettingsService != null)
                    {
                        if(m_SettingsService.SettingExists(m_SettingsIdUICulture))
                        {
                            m_SettingsService.RemoveSettingChangedEventHandler(m_SettingsIdUICulture, OnUICultureChanged);
                        }
                        // Balances the Load in the add accessor. Clearing the field lets a later
                        // subscription load the service again.
                        m_HwcnBasicsFacade.WorkingContext.DlcManager.Unload((IDlc)m_SettingsService);
                        m_SettingsService = null;
                    }
                }
            }
        }

        public override Object GetService(Type serviceType)
        {
            // The adapter serves as its own validator, so the grid calls ValidateValue on this
            // instance.
            if (serviceType == typeof(IPropertyValidateValue))
            {
                return this;
            }
            if (serviceType == typeof(IObjectPickerContext))
            {
                // A new context is built on every request. Its filter captures whether the current
                // value is empty at this moment, together with the current filter text.
                m_PnPortObjectPickerContext = new PnPortObjectPickerContext(this.m_HwcnBasicsFacade.WorkingContext, 
                    new PnPortBrowsingFilter(this.m_Port, ((IPnPartnerPortPropertyAdapterGUI)this).IsEmptyValue()),
                    this.m_Port,
                    this,
                    m_FilterText);

                return m_PnPortObjectPickerContext;
            }

            return base.GetService(serviceType);
        }

        #endregion PropertyAdapter overrides

        #region IProprerty Validate value

        /// <summary>
        /// Returns true for placeholder objects and for wrapped ports that pass IsSelectable, and
        /// false for other inputs. A true result can still carry an error in errorInfo, which
        /// reports MRP and tool changer problems.
        /// </summary>
        public bool ValidateValue(Object inputValue, System.ComponentModel.ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
        {
            if (errorInfo == null)
            {
                throw new ArgumentNullException("errorInfo");
            }

            // Access code for the PnMrpSupported read below.
            var codeAttributes = new AttributeAccessCode();

            // Placeholder entries are always accepted; their effect is decided later in
            // SetValueWithoutCommand.
            if (inputValue is PnPortBrowsableObject)
            {
                return true;
            }
            else
            {
                ICoreObject portValue = null;
                String ownerPort;

                // If a partner port is selected (inputValue is not PnPortBrowsableObject), checks 1.Interconnection
                // is possible or not; 2. If not possible, set error state and error message.
                // Note: when selecting to add new connection or any port, also check 1 and 2.
                // If the selected value(inputValue) is string, which can be the ToString value own PnPortBrowsableObject.
                // If the selected value is PnPortBrowsableObject, handel in PortTopoTypeConverter.TypeConvert().
                var pnPortObj = inputValue as PnBrowsableWrapper;

                // A wrapped entry must supply a core object and pass IsSelectable; otherwise
                // validation fails at once.
                if (pnPortObj != null)
                {
                    portValue = (ICoreObject)pnPortObj.GetService(typeof(ICoreObject));

                    if (portValue != null)
                    {
                        // Check if the partner port can be connected.
                        if (!((IPnPartnerPortPropertyAdapterGUI)this).IsSelectable(inputValue))
                        {
                            return false;
                        }
                    }
                    else
                    {
                        return false;
                    }
                }
                else
                {
                    // Check if MRP Port/Port interconnection is allowed for newly connecting port
                    // when interface has ring redundancy active
                    if (inputValue is ICoreObject && Utility.IsRingPresent(m_Port, new List<Basics.IConfigBase>(), new List<Basics.IConfigBase>()))
                    {
                        portValue = (ICoreObject)inputValue;
                        if (!CheckMrpPortInterconnection(portValue != null ? portValue.GetConfigObject() : null))
                        {
                            errorInfo.ErrorDescription = Utility.GetResourceString(s_MsgMrpPortInterConnRingError);
                            errorInfo.ErrorState = ErrorState.Error;
                        }
                    }
                    return false;
                }

                if (portValue != null)
                {
                    // The selected port's name, later used to look up tool changer
                    // inconsistencies.
                    ownerPort = PortUtility.GetPortName(portValue.GetConfigObject());
                }
                else
                {
                    ownerPort = inputValue as string;
                }

                // Interface of the selected port. It is compared with the interface of the current
                // partner to choose which MRP check applies.
                ICoreObject coreObjectPartnerPort = portValue.GetInterfaceOfPort();
                Basics.IConfigBase partnerInterface = coreObjectPartnerPort == null ? null : coreObjectPartnerPort.GetConfigObject();

                var portList = new List<Basics.IConfigBase>();
                // Only the first existing partner of this port is considered.
                IList<Basics.IConfigBase> listPartnerPort = Utility.GetPartnerPorts(this.m_Port);
                if (listPartnerPort.Count != 0)
                {
                    portList.Add(listPartnerPort[0]);
                }

                Basics.IConfigBase partnerPortInterface = null;
                if (portList.Count != 0)
                {
                    partnerPortInterface = portList[0].GetInterfaceOfPort();
                }

                // For fulfill the requirements for drag-drop
                // otherwise chain-dragging will be permitted
                // and catastrophes will happen
                bool shouldCheckMrp = false;
                // If the selected port sits on the current partner's interface, MRP is checked
                // only when a ring runs through this port. Otherwise it is checked when a
                // non-empty shortest path links this port's interface to the selected interface.
                if (partnerPortInterface == partnerInterface)
                {
                    shouldCheckMrp = Utility.IsRingPresent(m_Port, new List<Basics.IConfigBase>(), new List<Basics.IConfigBase>());
                }
                else
                {
                    shouldCheckMrp = Utility.GetInterfacesOnShortestPath(m_Port.GetInterfaceOfPort(), partnerInterface).Count != 0;
                }

                if (shouldCheckMrp)
                {
#pragma warning disable 0618
                    // The obsolete-member warning is silenced around this attribute read. A
                    // missing PnMrpSupported attribute counts as false, which raises the ring
                    // error.
                    if (!partnerInterface.AttributeAccess.GetAnyAttribute<Boolean>("PnMrpSupported", codeAttributes.GetNew(), false))
#pragma warning restore 0618
                    {
                        errorInfo.ErrorDescription = Utility.GetResourceString(s_MsgMrpPortInterConnRingError);
                        errorInfo.ErrorState = ErrorState.Error;
                    }
                }
                else
                {
                    // The error state is cleared only when no MRP check applies; if the check
                    // passes, the previous state is left as is.
                    errorInfo.ErrorState = ErrorState.NoError;
                    errorInfo.ErrorDescription = String.Empty;
                }

                string warningStr;

                // A tool changer inconsistency overrides the MRP result with its own warning text,
                // unless the rule-4 case below resolves it.
                if (!String.IsNullOrEmpty(ownerPort) && ToolChangerUtility.TryGetWWInconsistencyOnPort(m_Port, ownerPort, out warningStr))
                {
                    // For the rule-4 warning, the partner is looked up by its full name. If
                    // connecting it satisfies rule 4, the inconsistency is removed and the value
                    // is accepted without an error.
                    if (warningStr == Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions.Msg_PORT_TOOLCHANGER_RULE4)
                    {
                        Basics.IConfigBase partnerPort = ToolChangerUtility.GetPartnerPortBasedOnItsFullName(m_Port, ownerPort);
                        if (partnerPort != null && ToolChangerUtility.WW_Rule4OkAtConnectPort(m_Port, partnerPort))
                        {
                            ToolChangerUtility.TryRemoveWWInconsistency(m_Port, partnerPort);
                            return true;
                        }
                    }
                    errorInfo.ErrorState = ErrorState.Error;
                    errorInfo.ErrorDescription = warningStr;
                }
                else if (inputValue != null)
                {
                    // Display texts of the AnyPartner and AddNewPartner headings clear the error
                    // while the port has no links at all.
                    if (inputValue.ToString() == Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions.Heading_AnyPort || inputValue.ToString() == Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions.Heading_AddPartnerRow)
                    {
                        if (this.m_Port.LinkAccess.GetLinkedObjects(Model.DeviceItemData.PortToPorts).Count == 0)
                        {
                            errorInfo.ErrorState = ErrorState.NoError;
                            errorInfo.ErrorDescription = string.Empty;
                        }
                    }
                }
            }

            return true;
        }
        #endregion

        #region IPnPartnerPortPropertyAdapterGUI
        /// <summary>
        /// Decides whether a picker entry may be chosen. Ports must resolve to a writable
        /// configuration object of port type for which interconnection is possible. Placeholders
        /// follow their own rules below.
        /// </summary>
        bool IPnPartnerPortPropertyAdapterGUI.IsSelectable(object selectedObject)
        {
            if (selectedObject == null)
            {
                return false;
            }

            // Objects that are not core objects are resolved through IServiceProvider, as picker
            // wrappers supply their core object that way.
            var selectedObjectAsCO = selectedObject as ICoreObject;
            if (selectedObjectAsCO == null)
            {
                var selectedAsServProv = selectedObject as IServiceProvider;
                if (selectedAsServProv != null)
                {
                    selectedObjectAsCO = (ICoreObject)selectedAsServProv.GetService(typeof(ICoreObject));
                }
            }

            if (selectedObjectAsCO == null)
            {
                if (selectedObject is PnPortBrowsableObject)
                {
                    // If selectedObject is special object (not a Port) the function returns true
                    bool isEmpty = ((IPnPartnerPortPropertyAdapterGUI)this).IsEmptyValue();
                    
                    // The programmable peer is always selectable. AnyPartner is selectable when
                    // the peer is the current value, so the user can switch back.
                    if (selectedObject == m_ProgrammablePeerGUIPort.ProgrammablePeer
                        || (PropertyValue == m_ProgrammablePeerGUIPort.ProgrammablePeer && selectedObject == AnyPartner))
                    {
                        return true;
                    }
                    else
                    {
                        // Other placeholders are selectable only while a real partner or the peer
                        // is shown. When the value is empty and there is no filter, a full refresh
                        // is raised before returning.
                        if (isEmpty && string.IsNullOrEmpty(m_FilterText))
                        {
                            // This invocation interrupts the process of building the table (synchronouse). 
                            // It runs immidiately the Update delegate registered with the PropertyAdapterChange.Register.
                            // The Update delegate executes the LoadDataInCancel.Execute function that loads the table.
                            // After that the process of building the table is continued by the DbForm.ShowPopup() function.
                            // Setting the Cancelable parameter to TRUE is extremly important. If this parameter isn't set, the 
                            // table building hangs for ever
                            m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.Everything, true, false));
                        }

                        return !(isEmpty);
                    }
                    
                }
                return false;
            }

            // Maps through the port's own facade rather than the adapter's field.
            Basics.IConfigBase selectedObjectAsCfgObj_ = this.m_Port.HwcnBasicsFacade.GetConfigObject(selectedObjectAsCO);

            DeviceItemType dev_it_t = DeviceItemType.Get(selectedObjectAsCfgObj_);

            // Read-only targets are rejected before the interconnection check runs.
            if (selectedObjectAsCfgObj_.IsReadOnly())
            {
                return false;
            }

            // The last argument tells the interconnection check whether this port currently shows
            // an empty value.
            return dev_it_t.Port && PortUtility.IsInterconnectionPossible(this.m_Port, selectedObjectAsCfgObj_, true, ((IPnPartnerPortPropertyAdapterGUI)this).IsEmptyValue());
        }
        /// <summary>
        /// Explicit interface member that applies the static IsEmptyValue to the current
        /// PropertyValue.
        /// </summary>
        bool IPnPartnerPortPropertyAdapterGUI.IsEmptyValue()
        {
            return IsEmptyValue(this.PropertyValue);
        }

        ProgrammablePeerGUIPort IPnPartnerPortPropertyAdapterGUI.ProgrammablePeerGUIPort
        {
            get
            {
                return m_ProgrammablePeerGUIPort;
            }
        }
        #endregion
        #region Event handler

        /// <summary>
        /// True only when the port has an interface, that interface supports MRP (a missing
        /// attribute counts as false), and the port's MRP role is not None.
        /// </summary>
        private Boolean CheckMrpPortInterconnection(Basics.IConfigBase port)
        {
            Basics.IConfigBase interfaceOfPort = port.GetInterfaceOfPort();
            if (interfaceOfPort == null || !interfaceOfPort.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", new AttributeAccessCode(), false))
            {
                return false;
            }

            return (GetPnMrpRole(port, interfaceOfPort) != PnMrpRole.None);
        }
      
        /// <summary>
        /// Get the PnMrpRole if this IO controller is a redundancy manager
        /// </summary>
        /// <param name="port">Port</param>
        /// <param name="interfaceOfPort">Interface of port</param>
        /// <returns>PnMrpRole role</returns>
        private PnMrpRole GetPnMrpRole(Basics.IConfigBase port, Basics.IConfigBase interfaceOfPort)
        {
            // Instance 0 means the interface-wide PnMrpRole attribute applies, defaulting to None.
            // Any other instance number uses the role from the multiple-MRP data.
            int instancePort = MultipleMrpDataUtilities.GetInstanceNumberOfPort(port, interfaceOfPort);
            if (instancePort == 0)
            {
                return (PnMrpRole)interfaceOfPort.AttributeAccess.GetAnyAttribute<UInt32>("PnMrpRole", new AttributeAccessCode(), (UInt32)PnMrpRole.None);
            }
            return MultipleMrpUtilities.GetMultipleRole(interfaceOfPort, instancePort);
        }
        /// <summary>
        /// Raised for either read-only attribute, so the grid re-reads ReadOnly.
        /// </summary>
        private void OnReadOnlyChanged(Object sender, ConfigObjectEventArgs e)
        {
            if (this.m_PropertyChanged != null)
            {
                this.m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ReadOnly, true, true));
            }
        }

        /// <summary>
        /// Keeps the cached value in step with the PortToPorts links after any link change, then
        /// asks the grid for a full refresh.
        /// </summary>
        private void m_PartnerPorts_CollectionChanged(object sender, ConfigObjectEventArgs e)
        {
            var partnerPorts = this.m_PartnerPorts;
            switch (partnerPorts.Count)
            {
                case 0:
                    // When no link remains, the last selection flag decides between the peer and
                    // the empty value. For example, after the peer was picked, a disconnect still
                    // shows the peer.
                    this.m_PartnerPortValue = this.m_IsProgrammablePeerSelected 
                        ? this.m_ProgrammablePeerGUIPort.ProgrammablePeer
                        : this.m_EmptyValue;
                    break;

                case 1:
                    // A single link becomes the shown value. Counts above one leave the cached
                    // value unchanged, but the refresh still fires.
                    this.m_PartnerPortValue = partnerPorts[0].CoreObject as IBrowsable;
                    break;
            }

            if (this.m_PropertyChanged != null)
            {
                PropertyAdapterUpdateEventArgs eventArgs = new PropertyAdapterUpdateEventArgs(PropertyChangedReason.Everything, true, true);
                this.m_PropertyChanged(this, eventArgs);
            }
        }

        #endregion Event handler

        #region helpers

        /// <summary>
        /// an 'AnyPartner' object (register its real name 'Heading_AnyPort' in 'MultiLanguage.dat'for text localization)
        /// </summary>
        internal static PnPortBrowsableObject AnyPartner
        {
            // Created once on first use and shared by every adapter. IsEmptyValue and IsSelectable
            // compare it by reference, so a second instance would not count as AnyPartner.
            get
            {
                if (s_AnyPartner == null)
                {
                    s_AnyPartner = new PnPortBrowsableObject(new MultiLanguageString("Heading_AnyPort", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions)));
                }

                return s_AnyPartner;
            }
        }
        /// <summary>
        /// Shared AddNewPartner placeholder, created on first use and compared by reference in the
        /// same way as AnyPartner.
        /// </summary>
        internal static PnPortBrowsableObject AddNewPartner
        {
            get
            {
                if (s_AddNewPartner == null)
                {
                    s_AddNewPartner = new PnPortBrowsableObject( new MultiLanguageString("Heading_AddPartnerRow", typeof(Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions)));
                }

                return s_AddNewPartner;
            }
        }

        /// <summary>
        /// Determines if a partner port value is an empty value (in internal representation)
        /// </summary>
        /// <param name="value">partner port value</param>
        /// <returns>true if the value is an empty value (is AnyPartner, AddNewPartner)</returns>
        internal static bool IsEmptyValue(object value)
        {
            // Only the two shared placeholder instances count as empty. Any other
            // PnPortBrowsableObject, including the peer, is not empty.
            var partnerPortValue = value as PnPortBrowsableObject;
            if (partnerPortValue != null)
            {
                if (partnerPortValue == AnyPartner || partnerPortValue == AddNewPartner)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// Runs a command through the command processor, named by commandId, with this adapter's
        /// port as the only involved object. If the loaded service is not an ICommandProcessor,
        /// nothing runs and no error is raised.
        /// </summary>
        private void FirePortInterconnectionCommand(Basics.IConfigBase port, string commandId, NameObjectCollection arguments)
        {
            if (port == null)
            {
                throw new ArgumentNullException("port");
            }

            // The command processor is loaded again on every call and not cached.
            var cmdProcessor = this.m_HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;

            if (cmdProcessor != null)
            {
                ICoreObject[] involvedPorts = { port.CoreObject };
                ICommand cmd = cmdProcessor.CreateCommand(commandId, involvedPorts, arguments);
                cmdProcessor.Execute(cmd);
            }
        }

        /// <summary>
        /// Invokes run-time command for port interconnection
        /// </summary>
        /// <param name="port">Port which becomes the new partner port</param>
        private void ConnectPort(Basics.IConfigBase port)
        {
            if (port == null)
            {
                return;
            }

            // Both cable lengths start from each port's default line length; the peer flag tells
            // the command which partner mode was chosen.
            var arguments = new NameObjectCollection();
            arguments["NewPartnerPort"] = port;
            arguments["Port"] = this.m_Port;
            arguments[s_LocalPortCableData] = PortUtility.GetDefaultLineLength(m_Port);
            arguments[s_PartnerPortCableData] = PortUtility.GetDefaultLineLength(port);
            arguments["Hwcn.IsProgrammablePeerSelected"] = this.m_IsProgrammablePeerSelected;

            FirePortInterconnectionCommand(this.m_Port, "Hwcn.ConnectPort", arguments);
        }

        /// <summary>
        /// Invokes run-time command for port interconnection Disconnect
        /// </summary>
        /// <param name="port">Port with has on lost its old partner port</param>
        private void DisconnectPort(Basics.IConfigBase port)
        {
            if (port == null)
            {
                return;
            }

            // Same argument shape as ConnectPort, so the disconnect command reads the same keys.
            // Here NewPartnerPort carries the partner being detached.
            var arguments = new NameObjectCollection();
            arguments["NewPartnerPort"] = port;
            arguments["Port"] = this.m_Port;
            arguments[s_LocalPortCableData] = PortUtility.GetDefaultLineLength(m_Port);
            arguments[s_PartnerPortCableData] = PortUtility.GetDefaultLineLength(port);
            arguments["Hwcn.IsProgrammablePeerSelected"] = this.m_IsProgrammablePeerSelected;

            FirePortInterconnectionCommand(this.m_Port, "Hwcn.DisconnectPort", arguments);
        }

        /// <summary>
        /// Invokes run-time command for port interconnection between a port and a partner port
        /// </summary>
        /// <param name="oldPartnerPort">Port which has on lost its old partner port</param>
        /// <param name="newPartnerPort">Port which has won the new partner port</param>
        private void SwitchPort(Basics.IConfigBase oldPartnerPort, Basics.IConfigBase newPartnerPort)
        {
            // A switch sends both partners and their default lengths, but no local cable data and
            // no peer flag.
            var arguments = new NameObjectCollection();
            arguments["NewPartnerPort"] = newPartnerPort;
            arguments["OldPartnerPort"] = oldPartnerPort;
            arguments["Port"] = this.m_Port;
            arguments[s_PartnerPortCableData] = PortUtility.GetDefaultLineLength(oldPartnerPort);
            arguments[s_NewPartnerPortCableData] = PortUtility.GetDefaultLineLength(newPartnerPort);

            FirePortInterconnectionCommand(this.m_Port, "Hwcn.SwitchPort", arguments);
        }

        /// <summary>
        /// Only the port and the peer flag are sent. The flag was already updated in
        /// SetValueWithoutCommand, so it states the target mode.
        /// </summary>
        private void SwitchBetween_AnyPartner_PartnerSetByUserProgram()
        {
            var arguments = new NameObjectCollection();
            arguments["Port"] = this.m_Port;
            arguments["Hwcn.IsProgrammablePeerSelected"] = this.m_IsProgrammablePeerSelected;

            FirePortInterconnectionCommand(this.m_Port, "Hwcn.SwitchBetweenAnyPartnerPartnerSetByUserProgram", arguments);
        }

        /// <summary>
        /// Returns the configuration object of the given browsable object.
        /// </summary>
        /// <param name="browsableObject">object which implements IBrowsable.</param>
        /// <returns>Returns the IConfigBase or null if the configuration object can't be determined.</returns>
        private Basics.IConfigBase GetConfigBaseObject(IBrowsable browsableObject)
        {
            // A value resolves when it is a core object itself or supplies one through
            // IServiceProvider. Placeholders that do neither yield null, which callers read as no
            // partner.
            ICoreObject coreObject = browsableObject as ICoreObject;

            if (coreObject == null)
            {
                var sp = browsableObject as IServiceProvider;

                if (sp != null)
                {
                    coreObject = sp.GetService(typeof(ICoreObject)) as ICoreObject;
                }
            }

            if (coreObject != null)
            {
                return this.m_HwcnBasicsFacade.GetConfigObject(coreObject);
            }

            return null;
        }

        /// <summary>
        /// Handles event of changed UI culture to update LANINF substitution text 
        /// in IsPortInterconnectionPossible method.
        /// </summary>
        /// <param name="sender">the settings service</param>
        /// <param name="args">the setting change data</param>
        private void OnUICultureChanged(object sender, SettingChangedEventArgs args)
        {
            // Reuses the ReadOnly reason, but with both flags false, unlike OnReadOnlyChanged.
            if (this.m_PropertyChanged != null)
            {
                this.m_PropertyChanged(this, new PropertyAdapterUpdateEventArgs(PropertyChangedReason.ReadOnly, false, false));
            }
        }
        #endregion helpers
        #region nested definitions
        /// <summary>
        /// With this TypeConverter, its possible to replace display represantation of the object picker with a string.
        /// </summary>
        private class PortTopoTypeConverter : System.ComponentModel.TypeConverter
        {
            /// <summary>
            /// Used for the display name of core objects.
            /// </summary>
            private IHwcnBasicsFacade m_HwcnBasicsFacade;
            /// <summary>
            /// Inverse of the adapter's filter flag, set once in the constructor.
            /// </summary>
            private bool m_UseStandardValuesExclusive;

            public override Boolean GetStandardValuesExclusive(ITypeDescriptorContext context)
            {
                // if the use filter flag is true we show entries referring to the user's search filter applied
                return this.m_UseStandardValuesExclusive;
            }

            /// <summary>
            /// Only the two text forms are offered as targets.
            /// </summary>
            public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
            {
                if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// Returns values of the target type unchanged. Browsable objects become their names,
            /// plain strings and MultiLanguageStrings are converted into each other, and anything
            /// else gives null.
            /// </summary>
            public override Object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, Object value, Type destinationType)
            {
                if (value == null)
                {
                    return null;
                }
                if (value.GetType() == destinationType)
                {
                    return value;
                }

                if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
                {
                    var browsable = value as IBrowsable;
                    if (browsable != null)
                    {
                        return GetNameFromBrowsableObject(browsable, destinationType);
                    }

                    var valueString = value as string;
                    if (valueString != null && destinationType == typeof(MultiLanguageString))
                    {
                        return new MultiLanguageString(valueString);
                    }

                    var valueMLS = value as MultiLanguageString;
                    if (valueMLS != null && destinationType == typeof(string))
                    {
                        return valueMLS.ToString();
                    }
                }
                return null;
            }

            /// <summary>
            /// Only strings coming from the property editor context are accepted, not objects.
            /// </summary>
            public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
            {
                // With this variant you can only set a string, not an object, because of the internal
                // ParameterFound TypeConverter derived from derived from ComboBoxStringConverter
                if (context is PETypeDescriptorContext && sourceType == typeof(string))
                {
                    return true;
                }
                return false;
            }

            /// <summary>
            /// A typed string never changes the selection: it converts back to the adapter's
            /// current value. Other inputs give null.
            /// </summary>
            public override Object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, Object value)
            {
                if (value == null)
                {
                    return null;
                }

                var petdContext = context as PETypeDescriptorContext;
                if (petdContext != null && value.GetType() == typeof(string) && petdContext.PropertyAdapter != null)
                {
                    return petdContext.PropertyAdapter.PropertyValue;
                }
                return null; // set the old value
            }
            public PortTopoTypeConverter(IHwcnBasicsFacade hwcnBasicsFacade, bool useStandardValuesExclusive)
            {
                this.m_HwcnBasicsFacade = hwcnBasicsFacade;
                this.m_UseStandardValuesExclusive = useStandardValuesExclusive;
            }

            /// <summary>
            /// Core objects use their Name attribute, read through the lean config object with an
            /// empty default. Placeholders use the Name property of their container, with a
            /// MultiLanguageString preferred over a plain string. Anything else gives null.
            /// </summary>
            private object GetNameFromBrowsableObject(IBrowsable browsableObject, Type stringType)
            {
                var coObject = browsableObject as ICoreObject;
                if (coObject != null)
                {
                    // A missing Name attribute produces an empty name, not null.
                    String name = this.m_HwcnBasicsFacade.GetLeanConfigObject(coObject).GetAttributeLean<String>("Name", new AttributeAccessCode(), String.Empty);

                    if (stringType == typeof(string))
                    {
                        return name;
                    }
                    return new MultiLanguageString(name);
                }
                else
                {
                    var browsable = browsableObject as PnPortBrowsableObject;
                    if (browsable != null)
                    {
                        var nameProperty = (IPropertyContainer)browsable.GetService(typeof(IPropertyContainer));
                        if (nameProperty != null)
                        {
                            var nameAdapter = nameProperty["Name"];

                            if (nameAdapter != null)
                            {
                                var name = nameAdapter.PropertyValue as String;
                                var mlsName = nameAdapter.PropertyValue as MultiLanguageString;

                                if (mlsName != null)
                                {
                                    if (stringType == typeof(string))
                                    {
                                        return mlsName.ToString();
                                    }
                                    else
                                    {
                                        return mlsName;
                                    }
                                }
                                else if (name != null)
                                {
                                    if (stringType == typeof(string))
                                    {
                                        return name;
                                    }
                                    else
                                    {
                                        return new MultiLanguageString(name);
                                    }
                                }
                            }
                        }
                    }
                }
                return null;
            }

        }
        #endregion nested definitions
        #region private definitions
        /// <summary>
        /// Setting id of the current GUI language, watched by OnUICultureChanged while subscribers
        /// exist.
        /// </summary>
        private const string m_SettingsIdUICulture = "_PREDEFINED/LANGUAGE/CURRENT_GUI_LANGUAGE";
        /// <summary>
        /// Set only in the constructor and combined with the port's state in ReadOnly.
        /// </summary>
        private readonly bool m_ReadOnly;

        /// <summary>
        /// Lazily filled backing fields of AnyPartner and AddNewPartner, shared across all
        /// adapters.
        /// </summary>
        private static PnPortBrowsableObject s_AnyPartner;
        private static PnPortBrowsableObject s_AddNewPartner;
        #endregion private definitions 
    }
}

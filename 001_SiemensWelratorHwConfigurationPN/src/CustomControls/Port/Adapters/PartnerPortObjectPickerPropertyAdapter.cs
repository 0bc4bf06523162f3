using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Drawing.Design;
using System.Globalization;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.FrameApplication.ObjectPicker;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.CommonInterface;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port._Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Port;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.MachineTailoring.UI;
using Siemens.Automation.Basics.Browsing;
using static Siemens.Welrator.HwConfiguration.PNFunctions.PNFunctions;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.CustomControls.Port.Adapters
{
	/// <summary property="help">
	/// Provides an object picker property adapter for partner port selection.
	/// </summary>
	internal class PartnerPortObjectPickerPropertyAdapter : PnIoCommonCommandBaseAdapter, IPropertyValidateValue, IPnCommonCommandPropertyAdapter, IPnPartnerPortPropertyAdapterGUI, IDisposable
	{
		#region Fields
		private IConfigBase m_Port;
		private TypeConverter m_TypeConverter;
		private IConfigLinkCollection m_PartnerPorts;
		private PnPortBrowsableObject m_EmptyValue;
		private IHwcnBasicsFacade m_HwcnBasicsFacade;
		private bool m_IsProgrammablePeerSelected;
		private readonly ProgrammablePeerGUIPort m_ProgrammablePeerGUIPort;
		private readonly bool m_UseFilterFunction;
		private const string s_Msg_Mrp_PortInterConn_RingError = "Msg_Mrp_PortInterConn_RingError";
		private const string s_Heading_AnyPort = "Heading_AnyPort";
		private const string s_Heading_AddPartnerRow = "Heading_AddPartnerRow";
		private static PnPortBrowsableObject s_AnyPartner;
		private static PnPortBrowsableObject s_AddNewPartner;
		private IBrowsable m_OldPropertyValue;
		private bool m_Disposed;

		//Command arguments for Port connection dialog
		private const string s_PartnerPortCableData = "PartnerPortCableData";

		private const string s_LocalPortCableData = "LocalPortCableData";
		#endregion Fields

		#region Construction

		internal static PnPortBrowsableObject AnyPartner
        {
			get
            {
				// Created once and shared by all adapters, so the reference comparisons in
				// IsEmptyValue and IsSelectable hold across instances.
				if (s_AnyPartner == null)
                {
					s_AnyPartner = new PnPortBrowsableObject(new MultiLanguageString(s_Heading_AnyPort, typeof(PNFunctions)));
				}
				return s_AnyPartner;
			}
		}

		internal static PnPortBrowsableObject AddNewPartner
        {
			get
            {
				if (s_AddNewPartner == null)
                {
					s_AddNewPartner = new PnPortBrowsableObject(new MultiLanguageString(s_Heading_AddPartnerRow, typeof(PNFunctions)));
				}
				return s_AddNewPartner;
			}
		}
        /// <summary>
        /// Initializes a new instance of the <see cref="PartnerPortObjectPickerPropertyAdapter"/> class.
        /// </summary>
        /// <param name="owner">The owner of the new property adapter.</param>
        /// <param name="propertyName">Name of the property.</param>
        /// <param name="hardwareObject">The hardware object.</param>
        /// <param name="initialPartnerPort">The initial partner port.</param>
        /// <param name="emptyValue">The empty value.</param>
        /// <param name="useFilterFunction">if set to <c>true</c> filter objects according to object filter.</param>
        /// <exception cref="System.ArgumentNullException">
        /// owner
        /// or
        /// propertyName
        /// or
        /// hardwareObject
        /// or
        /// emptyValue
        /// </exception>
        public PartnerPortObjectPickerPropertyAdapter(IHwcnCommonCommandPropertyContainer owner, string propertyName,
			ICoreObject hardwareObject, IConfigBase initialPartnerPort, PnPortBrowsableObject emptyValue, bool useFilterFunction = true)
			: base(owner, propertyName, hardwareObject)
		{
			if (owner == null)
			{
				throw new ArgumentNullException("owner");
			}
			if (string.IsNullOrEmpty(propertyName))
			{
				throw new ArgumentNullException("propertyName");
			}
			if (hardwareObject == null)
			{
				throw new ArgumentNullException("hardwareObject");
			}
			if (emptyValue == null)
			{
				throw new ArgumentNullException("emptyValue");
			}
			m_Port = HardwareObject.GetConfigObject();
			m_HwcnBasicsFacade = m_Port.HwcnBasicsFacade;
			// This link collection is held for the adapter's lifetime, read by
			// Object_Changed_EventHandler and disposed in Dispose.
			m_PartnerPorts = GetPartnerPorts();
			m_EmptyValue = emptyValue;
			m_ProgrammablePeerGUIPort = new ProgrammablePeerGUIPort(m_Port);
			m_UseFilterFunction = useFilterFunction;
			if (initialPartnerPort == null)
			{
				// With no initial partner, the programmable peer is shown when the port enables
				// it, otherwise the caller's empty value.
				PropertyValue = ((!m_ProgrammablePeerGUIPort.ProgrammablePeerEnabled) ? ((IBrowsable)emptyValue) : ((IBrowsable)m_ProgrammablePeerGUIPort.ProgrammablePeer));
			}
			else
			{
				PropertyValue = initialPartnerPort.CoreObject as IBrowsable;
			}
			// The browsing filter captures IsEmptyValue() when the context is created. That is why
			// the context is rebuilt through ReattachObjectPickerContext after every value change.
			AttachService(typeof(IObjectPickerContext), CreateObjectPickerContext());
		}



        /// <summary>
        /// Gets the partner ports.
        /// </summary>
        /// <returns></returns>
        private IConfigLinkCollection GetPartnerPorts()
		{
			return m_Port.LinkAccess.GetLinkCollection((int)DeviceItemData.PortToPorts);
		}
		#endregion Construction

		#region Operations

		/// <inheritdoc />
		public void InitializeObjectChangeSubscription()
		{
			PropertyChanged += Object_Changed_EventHandler;
		}

		/// <summary>
		/// Determines whether the specified selected object is selectable.
		/// </summary>
		/// <param name="selectedObject">The selected object.</param>
		/// <returns>
		///   <c>true</c> if selectable otherwise, <c>false</c>.
		/// </returns>
		public bool IsSelectable(object selectedObject)
		{
			if (selectedObject == null)
			{
				return false;
			}
			ICoreObject coreObject = selectedObject as ICoreObject;
			if (coreObject == null)
			{
				IServiceProvider serviceProvider = selectedObject as IServiceProvider;
				if (serviceProvider != null)
				{
					coreObject = (ICoreObject)serviceProvider.GetService(typeof(ICoreObject));
				}
			}
			if (coreObject == null)
			{
				if (selectedObject is PnPortBrowsableObject)
				{
					bool isEmptyValue = IsEmptyValue();
					// The programmable peer row is always selectable. AnyPartner is selectable
					// here only while the programmable peer is the current value.
					if (selectedObject == m_ProgrammablePeerGUIPort.ProgrammablePeer || (PropertyValue == m_ProgrammablePeerGUIPort.ProgrammablePeer && selectedObject == AnyPartner))
					{
						return true;
					}
					// Any other placeholder row is selectable only while the current value is not
					// itself AnyPartner or AddNewPartner.
					return !isEmptyValue;
				}
				return false;
			}
			IConfigBase configObject = m_Port.HwcnBasicsFacade.GetConfigObject(coreObject);
			DeviceItemType deviceItemType = DeviceItemType.Get(configObject);
			// A read-only target port is never offered, whatever its topology.
			if (configObject.IsReadOnly())
			{
				return false;
			}
			// The current empty state is passed on, so placeholder selections change which ports
			// count as connectable.
			return deviceItemType.Port && PortUtility.IsInterconnectionPossible(m_Port, configObject, true, IsEmptyValue());
		}

		/// <summary>
		/// Determines whether the value has a empty port
		/// </summary>
		/// <returns>
		///   <c>true</c> if is empty otherwise, <c>false</c>.
		/// </returns>
		public bool IsEmptyValue()
		{
			return IsEmptyValue(PropertyValue);
		}

		/// <summary>
		/// Port Programmable Peer GUI Port.
		/// </summary>
		public ProgrammablePeerGUIPort ProgrammablePeerGUIPort
        {
			get { return m_ProgrammablePeerGUIPort; }
		}

		/// <inheritdoc />
		public bool ValidateValue(object inputValue, ITypeDescriptorContext typeContext, CultureInfo cultureInfo, IErrorInfo errorInfo)
		{
			if (errorInfo == null)
			{
				throw new ArgumentNullException("errorInfo");
			}
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			// Placeholder rows pass validation without any ring or tool-changer check.
			if (inputValue is PnPortBrowsableObject)
			{
				return true;
			}
			ICoreObject coreObject = null;
			ICoreObject interfaceOfPortForPartnerPort = null;
			IConfigBase port = null;
			AttributeValues.PnMrpRole value;
			List<IConfigBase> inRingPortSequence = new List<IConfigBase>();
			List<IConfigBase> partnerPortSequence = new List<IConfigBase>();
			PnBrowsableWrapper pnBrowsableWrapper = inputValue as PnBrowsableWrapper;
			if (pnBrowsableWrapper != null)
			{
				coreObject = (ICoreObject)pnBrowsableWrapper.GetService(typeof(ICoreObject));
				if (coreObject != null)
				{
					if (!IsSelectable(inputValue))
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
				// A bare ICoreObject is never accepted, because this branch always returns false.
				// It can still leave a ring warning when the current port is in a ring and the
				// candidate's interface lacks MRP support or has role None.
				if (inputValue is ICoreObject)
				{
					interfaceOfPortForPartnerPort = ((ICoreObject)inputValue).GetInterfaceOfPort();
					port = m_Port.HwcnBasicsFacade.GetConfigObject(interfaceOfPortForPartnerPort);
					if (Utility.IsRingPresent(m_Port, inRingPortSequence, partnerPortSequence))
					{
						bool anyAttribute = port.AttributeAccess.GetAnyAttribute("PnMrpSupported", attributeAccessCode.GetNew(), false);
						value = (AttributeValues.PnMrpRole)port.AttributeAccess.GetAnyAttribute("PnMrpRole", attributeAccessCode.GetNew(), 0u);
						if (!anyAttribute || value == AttributeValues.PnMrpRole.None)
						{
							errorInfo.ErrorDescription = Utility.GetResourceString("Msg_Mrp_PortInterConn_RingError");
							errorInfo.ErrorState = ErrorState.Warning;
						}
					}
					
				}
				return false;
			}

			string portName;
			if (coreObject != null)
			{
				portName = m_Port.HwcnBasicsFacade.GetConfigObject(coreObject).GetPortName();
			}
			else
			{
				portName = inputValue as string;
			}

			// Only a PnBrowsableWrapper with a resolved core object gets this far, so coreObject
			// is non-null here.
			interfaceOfPortForPartnerPort = coreObject.GetInterfaceOfPort();
			port = m_Port.HwcnBasicsFacade.GetConfigObject(interfaceOfPortForPartnerPort);
			
			bool ringFormed = false;
			List<IConfigBase> partnerPorts = Utility.GetPartnerPorts(m_Port);
			IConfigBase configBase = null;
			if (partnerPorts.Count != 0)
			{
				configBase = partnerPorts[0].GetInterfaceOfPort();
			}
			// The candidate sits on the same interface as the first existing partner, so the ring
			// check is run from the current port's own topology.
			if (configBase == port)
			{
				inRingPortSequence = new List<IConfigBase>();
				partnerPortSequence = new List<IConfigBase>();
				ringFormed = Utility.IsRingPresent(m_Port, inRingPortSequence, partnerPortSequence);
			}
			else if (Utility.GetInterfacesOnShortestPath(m_Port.GetInterfaceOfPort(), port).Count != 0)
			{
				ringFormed = true;
			}
			if (ringFormed)
			{
				// Unlike the bare ICoreObject branch, only MRP support is checked here, not the
				// MRP role.
				if (!port.AttributeAccess.GetAnyAttribute("PnMrpSupported", attributeAccessCode.GetNew(), defaultValue: false))
				{
					errorInfo.ErrorDescription = Utility.GetResourceString("Msg_Mrp_PortInterConn_RingError");
					errorInfo.ErrorState = ErrorState.Warning;
				}
			}
			else
			{
				// No ring is formed, so any message left from an earlier validation is cleared.
				errorInfo.ErrorState = ErrorState.NoError;
				errorInfo.ErrorDescription = string.Empty;
			}

			// checking ToolChanger warning for NameInconsistency
			if (!string.IsNullOrEmpty(portName) && ToolChangerUtility.TryGetWWInconsistencyOnPort(this.m_Port, portName, out string warningMessage))
			{
				// this is a special case: if partner port does not WW Config-Port, we don't need/can't generate the warning
				if (warningMessage == Msg_PORT_TOOLCHANGER_RULE4)
				{
					IConfigBase ApartnerPort = ToolChangerUtility.GetPartnerPortBasedOnItsFullName(this.m_Port, portName);
					if (ApartnerPort != null && ToolChangerUtility.WW_Rule4OkAtConnectPort(this.m_Port, ApartnerPort))
					{
						ToolChangerUtility.TryRemoveWWInconsistency(this.m_Port, ApartnerPort);
						return true;
					}
				}

				errorInfo.ErrorState = ErrorState.Warning;
				errorInfo.ErrorDescription = warningMessage; 
			}
			// clear the message for the case of deleting connection (disconnecting of ports)
			else if (inputValue != null && (inputValue.ToString() == Heading_AnyPort || inputValue.ToString() == Heading_AddPartnerRow))
            {
				var deviceItemData = DeviceItemData.PortToPorts;
				// The message is cleared only once the port has no partner links left.
				if (m_Port.LinkAccess.GetLinkedObjects((int)deviceItemData, null).Count == 0)
				{
					errorInfo.ErrorState = ErrorState.NoError;
					errorInfo.ErrorDescription = string.Empty;
				}
			}

			return true;
        }

		/// <inheritdoc />
		public void Dispose()
		{
			Dispose(true);
			GC.SuppressFinalize(this);
		}

		/// <summary>
		/// Releases the data access layer used resources.
		/// </summary>
		/// <param name="disposing"></param>
		protected virtual void Dispose(bool disposing)
		{
			// Only managed references are released, so the finalizer path has nothing to do.
			if (!disposing)
			{
				return;
			}
			// Repeated Dispose calls do nothing after the first.
			if(m_Disposed)
			{
				return;
			}

            // Unsubscribe before the link collection is disposed, because the handler reads it.
            PropertyChanged -= Object_Changed_EventHandler;
			m_PartnerPorts?.Dispose();
			m_PartnerPorts = null;
			m_Port = null;
			m_TypeConverter = null;
			m_EmptyValue = null;
			m_HwcnBasicsFacade = null;
			m_OldPropertyValue = null;
			m_Disposed = true;
		}
		#endregion Operations

		#region Properties
        /// <summary>
        /// Gets or sets a value indicating whether this <see cref="PartnerPortObjectPickerPropertyAdapter"/> is readonly.
        /// </summary>
        /// <value>
        ///   <c>true</c> if readonly otherwise, <c>false</c>.
        /// </value>
        public override bool ReadOnly
		{
			get { return m_Port.IsReadOnly(); }
		}
		/// <summary>
		/// Gets the type converter.
		/// </summary>
		/// <value>
		/// The type converter.
		/// </value>
		public override TypeConverter TypeConverter
		{
			get
			{
				if (m_TypeConverter == null)
				{
					// Created lazily once. Standard values are exclusive only when the filter
					// function is off, which is the inverse of m_UseFilterFunction.
					m_TypeConverter = new PortTopoTypeConverter(m_HwcnBasicsFacade, !m_UseFilterFunction);
				}
				return m_TypeConverter;
			}
		}
		
		/// <summary>
		/// Gets the type editor.
		/// </summary>
		/// <value>
		/// The type editor.
		/// </value>
		public override object TypeEditor
		{
			get
			{
				// A new editor instance is returned on every access.
				return new ObjectPickerUITypeEditor();
			}
		}
		#endregion Properties

		#region IPortAdapter Members
		/// <summary>
		/// Sets the value without command.
		/// </summary>
		/// <param name="value">Value of the property to store without command.</param>
		public override void SetValueWithoutCommand(object value)
		{
			if (value == null)
			{
				throw new ArgumentNullException("value");
			}
			IBrowsable browsable = value as IBrowsable;
			// Reference comparison with the programmable peer instance. The flag is passed on to
			// the commands and read again by Object_Changed_EventHandler.
			m_IsProgrammablePeerSelected = (value == m_ProgrammablePeerGUIPort.ProgrammablePeer);
			// Switching between AnyPartner and the programmable peer, in either direction, fires
			// one dedicated command and creates no link. The rows are compared by their display
			// text, not by reference.
			if((m_IsProgrammablePeerSelected && m_OldPropertyValue.ToString() == AnyPartner.ToString())
				|| (value.ToString() == AnyPartner.ToString() && m_OldPropertyValue.ToString() == m_ProgrammablePeerGUIPort.ProgrammablePeer.ToString())
				)
			{
				SwitchBetween_AnyPartner_PartnerSetByUserProgram();
				ReattachObjectPickerContext();
				return;
			}
			IConfigBase configBaseObject = GetConfigBaseObject(m_OldPropertyValue);
			IConfigBase configBaseObject2 = GetConfigBaseObject(browsable);
			// Neither side resolves to a port, for example placeholder to placeholder, so no
			// command is fired and only the picker context is refreshed.
			if (configBaseObject == null && configBaseObject2 == null)
			{
				ReattachObjectPickerContext();
				return;
			}
			// Same port by Id, so nothing to change.
			if (configBaseObject != null && configBaseObject2 != null && configBaseObject.CoreObject.Id == configBaseObject2.CoreObject.Id)
			{
				ReattachObjectPickerContext();
				return;
			}
			// Rules: no old port and a new port means connect; two different ports means switch;
			// an old port and no new one means disconnect.
			if(configBaseObject == null)
			{
				if(configBaseObject2 != null)
				{
					ConnectPort(configBaseObject2);
				}
				
			}
			else if(configBaseObject2 != null)
			{
				if(configBaseObject2.CoreObject.Id != configBaseObject.CoreObject.Id)
				{
					SwitchPort(configBaseObject, configBaseObject2);
				}
			}
			else
			{
				DisconnectPort(configBaseObject);
			}
			ReattachObjectPickerContext();
        }

		/// <inheritdoc />
		protected override void PropertyValueChanged(object oldValue, object newValue)
		{
			// Keeps the previous value so that SetValueWithoutCommand can compare the old partner
			// with the new one and choose connect, switch or disconnect.
			m_OldPropertyValue = oldValue as IBrowsable;
		}

		/// <summary>
		/// Handles the ObjectChanedEvent from the Port to set the PropertyValue accordingly to the connections
		/// </summary>
		/// <param name="sender">The sender.</param>
		/// <param name="e">The <see cref="PropertyAdapterUpdateEventArgs"/> instance containing the event data.</param>
		private void Object_Changed_EventHandler(object sender, PropertyAdapterUpdateEventArgs e)
		{
			// A single-valued property cannot show several partners, so the value is left as it
			// is.
			if (m_PartnerPorts.Count > 1)
			{
				return;
			}
			if (m_PartnerPorts.Count == 0)
			{
				// With no partner left, the flag from the last SetValueWithoutCommand decides
				// between the programmable peer and the empty value.
				PropertyValue = m_IsProgrammablePeerSelected ? m_ProgrammablePeerGUIPort.ProgrammablePeer : (IBrowsable)m_EmptyValue;
			}
			else
			{
				PropertyValue = m_PartnerPorts[0].CoreObject as IBrowsable;
			}
		}

		/// <summary>
		///  Invotes a cmomand with parameters
		/// </summary>
		/// <param name="port">The Port.</param>
		/// <param name="commandId">The command id.</param>
		/// <param name="arguments">The arguments for the command.</param>
		/// <exception cref="System.ArgumentNullException">port</exception>
		private void FirePortInterconnectionCommand(IConfigBase port, string commandId, NameObjectCollection arguments)
		{
			if (port == null)
			{
				throw new ArgumentNullException("port");
			}
			// If the command processor cannot be loaded, no command runs and no error is raised.
			ICommandProcessor commandProcessor = m_HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandProcessor") as ICommandProcessor;
			if (commandProcessor != null)
			{
				// The command's selection is always the local port, never the partner.
				ICoreObject[] selection = new ICoreObject[1] { port.CoreObject };
				ICommand command = commandProcessor.CreateCommand(commandId, selection, arguments);
				commandProcessor.Execute(command);
			}
		}

		/// <summary>
		///  Invokes the ConnectPort command
		/// </summary>
		/// <param name="newPartnerPort">The new partner port.</param>
		private void ConnectPort(IConfigBase newPartnerPort)
		{
			if (newPartnerPort == null) return;
			NameObjectCollection arguments = new NameObjectCollection();
			arguments["NewPartnerPort"] = newPartnerPort;
			arguments["Port"] = m_Port;
			arguments[s_LocalPortCableData] = m_Port.GetDefaultLineLength();
			arguments[s_PartnerPortCableData] = newPartnerPort.GetDefaultLineLength();
			arguments["Hwcn.IsProgrammablePeerSelected"] = m_IsProgrammablePeerSelected;
			FirePortInterconnectionCommand(m_Port, "Hwcn.ConnectPort", arguments);
		}

		/// <summary>
		///  Invokes th SwitchPort command woth parameters
		/// </summary>
		/// <param name="oldPartnerPort">The old partner port.</param>
		/// <param name="newPartnerPort">The new partner port.</param>
		private void SwitchPort(IConfigBase oldPartnerPort, IConfigBase newPartnerPort)
		{
			NameObjectCollection arguments = new NameObjectCollection();
			arguments["NewPartnerPort"] = newPartnerPort;
			arguments["OldPartnerPort"] = oldPartnerPort;
			arguments["Port"] = m_Port;
			// For a switch, the PartnerPortCableData key carries the old partner's length and the
			// new partner's length goes under its own key. No local cable data is passed.
			arguments[s_PartnerPortCableData] = oldPartnerPort.GetDefaultLineLength();
			arguments["NewPartnerPortCableData"] = newPartnerPort.GetDefaultLineLength();
			FirePortInterconnectionCommand(m_Port, "Hwcn.SwitchPort", arguments);
		}

		/// <summary>
		/// Fires the disconnect port command
		/// </summary>
		/// <param name="port">The Port.</param>
		private void DisconnectPort(IConfigBase port)
		{
			if (port == null)
			{
				return;
			}
			NameObjectCollection arguments = new NameObjectCollection();
			// The partner being dropped goes under the "NewPartnerPort" key, using the same
			// argument layout as ConnectPort.
			arguments["NewPartnerPort"] = port;
			arguments["Port"] = m_Port;
			arguments[s_LocalPortCableData] = m_Port.GetDefaultLineLength();
			arguments[s_PartnerPortCableData] = port.GetDefaultLineLength();
			arguments["Hwcn.IsProgrammablePeerSelected"] = m_IsProgrammablePeerSelected;
			FirePortInterconnectionCommand(m_Port, "Hwcn.DisconnectPort", arguments);
		}


		/// <summary>
		/// Gets the IConfigBase object.
		/// </summary>
		private IConfigBase GetConfigBaseObject(IBrowsable browsableObject)
		{
			ICoreObject coreObject = browsableObject as ICoreObject;
			if (coreObject == null)
			{
				// Wrappers expose their core object through GetService. Placeholder rows resolve
				// to null, which SetValueWithoutCommand treats as "no port".
				IServiceProvider serviceProvider = browsableObject as IServiceProvider;
				if (serviceProvider != null)
				{
					coreObject = (ICoreObject)serviceProvider.GetService(typeof(ICoreObject));
				}
			}
			if (coreObject != null)
			{
				return m_HwcnBasicsFacade.GetConfigObject(coreObject);
			}
			return null;
		}
        /// <summary>
        /// Switches the port between ANY partner and the partner set by the user program
        /// </summary>
        private void SwitchBetween_AnyPartner_PartnerSetByUserProgram()
		{
			NameObjectCollection arguments = new NameObjectCollection();
			arguments["Port"] = m_Port;
			arguments["Hwcn.IsProgrammablePeerSelected"] = m_IsProgrammablePeerSelected;
			FirePortInterconnectionCommand(m_Port, "Hwcn.SwitchBetweenAnyPartnerPartnerSetByUserProgram", arguments);
		}

        /// <summary>
        /// Creates the object picker context
        /// </summary>
        /// <returns></returns>
        private PnPortObjectPickerContext CreateObjectPickerContext()
		{
			return new PnPortObjectPickerContext(m_HwcnBasicsFacade.WorkingContext, new PnPortBrowsingFilter(m_Port, IsEmptyValue()), m_Port, this, string.Empty);
		}

        /// <summary>
        /// Reattaches the object picker context (used after PropertyValue Changed)
        /// </summary>
        private void ReattachObjectPickerContext()
		{
			DetachService(typeof(IObjectPickerContext));
			AttachService(typeof(IObjectPickerContext), CreateObjectPickerContext());
		}

        /// <summary>
        /// Determines whether the value is considered as empty by the basics
        /// </summary>
        /// <param name="value">The value.</param>
        internal static bool IsEmptyValue(object value)
		{
			PnPortBrowsableObject pnPortBrowsableObject = value as PnPortBrowsableObject;
			if (pnPortBrowsableObject != null)
			{
				// Only these two shared instances count as empty, by reference. The caller's
				// emptyValue and the programmable peer are not empty unless they are one of these
				// instances.
				if (pnPortBrowsableObject == AnyPartner || pnPortBrowsableObject == AddNewPartner)
				{
					return true;
				}
			}
			return false;
		}
		#endregion IPortAdapter Members

		#region Port TypeConverter

		/// <summary>
		/// Converter for a port connection
		/// </summary>
		private class PortTopoTypeConverter : TypeConverter
		{
			/// <summary>
			/// initializes a new instance of the <see cref="PortTopoTypeConverter"/> class
			/// <param name="hwcnBasicsFacade">The hwcnBasicsFacade.</param>
			/// <param name="useStandardValuesExclusive">if set to <c>true</c> filter objects according to object filter.</param>
			/// </summary>
			public PortTopoTypeConverter(IHwcnBasicsFacade hwcnBasicsFacade, bool useStandardValuesExclusive)
			{
				m_HwcnBasicsFacade = hwcnBasicsFacade;
				m_UseStandardValuesExclusive = useStandardValuesExclusive;
			}

			/// <summary>
			/// Gets the standard values exclusive.
			/// </summary>
			/// <param name="context"></param>
			public override bool GetStandardValuesExclusive(ITypeDescriptorContext context)
			{
				return m_UseStandardValuesExclusive;
			}

			/// <summary>
			/// Determines whether this converter can convert an object to the specified destination type
			/// </summary>
			/// <param name="context">The context.</param>
			/// <param name="destinationType">The destination type.</param>
			public override bool CanConvertTo(ITypeDescriptorContext context, Type destinationType)
			{
				if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Converts the value parameter to the specified type.
			/// </summary>
			/// <param name="context">The context.</param>
			/// <param name="culture">The culture.</param>
			/// <param name="value">The value.</param>
			/// <param name="destinationType">The destination type.</param>
			public override object ConvertTo(ITypeDescriptorContext context, CultureInfo culture, object value, Type destinationType)
			{
				if (value == null)
				{
					return null;
				}
				// A value already of the requested type is returned unchanged.
				if (value.GetType() == destinationType)
				{
					return value;
				}
				if (destinationType == typeof(string) || destinationType == typeof(MultiLanguageString))
				{
					IBrowsable browsable = value as IBrowsable;
					if (browsable != null)
					{
						return GetNameFromBrowsableObject(browsable, destinationType);
					}
					if (value is string && destinationType == typeof(MultiLanguageString))
					{
						return new MultiLanguageString(value as string);
					}
					if (value is MultiLanguageString && destinationType == typeof(string))
					{
						return ((MultiLanguageString)value).ToString();
					}
				}
				// Unsupported conversions return null rather than throwing.
				return null;
			}

			/// <summary>
            /// Determines whether this converter can convert an object to the specified destination type
            /// </summary>
			/// <param name="context">The context.</param>
			/// <param name="sourceType">Source type.</param>
			public override bool CanConvertFrom(ITypeDescriptorContext context, Type sourceType)
			{
				// Text input is accepted only from a PETypeDescriptorContext.
				if (context is PETypeDescriptorContext && sourceType == typeof(string))
				{
					return true;
				}
				return false;
			}

			/// <summary>
			/// Converts the specified value to the converter's native type.
			/// </summary>
			/// <param name="context">Format context.</param>
			/// <param name="culture">Culture.</param>
			/// <param name="value">The value.</param>
			public override object ConvertFrom(ITypeDescriptorContext context, CultureInfo culture, object value)
			{
				if (value == null)
				{
					return null;
				}
				if (context is PETypeDescriptorContext pETypeDescriptorContext && value.GetType() == typeof(string) && pETypeDescriptorContext.PropertyAdapter != null)
				{
					// Typed text is not parsed. The adapter's current value is returned, so typing
					// cannot change the selected partner.
					return pETypeDescriptorContext.PropertyAdapter.PropertyValue;
				}
				return null;
			}

			/// <summary>
			/// Gets the name from browsable object.
			/// </summary>
			/// <param name="browsableObject">The browsable object.</param>
			/// <param name="stringType">Type of the string.</param>
			private object GetNameFromBrowsableObject(IBrowsable browsableObject, Type stringType)
			{
				ICoreObject coreObject = browsableObject as ICoreObject;
				if (coreObject != null)
				{
					// Core objects show their Name attribute, or an empty string when it is
					// absent.
					string attributeLean = m_HwcnBasicsFacade.GetLeanConfigObject(coreObject).GetAttributeLean("Name", new AttributeAccessCode(), string.Empty);
					if (stringType == typeof(string))
					{
						return attributeLean;
					}
					return new MultiLanguageString(attributeLean);
				}
				PnPortBrowsableObject pnPortBrowsableObject = browsableObject as PnPortBrowsableObject;
				if (pnPortBrowsableObject != null)
				{
					IPropertyContainer propertyContainer = (IPropertyContainer)pnPortBrowsableObject.GetService(typeof(IPropertyContainer));
					if (propertyContainer != null)
					{
						IPropertyAdapter propertyAdapter = propertyContainer["Name"];
						if (propertyAdapter != null)
						{
							string plainName = propertyAdapter.PropertyValue as string;
							MultiLanguageString multiLanguageString = propertyAdapter.PropertyValue as MultiLanguageString;
							// A MultiLanguageString name takes precedence over a plain string
							// name.
							if (multiLanguageString != null)
							{
								if (stringType == typeof(string))
								{
									return multiLanguageString.ToString();
								}
								return multiLanguageString;
							}
							if (plainName != null)
							{
								if (stringType == typeof(string))
								{
									return plainName;
								}
								return new MultiLanguageString(plainName);
							}
						}
					}
				}
				return null;
			}

			#region Fields
			private IHwcnBasicsFacade m_HwcnBasicsFacade;
			private bool m_UseStandardValuesExclusive;
			#endregion Fields
		}
		#endregion Port TypeConverter
	}
}

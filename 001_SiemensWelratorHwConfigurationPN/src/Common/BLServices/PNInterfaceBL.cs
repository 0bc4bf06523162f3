/*
 * Presents one network interface of the hardware model as a typed object, used by the other
 * business-logic services. It tells the framework which linked services to register (ports, node,
 * interface container, station, IO controller, IO devices, sync domain), names its behavioral
 * properties, binds each name to a private getter, and exposes the values through typed public
 * properties. Most getters read one attribute of ConfigObject through GetAnyAttribute. A few
 * compute their value instead: the startup mode list, the default operating mode, the IO data
 * length, the interface names and the ring ports. One utility call yields both the encoded
 * interface name and its conversion status, so their two getters share a field and a guard flag.
 */
namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common.BLServices
{
	using InternalObjectModel.Visitors;
	using System;
	using System.Collections.Generic;
	using System.Linq;

	using Siemens.Automation.DomainModel;
	using Siemens.Automation.ObjectFrame;
	using Siemens.Welrator.HwConfiguration.Basics.Basics;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities.BLWrapper;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Base;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Domains;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Port;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Subnet;
	using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.Station;
	using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
	using Siemens.Welrator.HwConfiguration.Model;
	using DeviceItemData = Siemens.Welrator.HwConfiguration.Model.DeviceItemData;

	/// <summary>
	/// Most public properties read a named BL property; link properties take the first linked
	/// service registered under a key, or all of them for PNPorts and PNIODevices.
	/// </summary>
	internal class PNInterfaceBL
		: PNSubmoduleBL,
		ITypedModelObjectPNInterface
	{
		/// <summary>
		/// Conversion status left by the latest GenerateEncodedPnNameOfStation_Internal call in
		/// GetEncodedNameOfInterfaceBLP; GetConvertStatusOfEncodedNameOfInterfaceBLP returns it, so
		/// it is current only after the encoded name has been computed.
		/// </summary>
		private UInt32 m_ConvertStatusOfEncodedNameOfStation;
		/// <summary>
		/// Set only while one of the two encoded-name getters is pulling the other property. This
		/// stops them calling each other without end.
		/// </summary>
		private Boolean m_IsAlreadyGetEncodedNameOfStation;

		/// <summary>
		/// Both constructors only pass their arguments to PNSubmoduleBL, one with a config object
		/// and one with a core object; no field is set here.
		/// </summary>
		protected PNInterfaceBL(String blServiceName, IConfigBase configObject)
			: base(blServiceName, configObject)
		{
		}

		protected PNInterfaceBL(String blServiceName, ICoreObject coreObject)
			: base(blServiceName, coreObject)
		{
		}

		/// <summary>
		/// Maps a linked-service key to the core objects it must link to. Single-target keys
		/// register at most one object and return at once; the port and IO device keys register
		/// every match. A lookup that finds nothing registers nothing, so the matching getter later
		/// yields null or an empty sequence.
		/// </summary>
		protected override void OnLinkedBLServiceRegistrationRequest(String linkedBLServiceKey, String linkedBLServiceName)
		{
			switch (linkedBLServiceKey)
			{
				case "ITypedModelObjectPNPort":
					// Registers every port linked through DeviceItemData.Ports, using the flag
					// value exactly as given. With no ports the loop does nothing.
					foreach (ICoreObject port in CoreObject.GetLinkedObjects(DeviceItemData.Ports, (GetLinkedObjectsFlags)32))
						RegisterLinkedBLService(port, linkedBLServiceKey, linkedBLServiceName);
					break;

				case "ITypedModelObjectNodeIE":
					// Only the first node in the returned collection is registered. A null or
					// empty collection leaves the key with no registration.
					IHwcnCoreObjectCollection nodes = NavigationUtilities.GetNodes(this.HwcnBasicsFacade, this.CoreObject, 3);
					if (nodes is not null && nodes.Count > 0)
					{
						RegisterLinkedBLService(nodes[0], linkedBLServiceKey, linkedBLServiceName);
						return;
					}
					break;

				case "ITypedModelObjectInterfaceContainer":
					// Uses the Container link. The station case below uses the LogicalContainer
					// link instead.
					ICoreObject container = CoreObject.GetLinkedObject(BaseDeviceItemData.Container);
					if (container is not null)
					{
						RegisterLinkedBLService(container, linkedBLServiceKey, linkedBLServiceName);
						return;
					}
					break;

				case "ITypedModelObjectStation":
					ICoreObject logicalContainer = CoreObject.GetLinkedObject(BaseDeviceItemData.LogicalContainer);
					if (logicalContainer is not null)
					{
						RegisterLinkedBLService(logicalContainer, linkedBLServiceKey, linkedBLServiceName);
						return;
					}
					break;

				case "ITypedModelObjectIOController":
					// The controller comes from the GetIOController extension on the core object;
					// when it returns null nothing is registered.
					ICoreObject ioController = CoreObject.GetIOController();
					if (ioController is not null)
					{
						RegisterLinkedBLService(ioController, linkedBLServiceKey, linkedBLServiceName);
						return;
					}
					break;

				case "ITypedModelObjectIODevice":
					// Each IO device returned is registered under the same key, which is why
					// PNIODevices can yield more than one entry.
					foreach (ICoreObject ioDevice in CoreObject.GetIODevices())
						RegisterLinkedBLService(ioDevice, linkedBLServiceKey, linkedBLServiceName);
					break;

				case "ITypedModelObjectSyncDomain":
					// The sync domain is found through NavigationUtilities, not through a direct
					// link on the core object.
					ICoreObject syncDomain = NavigationUtilities.GetSyncDomainOfInterface(HwcnBasicsFacade, CoreObject);
					if (syncDomain is not null)
					{
						RegisterLinkedBLService(syncDomain, linkedBLServiceKey, linkedBLServiceName);
						return;
					}
					break;

				default:
					// Keys not listed here, including the central and decentral interface keys,
					// are handled by PNSubmoduleBL.
					base.OnLinkedBLServiceRegistrationRequest(linkedBLServiceKey, linkedBLServiceName);
					break;
			}
		}

		/// <summary>
		/// Lists the property names this interface declares, after the names the base class adds.
		/// The strings must match the cases in OnBLPropertyRegistrationRequest, or a listed name
		/// would fall through to the base registration.
		/// </summary>
		protected override void CollectGenericBehavioralPropertyNames(IList<string> behavioralPropertyNames)
		{
			// A null list is ignored and the base method is not called either.
			if (behavioralPropertyNames == null)
				return;

			// The base adds its names first, so inherited names come before these in the list.
			base.CollectGenericBehavioralPropertyNames(behavioralPropertyNames);

			behavioralPropertyNames.Add("ConvertStatusOfEncodedNameOfInterface");
			behavioralPropertyNames.Add("DefaultOperatingMode");
			behavioralPropertyNames.Add("EncodedNameOfInterface");
			behavioralPropertyNames.Add("NameOfInterface");
			behavioralPropertyNames.Add("PnAddMediaRedundancyProtSupported");
			behavioralPropertyNames.Add("PnDeviceId");
			behavioralPropertyNames.Add("PnInterfaceNumber");
			behavioralPropertyNames.Add("PnIoAllowSlot0WithoutSubmodule1");
			behavioralPropertyNames.Add("PnIoIpConfigModeSupported");
			behavioralPropertyNames.Add("PnIoMaxStationNumber");
			behavioralPropertyNames.Add("PnIoNameOfStationNotTransferable");
			behavioralPropertyNames.Add("PnIoOperatingMode");
			behavioralPropertyNames.Add("PnIoSendClockFactor");
			behavioralPropertyNames.Add("PnIoSubmoduleModelSupp");
			behavioralPropertyNames.Add("PnIsochron");
			behavioralPropertyNames.Add("PnLLDPSupported");
			behavioralPropertyNames.Add("PnMrpMaxInstances");
			behavioralPropertyNames.Add("PnMrpRole");
			behavioralPropertyNames.Add("PnMrpSupported");
			behavioralPropertyNames.Add("PnPdevModelSupportedLocal");
			behavioralPropertyNames.Add("PnPdevSupportedModel");
			behavioralPropertyNames.Add("PnPnIpConfigModeSupported");
			behavioralPropertyNames.Add("PnPnIpSuiteViaOtherPathForbidden");
			behavioralPropertyNames.Add("PnPTPBoundarySupported");
			// This key contains a prefix and a slash. It is used unchanged in the registration
			// switch and in StartupModes and HasStartupmodes.
			behavioralPropertyNames.Add("Xdd:PnIoArStartupMode/Enumerated");
			behavioralPropertyNames.Add("PnIoIOXSRequired");
			behavioralPropertyNames.Add("PnNRTFeedInLoadLimitationSupported");
			behavioralPropertyNames.Add("PnNRTFeedInLoadLimitationActivated");
		}

		/// <summary>
		/// Binds each property name to its getter when the framework asks for it. The switch also
		/// handles IODataLength and PnNRTFeedInLoadLimitationVisible, which
		/// CollectGenericBehavioralPropertyNames does not add.
		/// </summary>
		protected override void OnBLPropertyRegistrationRequest(String blPropertyName)
		{
			switch (blPropertyName)
			{
				case "PnIoOperatingMode":
					this.BehaviorManager.RegisterBLProperty("PnIoOperatingMode", GetPnIoOperatingModeBLP);
					break;

				case "DefaultOperatingMode":
					this.BehaviorManager.RegisterBLProperty("DefaultOperatingMode", this.GetDefaultOperatingModeBLP);
					break;

				case "PnPdevModelSupportedLocal":
					this.BehaviorManager.RegisterBLProperty("PnPdevModelSupportedLocal", GetPnPdevModelSupportedLocalBLP);
					break;

				case "PnPnIpConfigModeSupported":
					this.BehaviorManager.RegisterBLProperty("PnPnIpConfigModeSupported", GetPnPnIpConfigModeSupportedBLP);
					break;

				case "PnIoIpConfigModeSupported":
					this.BehaviorManager.RegisterBLProperty("PnIoIpConfigModeSupported", GetPnIoIpConfigModeSupportedBLP);
					break;

				case "PnIoSubmoduleModelSupp":
					// This name and three others (PnAddMediaRedundancyProtSupported, PnDeviceId
					// and the startup modes) use the generic overload with three more arguments,
					// passed as shown.
					this.BehaviorManager.RegisterBLProperty<Boolean>("PnIoSubmoduleModelSupp", GetPnIoSubmoduleModelSuppBLP, null, true, true);
					break;

				case "PnMrpSupported":
					this.BehaviorManager.RegisterBLProperty("PnMrpSupported", GetPnMrpSupportedBLP);
					break;

				case "PnPTPBoundarySupported":
					this.BehaviorManager.RegisterBLProperty("PnPTPBoundarySupported", GetPnPTPBoundarySupportedBLP);
					break;

				case "PnIoMaxStationNumber":
					this.BehaviorManager.RegisterBLProperty("PnIoMaxStationNumber", GetPnIoMaxStationNumberBLP);
					break;

				case "PnIoSendClockFactor":
					this.BehaviorManager.RegisterBLProperty("PnIoSendClockFactor", GetPnIoSendClockFactorBLP);
					break;

				case "PnMrpRole":
					this.BehaviorManager.RegisterBLProperty("PnMrpRole", this.GetPnMrpRoleBLP);
					break;

				case "PnAddMediaRedundancyProtSupported":
					this.BehaviorManager.RegisterBLProperty<Boolean>("PnAddMediaRedundancyProtSupported", GetPnAddMediaRedundancyProtSupportedBLP, null, true, true);
					break;

				case "PnInterfaceNumber":
					this.BehaviorManager.RegisterBLProperty("PnInterfaceNumber", GetPnInterfaceNumberBLP);
					break;

				case "PnMrpMaxInstances":
					this.BehaviorManager.RegisterBLProperty("PnMrpMaxInstances", GetPnMrpMaxInstancesBLP);
					break;

				case "EncodedNameOfInterface":
					this.BehaviorManager.RegisterBLProperty("EncodedNameOfInterface", GetEncodedNameOfInterfaceBLP);
					break;

				case "ConvertStatusOfEncodedNameOfInterface":
					this.BehaviorManager.RegisterBLProperty("ConvertStatusOfEncodedNameOfInterface", GetConvertStatusOfEncodedNameOfInterfaceBLP);
					break;

				case "NameOfInterface":
					this.BehaviorManager.RegisterBLProperty("NameOfInterface", this.GetNameOfInterfaceBLP);
					break;

				case "PnDeviceId":
					this.BehaviorManager.RegisterBLProperty<Int32>("PnDeviceId", GetPnDeviceIdBLP, null, true, true);
					break;

				case "PnPdevSupportedModel":
					this.BehaviorManager.RegisterBLProperty("PnPdevSupportedModel", GetPnPdevSupportedModelBLP);
					break;

				case "PnIoAllowSlot0WithoutSubmodule1":
					this.BehaviorManager.RegisterBLProperty("PnIoAllowSlot0WithoutSubmodule1", GetPnIoAllowSlot0WithoutSubmodule1BLP);
					break;

				case "PnPnIpSuiteViaOtherPathForbidden":
					this.BehaviorManager.RegisterBLProperty("PnPnIpSuiteViaOtherPathForbidden", GetPnPnIpSuiteViaOtherPathForbiddenBLP);
					break;

				case "Xdd:PnIoArStartupMode/Enumerated":
					this.BehaviorManager.RegisterBLProperty<Byte[]>("Xdd:PnIoArStartupMode/Enumerated", this.GetStartupModesBLP, null, true, true);
					break;

				case "PnIsochron":
					this.BehaviorManager.RegisterBLProperty("PnIsochron", this.GetPnIsochronBLP);
					break;

				case "PnIoNameOfStationNotTransferable":
					this.BehaviorManager.RegisterBLProperty("PnIoNameOfStationNotTransferable", GetPnIoNameOfStationNotTransferableBLP);
					break;

				case "PnLLDPSupported":
					this.BehaviorManager.RegisterBLProperty("PnLLDPSupported", GetPnLLDPSupportedBLP);
					break;

				case "PnIoIOXSRequired":
					this.BehaviorManager.RegisterBLProperty("PnIoIOXSRequired", this.GetPnIoIOXSRequiredBLP);
					break;

				case "IODataLength":
					// The getter for this name runs a visitor over the whole station each time it
					// is called, so it costs more than the attribute reads.
					this.BehaviorManager.RegisterBLProperty("IODataLength", this.GetIODataLengthBLP);
					break;

				case "PnNRTFeedInLoadLimitationSupported":
					this.BehaviorManager.RegisterBLProperty("PnNRTFeedInLoadLimitationSupported", this.GetPnNRTFeedInLoadLimitationSupported);
					break;

				case "PnNRTFeedInLoadLimitationActivated":
					this.BehaviorManager.RegisterBLProperty("PnNRTFeedInLoadLimitationActivated", this.GetPnNRTFeedInLoadLimitationActivated);
					break;

				case "PnNRTFeedInLoadLimitationVisible":
					this.BehaviorManager.RegisterBLProperty("PnNRTFeedInLoadLimitationVisible", this.GetPnNRTFeedInLoadLimitationVisible);
					break;

				default:
					base.OnBLPropertyRegistrationRequest(blPropertyName);
					break;
			}
		}

		public PnIoOperatingMode PnIoOperatingMode
		{
			get
			{
				// The stored UInt32 is cast straight to the enum, and any number passes the cast.
				// DefaultOperatingMode below casts a Byte to the same enum.
				return (PnIoOperatingMode)this.GetBLProperty<UInt32>("PnIoOperatingMode").PropertyValue;
			}
		}

		public PnIoOperatingMode DefaultOperatingMode
		{
			get
			{
				return (PnIoOperatingMode)this.GetBLProperty<Byte>("DefaultOperatingMode").PropertyValue;
			}
		}

		public Boolean PnPdevModelSupportedLocal
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnPdevModelSupportedLocal").PropertyValue;
			}
		}

		/// <summary>
		/// Returns whether reading the property left the access code okay, not the Boolean value
		/// itself; PnIoSubmoduleModelSupp gives the value.
		/// </summary>
		public Boolean IsPnIoSubmoduleModelSupp
		{
			get
			{
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
				GetBLProperty<bool>("PnIoSubmoduleModelSupp").GetProperty(attributeAccessCode);
				return attributeAccessCode.IsOkay;
			}
		}

		public Int32 PnPnIpConfigModeSupported
		{
			get
			{
				return this.GetBLProperty<Int32>("PnPnIpConfigModeSupported").PropertyValue;
			}
		}

		public Int32 PnIoIpConfigModeSupported
		{
			get
			{
				return this.GetBLProperty<Int32>("PnIoIpConfigModeSupported").PropertyValue;
			}
		}

		public Boolean PnIoSubmoduleModelSupp
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnIoSubmoduleModelSupp").PropertyValue;
			}
		}

		public Boolean PnMrpSupported
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnMrpSupported").PropertyValue;
			}
		}

		public Boolean PnPTPBoundarySupported
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnPTPBoundarySupported").PropertyValue;
			}
		}

		public Int32 PnIoMaxStationNumber
		{
			get
			{
				return this.GetBLProperty<Int32>("PnIoMaxStationNumber").PropertyValue;
			}
		}

		public Int64 PnIoSendClockFactor
		{
			get
			{
				return this.GetBLProperty<Int64>("PnIoSendClockFactor").PropertyValue;
			}
		}

		public UInt32 PnMrpRole
		{
			get
			{
				return this.GetBLProperty<UInt32>("PnMrpRole").PropertyValue;
			}
		}

		public Boolean PnAddMediaRedundancyProtSupported
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnAddMediaRedundancyProtSupported").PropertyValue;
			}
		}

		/// <summary>
		/// Like IsPnIoSubmoduleModelSupp, this reports whether the read succeeded, not the stored
		/// flag.
		/// </summary>
		public Boolean IsPnAddMediaRedundancyProtSupported
		{
			get
			{
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
				GetBLProperty<bool>("PnAddMediaRedundancyProtSupported").GetProperty(attributeAccessCode);
				return attributeAccessCode.IsOkay;
			}
		}

		public UInt32 PnInterfaceNumber
		{
			get
			{
				return this.GetBLProperty<UInt32>("PnInterfaceNumber").PropertyValue;
			}
		}

		public Int32 PnMrpMaxInstances
		{
			get
			{
				return this.GetBLProperty<Int32>("PnMrpMaxInstances").PropertyValue;
			}
		}

		public String EncodedNameOfInterface
		{
			get
			{
				return this.GetBLProperty<String>("EncodedNameOfInterface").PropertyValue;
			}
		}

		public DnsNameConvertStatus ConvertStatusOfEncodedNameOfInterface
		{
			get
			{
				return (DnsNameConvertStatus)this.GetBLProperty<UInt32>("ConvertStatusOfEncodedNameOfInterface").PropertyValue;
			}
		}

		public String NameOfInterface
		{
			get
			{
				return this.GetBLProperty<String>("NameOfInterface").PropertyValue;
			}
		}

		public Int32 PnDeviceId
		{
			get
			{
				return this.GetBLProperty<Int32>("PnDeviceId").PropertyValue;
			}
		}

		/// <summary>
		/// Reports whether PnDeviceId could be read. This tells an unset id apart from one stored
		/// as 0, which the getter also returns as its fallback.
		/// </summary>
		public Boolean IsPnDeviceId
		{
			get
			{
				var attributeAccessCode = new AttributeAccessCode();
				GetBLProperty<int>("PnDeviceId").GetProperty(attributeAccessCode);
				return attributeAccessCode.IsOkay;
			}
		}

		public UInt32 PnPdevSupportedModel
		{
			get
			{
				return this.GetBLProperty<UInt32>("PnPdevSupportedModel").PropertyValue;
			}
		}

		public Boolean PnIoAllowSlot0WithoutSubmodule1
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnIoAllowSlot0WithoutSubmodule1").PropertyValue;
			}
		}

		public Boolean PnPnIpSuiteViaOtherPathForbidden
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnPnIpSuiteViaOtherPathForbidden").PropertyValue;
			}
		}

		/// <summary>
		/// Calls GetRingPorts(2): the ports marked as selected, or else at most the first two
		/// default ring ports.
		/// </summary>
		public IEnumerable<ITypedModelObjectPNPort> SelectedRingPorts
		{
			get
			{
				return this.GetSelectedRingPorts();
			}
		}

		/// <summary>
		/// Calls GetRingPorts with no count: the selected ports, or else every default ring port.
		/// </summary>
		public IEnumerable<ITypedModelObjectPNPort> SelectedOrDefaultRingPorts
		{
			get
			{
				return this.GetSelectedOrDefaultRingPorts();
			}
		}

		public ITypedModelObjectCentralInterface PNCentralInterfaceSubmodule
		{
			get
			{
				// Unlike the list-based properties, this asks for one linked service of the core
				// object by key.
				return this.GetLinkedBLService<ITypedModelObjectCentralInterface>(this.CoreObject, "ITypedModelObjectCentralInterface", null);
			}
		}

		public ITypedModelObjectDecentralInterface PNDecentralInterfaceSubmodule
		{
			get
			{
				return this.GetLinkedBLService<ITypedModelObjectDecentralInterface>(this.CoreObject, "ITypedModelObjectDecentralInterface", null);
			}
		}

		public ITypedModelObjectIOController PNIOController
		{
			get
			{
				// FirstOrDefault yields null when no controller was registered under the key.
				return this.GetLinkedBLServiceList<ITypedModelObjectIOController>("ITypedModelObjectIOController", null).FirstOrDefault();
			}
		}

		public ITypedModelObjectIODevice PNIODevice
		{
			get
			{
				return this.GetLinkedBLServiceList<ITypedModelObjectIODevice>("ITypedModelObjectIODevice", null).FirstOrDefault();
			}
		}

		public IEnumerable<ITypedModelObjectIODevice> PNIODevices
		{
			get
			{
				// All registered IO devices, in the order their services are returned; PNIODevice
				// is the first of these.
				return this.GetLinkedBLServiceList<ITypedModelObjectIODevice>("ITypedModelObjectIODevice", null);
			}
		}

		public ITypedModelObjectSyncDomain SyncDomain
		{
			get
			{
				return this.GetLinkedBLServiceList<ITypedModelObjectSyncDomain>("ITypedModelObjectSyncDomain", null).FirstOrDefault();
			}
		}

		public ITypedModelObjectNodeIE NodeIE
		{
			get
			{
				return this.GetLinkedBLServiceList<ITypedModelObjectNodeIE>("ITypedModelObjectNodeIE", null).FirstOrDefault();
			}
		}

		public ITypedModelObjectInterfaceContainer InterfaceContainer
		{
			get
			{
				return this.GetLinkedBLServiceList<ITypedModelObjectInterfaceContainer>("ITypedModelObjectInterfaceContainer", null).FirstOrDefault();
			}
		}

		public ITypedModelObjectStation Station
		{
			get
			{
				return this.GetLinkedBLServiceList<ITypedModelObjectStation>("ITypedModelObjectStation", null).FirstOrDefault();
			}
		}

		public IEnumerable<ITypedModelObjectPNPort> PNPorts
		{
			get
			{
				return this.GetLinkedBLServiceList<ITypedModelObjectPNPort>("ITypedModelObjectPNPort", null);
			}
		}

		public IEnumerable<ITypedModelObjectPNInterface> DevicesOfController
		{
			get
			{
				// Each null-conditional step stops at a missing controller, master system or
				// device list and yields null.
				IEnumerable<ITypedModelObjectIODevice> devicesConnectedToContoller = PNIOController?.MasterToMasterSystem?.PNIODevices;
				// A null chain turns into an empty list, so callers always get a sequence. Devices
				// whose PNInterface is null are kept as null entries.
				return devicesConnectedToContoller?.Select(ioDevice => ioDevice.PNInterface) ?? new List<ITypedModelObjectPNInterface>();
			}
		}

		public IEnumerable<PnIoArStartupMode> StartupModes
		{
			get
			{
				// Select runs lazily: the bytes are cast to PnIoArStartupMode only when the result
				// is enumerated. When the attribute is missing, the getter supplies its fallback
				// array.
				return this.GetBLProperty<Byte[]>("Xdd:PnIoArStartupMode/Enumerated").PropertyValue.Select(startupMode => (PnIoArStartupMode)startupMode);
			}
		}

		public Boolean HasStartupmodes
		{
			get
			{
				AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
				// The access code is judged after the read, so the fallback array that
				// StartupModes returns for a missing attribute need not make this true.
				GetBLProperty<byte[]>("Xdd:PnIoArStartupMode/Enumerated").GetProperty(attributeAccessCode);
				return attributeAccessCode.IsOkay;
			}
		}

		public ITypedModelObjectPNInterface ControllerOfDevice
		{
			get
			{
				// Only the first IO device is used; later ones are ignored when looking up the
				// controller.
				ITypedModelObjectIODevice ioDevice = this.PNIODevice;

				// Each link along the way is checked, so a device without a master system, or a
				// master system without a controller, gives null.
				if ((ioDevice is not null) && (ioDevice.HeadModuleToMasterSystem is not null) && (ioDevice.HeadModuleToMasterSystem.PNIOController is not null))
				{
					return ioDevice.HeadModuleToMasterSystem.PNIOController.PNInterface;
				}

				return null;
			}
		}

		public ITypedModelObjectPNInterface IOControllerInterface
		{
			get
			{
				ITypedModelObjectPNInterface ioControllerInterface = null;
				// Comparing with true also covers a null NodeIE, which counts as not a controller.
				if (this.NodeIE?.IsItIOSystemController == true)
				{
					ioControllerInterface = this;
				}

				// When this interface is not the IO system controller, the controller is found
				// through the device side. It can still be null.
				if (ioControllerInterface is null)
				{
					ioControllerInterface = this.ControllerOfDevice;
				}

				return ioControllerInterface;
			}
		}

		public bool PnIsochron
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnIsochron").PropertyValue;
			}
		}

		public bool PnIoNameOfStationNotTransferable
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnIoNameOfStationNotTransferable").PropertyValue;
			}
		}

		public bool PnLLDPSupported
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnLLDPSupported").PropertyValue;
			}
		}

		public bool PnIoIOXSRequired
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnIoIOXSRequired").PropertyValue;
			}
		}

		public IODataLength IODataLength
		{
			get
			{
				return this.GetBLProperty<IODataLength>("IODataLength").PropertyValue;
			}
		}

		public Boolean PnNRTFeedInLoadLimitationSupported
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnNRTFeedInLoadLimitationSupported").PropertyValue;
			}
		}

		public Boolean PnNRTFeedInLoadLimitationActivated
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnNRTFeedInLoadLimitationActivated").PropertyValue;
			}
		}

		public Boolean PnNRTFeedInLoadLimitationVisible
		{
			get
			{
				return this.GetBLProperty<Boolean>("PnNRTFeedInLoadLimitationVisible").PropertyValue;
			}
		}

		public override void Accept(ITypedObjectModelVisitor visitor)
		{
			// Double dispatch: the visitor's Visit overload for this interface type handles it.
			visitor.Visit(this);
		}

		/// <summary>
		/// Each attribute getter reads one ConfigObject attribute and passes ac so the read result
		/// is recorded in it. The last argument is the fallback, here 0.
		/// </summary>
		private UInt32 GetPnIoOperatingModeBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnIoOperatingMode", ac, 0);
		}

		private Boolean GetPnPdevModelSupportedLocalBLP(AttributeAccessCode ac)
		{
			// Unlike most Boolean getters here, the fallback is true.
			// PnAddMediaRedundancyProtSupported also uses true.
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnPdevModelSupportedLocal", ac, true);
		}

		private Boolean GetPnMrpSupportedBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnMrpSupported", ac, false);
		}

		private Boolean GetPnPTPBoundarySupportedBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnPTPBoundarySupported", ac, false);
		}

		private UInt32 GetPnMrpRoleBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnMrpRole", ac, 0);
		}

		private Boolean GetPnAddMediaRedundancyProtSupportedBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnAddMediaRedundancyProtSupported", ac, true);
		}

		private UInt32 GetPnInterfaceNumberBLP(AttributeAccessCode ac)
		{
			// Interface number falls back to 1, not 0.
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnInterfaceNumber", ac, 1);
		}

		private Int32 GetPnMrpMaxInstancesBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Int32>("PnMrpMaxInstances", ac, 0);
		}

		private UInt32 GetPnPdevSupportedModelBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<UInt32>("PnPdevSupportedModel", ac, 0);
		}

		private Boolean GetPnIoSubmoduleModelSuppBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIoSubmoduleModelSupp", ac, false);
		}

		private Int32 GetPnPnIpConfigModeSupportedBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Int32>("PnPnIpConfigModeSupported", ac, 0);
		}

		private Int32 GetPnIoIpConfigModeSupportedBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Int32>("PnIoIpConfigModeSupported", ac, 0);
		}

		private Boolean GetPnPnIpSuiteViaOtherPathForbiddenBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnPnIpSuiteViaOtherPathForbidden", ac, false);
		}

		private Int32 GetPnIoMaxStationNumberBLP(AttributeAccessCode ac)
		{
			// Falls back to 2047 when the attribute cannot be read.
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Int32>("PnIoMaxStationNumber", ac, 2047);
		}

		private Boolean GetPnIoAllowSlot0WithoutSubmodule1BLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIoAllowSlot0WithoutSubmodule1", ac, false);
		}

		private Int32 GetPnDeviceIdBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Int32>("PnDeviceId", ac, 0);
		}

		/// <summary>
		/// Reads the default operating mode from a composite attribute whose Value string is parsed
		/// as a byte.
		/// </summary>
		private Byte GetDefaultOperatingModeBLP(AttributeAccessCode ac)
		{
			ICompositeAttribute rootRegulatorStrategy = this.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoOperatingMode/DEFAULT_VALUE", ac, null);
			// A missing composite attribute gives 0. The state of ac comes from the read above.
			if (rootRegulatorStrategy is null)
				return 0;

			// Byte.Parse accepts only decimal text from 0 to 255 and throws FormatException or
			// OverflowException otherwise, for example on "256".
			return Byte.Parse(rootRegulatorStrategy.Value);
		}

		private Int64 GetPnIoSendClockFactorBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Int64>("PnIoSendClockFactor", ac, 0);
		}

		private Byte[] GetStartupModesBLP(AttributeAccessCode ac)
		{
			List<Byte> startupModes = new List<Byte>();
			ICompositeAttribute startupModesAttribute = this.ConfigObject.AttributeAccess.GetAnyAttribute<ICompositeAttribute>("Xdd:PnIoArStartupMode/Enumerated", ac, null);
			// The attribute must exist and the read must have left ac okay; otherwise the
			// single-element array { 2 } is returned as given.
			if (startupModesAttribute is null || !(ac.IsOkay))
			{
				return new Byte[] { 2 };
			}

			// One byte per child, in child order; duplicates are kept and an empty child list
			// gives an empty array.
			foreach (ICompositeAttribute startupModeAttribute in startupModesAttribute.Children)
			{
				// Each child value goes through Byte.Parse, so a value outside 0 to 255 throws
				// instead of being skipped.
				Byte startupMode = Byte.Parse(startupModeAttribute.Value);
				startupModes.Add(startupMode);
			}
			return startupModes.ToArray();
		}

		private Boolean GetPnIsochronBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIsochron", ac, false);
		}
		private Boolean GetPnIoNameOfStationNotTransferableBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIoNameOfStationNotTransferable", ac, false);
		}
		private Boolean GetPnLLDPSupportedBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnLLDPSupported", ac, false);
		}

		/// <summary>
		/// Computes the encoded name and its conversion status in one utility call, keeps the
		/// status in m_ConvertStatusOfEncodedNameOfStation, then reads the status property so both
		/// values come from the same call. Trace: a first read of EncodedNameOfInterface finds the
		/// flag clear, sets it, and reads ConvertStatusOfEncodedNameOfInterface. If the framework
		/// calls that getter, it sees the flag set and returns the stored status without calling
		/// back, and the flag is cleared afterwards.
		/// </summary>
		private String GetEncodedNameOfInterfaceBLP(AttributeAccessCode ac)
		{
			// Store the 'ConvertStatusOfEncodedNameOfStation' also in this BLP
			m_ConvertStatusOfEncodedNameOfStation = (UInt32)PnNameOfStationUtilities.GenerateEncodedPnNameOfStation_Internal(this.ConfigObject, out String encodedPNNameOfInterface, false);

			// This if-structure is used in case-recursion (loop) and ensures that the value of 'ConvertStatusOfEncodedNameOfStation' will be store also, 
			// if this BLP is called first
			if (!m_IsAlreadyGetEncodedNameOfStation)
			{
				m_IsAlreadyGetEncodedNameOfStation = true;
				// The same ac is passed to the nested read, so a failure code from it stays on the
				// code seen by the caller of this getter.
				GetBLProperty<uint>("ConvertStatusOfEncodedNameOfInterface").GetProperty(ac);
				m_IsAlreadyGetEncodedNameOfStation = false;
			}

			// A null or empty encoded name marks the access code DefaultUnset, so callers can tell
			// it apart from a real name; a null ac is left alone and the empty value is still
			// returned.
			if (String.IsNullOrEmpty(encodedPNNameOfInterface) && ac is not null)
			{
				ac.Set(AttributeAccessCode.AccessCode.DefaultUnset);
			}

			return encodedPNNameOfInterface;
		}

		/// <summary>
		/// Returns the status stored by the encoded-name getter. When read first, it first reads
		/// EncodedNameOfInterface with the flag set, which fills the field and skips the reverse
		/// call.
		/// </summary>
		private UInt32 GetConvertStatusOfEncodedNameOfInterfaceBLP(AttributeAccessCode ac)
		{
			// Here we must update the string because it also calculates the ConvertStatus
			if (!m_IsAlreadyGetEncodedNameOfStation)
			{
				m_IsAlreadyGetEncodedNameOfStation = true;
				GetBLProperty<String>("EncodedNameOfInterface").GetProperty(ac);
				m_IsAlreadyGetEncodedNameOfStation = false;
			}

			// When this getter is reached from GetEncodedNameOfInterfaceBLP, the flag is set and
			// the field already holds that call's status.
			return m_ConvertStatusOfEncodedNameOfStation;
		}

		/// <summary>
		/// Builds the plain, unencoded interface name with the sibling utility; no status is kept
		/// for it.
		/// </summary>
		private String GetNameOfInterfaceBLP(AttributeAccessCode ac)
		{
			PnNameOfStationUtilities.GenerateUnencodedPnNameOfStation_Internal(ConfigObject, out String unencodedPNNameOfInterface);

			// As with the encoded name, an empty result sets DefaultUnset only when an access code
			// was given.
			if (String.IsNullOrEmpty(unencodedPNNameOfInterface) && ac is not null)
			{
				ac.Set(AttributeAccessCode.AccessCode.DefaultUnset);
			}

			return unencodedPNNameOfInterface;
		}

		private Boolean GetPnIoIOXSRequiredBLP(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnIoIOXSRequired", ac, false);
		}

		private IODataLength GetIODataLengthBLP(AttributeAccessCode ac)
		{
			// Int32.MaxValue is passed as the first constructor argument. The visitor walks the
			// station found through the Station link, and ac is not used.
			IODataVisitor ioDataVisitor = new IODataVisitor(Int32.MaxValue, this.HwcnBasicsFacade);
			ioDataVisitor.Visit(this.Station);
			// The visitor fills IODataLength while it visits, so it is read only after Visit
			// returns.
			return ioDataVisitor.IODataLength;
		}

		private Boolean GetPnNRTFeedInLoadLimitationSupported(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnNRTFeedInLoadLimitationSupported", ac, false);
		}

		private Boolean GetPnNRTFeedInLoadLimitationActivated(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnNRTFeedInLoadLimitationActivated", ac, false);
		}

		private Boolean GetPnNRTFeedInLoadLimitationVisible(AttributeAccessCode ac)
		{
			return this.ConfigObject.AttributeAccess.GetAnyAttribute<Boolean>("PnNRTFeedInLoadLimitationVisible", ac, false);
		}

		/// <summary>
		/// Asks GetRingPorts for two ports.
		/// </summary>
		private IEnumerable<ITypedModelObjectPNPort> GetSelectedRingPorts()
		{
			return this.GetRingPorts(2);
		}

		private IEnumerable<ITypedModelObjectPNPort> GetSelectedOrDefaultRingPorts()
		{
			return this.GetRingPorts();
		}

		/// <summary>
		/// Picks ring ports from the linked ports. Ports marked selected always win, whatever the
		/// count. Only when none is selected are default ring ports taken in link order, up to
		/// countOfPorts, where 0 means all of them. Trace: ports A, B and C, all default and none
		/// selected; a count of 2 gives A and B, a count of 0 gives A, B and C.
		/// </summary>
		private List<ITypedModelObjectPNPort> GetRingPorts(Int32 countOfPorts = 0)
		{
			List<ITypedModelObjectPNPort> selectedRingPorts = new List<ITypedModelObjectPNPort>();
			List<ITypedModelObjectPNPort> defaultRingPorts = new List<ITypedModelObjectPNPort>();
			foreach (ITypedModelObjectPNPort port in this.GetLinkedBLServiceList<ITypedModelObjectPNPort>("ITypedModelObjectPNPort", null))
			{
				// A port can be both selected and default; it is then added to both lists.
				if (port.PnMrpIsSelectedRingPort)
				{
					selectedRingPorts.Add(port);
				}
				if (port.PnMrpIsDefaultRingPort)
				{
					defaultRingPorts.Add(port);
				}
			}

			// A count of 0 becomes the number of default ports. Any other count is used as given,
			// even when it is larger.
			Int32 countOfPortsToSetAccordingRedundancy = countOfPorts == 0 ? defaultRingPorts.Count : countOfPorts;

			if (selectedRingPorts.Count == 0)
			{
				for (Int32 i = 0; i < countOfPortsToSetAccordingRedundancy; i++)
				{
					// Caps the loop at the number of default ports. Trace: a count of 2 with only
					// one default port returns that single port.
					if (i < defaultRingPorts.Count)
					{
						selectedRingPorts.Add(defaultRingPorts[i]);
					}
				}
			}

			// The list may be empty when no port is selected or default.
			return selectedRingPorts;
		}
	}
}

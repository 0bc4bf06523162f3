/*
 * Switches a CPU's PN interface submodule between controller and I-device roles by adding or
 * removing a fixed set of named ACFs and the objects, handlers and attributes that the I-device
 * role needs. InitAcf registers the methods on the manager and, when the distributor-ID feature is
 * enabled, property adapters, attribute-change handlers and backpack multicasts. CloseActions,
 * reached through PrepareRemove, removes the same registrations. ChangeOperatingMode,
 * RefreshOperatingMode and FinalizeUploadImportMigration load the ACFs and client extensions,
 * create IO device objects and hook DCP synchronization events for the I-device role. Switching to
 * controller deletes those connectors, unhooks the handlers, removes the computed PnUpdateTime
 * attribute and unloads the ACFs.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices.ErrorReporting;
using Siemens.Automation.Features;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ProjectManager;
using Siemens.Automation.ProjectManager.Contract;
using Siemens.Automation.ReleaseManagement;
using Siemens.Automation.ReleaseManagement.IF;
using Siemens.Automation.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Displaying;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Services.IsAllowedToPerform;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Base;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.DomainDataIds;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Logging;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.PnSecurityClass.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;
using Siemens.Welrator.HwConfiguration.PvcHelpers;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
	/// <summary>
	/// The numeric pair 10, 5 given here is repeated in every AcfAttribute this class builds when
	/// adding or removing ACFs.
	/// </summary>
	[Acf("AcfPnSwitchIFModeCpu", 10, 5)]
	public class AcfPnSwitchIFModeCpu : AcfPnSwitchIFModeBase
	{
		/// <summary>
		/// ACF names attached to the interface submodule. All but the SdbBase name are read through
		/// virtual properties, so a subclass can substitute them.
		/// </summary>
		private const string m_AcfPnModeDeviceIFCpuName = "AcfPnModeDeviceIFCpu";

		private const string m_AcfPnIDeviceSdbBaseName = "AcfPnIDeviceSdbBase";

		private const string m_AcfPnIDeviceSdbStrategyCPUName = "AcfPnIDeviceSdbStrategyCPU";

		private const string m_AcfPnDeviceSdbStrategyCpuName = "AcfPnDeviceSdbStrategyCpu";

		private const string s_TreeNodeIdRealtimeSettings = "IDeviceRealTimeSettings_Anchor";

		/// <summary>
		/// Created in InitActions only inside the distributor-ID feature branch, which is also the
		/// only place its two attribute-change handlers are registered.
		/// </summary>
		private IDeviceDistributorIDTelemetryLogger m_IDeviceDistributorIDTelemetryLogger;

		/// <summary>
		/// The same factor appears as a literal in GetHandlerUpdateTime.
		/// </summary>
		private const float m_PnTimeBase = 31.25f;

		/// <summary>
		/// Backing field for OpennessPropertiesProvider. It is filled on first access and reused
		/// for the class's lifetime.
		/// </summary>
		private DynamicEomPropertyInfra m_OpennessPropertiesProvider;

		/// <summary>
		/// The getter builds a new dictionary on every call, but only the dictionary from the first
		/// call is kept. Register and Unregister therefore work on the same cached instance.
		/// </summary>
		private DynamicEomPropertyInfra OpennessPropertiesProvider
		{
			get
			{
				Dictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>> dictionary = new Dictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>>();
				// Each factory reads the core object of the edited item's current object and wraps
				// a fresh IDeviceDistributorIDHelper for it, so no helper is shared between
				// objects.
				dictionary["DistributorID"] = delegate(IActionDataPrioEditItem a)
				{
					ICoreObject coreObject = ((IActionDataItem)a).ActionData.CurrentObject.CoreObject;
					DistributorIDPropertyAdapterComponent distributorIdHelper = new DistributorIDPropertyAdapterComponent(coreObject, new IDeviceDistributorIDHelper(coreObject));
					return new DistributorIDEomPropertyAdapterFactory(coreObject, distributorIdHelper);
				};
				dictionary["UseDistributorID"] = delegate(IActionDataPrioEditItem a)
				{
					ICoreObject coreObject = ((IActionDataItem)a).ActionData.CurrentObject.CoreObject;
					UseDistributorIDPropertyAdapterComponent useDistributorIdHelper = new UseDistributorIDPropertyAdapterComponent(coreObject, new IDeviceDistributorIDHelper(coreObject));
					return new UseDistributorIDEomPropertyAdapterFactory(coreObject, useDistributorIdHelper);
				};
				// Null-coalescing assignment caches the infra. The dictionary built on later calls
				// is discarded.
				return m_OpennessPropertiesProvider ?? (m_OpennessPropertiesProvider = new DynamicEomPropertyInfra(dictionary));
			}
		}

		/// <summary>
		/// Virtual so a derived class can attach a different mode ACF. OnAcfsLoaded looks up this
		/// same name, so the two stay in step.
		/// </summary>
		protected virtual string AcfPnModeDeviceIFCpuName
		{
			get
			{
				return m_AcfPnModeDeviceIFCpuName;
			}
		}

		protected virtual string AcfPnDeviceSdbStrategyCpuName
		{
			get
			{
				return m_AcfPnDeviceSdbStrategyCpuName;
			}
		}

		protected virtual string AcfPnIDeviceSdbStrategyCPUName
		{
			get
			{
				return m_AcfPnIDeviceSdbStrategyCPUName;
			}
		}

		public AcfPnSwitchIFModeCpu(IAcfInfo acfInfo)
			: base(acfInfo)
		{
		}

		/// <summary>
		/// Throws on a null manager. Registrations are removed before the base teardown so that no
		/// callbacks of this instance remain attached.
		/// </summary>
		public override void PrepareRemove(IAcfManager mgr)
		{
			if (mgr == null)
			{
				throw new ArgumentNullException("mgr");
			}
			CloseActions((IConfigObject)(object)mgr);
			base.PrepareRemove(mgr);
		}

		protected override void RefreshOperatingMode(IConfigBase interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				return;
			}
			// These four ACFs are added before the base refresh regardless of the current mode.
			// Only the extra I-device steps below depend on the mode.
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(AcfPnModeDeviceIFCpuName, 10, 5));
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(m_AcfPnIDeviceSdbBaseName, 10, 5));
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(AcfPnIDeviceSdbStrategyCPUName, 10, 5));
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(AcfPnDeviceSdbStrategyCpuName, 10, 5));
			base.RefreshOperatingMode(interfaceSubmodule);
			// Only the exact combination of controller and IO-device flags counts here (see
			// IsOperatingModeIDevice).
			if (IsOperatingModeIDevice((IConfigObject)(object)interfaceSubmodule))
			{
				AddAcfsToDeviceInterfaceOnIOAssignmentOrLoad(interfaceSubmodule);
				if (((ICollection)NavigationUtilities.GetNodes(interfaceSubmodule, 3)).Count == 0)
				{
					UnLoadAcfClientExtensions(interfaceSubmodule);
				}
				else
				{
					LoadAcfClientExtensions(interfaceSubmodule);
				}
				// Hooks the DCP attribute handler on the interface and link handlers on its IO
				// devices, if synchronization is supported.
				RegisterForDCPSynchronizationEvents(interfaceSubmodule);
			}
		}

		/// <summary>
		/// Subscribes only when the raw PnIoOperatingMode value is 3; the default 1 is used when
		/// the attribute is absent. OnAcfsLoaded later unsubscribes once the mode ACF is present.
		/// </summary>
		protected override void RegisterAcfsLoaded(IAcfManager mgr)
		{
			if (mgr != null && ((IConfigObject)(object)((IConfigObject)mgr).ConfigObject).AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 1u) == 3)
			{
				mgr.AcfsLoaded += OnAcfsLoaded;
			}
		}

		/// <summary>
		/// Reacts to a mode change on the interface submodule. Any mode carrying the Iodevice flag
		/// loads the I-device ACFs. A plain Controller mode tears the I-device objects down, and
		/// ACFs are unloaded last for Controller even during undo.
		/// </summary>
		protected override void ChangeOperatingMode(PnIoOperatingMode newOperatingMode, PnIoOperatingMode oldOperatingMode, List<PnIoOperatingMode> supportedOperatingModes, IConfigBase interfaceSubmodule, bool createdDuringUndo)
		{
			if (interfaceSubmodule == null)
			{
				return;
			}
			// Flag test, so Iodevice alone and Iodevice combined with Controller both take this
			// branch.
			if ((newOperatingMode & PnIoOperatingMode.Iodevice) == PnIoOperatingMode.Iodevice)
			{
				LoadAcfsForIDevice(interfaceSubmodule);
				LoadAcfClientExtensions(interfaceSubmodule);
				// During undo only the ACFs and client extensions are loaded here. IO devices,
				// event hooks, diagnostics and PnUpdateTime are not created again.
				if (!createdDuringUndo)
				{
					// A shared-capable interface goes through the IO device manager. Otherwise a
					// single IO device object is created.
					if (SharedIDeviceService.IsSharedIDeviceCapable(interfaceSubmodule.CoreObject))
					{
						IODeviceManager.CreateIoDevices(interfaceSubmodule, true);
					}
					else
					{
						PnObjectUtilities.CreateIODevice(interfaceSubmodule, true, null);
					}
					RegisterForDCPSynchronizationEvents(interfaceSubmodule);
					// Upload proxies skip the IO controller update below.
					if (!Subtype.IsUploadProxy((IConfigObject)(object)interfaceSubmodule))
					{
						IConfigBase configBase = NavigationUtilities.GetIOController((IConfigObject)(object)interfaceSubmodule);
						// The IoType of the IO controller is changed only when
						// PnIoDoNotCreateAddressObjectForIoController is false, which is also its
						// default when absent.
						if (configBase != null && !((IConfigObject)(object)interfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>("PnIoDoNotCreateAddressObjectForIoController", new AttributeAccessCode(), false))
						{
							((IConfigObject)(object)configBase).AttributeAccess.SetAnyAttribute("IoType", 64);
						}
					}
					// While the topology view is being renamed, diagnostics registration, virtual
					// I-device creation and AR UUID regeneration are skipped. PnUpdateTime is
					// still added.
					if ((((IConfigObject)(object)interfaceSubmodule).ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.ToplogyViewIsBeingRenamed) != EngineeringSystemStates.ToplogyViewIsBeingRenamed)
					{
						Utility.RegisterIoSystemDiag(interfaceSubmodule);
						IMethodData methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
						methodData.Name = "IDeviceCreateDeleteVirtualIDevices";
						methodData.Arguments.Add("NewOperatingMode", newOperatingMode);
						((IConfigObject)(object)interfaceSubmodule).BaseActions.CallMethod(methodData);
						// Gives the interface a new AR UUID after the role change.
						SdbUtility.GenerateNewPnArUuid((IConfigObject)(object)interfaceSubmodule);
					}
					((IConfigObject)(object)interfaceSubmodule).AttributeAccess.AddAnyAttribute<long>("PnUpdateTime", GetHandlerUpdateTime, null);
				}
			}
			else if (newOperatingMode == PnIoOperatingMode.Controller && !createdDuringUndo)
			{
				// Pure controller mode outside undo: connectors are deleted first, which also
				// detaches their link handlers, and then the DCP attribute handler is removed.
				DeleteIoDeviceConnectors(interfaceSubmodule);
				((IConfigObject)(object)interfaceSubmodule).Events.UnregisterAttributeChanged("DCPSynchronizeSettings", OnDCPSynchronizeSettingsChanged);
				// Diagnostics are unregistered only in the normal engineering state and only when
				// the interface is not itself the controller of an IO system.
				if ((interfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState & (EngineeringSystemStates.ModuleIsBeingRenamed | EngineeringSystemStates.ModuleIsBeingMovedFromSlot | EngineeringSystemStates.ToplogyViewIsBeingRenamed)) == EngineeringSystemStates.Normal && NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(interfaceSubmodule.CoreObject) == null)
				{
					Utility.UnregisterIoSystemDiag(interfaceSubmodule);
				}
				// Sends the same virtual-I-device method as the I-device branch, now carrying the
				// Controller mode.
				CreateVirtualPnDevices(newOperatingMode, interfaceSubmodule);
				((IConfigObject)(object)interfaceSubmodule).AttributeAccess.RemoveAttribute("PnUpdateTime");
				// Restores PnIoNumberOfAR to its device-description default when the attribute
				// exists.
				SetPnIoNumberOfArToDefault(interfaceSubmodule);
			}
			// Runs even during undo, unlike the teardown above, so the ACFs and extensions always
			// follow a switch to Controller.
			if (newOperatingMode == PnIoOperatingMode.Controller)
			{
				UnLoadAcfsForIDevice(interfaceSubmodule);
				UnLoadAcfClientExtensions(interfaceSubmodule);
			}
		}

		/// <summary>
		/// Property pages are built only for the I-device role, and the request is then marked
		/// handled. For "SelectedProperties", up to three realtime adapters are added to the first
		/// user-object edit item.
		/// </summary>
		protected override void EditPrepare(int sequenceNumber, IActionData data)
		{
			if (data == null)
			{
				return;
			}
			IEditActionData editActionData = data as IEditActionData;
			if (editActionData == null)
			{
				return;
			}
			// The realtime settings node is hidden in both the full dialog and the adapter-only
			// path.
			IList<string> hiddenNodeTagIds = new List<string> { "IDeviceRealTimeSettings_Anchor" };
			if (editActionData.EditMode == "EmbeddedPropertyPage" || editActionData.EditMode == "PropertyPage")
			{
				IServiceProvider serviceProvider = (IServiceProvider)editActionData.CustomArguments["WorkingContextProvider"];
				if ((AttributeUtilities.GetOperatingMode((IConfigObject)data.CurrentObject) & PnIoOperatingMode.Iodevice) == PnIoOperatingMode.Iodevice)
				{
					PnVirtualDeviceDialogController pnVirtualDeviceDialogController = new PnVirtualDeviceDialogController(data.CurrentObject, serviceProvider);
					// Falls back to editable when the "ReadOnly" argument is missing or not a
					// bool.
					pnVirtualDeviceDialogController.IsEnvironmentalReadOnly = editActionData.CustomArguments["ReadOnly"] as bool? ?? false;
					// When page extensions exist, the decentral PVC factory builds the page with
					// them. Otherwise a plain IRT decentral PVC is used.
					IEnumerable<IPvcPageExtension> pvcExtensions = GetPvcExtensions(data.CurrentObject);
					if (pvcExtensions != null)
					{
						PnIOIFDecentralPvcFactory.GetPnIOIFDecentralPvc(((IActionData)editActionData).CurrentObject, s_iDeviceDialogName, hiddenNodeTagIds, serviceProvider, pvcExtensions).Initialize(editActionData);
					}
					else
					{
						new PnIrtIFDecentralPvc(serviceProvider, data.CurrentObject, s_iDeviceDialogName, hiddenNodeTagIds).Initialize((IEditActionData)(object)editActionData);
					}
					((PropertyViewControllerBase)pnVirtualDeviceDialogController).Initialize(editActionData);
					editActionData.Handled = true;
				}
			}
			else if (editActionData.EditMode == "SelectedProperties")
			{
				IConfigBase currentObject = data.CurrentObject;
				IActionDataEditItem editItem = ((IItemizedActionData)editActionData).GetFirstItem(currentObject, ActionObjectRoles.UserObject) as IActionDataEditItem;
				PropertyAdapterBase propertyAdapterBase = null;
				// Requires bit value 2 in the raw operating mode. A missing attribute reads as 0,
				// so no adapters are added.
				if ((((IConfigObject)(object)currentObject).AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0u) & 2) != 2)
				{
					return;
				}
				PnIrtIFDecentralPvc pnIrtIFDecentralPvc = new PnIrtIFDecentralPvc(null, currentObject, "PN_Device_Dialog", hiddenNodeTagIds);
				// Names other than the three below leave the adapter null and are ignored. Each
				// recognised name adds one new adapter.
				foreach (string adapterName in editItem.AdapterNames)
				{
					propertyAdapterBase = null;
					if (adapterName == "RtClassRtRadioButton")
					{
						propertyAdapterBase = pnIrtIFDecentralPvc.CreateAdapterRtClassRtRadioButton();
					}
					else if (adapterName == "RtClassIrtRadioButton")
					{
						propertyAdapterBase = pnIrtIFDecentralPvc.CreateAdapterRtClassIrtRadioButton();
					}
					else if (adapterName == "SyncRoleComboBox")
					{
						propertyAdapterBase = pnIrtIFDecentralPvc.CreateAdapterSyncRoleComboBox();
					}
					if (propertyAdapterBase != null)
					{
						editItem.TryAddPropertyAdapter((IPropertyAdapter)(object)propertyAdapterBase);
					}
				}
			}
		}

		/// <summary>
		/// Overrides the base print step with an empty body.
		/// </summary>
		protected override void PrintMain(int step, IActionData data)
		{
		}

		/// <summary>
		/// After the base step, an interface whose raw mode is 3 (default 1) gets the I-device
		/// ACFs, extensions, a new AR UUID and the computed PnUpdateTime attribute.
		/// </summary>
		protected override void FinalizeUploadImportMigration(int step, IActionData data)
		{
			if (data == null)
			{
				return;
			}
			base.FinalizeUploadImportMigration(step, data);
			IConfigBase configObject = ((IConfigObject)(object)data.CurrentObject).ConfigObject;
			if (((IConfigObject)(object)configObject).AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 1u) == 3)
			{
				LoadAcfsForIDevice(configObject);
				LoadAcfClientExtensions(configObject);
				// Equality test: the UUID is regenerated unless the state is exactly
				// ToplogyViewIsBeingRenamed, even if other state flags are set.
				if (base.HwcnBasicsFacade.EngineeringSystemState != EngineeringSystemStates.ToplogyViewIsBeingRenamed)
				{
					SdbUtility.GenerateNewPnArUuid((IConfigObject)(object)configObject);
				}
				((IConfigObject)(object)configObject).AttributeAccess.AddAnyAttribute<long>("PnUpdateTime", GetHandlerUpdateTime, null);
			}
		}

		/// <summary>
		/// The base initialization runs first, then this class's method registrations.
		/// </summary>
		public override void InitAcf(IAcfManager mgr)
		{
			base.InitAcf(mgr);
			InitActions((IConfigObject)(object)mgr);
		}

		/// <summary>
		/// Throws on a null manager. Each registration here has a matching removal in CloseActions.
		/// </summary>
		private void InitActions(IConfigObject mgr)
		{
			if (mgr == null)
			{
				throw new ArgumentNullException("mgr");
			}
			mgr.BaseActions.RegisterMethod("IsInterfaceSubmoduleIDeviceShareCapable", GenericMethodIsInterfaceSubmoduleIDeviceShareCapable);
			// The priority 5000 must match the value passed when unregistering in CloseActions.
			mgr.BaseActions.RegisterMulticastMethod("CheckConsistency", 5000, new MethodCallback(MethodCheckConsistency));
			IBaseActions baseActions = mgr.BaseActions;
			// CloseActions checks the same feature flag. If the flag state changed in between, the
			// registrations would not be undone symmetrically.
			if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Gsdml-Export-DistributorID"))
			{
				OpennessPropertiesProvider.Register(baseActions);
				m_IDeviceDistributorIDTelemetryLogger = new IDeviceDistributorIDTelemetryLogger(new IDeviceDistributorIDHelper(mgr.ConfigObject.CoreObject));
				((IConfigObject)(object)baseActions).Events.RegisterAttributeChanged("PnDistributorID", OnDistributorIDChanged);
				((IConfigObject)(object)baseActions).Events.RegisterAttributeChanged("PnUseDistributorID", OnUseDistributorIDChanged);
				baseActions.RegisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);
				baseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);
			}
		}

		/// <summary>
		/// Throws on null method data. The distributor-ID consistency check runs only for the
		/// combined controller and IO-device mode.
		/// </summary>
		protected virtual void MethodCheckConsistency(IMethodData methodData)
		{
			if (methodData == null)
			{
				throw new ArgumentNullException("methodData");
			}
			ICheckConsistencyMethodData sender = (ICheckConsistencyMethodData)(object)methodData;
			IConfigBase configObject = methodData.ConfigObject;
			if (AttributeUtilities.GetOperatingMode((IConfigObject)configObject) == (PnIoOperatingMode.Controller | PnIoOperatingMode.Iodevice))
			{
				IDeviceDistributorIDHelper iDeviceDistributorIDHelper = new IDeviceDistributorIDHelper(configObject.CoreObject);
				iDeviceDistributorIDHelper.CheckConsistencyDistributorIdIsSetCorrectly(sender);
			}
		}

		/// <summary>
		/// Both backpack handlers act only when the "Attributes" argument is a long-to-string
		/// dictionary. Otherwise they do nothing.
		/// </summary>
		private void MulticastMethod_GetBackPackAttributes(IMethodData methodData)
		{
			IDictionary<long, string> dictionary = methodData.Arguments["Attributes"] as IDictionary<long, string>;
			if (dictionary != null)
			{
				new IDeviceDistributorIDHelper(methodData.ConfigObject.CoreObject).GetDistributorIDAttributes(methodData, dictionary);
			}
		}

		private void MulticastMethod_SetBackPackAttributes(IMethodData methodData)
		{
			IDictionary<long, string> dictionary = methodData.Arguments["Attributes"] as IDictionary<long, string>;
			if (dictionary != null)
			{
				new IDeviceDistributorIDHelper(methodData.ConfigObject.CoreObject).SetDistributorIDAttributes(dictionary, methodData);
			}
		}

		/// <summary>
		/// Exact equality, so a pure Iodevice or pure Controller mode returns false. Throws on
		/// null.
		/// </summary>
		protected bool IsOperatingModeIDevice(IConfigBase interfaceSubmodule)
		{
			if (interfaceSubmodule == null)
			{
				throw new ArgumentNullException("interfaceSubmodule");
			}
			return AttributeUtilities.GetOperatingMode(interfaceSubmodule) == (PnIoOperatingMode.Controller | PnIoOperatingMode.Iodevice);
		}

		/// <summary>
		/// Null arguments skip the base processing as well. The distributor-ID exchange handling
		/// runs before the base, only with the feature enabled.
		/// </summary>
		protected override void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
		{
			if (exchangeActionData != null && exchangeActionManager != null)
			{
				if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Gsdml-Export-DistributorID"))
				{
					new DistributorIDExchangeHelper().HandleDistributorIDNotSupportedExchange(exchangeActionData, exchangeActionManager);
				}
				base.ProcessExchangeAction(exchangeActionData, exchangeActionManager);
			}
		}

		/// <summary>
		/// While the mode ACF is missing, a refresh is triggered for an interface that already has
		/// a container link. Once the ACF exists, the handler detaches itself, so it runs until the
		/// ACFs are in place.
		/// </summary>
		private void OnAcfsLoaded(object sender, AcfsLoadedEventArgs eventArgs)
		{
			IConfigBase configObject = ((IConfigObject)(object)eventArgs.AcfManager).ConfigObject;
			IAcf acfByName = ((IConfigObject)(object)configObject).AcfManager.GetAcfByName(AcfPnModeDeviceIFCpuName);
			if (acfByName == null)
			{
				if (((IConfigObject)(object)configObject).LinkAccess.GetLinkedObject((int)DeviceItemData.Container) != null)
				{
					RefreshOperatingMode(configObject);
				}
			}
			else
			{
				UnregisterAcfsLoaded(eventArgs.AcfManager, OnAcfsLoaded);
			}
		}

		/// <summary>
		/// Adds the same four ACFs that RefreshOperatingMode adds.
		/// </summary>
		protected virtual void LoadAcfsForIDevice(IConfigBase interfaceSubmodule)
		{
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(AcfPnModeDeviceIFCpuName, 10, 5));
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(m_AcfPnIDeviceSdbBaseName, 10, 5));
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(AcfPnIDeviceSdbStrategyCPUName, 10, 5));
			AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(AcfPnDeviceSdbStrategyCpuName, 10, 5));
		}

		/// <summary>
		/// Removes all four ACFs, with the SdbBase and I-device strategy ACFs ahead of the mode
		/// ACF.
		/// </summary>
		protected virtual void UnLoadAcfsForIDevice(IConfigBase interfaceSubmodule)
		{
			AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute(m_AcfPnIDeviceSdbBaseName, 10, 5));
			AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute(AcfPnIDeviceSdbStrategyCPUName, 10, 5));
			AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute(AcfPnModeDeviceIFCpuName, 10, 5));
			AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute(AcfPnDeviceSdbStrategyCpuName, 10, 5));
		}

		/// <summary>
		/// Ignored during undo. Synchronization runs only when the previous value was exactly
		/// false; a null or true old value is skipped.
		/// </summary>
		private void OnDCPSynchronizeSettingsChanged(object sender, ConfigObjectEventArgs e)
		{
			if (!e.CreatedDuringUndo)
			{
				ICoreObject coreObject = e.ConfigObject.CoreObject;
				if (((ObjectChangedEventArgs)(object)e).OldValue as bool? == false)
				{
					IDeviceDCPSynchronizer.SynchronizeDCPReadonlySettingToIDevice(coreObject);
				}
			}
		}

		/// <summary>
		/// Link handlers are attached to each IO device found now. IO devices created later are not
		/// covered by this call.
		/// </summary>
		private void RegisterForDCPSynchronizationEvents(IConfigBase interfaceSubmodule)
		{
			if (IDeviceDCPSynchronizer.IsSynchronizationSupported(interfaceSubmodule))
			{
				interfaceSubmodule.Events.RegisterAttributeChanged("DCPSynchronizeSettings", OnDCPSynchronizeSettingsChanged);
				IEnumerable<IConfigObject> iODevices = (IEnumerable<IConfigObject>)NavigationUtilities.GetIODevices(interfaceSubmodule);
				foreach (IConfigObject item in iODevices)
				{
					item.Events.LinkCreated += OnConnectorLinkCreated;
					item.Events.LinkDeleted += OnConnectorLinkDeleted;
				}
			}
		}

		/// <summary>
		/// Unconditional, so it also runs when synchronization was never registered for this
		/// interface.
		/// </summary>
		private void UnregisterDCPSynchronizationEvents(IConfigObject interfaceSubmodule)
		{
			interfaceSubmodule.Events.UnregisterAttributeChanged("DCPSynchronizeSettings", OnDCPSynchronizeSettingsChanged);
			IEnumerable<IConfigObject> iODevices = (IEnumerable<IConfigObject>)NavigationUtilities.GetIODevices(interfaceSubmodule);
			foreach (IConfigObject item in iODevices)
			{
				item.Events.LinkCreated -= OnConnectorLinkCreated;
				item.Events.LinkDeleted -= OnConnectorLinkDeleted;
			}
		}

		/// <summary>
		/// An IO device still attached to an IO system is first disconnected, with the check turned
		/// off. It is then purged from the connector collection and deleted.
		/// </summary>
		private void DeleteIoDevice(IConfigBase ioDevice, IConfigBase interfaceSubmodule)
		{
			if (PnNavigationUtility.GetIOSystemOfIODevice((IConfigObject)ioDevice) != null)
			{
				IMethodData methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
				methodData.Name = "DisconnectFromMastersystem";
				methodData.Arguments["Check"] = false;
				((IConfigObject)(object)ioDevice).BaseActions.CallMethod(methodData);
			}
			PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(interfaceSubmodule, ioDevice);
			PnObjectUtilities.DeleteObject(ioDevice);
		}

		/// <summary>
		/// Reacts only outside undo, and only to a head-module-to-mastersystem link on a writable
		/// object. Synchronization goes to the parent of the sender's core object.
		/// </summary>
		private void OnConnectorLinkCreated(object sender, ConfigObjectEventArgs e)
		{
			if (!e.CreatedDuringUndo)
			{
				ICoreObject coreObject = ((IConfigObject)sender).ConfigObject.CoreObject;
				LinkCreatedEventArgs linkCreatedEventArgs = (LinkCreatedEventArgs)(object)e;
				if (linkCreatedEventArgs.Relation.Id == DeviceItemData.HeadModuleToMastersystem && !((ConfigObjectEventArgs)linkCreatedEventArgs).ConfigObject.IsReadOnly())
				{
					IDeviceDCPSynchronizer.SynchronizeDCPReadonlySettingToIDevice(coreObject.GetParent());
				}
			}
		}

		/// <summary>
		/// Outside undo, deleting a head-module-to-mastersystem link updates synchronization for
		/// the sender's own core object, without a read-only check.
		/// </summary>
		private void OnConnectorLinkDeleted(object sender, ConfigObjectEventArgs e)
		{
			if (!e.CreatedDuringUndo)
			{
				ICoreObject coreObject = ((IConfigObject)sender).ConfigObject.CoreObject;
				LinkDeletedEventArgs linkDeletedEventArgs = (LinkDeletedEventArgs)(object)e;
				if (linkDeletedEventArgs.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
				{
					IDeviceDCPSynchronizer.UpdateSynchronizationWhenAControllerIsDisconnected(coreObject);
				}
			}
		}

		/// <summary>
		/// On a shared-capable interface every capable connector is unhooked and deleted. Otherwise
		/// only the single IO-system connector, if present, is deleted.
		/// </summary>
		private void DeleteIoDeviceConnectors(IConfigBase interfaceSubmodule)
		{
			IInterfaceSubmoduleSID interfaceSubmoduleSID = DomainObjectFactorySID.FromInterfaceSubmodule(((IConfigObject)(object)interfaceSubmodule).ConfigObject);
			if (interfaceSubmoduleSID.IsSharedIDeviceCapable)
			{
				foreach (ICapableIoDeviceConnectorSID capableIoDeviceConnector in interfaceSubmoduleSID.CapableIoDeviceConnectors)
				{
					((IConfigObject)(object)capableIoDeviceConnector.ConfigObject).Events.LinkCreated -= OnConnectorLinkCreated;
					((IConfigObject)(object)capableIoDeviceConnector.ConfigObject).Events.LinkDeleted -= OnConnectorLinkDeleted;
					DeleteIoDevice(capableIoDeviceConnector.ConfigObject, interfaceSubmodule);
				}
				return;
			}
			IConfigBase iODeviceIOSystemConnector = NavigationUtilities.GetIODeviceIOSystemConnector((IConfigObject)(object)interfaceSubmodule);
			if (iODeviceIOSystemConnector != null)
			{
				((IConfigObject)(object)iODeviceIOSystemConnector.ConfigObject).Events.LinkCreated -= OnConnectorLinkCreated;
				((IConfigObject)(object)iODeviceIOSystemConnector.ConfigObject).Events.LinkDeleted -= OnConnectorLinkDeleted;
				DeleteIoDevice(iODeviceIOSystemConnector, interfaceSubmodule);
			}
		}

		/// <summary>
		/// Sends the virtual-I-device create/delete method to the interface with the given mode as
		/// its only argument.
		/// </summary>
		private static void CreateVirtualPnDevices(PnIoOperatingMode newOperatingMode, IConfigBase interfaceSubmodule)
		{
			IMethodData methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
			methodData.Name = "IDeviceCreateDeleteVirtualIDevices";
			methodData.Arguments.Add("NewOperatingMode", newOperatingMode);
			((IConfigObject)(object)interfaceSubmodule).BaseActions.CallMethod(methodData);
		}

		/// <summary>
		/// The first read only probes whether PnIoNumberOfAR exists through the access code. The
		/// default is then read with a fresh access code, falling back to 1.
		/// </summary>
		private static void SetPnIoNumberOfArToDefault(IConfigBase interfaceSubmodule)
		{
			AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
			((IConfigObject)(object)interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("PnIoNumberOfAR", attributeAccessCode, 1u);
			if (attributeAccessCode.IsOkay)
			{
				uint anyAttribute = ((IConfigObject)(object)interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>("Xdd:PnIoNumberOfAR/DEFAULT_VALUE", attributeAccessCode.GetNew(), 1u);
				((IConfigObject)(object)interfaceSubmodule).AttributeAccess.SetAnyAttribute("PnIoNumberOfAR", anyAttribute);
			}
		}

		/// <summary>
		/// Both telemetry handlers rely on the logger created in InitActions under the same feature
		/// flag.
		/// </summary>
		private void OnUseDistributorIDChanged(object sender, ConfigObjectEventArgs e)
		{
			m_IDeviceDistributorIDTelemetryLogger.LogTelemetryForUseDistributorIdChanged();
		}

		private void OnDistributorIDChanged(object sender, ConfigObjectEventArgs e)
		{
			m_IDeviceDistributorIDTelemetryLogger.LogTelemetryForDistributorIdChanged();
		}

		/// <summary>
		/// Handler for the computed PnUpdateTime attribute. It returns 0 when there is no IO device
		/// or no frame; otherwise the value comes from the first frame only.
		/// </summary>
		private long GetHandlerUpdateTime(IConfigObject configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, long defaultValue)
		{
			long result = 0L;
			ICoreObject iODevice = NavigationUtilities.GetIODevice(configAttributes.ConfigObject.CoreObject, null);
			List<IPnFrameData> frames = null;
			if (iODevice != null)
			{
				frames = NavigationUtilities.GetPnFrameDataListOfIODevice((IConfigObject)iODevice.GetConfigObject(), false, null);
			}
			if (frames != null && frames.Count > 0)
			{
				// Computed in float and truncated to long. For example, a send clock factor of 8
				// and a reduction ratio of 4 give 8 * 4 * 31.25 = 1000.
				result = (long)((float)frames[0].SendClockFactor * (float)frames[0].DeviceLocalReductionRatio * 31.25f);
			}
			return result;
		}

		/// <summary>
		/// Undoes InitActions. The multicast entries must use the same name, priority and callback
		/// to match their registrations.
		/// </summary>
		private void CloseActions(IConfigObject mgr)
		{
			if (mgr == null)
			{
				throw new ArgumentNullException("mgr");
			}
			mgr.BaseActions.UnregisterMethod("IsInterfaceSubmoduleIDeviceShareCapable");
			mgr.BaseActions.UnregisterMulticastMethod("CheckConsistency", 5000, new MethodCallback(MethodCheckConsistency));
			// DCP handlers are removed from the interface and its current IO devices whether or
			// not they were registered.
			UnregisterDCPSynchronizationEvents(mgr.ConfigObject);
			if (FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-Gsdml-Export-DistributorID"))
			{
				OpennessPropertiesProvider.Unregister(mgr.BaseActions);
				mgr.Events.UnregisterAttributeChanged("PnDistributorID", OnDistributorIDChanged);
				mgr.Events.UnregisterAttributeChanged("PnUseDistributorID", OnUseDistributorIDChanged);
				mgr.BaseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);
				mgr.BaseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);
			}
		}
	}
}

using System;
using System.ComponentModel;
using System.Resources;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.Openness;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.Adapter;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice;
using SharedIoAssignment = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.SharedIoAssignment;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
	/// <summary>
	///   AcfPnSharedDevice is used to configure the access rights for the PN shared device.
	/// </summary>
	[Acf(nameof(AcfPnSharedDevice), 12, 0, 1, 0)]
	public class AcfPnSharedDevice : AcfBase
	{
		#region Constants (12)

		/// <summary>
		/// Print sections are matched by a substring test on this id.
		/// </summary>
		internal const string s_SharedAccessTreeAnchorID = "ParameterSharedAccessMenu";
		internal const string s_SharedAccessPrintAnchorID = "ParameterSharedAccessMenu_Print";
		internal const string s_SharedAccessDialogID = "PN_Dialog_SharedAccess";
		internal const string s_WorkingContextProvider = "WorkingContextProvider";

		internal const string s_SharedDevice = "Shared Device";
		internal const string s_EOMPropertyAdapterName = "SharedDeviceAccessConfigured";
		internal const int s_SharedDeviceAccessConfiguredPriorityNumber = 999;
		/// <summary>
		/// The same modes are used to register and to unregister EditInit, so both lists must stay
		/// equal.
		/// </summary>
		private static readonly string[] s_EditModes = { "PropertyPage", "PropertiesForTable", "EmbeddedPropertyPage" };

		#endregion Constants (12)

		#region Fields (3)
		private IntegratedSharedDeviceAcfExtension m_AcfExtension;
		private readonly Basics.Utilities.NavigationUtilitiesFacade.INavigationUtilitiesFacade m_NavigationUtilitiesFacade;
		#endregion Fields (3)

		#region Constructors (1)

		/// <summary>
		/// Constructor
		/// </summary>
		/// <param name="acfInfo"></param>
		public AcfPnSharedDevice(IAcfInfo acfInfo) : base(acfInfo)
		{
			m_NavigationUtilitiesFacade = new Basics.Utilities.NavigationUtilitiesFacade.NavigationUtilitiesFacade();
		}

		#endregion Constructors (1)

		/// <summary>
		/// Handlers are forwarded to m_AcfExtension. While the extension does not exist yet, add
		/// and remove do nothing and the handler is not kept for later, so subscribe only after
		/// EditPrepare or adapter creation has built the extension.
		/// </summary>
		internal event ConfigObjectEventHandler ReloadAccessList
		{
			add
			{
				if (m_AcfExtension != null)
				{
					m_AcfExtension.ReloadAccessList += value;
				}
			}

			remove
			{
				if (m_AcfExtension != null)
				{
					m_AcfExtension.ReloadAccessList -= value;
				}
			}
		}

		#region implements IAcf
		#region Methods (15)

		#region Public Methods (1)

		/// <summary>
		/// Registers the actions unless the object is in a temporary context
		/// </summary>
		/// <param name="mgr"></param>
		public override void InitAcf(IAcfManager mgr)
		{
			if (mgr == null)
			{
				return;
			}

			base.InitAcf(mgr);

			// In a temporary context no actions or events are registered. PrepareRemove makes the
			// same check, so it never unregisters what was not registered.
			if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
			{
				return;
			}

			if (mgr.BaseActions != null)
			{
				InitActions(mgr.ConfigObject, mgr.BaseActions);
			}
		}

		/// <summary>
		/// Perform further object removal if type itself is also removed
		/// e.g. in the case, the type is an aggregated type, within the pvc is contained
		/// pvc are always aggregated which means, that pvc are removed together with the aggregated type
		/// </summary>
		public override void PrepareRemove()
		{
			if (AcfManager == null)
			{
				return;
			}

			if (AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
			{
				return;
			}

			if (AcfManager.ConfigObject.BaseActions != null)
			{
				CloseActions();
			}

			base.PrepareRemove();
		}
		#endregion Public Methods (1)

		#region Protected Methods (4)

		/// <summary>
		///	EditPrepare creates the PnHeadSharedAccessPvc pvc.
		/// </summary>
		/// <param name="sequenceNumber">fixed value ##EditPrepareStep##</param>
		/// <param name="data">ActionData: contains all useful informations</param>
		protected void EditPrepare(int sequenceNumber, IActionData data)
		{
			// Ignore event if data is empty
			if (data == null)
			{
				return;
			}

			// If this method isn't edit specific ignore it too (e.g. used for print)
			if (data is IEditActionData actionData)
			{
				var workingContext = new List<string>();
				// The working context provider must be an IServiceProvider or null, otherwise the
				// cast throws.
				var serviceProvider = (IServiceProvider)actionData.CustomArguments[s_WorkingContextProvider];

				workingContext.Add(s_SharedAccessTreeAnchorID);

				var pvc = new PnHeadSharedAccessPvc(this, data.CurrentObject, s_SharedAccessDialogID, workingContext, serviceProvider, actionData.PropertyContainer as IConfigPropertyContainer);
				pvc.Initialize(actionData);

				// Integrated Shared Device uses a special access mechanism
				if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(actionData.CurrentObject.CoreObject))
				{
					// The extension is created once and then reused. The IO device list passed in
					// is the one present at first creation.
					m_AcfExtension ??= new IntegratedSharedDeviceAcfExtension(actionData.CurrentObject, GetIoDevices(actionData.CurrentObject.CoreObject));
					m_AcfExtension.OnEditPrepare();
				}

				// Create and add shared access property adapter
				if (actionData.PropertyContainer["SharedIoAssignmentAdapter"] == null)
				{
					var coreObject = data.CurrentObject.CoreObject;
					CreateSharedAccessPropertyAdapter(coreObject, null, null, actionData.PropertyContainer as IConfigPropertyContainer);

					// Also create child  adapters (for PdevModules)
					var accessList = GetAccessList(data.CurrentObject.CoreObject);
					if (accessList != null)
					{
						CreateAdapters(accessList, actionData.PropertyContainer as IConfigPropertyContainer);
					}
				}
			}
		}

		/// <summary>
		/// Walks the wrapper tree depth first and creates one adapter per wrapper below the root;
		/// the root itself gets none. Once a head module is met, it is passed to its descendants
		/// and also used for the siblings that follow it.
		/// </summary>
		private void CreateAdapters(SharedAccessObjectWrapper actual, IConfigPropertyContainer container, ICoreObject headModule = null)
		{
			foreach (SharedAccessObjectWrapper sharedAccessWrapper in actual.Children)
			{
				if (DeviceItemType.IsHeadmodule(sharedAccessWrapper.SharedAccessObject))
				{
					headModule = sharedAccessWrapper.SharedAccessObject;
				}

				CreateSharedAccessPropertyAdapter(sharedAccessWrapper.SharedAccessObject, null, headModule, container);
				CreateAdapters(sharedAccessWrapper, container, headModule);
			}
		}

		/// <summary>
		///   Creates an adapter for the Shared IO assignment, which already handles all strange cases of IO devices
		///   and the validation of controller states
		/// </summary>
		/// <param name="sharedObject"> </param>
		/// <param name="owner"></param>
		/// <param name="headModule">head module of the shared device, if specified it would be used for GetController instead of the root device object itself</param>
		/// <param name="configPropertyContainer"></param>
		/// <returns> Shared IO assignment adapter </returns>
		internal IPropertyAdapter CreateSharedAccessPropertyAdapter(ICoreObject sharedObject, object owner, ICoreObject headModule = null, IConfigPropertyContainer configPropertyContainer = null)
		{
			// return special Adapter for the Project PISD
			if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(sharedObject))
			{
				m_AcfExtension ??= new IntegratedSharedDeviceAcfExtension(AcfManager.ConfigObject, GetIoDevices(AcfManager.ConfigObject.CoreObject));
				var integratedSharedAccessPropertyAdapter = m_AcfExtension.CreateIntegratedSharedAccessPropertyAdapter(sharedObject, owner);
				configPropertyContainer?.TryAddPropertyAdapter(integratedSharedAccessPropertyAdapter.PropertyExtendedName, integratedSharedAccessPropertyAdapter);
				return integratedSharedAccessPropertyAdapter;
			}

			// The controller is looked up from the given head module, and from the device object
			// itself when no head module is passed.
			var configObject = GetFirstAssignedIODeviceConnector(headModule ?? AcfManager.ConfigObject.CoreObject);

			var isControllerSharedCapable = false;
			ICoreObject controller = null;
			var controllerCpuName = string.Empty;

			// Without an assigned IO device connector, the adapter gets no controller, an empty
			// CPU name and a not-shared-capable controller.
			if (configObject != null)
			{
				// The master system is the parent of the controller connector, and the controller
				// is the parent of the master system.
				ICoreObject masterSystem = NavigationUtilities.GetIOControllerConnectorFromIODeviceConnector(configObject.CoreObject)?.GetParent();
				isControllerSharedCapable = IsSharedCapable(masterSystem);
				controller = masterSystem?.GetParent();
				controllerCpuName = GetCpuName(controller);
			}
			var propertyAdapter = new SharedAccessThinPropertyAdapter(owner, sharedObject, configObject, headModule?.GetConfigObject() ?? AcfManager.ConfigObject, controller?.GetConfigObject(), controllerCpuName, isControllerSharedCapable);
			configPropertyContainer?.TryAddPropertyAdapter(propertyAdapter.PropertyExtendedName, propertyAdapter);
			return propertyAdapter;
		}

		private IList<ICoreObject> GetIoDevices(ICoreObject headModule)
		{
			// Collects IO devices over all interface submodules. GetFirstAssignedIODeviceConnector
			// only looks at the first one.
			return m_NavigationUtilitiesFacade.GetInterfaceSubmodules(headModule)
				.SelectMany(NavigationUtilities.GetIODevices)
				.ToList();
		}

		/// <summary>
		///   Creates an adapter for the Shared IO assignment, which is compatible for use of
		///   integrated shared access
		/// </summary>
		/// <param name="sharedObject"> </param>
		/// <param name="owner"></param>
		/// <param name="headModule">head module of the shared device, if specified it would be used for GetController instead of the root device object itself</param>
		/// <param name="configPropertyContainer"></param>
		/// <returns> Shared IO assignment adapter </returns>
		private IPropertyAdapter CreateCompatibleSharedAccessPropertyAdapter(ICoreObject sharedObject, object owner, ICoreObject headModule = null, IConfigPropertyContainer configPropertyContainer = null)
		{
			// return special Adapter for the Project PISD
			if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(sharedObject))
			{
				m_AcfExtension ??= new IntegratedSharedDeviceAcfExtension(AcfManager.ConfigObject, GetIoDevices(AcfManager.ConfigObject.CoreObject));
				var compatibleThinPropertyAdapter = m_AcfExtension.CreateIntegratedSharedAccessPropertyAdapter(sharedObject, owner);
				configPropertyContainer?.TryAddPropertyAdapter(compatibleThinPropertyAdapter.PropertyExtendedName, compatibleThinPropertyAdapter);
				// The container receives the inner integrated adapter, while the caller gets the
				// compatible wrapper around it.
				return new CompatibleSharedAccessThinPropertyAdapter(compatibleThinPropertyAdapter);
			}

			// return default adapter 
			return CreateSharedAccessPropertyAdapter(sharedObject, owner, headModule, configPropertyContainer);
		}

		/// <summary>
		/// Throws for a null head module. Returns null, with sharedCapable false, when no assigned
		/// master interface or no container is found. Only the first interface is evaluated.
		/// </summary>
		internal ICoreObject GetController(ICoreObject headModule, out bool sharedCapable)
		{
			if (headModule == null)
			{
				throw new ArgumentNullException(nameof(headModule));
			}

			sharedCapable = false;

			var interfaceList = AcfManager.ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(headModule, LinkNavigator.LinkNavigatorNamespace, "GetInterfacesOfAssignedMastersExt");
			if (interfaceList == null || interfaceList.Count == 0)
			{
				return null;
			}

			interfaceList[0].GetAttribute<bool>("PnIoSharedDeviceAssignmentSupp", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out sharedCapable, false);

			var controllerList = AcfManager.ConfigObject.HwcnBasicsFacade.LinkNavigator.GetObjects(interfaceList[0], LinkNavigator.LinkNavigatorNamespace, "GetContainerStatic");
			if (controllerList == null || controllerList.Count == 0)
			{
				return null;
			}

			return controllerList[0];
		}

		/// <summary>
		///   Get access list of all relevant submodules, in case of device, all submodules will be retrieved
		///   recursively, otherwise only recursively all available PD submodules
		/// </summary>
		/// <param name="headModule"></param>
		/// <returns></returns>
		internal SharedAccessObjectWrapper GetAccessList(ICoreObject headModule)
		{
			// The returned root wrapper has no object of its own and only holds the modules, slot
			// 0 included. Returns null when no device is found.
			ICoreObject device = NavigationUtilities.GetDevice(headModule);
			if (device == null)
			{
				return null;
			}

			var modules = device.GetModulesOfDevice(withSubmodules: false);
			var rootWrapper = new SharedAccessObjectWrapper(null);

			//Generate hierarchy
			foreach (var module in modules)
			{
				var wrapper = new SharedAccessObjectWrapper(module);
				rootWrapper.Children.Add(wrapper);
				wrapper.Parent = rootWrapper;
				BuildHierarchy(wrapper);
			}

			return rootWrapper;
		}

		/// <summary>
		///   Set Access (SharedIpDeviceAssignment) for parent object and optional propagate ot downward.
		///   For ET200pro propagates bidirectional in order to set/reset Access for head module and device as well.
		/// </summary>
		/// <param name="sharedObject">parent object the Access will be setted too</param>
		/// <param name="assignmentValue">new string</param>
		/// <param name="isModuleHandled">Objects that ain't modules have to be handled differently than the modules</param>
		/// <param name="isPropagateActivated"></param>
		internal void SetAccess(ICoreObject sharedObject, SharedIoAssignment assignmentValue, bool isModuleHandled, bool isPropagateActivated)
		{
			//nothing to do without object
			if (sharedObject == null)
			{
				return;
			}

			SharedDeviceUtility.SetAccess(sharedObject, assignmentValue, isModuleHandled, isPropagateActivated, AcfManager.ConfigObject.HwcnBasicsFacade);
		}

		/// <summary>
		/// Only the first interface submodule is searched. The first IO device linked to a master
		/// system wins.
		/// </summary>
		private IConfigBase GetFirstAssignedIODeviceConnector(ICoreObject headmodule)
		{
			using (ICoreObjectCollection interfaceSubmodules = headmodule.GetInterfaceSubmodules())
			{
				if (interfaceSubmodules == null || interfaceSubmodules.Count == 0)
				{
					return null;
				}

				// The collection is disposed when the using block ends, so the device's config
				// object is taken before leaving it.
				IEnumerable<ICoreObject> ioDevices = interfaceSubmodules[0].GetIODevices();

				// search for first IO device with connector
				foreach (ICoreObject device in ioDevices)
				{
					if (device.GetLinkedObject(DeviceItemData.HeadModuleToMastersystem) != null)
					{
						return device.GetConfigObject();
					}
				}
			}

			// if we get here the station interface is not connected to any IO system
			return null;
		}

		private bool IsSharedCapable(ICoreObject controllerInterface)
		{
			if (controllerInterface == null)
			{
				return false;
			}

			controllerInterface.GetAttribute("PnIoSharedDeviceAssignmentSupp", "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData", out bool supported, false);
			return supported;
		}

		private string GetCpuName(ICoreObject cpuHeadmodule)
		{
			if (cpuHeadmodule == null)
			{
				return string.Empty;
			}

			return cpuHeadmodule.GetName();
		}

		private void GenericMethodCreateSharedIoAssignmentPropertyAdapter(IMethodData methodData)
		{
			var sharedObject = methodData.Arguments["SharedObject"] as ICoreObject;

			if (sharedObject == null)
			{
				methodData.ReturnValue = false;
				return;
			}

			object useCompatibleAdapter = methodData.Arguments["UseCompatibleAdapter"];

			IPropertyAdapter adapter;
			// Only an explicit false selects the plain adapter. A missing argument or true selects
			// the compatible one, and a non-bool value makes the cast throw.
			if (useCompatibleAdapter != null && (bool)useCompatibleAdapter == false)
			{
				adapter = CreateSharedAccessPropertyAdapter(sharedObject, null);
			}
			else
			{
				adapter = CreateCompatibleSharedAccessPropertyAdapter(sharedObject, null);
			}

			methodData.Arguments["PropertyAdapter"] = adapter;
			methodData.ReturnValue = true;
		}

		private void GenericMethodCreateSharedAccessEomPropertyAdapter(IMethodData methodData)
		{
			var sharedObject = methodData.Arguments["SharedObject"] as ICoreObject;

			if (sharedObject == null)
			{
				methodData.ReturnValue = false;
				return;
			}

			IPropertyAdapter adapter = CreateSharedDeviceAccessConfiguredPropertyAdapter(sharedObject);
			methodData.Arguments["PropertyAdapter"] = adapter;
			methodData.ReturnValue = true;
		}

		private void InitActions(IConfigBase headModule, IBaseActions actions)
		{
			if (actions == null)
			{
				return;
			}
			// Edit initialization
			actions.RegisterForEditAction(s_EditModes, EditInit);

			actions.RegisterMethod("CreateSharedIoAssignmentPropertyAdapter", GenericMethodCreateSharedIoAssignmentPropertyAdapter);
			actions.RegisterMethod("CreateSharedDeviceAccessEomPropertyAdapter", GenericMethodCreateSharedAccessEomPropertyAdapter);

			// The priority 5000 must match the value used in CloseActions, or the unregister call
			// will not find these handlers.
			actions.RegisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);

			// register for printing
			actions.RegisterMulticastMethod("ProcessPrintAnchor", 5000, ProcessPrintAnchor);

			using ICoreObjectCollection interfaceSubmodules = NavigationUtilities.GetInterfaceSubmodules(headModule.CoreObject);

			// PISD-capable devices get no IO device link events here. CloseActions mirrors this
			// choice by calling OnPrepareRemove instead of unsubscribing.
			if (!ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(headModule))
			{
				SetupIODeviceObjectEvents(interfaceSubmodules);
			}

			//link event for assignments, will be removed as well in case of this ond obj are unlinking without switching to running
			var rack = headModule.GetRack();
			if (rack != null)
			{
				rack.LinkAccess.Events.LinkDeleted += RackEvents_LinkChanged;
			}
		}

		private void SetupIODeviceObjectEvents(ICoreObjectCollection interfaceSubmodules)
		{
			if (interfaceSubmodules == null || interfaceSubmodules.Count <= 0)
			{
				return;
			}

			//Get all IO devices on the DP interface submodule
			IEnumerable<ICoreObject> ioDevices = interfaceSubmodules[0].GetIODevices();

			//register events on each IO device
			foreach (ICoreObject ioDevice in ioDevices)
			{
				IConfigBase configBase = ioDevice.GetConfigObject();
				// Only IO devices that are not ES-only objects, and that have a config object, are
				// subscribed.
				if (configBase != null && ioDevice.NotESObjectOnly())
				{
					configBase.LinkAccess.Events.LinkCreated += IODeviceEvents_LinkChanged;

					//deleted may be only interesting in ES case, but still configured fine in running case.
					configBase.LinkAccess.Events.LinkDeleted += IODeviceEvents_LinkChanged;
				}
			}
		}

		/// <summary>
		/// Runs for link created and deleted events on the IO devices. Only changes to the
		/// head-module-to-master-system link are handled: on creation, assignments may be reset,
		/// and on both creation and deletion the extension's access list is invalidated and
		/// ReloadAccessList is raised.
		/// </summary>
		private void IODeviceEvents_LinkChanged(object sender, ConfigObjectEventArgs e)
		{
			// if the controller isn't shared capable, not shared items get the shared access again
			void KeepAssignmentIfNeeded()
			{
				ICoreObject headModule = AcfManager.ConfigObject.CoreObject;
				GetController(headModule, out bool sharedCapable);
				if (sharedCapable)
				{
					return;
				}

				using (ICoreObjectCollection dependentItems = headModule.GetLinkedObjects(DeviceItemBaseData.LogicallyDependentItems))
				{
					foreach (ICoreObject dependentItem in dependentItems)
					{
						if (SharedDeviceUtility.GetSharedAccess(dependentItem) == SharedIoAssignment.NotShared)
						{
							SetAccess(dependentItem, SharedIoAssignment.Shared, false, true);
						}
					}
				}
			}

			// if the object has change (might be deleted) subscribe / unsubscribe the required events
			if (e is LinkCreatedEventArgs linkCreated)
			{
				if (linkCreated.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
				{
					// if we are within a undo (e.g. Undo Delete in editor) we don't keep assignments
					if (!e.CreatedDuringUndo)
					{
						KeepAssignmentIfNeeded();
					}

					m_AcfExtension?.InvalidateSharedAssignmentListAndInvokeReloadAccessListEvent(this, e);
				}
			}
			else if (e is LinkDeletedEventArgs linkDeleted)
			{
				if (linkDeleted.Relation.Id == DeviceItemData.HeadModuleToMastersystem)
				{
					m_AcfExtension?.InvalidateSharedAssignmentListAndInvokeReloadAccessListEvent(this, e);
				}
			}
		}

		private void RackEvents_LinkChanged(object sender, ConfigObjectEventArgs e)
		{
			if (e is LinkDeletedEventArgs linkDeleted)
			{
				// in case of removing a module this shared device has to be updated
				if (linkDeleted.Relation.Id == DeviceItemData.Elements.Id && !DeviceItemType.IsHeadmodule(linkDeleted.RemovedObject))
				{
					m_AcfExtension?.InvalidateSharedAssignmentListAndInvokeReloadAccessListEvent(this, e);
				}
			}
		}

		private void CloseActions()
		{
			//unregister for the edit init
			Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IBaseActions actions = AcfManager.ConfigObject.BaseActions;
			if (actions == null)
			{
				return;
			}
			actions.UnregisterForEditAction(s_EditModes, EditInit);

			actions.UnregisterMethod("CreateSharedIoAssignmentPropertyAdapter");
			actions.UnregisterMethod("CreateSharedDeviceAccessEomPropertyAdapter");

			actions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);

			// unregister for printing
			actions.UnregisterMulticastMethod("ProcessPrintAnchor", 5000, ProcessPrintAnchor);

			if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(AcfManager.ConfigObject))
			{
				m_AcfExtension?.OnPrepareRemove();
			}
			else
			{
				UnsubscribeIODeviceLinkCreatedDeletedEvents();
			}
			IConfigBase rack = AcfManager.ConfigObject.GetRack();
			if (rack != null)
			{
				rack.LinkAccess.Events.LinkDeleted -= RackEvents_LinkChanged;
			}

		}

		private void UnsubscribeIODeviceLinkCreatedDeletedEvents()
		{
			using (ICoreObjectCollection interfaceSubmodules
				= AcfManager.ConfigObject.CoreObject.GetInterfaceSubmodules())
			{
				//try to get the devices based on the configured interface (Dp in case of PN devices)
				if (interfaceSubmodules != null
					&& interfaceSubmodules.Count > 0)
				{
					foreach (ICoreObject ioDevice in interfaceSubmodules[0].GetIODevices())
					{
						IConfigBase ioDeviceBase = AcfManager.ConfigObject.HwcnBasicsFacade.GetConfigObject(ioDevice);
						if (ioDeviceBase != null)
						{
							ioDeviceBase.LinkAccess.Events.LinkCreated -= IODeviceEvents_LinkChanged;
							ioDeviceBase.LinkAccess.Events.LinkDeleted -= IODeviceEvents_LinkChanged;
						}
					}
				}
			}
		}

		/// <summary>
		///	EditInit registers the method "EditPrepare" to the SequenceStep "##EditPrepareStep##".
		/// </summary>
		/// <param name="sender">Source object of the call</param>
		/// <param name="eventArgs">ActionInitEventArgs: ActionManager (e.g. to register steps and methods)</param>
		private void EditInit(object sender, ActionInitEventArgs eventArgs)
		{
			// EditPrepare runs at step 1000 of the edit sequence.
			eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
		}

		/// <summary>
		/// For printing: Creates the section for shared access
		/// </summary>
		/// <param name="methodData"></param>
		protected void ProcessPrintAnchor(IMethodData methodData)
		{
			if (methodData == null)
			{
				throw new ArgumentNullException(nameof(methodData));
			}

			var printItem = methodData.Arguments["PrintActionItem"] as IActionDataPrintItem;
			var printSection = methodData.Arguments["PrintSection"] as IPrintingSection;
			// Only sections whose id contains the shared access anchor are printed. All other
			// print anchors pass through untouched.
			if (!printSection.SectionId.Contains(s_SharedAccessTreeAnchorID))
			{
				return;
			}

			var data = printItem.ActionData as IPrintActionData;

			if (printItem != null)
			{
				var manager = new ResourceManager("Siemens.Simatic.HwConfiguration.PNFunctions.PNFunctions", typeof(PNFunctions).Assembly);
				var workingContext = new List<string>();
				var serviceProvider = (IServiceProvider)printItem.ActionData.CustomArguments[s_WorkingContextProvider];

				workingContext.Add(s_SharedAccessPrintAnchorID);

				var configObject = methodData.ConfigObject;
				// Printing uses its own view with no property container. It is disposed once the
				// section is written.
				using (var pvc = new PnHeadSharedAccessPvc(this, configObject, s_SharedAccessDialogID, workingContext, serviceProvider, null))
				{
					pvc.CreateSharedAccessGrid();
					pvc.ReloadSharedAccessGrid();

					// create section
					var tableSection = printSection.AddSubSection(printSection.SectionId + "_SharedAccessGrid", null, 1, PrintingSectionStyle.Inline, 100, printItem);

					// print hierarchy
					var printSectionId = tableSection.SectionId;
					var parentNode = new System.Text.StringBuilder(string.Empty, 100);
					bool hasChild = false;
					PrintHierarchy(hasChild, parentNode, printSectionId, pvc.ViewData.DataSource, tableSection, printItem, data, manager);
				}
			}
		}

		/// <summary>
		/// Prints one row per item, recursively. parentNode holds the path prefix: the parent name
		/// plus " =&gt; " is appended once per level before its first row and removed after the
		/// child level is printed. For example, parent "Rack" and child "PS" print as "Rack =&gt;
		/// PS".
		/// </summary>
		private void PrintHierarchy(bool hasChild, System.Text.StringBuilder parentNode, string sectionId, IList<SharedAccessGridItem> actualList, IPrintingSection tableSection, IActionDataPrintItem printItem, IPrintActionData printData, ResourceManager manager)
		{
			bool first = false;
			IPrintingSection section = null;
			int rowNumber = 1;
			foreach (SharedAccessGridItem sharedAccess in actualList)
			{
				if (hasChild && !first)
				{
					parentNode.Append(sharedAccess.Parent.SharedNamePropertyAdapter.PropertyValue + " => ");
					first = true;
				}
				// add router row
				section = tableSection.AddSubSection(sectionId + string.Format("_Row{0}" + rowNumber, sharedAccess.SharedNamePropertyAdapter.PropertyValue.ToString()), null, rowNumber, PrintingSectionStyle.Inline, 100, printItem);

				// add PNIO ID
				section.AddProperty("Name", manager.GetString("Heading_SharedColumn_Name", printData.Culture), parentNode + sharedAccess.SharedNamePropertyAdapter.PropertyValue.ToString(), null, 1, false, 100, printItem);

				// add protocol
				if (sharedAccess.SharedIoAssignmentPropertyAdapter.PropertyValue != null)
				{
					object accessText = sharedAccess.SharedIoAssignmentPropertyAdapter.TypeConverter.ConvertTo(sharedAccess.SharedIoAssignmentPropertyAdapter.PropertyValue, typeof(string));
					if (accessText != null)
					{
						section.AddProperty("Access", manager.GetString("Heading_SharedColumn_Access", printData.Culture), accessText.ToString(), null, 2, false, 100, printItem);
					}
				}
				rowNumber++;

				if (sharedAccess.HasChild)
				{
					PrintHierarchy(true, parentNode, section.SectionId, sharedAccess.Children, section, printItem, printData, manager);
					hasChild = false;
					parentNode.Replace(sharedAccess.SharedNamePropertyAdapter.PropertyValue + " => ", string.Empty);
				}
			}
		}

		/// <summary>
		/// Consistency checks for the shared device
		/// </summary>
		/// <param name="methodData"></param>
		protected void MethodCheckConsistency(IMethodData methodData)
		{
			if (methodData == null)
			{
				throw new ArgumentNullException(nameof(methodData));
			}

			// The hard cast throws for method data of another type, so the null check below is
			// effectively only about ConfigObject.
			ICheckConsistencyMethodData consistencyData = (ICheckConsistencyMethodData)methodData;

			if (consistencyData == null || consistencyData.ConfigObject == null)
			{
				// Exit
				return;
			}

			//Though there is no change in formal assignment, we need to check whether the shared device has external IO controllar inside or not
			IConfigBase interfaceModule = NavigationUtilities.GetInterfaceSubmodule(methodData.ConfigObject);
			if (interfaceModule == null)
			{
				return;
			}

			IHwcnBasicsFacade facade = methodData.ConfigObject.HwcnBasicsFacade;
			if (facade == null)
			{
				return;
			}

			//first, check for non-assigned modules, inconsistencies are always reported as error
			//all modules have to be handled
			SharedDeviceUtility.ConsistencyCheck_AllModulesShared(consistencyData, interfaceModule, facade);

			// Fast startup usage with none assigned modules
			SharedDeviceUtility.ConsistencyCheck_FastStartupWithNotAssignedPDEVModules(consistencyData, interfaceModule, facade);

			// The provider kind is read from the interface attribute, with 0 as fallback. A null
			// factory result or a null provider anywhere in the chain counts as false.
			bool hasNotAssignedModuleProvider = SharedDeviceServiceAbstractFactory.Create((SharedAssignmentProvider)interfaceModule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoSharedAssignmentProvider", new AttributeAccessCode(), 0))?.GetHasNotAssignedModuleProvider()?.IsSharedDevice(interfaceModule, facade) ?? false;

			// IRT uneven send clocks might not be suitable per default for not assigned modules
			SharedDeviceUtility.ConsistencyCheck_IRTUnevenSendClockWithNotAssignedModules(consistencyData, hasNotAssignedModuleProvider, interfaceModule);

			//is an external controller assigned and shared capable?
			SharedDeviceUtility.ConsistencyCheck_ControllerNotShared(consistencyData, hasNotAssignedModuleProvider, interfaceModule.CoreObject, facade);

			//is an external controller assigned within the PNIO system?
			SharedDeviceUtility.ConsistencyCheck_ExternalIOController(consistencyData, hasNotAssignedModuleProvider, interfaceModule);
		}

		private void BuildHierarchy(SharedAccessObjectWrapper sharedObject)
		{
			if (sharedObject == null)
			{
				return;
			}

			// Only submodules at visible and available positions are kept, and their subtrees are
			// built recursively.
			var availablePositions = sharedObject.SharedAccessObject.GetVisibleAndAvailablePositionNumbers();

			// maintain relevant part of the hierarchy
			foreach (ICoreObject subModule in SharedDeviceUtility.GetSubmodules(sharedObject.SharedAccessObject, true))
			{
				int positionNumber = subModule.GetPositionNumber();

				if (availablePositions.Contains(positionNumber))
				{
					var report = new SharedAccessObjectWrapper(subModule);
					sharedObject.Children.Add(report);
					report.Parent = sharedObject;
					BuildHierarchy(report);
				}
			}
		}

		#region Adapter convenience Methods
		/// <summary>
		/// Creates a small adapter for the EOM attribute that calls the other, more sophisticated adapter.
		/// </summary>
		private IPropertyAdapter CreateSharedDeviceAccessConfiguredPropertyAdapter(ICoreObject sharedObject)
		{
			// The wrapper assigns priority 999 to the adapter.
			return new PriorityProviderPropertyAdapterWrapper(
				new ThinPropertyAdapter(this, sharedObject)
				{
					ReadOnly = false,
					Browsable = true,
					PropertyOwner = this,
					PropertyName = s_EOMPropertyAdapterName,
					PropertyType = typeof(bool),
					TypeConverter = TypeDescriptor.GetConverter(typeof(bool)),
					GetHandler = GetHandlerSharedDeviceAccessConfigured,
					SetHandler = SetHandlerSharedDeviceAccessConfigured,
					PropertyValidationValidateValue = null,
					PropertyValidationIsValid = null
				},
				s_SharedDeviceAccessConfiguredPriorityNumber
			);
		}

		/// <summary>
		/// Reads a fresh shared-access adapter each time. The value is true only for Shared.
		/// </summary>
		private object GetHandlerSharedDeviceAccessConfigured(PropertyAdapterBase adapter)
		{
			ICoreObject sharedObject = adapter.CoreObject;
			IPropertyAdapter sharedAdapter = CreateCompatibleSharedAccessPropertyAdapter(sharedObject, null);
			if (adapter != null)
			{
				return (SharedIoAssignment)sharedAdapter.PropertyValue == SharedIoAssignment.Shared;
			}
			return true;
		}

		/// <summary>
		/// The incoming value must be a bool. True maps to Shared and false to NotShared.
		/// </summary>
		private void SetHandlerSharedDeviceAccessConfigured(PropertyAdapterBase adapter, object propertyValue)
		{
			bool useIOControllerConfiguredForSharedIo = (bool)propertyValue;
			ICoreObject sharedObject = adapter.CoreObject;
			IPropertyAdapter sharedAdapter = CreateCompatibleSharedAccessPropertyAdapter(sharedObject, null);
			if (sharedAdapter != null)
			{
				sharedAdapter.PropertyValue = useIOControllerConfiguredForSharedIo ? (SharedIoAssignment.Shared) : (SharedIoAssignment.NotShared);
			}
		}
		#endregion
		#endregion
		#endregion Methods (15)
		#endregion implements IAcf
	}
}

using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainServices.Interfaces;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.ActionHandlers.CopyFinalize.Aspect;
using LinkCreatedEventArgs = Siemens.Welrator.HwConfiguration.Basics.Basics.LinkCreatedEventArgs;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice.PISD.ActionHandlers.Initialize.Aspect;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.CopyFinalize;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ActionHandlers.Initialize;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice._Interfaces;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice
{
    /// <summary>
    /// Class to handle the common parts of shared device access for features which only need to check
    /// submodules' assignment to IO-Controllers
    /// </summary>
    [Acf("AcfPnSharedDeviceItem", 12, 0, 1, 0)]
    public class AcfPnSharedDeviceItem : AcfBase
    {
        private static readonly string[] s_EditModes =
            new string[] { "PropertyPage", "EmbeddedPropertyPage", "PropertiesForTable", "RequestPropertyPageContent", "AccessRestrictedProperties" };
        
        /// <summary>The 'role' for any module: the module's I device connector
        /// -- interface submodule in case of IO device and module in case of I device</summary>
        private static readonly Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilitiesFacade.IODeviceConnectorUtility
            m_IODeviceConnectorUtility =
                new IODeviceConnectorUtility();

        #region methods for handling openness' generic property access
        private DynamicEomPropertyInfra m_OpennessPropertiesProvider;
        private DynamicEomPropertyInfra OpennessPropertiesProvider
        {
            get
            {
                if (this.m_OpennessPropertiesProvider == null)
                    this.m_OpennessPropertiesProvider = new DynamicEomPropertyInfra(new Dictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>>()
                    {
                        {
                            "SharedDeviceAccessConfigured",
                            (IActionDataPrioEditItem a) =>
                                new PisdSharedDeviceAccessConfiguredFactory(a.ActionData.CurrentObject.CoreObject)
                        },
                        {
                            "SharedDeviceAssignmentTarget",
                            (IActionDataPrioEditItem a) =>
                                new PisdSharedDeviceAssignmentTargetFactory(a.ActionData.CurrentObject.CoreObject)
                        },
                        {
                            "SharedDeviceAccessType",
                            (IActionDataPrioEditItem a) =>
                                new PisdSharedDeviceAccessTypeFactory(a.ActionData.CurrentObject.CoreObject)
                        },
                    });
                return this.m_OpennessPropertiesProvider;
            }
        }
        #endregion

        /// <summary>
        /// Creates a new instance of <the class <see cref="AcfPnSharedDeviceItem"/>.
        /// </summary>
        /// <param name="acfInfo">The process-global meta-data-acf</param>
        public AcfPnSharedDeviceItem(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>Initialization and registration of actions</summary>
        /// <param name="mgr">object which allows access to COM ACF interfaces</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
                return;

            base.InitAcf(mgr);
            mgr.BaseActions.CreateInit += OnCreateInit;

            if (mgr.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            if (mgr.BaseActions != null)
                this.InitActions(mgr);
        }

        /// <summary>
        /// Called as soon as a configuration object is about to be removed from its storage e.g. during a DeleteObject.
        /// </summary>
        public override void PrepareRemove()
        {
            if (AcfManager == null)
                return;

            if (AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
                return;

            if (AcfManager.ConfigObject.BaseActions != null)
                CloseActions();

            base.PrepareRemove();
        }

        /// <summary>
        /// Called at the of an element edit action
        /// </summary>
        /// <param name="sequenceNumber">sequence-number</param>
        /// <param name="data">action-data</param>
        private void EditFinalize(int sequenceNumber, IActionData data)
        {
            var editData = data as IEditActionData;
            if (editData == null)
                return;

            if (editData.EditMode == "RequestPropertyPageContent" ||
                editData.EditMode == "AccessRestrictedProperties" ||
                editData.EditMode == "PropertiesForTable")
            {
                var propertyContainer = editData.PropertyContainer as ConfigPropertyContainer;
                foreach (string propertyName in propertyContainer.Properties)
                {
                    var propertyAdapter = propertyContainer[propertyName];
                    var newPropertyAdapter = SharedDeviceUtility.GetExtendingPropertyAdapter(editData.CurrentObject, propertyAdapter, false);
                    if (newPropertyAdapter != null)
                        propertyContainer.ExtendPropertyAdapter(propertyName, newPropertyAdapter);
                }
            }
        }

        /// <summary>
        /// Called at the beginning of an element edit action
        /// </summary>
        /// <param name="sequenceNumber">sequence-number</param>
        /// <param name="data">action-data</param>
        protected void EditPrepare(int sequenceNumber, IActionData data)
        {
            var actionData = data as IEditActionData;
            if (actionData == null)
                return;

            if (actionData.EditMode == "PropertiesForTable")
            {
                var targetItem =
                    actionData.GetFirstItem(actionData.CurrentObject, ActionObjectRoles.HmiTarget) as
                    IActionDataEditItem;
                if (targetItem != null)
                    foreach (String adapterName in targetItem.AdapterNames)
                        SharedIoAssignmentAdapterEditPrepare(adapterName, actionData, targetItem);
            }
        }

        /// <summary>
        /// Create additional property adapters for SharedIoAssignment
        /// </summary>
        /// <param name="adapterName">The name of the adapter that we are asked to provide</param>
        /// <param name="editData">The data of an edit-action</param>
        /// <param name="actionDataItem">aspect-object wrapping HMI-relevant information</param>
        private void SharedIoAssignmentAdapterEditPrepare(string adapterName, IActionData editData, IActionDataEditItem actionDataItem)
        {
            if (adapterName != "SharedIoAssignmentAdapter")
                return;
            // important information for shared access adapters:
            // SharedObject: Shared Device object, e.g. CPU IM151-8 PN/DP### / X1 / Port 3
            // ScopedObject: Scope object, e.g. SomeProject.CPU317F-2PN/DP-SomeStation1
            IConfigObject headModule =
                Siemens.Welrator.HwConfiguration.Basics.Utilities.DeviceItemType.IsHeadmodule(editData.CurrentObject) ? 
                editData.CurrentObject : 
                SharedDeviceServiceAbstractFactory.Create((SharedAssignmentProvider)editData.CurrentObject.ConfigObject.AttributeAccess
                .GetAnyAttribute<UInt32>("PnIoSharedAssignmentProvider", new AttributeAccessCode(), 0u))
                ?.GetHeadModuleProvider()
                 ?.GetHeadModule(editData.CurrentObject.ConfigObject);
            if (headModule == null)
                return;
            IMethodData methodData =
                editData.CurrentObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "CreateSharedIoAssignmentPropertyAdapter";
            methodData.Arguments["SharedObject"] =
                editData.CurrentObject.CoreObject;
            if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(editData.CurrentObject))
            {
                methodData.Arguments["UseCompatibleAdapter"] = false;
            }
            if (headModule.BaseActions.CallMethod(methodData) == true &&
                (bool) methodData.ReturnValue)
            {
                IPropertyAdapter newPropertyAdapter =
                    methodData.Arguments["PropertyAdapter"] as
                    IPropertyAdapter;
                if (newPropertyAdapter != null)
                    actionDataItem.TryAddPropertyAdapter(newPropertyAdapter);
            }
        }

        /// <summary>
        /// Initializes actions and registers at the hardware configuration.
        /// </summary>
        /// <param name="mgr">The acf, which has a reference to the action manager</param>
        private void InitActions(IConfigObject mgr)
        {
            mgr.BaseActions.CopyInit += OnPasteInit;
            mgr.BaseActions.CopyInit += OnCopyInit;
            mgr.BaseActions.MoveInit += OnPasteInit;

            mgr.BaseActions.FinalizeInit += OnFinalizeInit;

            // register for edit accesses
            mgr.BaseActions.RegisterForEditAction(s_EditModes, EditInit);

            // register for generic property access
            this.OpennessPropertiesProvider.Register(mgr.BaseActions);

            // openness read access
            mgr.BaseActions.RegisterMethod("GetSharedAccess", GenericMethodGetSharedAccess);
            mgr.BaseActions.RegisterMethod("GetSharedIoAssignment", GenericMethodGetSharedIoAssignment);
            mgr.BaseActions.RegisterMethod("SetSharedIoAssignment", GenericMethodSetSharedIoAssignment);

            // openness register method for project compile runtime
            mgr.BaseActions.RegisterMethod("SkipElementConsistencyCheck", SkipElementConsistencyCheckMethod);

            // add/remove rule object depended on current changes
            mgr.Events.LinkCreated += DeviceItemEvents_LinkCreated;
            mgr.Events.LinkDeleted += OnDeviceItemToAssignedArChanged;
            mgr.Events.LinkCreated += OnDeviceItemToAssignedArChanged;
            mgr.Events.RegisterAttributeChanged("SharedIoAssignment", OnSharedIOAssignmentChanged);

            // register for multicast methods
            mgr.BaseActions.RegisterMulticastMethod("CheckConsistency", 1000, MethodCheckConsistency);
            mgr.BaseActions.RegisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);
            mgr.BaseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);

            mgr.BaseActions.RegisterMethod("CreateSharedIoAssignmentPropertyAdapter",
                GenericMethodCreateSharedIoAssignmentPropertyAdapter);

            mgr.BaseActions.ExchangeInit += OnExchangeInit;
        }

        private void MethodCheckConsistency(IMethodData methodData)
        {
            IConfigBase configObject = methodData.ConfigObject;
            // being not assigned at all, submodules can be skipped from compile process
            if (DeviceItemType.IsSubModule(configObject.CoreObject) || DeviceItemType.IsPort(configObject.CoreObject))
            {

                var sharedAccessInfo = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(configObject.CoreObject);
                if (sharedAccessInfo.BelongsToIntegratedSharedCapableIODevice && sharedAccessInfo.IsUnknownAssignment(true))
                {
                    var configObjParam = new MessageCellParameters(null, null);
                    ((ICheckConsistencyMethodData)methodData).Log(AcfManager.ConfigObject,
                        "Hwcn-PnFunctions-SharedDeviceFeedback",
                        "CC_ERROR_PISD_CONSISTENCY_CHECK_PISD_TRIED_TO_COMPILE_NOT_ASSIGNED_SUBMODULE",
                        configObjParam);
                }
            }
        }

        private void OnSharedIOAssignmentChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e.CreatedDuringUndo)
                return;
            IMethodData methodData = e.ConfigObject?.HwcnBasicsFacade.CreateMethodData();
            
            if (methodData != null)
            {
                methodData.Name = "GenericMethodSharedIOAssignmentChanged";
                e.ConfigObject.BaseActions.CallMethod(methodData);
            }
        }

        /// <summary>
        /// React on change of the IO-Controller assignment
        /// </summary>
        /// <param name="sender"> The sender of the event</param>
        /// <param name="e"> The event</param>
        private void OnDeviceItemToAssignedArChanged(object sender, ConfigObjectEventArgs e)
        {
            if (e.CreatedDuringUndo)
                return;

            if (!(e is LinkCreatedEventArgs linkCreatedEventArgs && linkCreatedEventArgs.Relation.Id == DeviceItemBaseData.DeviceItemToAssignedArTwo) &&
                !(e is LinkDeletedEventArgs linkDeletedEventArgs && linkDeletedEventArgs.Relation.Id == DeviceItemBaseData.DeviceItemToAssignedArTwo))
                return;

            AttributeAccessCode accessCode;
            uint sharedAccessValue = Utility.GetAttribute<uint>(e.ConfigObject.AttributeAccess, "SharedIoAssignment", 0u, out accessCode);
            if (sharedAccessValue != (uint)AttributeValues.SharedIoAssignment.NotAssigned || !accessCode.IsOkay)
                return;

            IConfigBase eventEntity = e.ConfigObject;
            IMethodData methodData = eventEntity?.HwcnBasicsFacade.CreateMethodData();
            if (methodData != null)
            {
                methodData.Name = "GenericMethodSharedIOAssignmentChanged";
                eventEntity.BaseActions.CallMethod(methodData);
            }
        }

        /// <summary>
        /// Deactivate rackless fastup if it's assigned. RackeLess fastup can be active only if access- is not assigned.
        /// </summary>
        /// <param name="e"></param>
        private void DeactivateFsuOnInterfaceModule(ConfigObjectEventArgs e)
        {
            if (DeviceItemType.IsInterfaceSubmodule(e.ConfigObject.CoreObject))
            {
                var changeArgs = e as ObjectChangedEventArgs;
                if (changeArgs == null || changeArgs.OldValue == null)
                    return;

                if ((AttributeValues.SharedIoAssignment)changeArgs.OldValue == AttributeValues.SharedIoAssignment.NotAssigned)
                {
                    var parent = e.ConfigObject;
                    var facade = parent.HwcnBasicsFacade;
                    var result = FastStartupUtility.DeactivateFastStartUp(parent, facade);
                    if (result)
                    {
                        var moduleText = AttributeUtilities.GetName(parent.CoreObject.GetLinkedObject(DeviceItemData.Container));
                        facade.FeedbackService.DefaultContext.Log("Hwcn-PnFunctions-SharedDeviceFeedback", "CC_PRIORITIZED_STARTUP_DEACTIVATED", DisplayStrategy.SimpleMessageBox, new MessageCellParameters(null, string.Empty, false, moduleText));
                    }
                }
            }
        }

        /// <summary>
        /// Called at the beginning of object creation.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The <see cref="Siemens.Simatic.HwConfiguration.Basics.Basics.Actions.ActionInitEventArgs"/> instance containing the event data.</param>
        private void OnCreateInit(object sender, ActionInitEventArgs e)
        {
            IConfigBase configObject = AcfManager.ConfigObject;
            if ((((ICreateActionData)e.ActionData).GetRoles(configObject) & ActionObjectRoles.CreateTopLevel) != ActionObjectRoles.None)
            {
                e.ActionManager.RegisterForStep(9000,
                    OnCreateFinalize);
            }
        }

        /// <summary>
        /// Called finalize step of create actions
        /// </summary>
        /// <param name="stepNo">Current action step</param>
        /// <param name="data">Napshot of data at the time of this callback. ActionData contains information
        /// like the current object ,roles of itemized ConfigObject, property adapters etc</param>
        private void OnCreateFinalize(int stepNo, IActionData data)
        {
            data.CurrentObject.ConfigObject.AttributeAccess.AddAnyAttribute("IsSharedDeviceCapable", null, true, true, true);

            var engineeringSystemState = data.CurrentObject.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            if (engineeringSystemState.HasFlag(EngineeringSystemStates.Interactive) || engineeringSystemState.HasFlag(EngineeringSystemStates.NoContext))
            {
                if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(data.CurrentObject.CoreObject)
                    && DeviceItemType.IsPort(data.CurrentObject))
                {
                    var containerAccess =
                        IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(
                            NavigationUtilities.GetContainer(data.CurrentObject).CoreObject);
                    var submoduleAccess =
                        IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(data.CurrentObject.CoreObject);
                    // set access only if it is different or connector is different
                    if (containerAccess.AssignmentValue != submoduleAccess.AssignmentValue ||
                        containerAccess.AssignedIODeviceConnector?.Id != submoduleAccess.AssignedIODeviceConnector?.Id)
                    {
                        SharedDeviceUtility.SetAccessIntegrated(data.CurrentObject.CoreObject,
                            containerAccess.AssignmentValue, true, false,
                            data.CurrentObject.HwcnBasicsFacade,
                            containerAccess.AssignedIODeviceConnector?.Id ?? ObjectId.Null);
                    }
                }
            }
        }

        /// <summary>
        /// Called at the beginning of a copy action
        /// </summary>
        /// <param name="sender">Sender of the initialisation call</param>
        /// <param name="e">Event with action data)</param>
        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            IConfigBase configObject = AcfManager.ConfigObject;
            if ((((IPasteActionData)e.ActionData).GetRoles(configObject) & ActionObjectRoles.CreateTopLevel) != ActionObjectRoles.None)
            {
                e.ActionManager.RegisterForStep(9000, OnCreateFinalize);
            }
        }

        /// <summary>
        /// Called when a Configuration-Object related event happens.
        /// </summary>
        /// <param name="sender">The sender of the event.</param>
        /// <param name="e">Data of this event.</param>
        private void DeviceItemEvents_LinkCreated(object sender, ConfigObjectEventArgs e)
        {
            if ((e.ConfigObject.HwcnBasicsFacade.EngineeringSystemState &
                 (EngineeringSystemStates.Import | EngineeringSystemStates.Migration | EngineeringSystemStates.Openness |
                  EngineeringSystemStates.PluginMigration | EngineeringSystemStates.Delete)) != 0)
                return;
            var args = e as LinkCreatedEventArgs;
            if (args == null)
                return;
            if (args.Relation.Id == DeviceItemData.Heads)
            {
                // handle PD headmodule only - we don't expect to ever have a shared headmodule
                if (DeviceItemType.IsHeadmodule(args.AddedObject) &&
                    !args.AddedObject.AttributeAccess.GetAnyAttribute<bool>("PnIoSharedDeviceSupported", new AttributeAccessCode(), false) &&
                    SharedDeviceUtility.GetSharedAccess(args.ConfigObject.CoreObject) == AttributeValues.SharedIoAssignment.Shared)
                {
                    SetAccessForUnassignedSharedObject(args);
                }
            }
            if (args.Relation.Id == ConfigDeviceItemData.LogicalContainer)
            {
                var initAspect = new SharedDeviceItemInitializeAspect(e.ConfigObject);
                var initializer = new SharedDeviceItemInitializer();
                initializer.OnSetLogicalContainer(initAspect);
            }
            else if (args.Relation.Id == DeviceItemBaseData.Interface)
            {
                var initAspect = new SharedDeviceItemInitializeAspect(e.ConfigObject);
                var initializer = new SharedDeviceItemInitializer();
                initializer.OnSetPDevRelation(initAspect);
            }
        }

        /// <summary>
        /// Disable sharedaccess for unassigned modules
        /// </summary>
        /// <param name="eventArgs">Event data for link created event</param>
        private void SetAccessForUnassignedSharedObject(ConfigObjectEventArgs eventArgs)
        {
            IConfigObject associatedInterfaceSubmodule = null;
            bool parameterizationDisallowed = false;

            if (DeviceItemType.IsInterfaceSubmodule(eventArgs.ConfigObject))
            {
                associatedInterfaceSubmodule = eventArgs.ConfigObject;
            }
            else
            {
                var moduleOfSubmodule = NavigationUtilities.GetHeadmodule(eventArgs.ConfigObject);
                if (moduleOfSubmodule != null)
                {
                    associatedInterfaceSubmodule = NavigationUtilities.GetPnioInterfaceSubmodule(moduleOfSubmodule);
                }
            }

            if (associatedInterfaceSubmodule != null)
            {
                parameterizationDisallowed = associatedInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnParameterizationDisallowed", new AttributeAccessCode(), false);
            }

            // don't set the access if the shared module in fact doesn't support sharing
            if (!parameterizationDisallowed)
            {
                SharedDeviceUtility.SetAccess(eventArgs.ConfigObject.CoreObject,
                    AttributeValues.SharedIoAssignment.NotAssigned, false, true,
                    AcfManager.ConfigObject.HwcnBasicsFacade);
            }
        }

        /// <summary>
        /// Called at the end of the initialization of the object itself and all of his sub-objects(.
        /// (e.g. after creating new element via drag &amp; drop)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Siemens.Simatic.HwConfiguration.Basics.Basics.Actions.ActionInitEventArgs"/> instance containing the event data.</param>
        private void OnFinalizeInit(object sender, ActionInitEventArgs args)
        {
            var engineeringSystemState = AcfManager.ConfigObject.HwcnBasicsFacade.EngineeringSystemState;
            if (engineeringSystemState.HasFlag(EngineeringSystemStates.Import) ||
                 engineeringSystemState.HasFlag(EngineeringSystemStates.Migration) ||
                 engineeringSystemState.HasFlag(EngineeringSystemStates.Openness) ||
                 engineeringSystemState.HasFlag(EngineeringSystemStates.PluginMigration))
            {
                args.ActionManager.RegisterForStep(9000, this.FinalizeImportOrMigration);
                args.ActionManager.RegisterForStep(5000, this.FixSharedAccessDuringImportOrMigration);
            }
        }

        /// <summary>
        /// Fix shared access if target user program and/or shared device settings are not there
        /// (e.g. a communication board from a non pisd device as submodule / submodule copy)
        /// </summary>
        /// <param name="step">Current step</param>
        /// <param name="data">Action data</param>
        private void FixSharedAccessDuringImportOrMigration(int step, IActionData data)
        {
            ProjectIntegratedSharedDeviceService.FixSharedAccessDuringImportOrMigration(data.CurrentObject);
        }

        /// <summary>
        ///  Finalization after import or migration activities.
        /// </summary>
        /// <param name="step"></param>
        /// <param name="data"></param>
        private void FinalizeImportOrMigration(int step, IActionData data)
        {
            AttributeValues.SharedIoAssignment currentAssignment = SharedDeviceUtility.GetSharedAccess(data.CurrentObject.CoreObject);
            if (currentAssignment == AttributeValues.SharedIoAssignment.Shared)
            {
                SharedDeviceUtility.SetDiagVisibility(data.CurrentObject.CoreObject, currentAssignment);

                if ((AcfManager.ConfigObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemStates.ProjectMigration) != 0)
                {
                    // SNMP is not supported for module with pisd, pisd connection will be lost => disable SNMP in this importer
                    // SNMP setting is @ the GSDx pn interface
                    var pnInterface = data.CurrentObject.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
                    if (pnInterface != null)
                    {
                        Basics.Basics.AttributeAccessCode accessCode = new Basics.Basics.AttributeAccessCode();
                        pnInterface.AttributeAccess.GetAnyAttribute<bool>("SNMPEnabled", accessCode, false);
                        if (accessCode.IsOkay == true)
                            pnInterface.AttributeAccess.SetAnyAttribute<bool>("SNMPEnabled", false);
                    }
                }
            }
            else if (DeviceItemType.IsHeadmodule(data.CurrentObject.CoreObject))
            {
                SharedDeviceUtility.SetDiagVisibility(data.CurrentObject.CoreObject, currentAssignment);
            }
        }

        /// <summary>
        /// Initialization action called at the beginning of drag&drop.
        /// </summary>
        /// <param name="sender">Sender of the initialisation call (drag&drop event)</param>
        /// <param name="e">Event with action data)</param>
        private void OnPasteInit(object sender, ActionInitEventArgs e)
        {
            var dataItem = Utility.FindRelevantActionDataItem((IItemizedActionData)e.ActionData, ActionObjectRoles.Target | ActionObjectRoles.DragDropModule);
            if (dataItem != null)
            {
                if (!e.ActionManager.IsCheckOnly)
                {
                    e.ActionManager.RegisterForStep(9000,
                        OnPasteFinalize);

                    if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(AcfManager.ConfigObject))
                    {
                        e.ActionManager.RegisterForStep(9001, OnCopyFinalize);
                    }
                    else
                    {
                        if (dataItem.ItemType == ActionDataItemType.CreateItem)
                        {
                            e.ActionManager.RegisterForStep(9001,
                                OnMoveFromNonPisdDevice);
                        }
                    }
                }
            }
        }
        
        /// <summary>
        /// Called finalize step of drag&drop actions
        /// </summary>
        /// <param name="stepNo">Current action step</param>
        /// <param name="data">
        /// Napshot of data at the time of this callback. ActionData contains information
        /// like the current object ,roles of itemized ConfigObject, property adapters etc
        ///</param>
        private void OnPasteFinalize(int stepNo, IActionData data)
        {
            var dataItem = Utility.FindRelevantActionDataItem((IItemizedActionData)data, ActionObjectRoles.Target|ActionObjectRoles.DragDropModule);
            
            if (dataItem != null)
            {
                if (dataItem.Target != null && dataItem.Target.Equals(data.CurrentObject)
                    && !IsSharedDeviceSupported(AcfManager.ConfigObject))
                {
                    ICoreObject currentCoreObj = dataItem.Target.CoreObject;

                    if (SharedDeviceUtility.GetSharedAccess(currentCoreObj) == AttributeValues.SharedIoAssignment.Shared)
                    {
                        // disable the access before CPU-plugin (copy&paste)
                        SharedDeviceUtility.SetAccess(currentCoreObj,
                            AttributeValues.SharedIoAssignment.NotAssigned,
                            false, true,
                            AcfManager.ConfigObject.HwcnBasicsFacade);
                    }
                }
            }
        }
        
        /// <summary>
        /// Called finalize step of a copy/move-to-PISD-enabled-IO-Device
        /// </summary>
        /// <param name="stepNo">Current action step</param>
        /// <param name="data">Snapshot of data at the time of this callback. ActionData contains information
        /// like the current object ,roles of itemized ConfigObject, property adapters etc
        ///</param>
        private void OnCopyFinalize(int stepNo, IActionData data)
        {
            IConfigBase originalSourceObject = null;
            bool isMoveFromNonPisdDevice = false;

            var originalDataItem =
                Utility.FindRelevantActionDataItem((IItemizedActionData)data, ActionObjectRoles.Target | ActionObjectRoles.DragDropModule) as
                    IActionDataPasteItem;
            if (originalDataItem != null)
            {
                originalSourceObject = FindCopySource(data.CurrentObject, originalDataItem);
                isMoveFromNonPisdDevice = originalDataItem.ItemType == ActionDataItemType.CreateItem;
            }

            var copyFinalizeAspect = new SharedDeviceItemCopyAspect(data.CurrentObject.CoreObject,
                originalSourceObject?.CoreObject, isMoveFromNonPisdDevice);
            var copyFinalizeHandler = new CopyFinalizer();
            copyFinalizeHandler.OnCopyFinalize(copyFinalizeAspect);
        }
        
        /// <summary>
        /// Handle the situation that a submodule is copied and moved to a PISD-capable IO-device
        /// </summary>
        /// <param name="stepNo"></param>
        /// <param name="data"></param>
        private void OnMoveFromNonPisdDevice(int stepNo, IActionData data)
        {
            var dataItem = Utility.FindRelevantActionDataItem((IItemizedActionData)data, ActionObjectRoles.Target | ActionObjectRoles.DragDropModule);
            if (dataItem?.Target != null && dataItem.Target.Equals(data.CurrentObject)
                && IsSharedDeviceSupported(AcfManager.ConfigObject))
            {
                var currentCoreObj = dataItem.Target.CoreObject;
                // reset the access before plugin (copy&paste)
                SharedDeviceUtility.SetAccess(currentCoreObj,
                    AttributeValues.SharedIoAssignment.NotAssigned,
                    false, true,
                    AcfManager.ConfigObject.HwcnBasicsFacade);
            }
        }

        /// <summary>
        /// Find the actual source object for a paste operation.
        /// Depends on which of Target/Dragged object is the one we're interested in
        /// </summary>
        /// <param name="currentObject">The current object we are examining</param>
        /// <param name="pasteItem">Paste information</param>
        /// <returns>Source object to pull settings from</returns>
        private IConfigBase FindCopySource(IConfigBase currentObject, IActionDataPasteItem pasteItem)
        {
            // was the current object dragged to a new location?
            if (pasteItem.ItemType == ActionDataItemType.CreateItem)
            {
                return currentObject;
            }
            
            if (pasteItem.Target != null && pasteItem.Target.CoreObject == currentObject.CoreObject)
            {
                return pasteItem.Source;
            }

            // the current object is not the one that was moved, so we need to look at
            // the left submodule with the same slot and subslot number
            if (DeviceItemType.IsSubModule(currentObject) && DeviceItemType.Get(pasteItem.Source).Module)
            {
                var submodulesAtSlot = PnNavigationUtility.GetSubmodules(pasteItem.Source, false);
                if (submodulesAtSlot.Count <= 1)
                    return pasteItem.Source;

                var ac = new AttributeAccessCode();
                int targetSubslotNumber =
                    currentObject.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", ac, 0);
                if (!ac.IsOkay)
                    return pasteItem.Source;

                // search for the submodule that has the exact same subslot number
                var sameSubOnSourceSlot =
                    submodulesAtSlot.FirstOrDefault(a =>
                    {
                        int slotNo = a.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", ac, 0);
                        return ac.IsOkay && slotNo == targetSubslotNumber;
                    });
                if (sameSubOnSourceSlot != null)
                    return sameSubOnSourceSlot;
            }
            return pasteItem.Source;
        }
        
        /// <summary>
        /// Closes extended base actions and unregisters from hardware configuration actions.
        /// </summary>
        private void CloseActions()
        {
            IBaseActions baseActions = AcfManager.ConfigObject.BaseActions;
            IConfigEvents configEvents = AcfManager.ConfigObject.Events;

            if (baseActions != null)
            {
                baseActions.CopyInit -= OnPasteInit;
                baseActions.CopyInit -= OnCopyInit;
                baseActions.FinalizeInit -= OnFinalizeInit;
                baseActions.MoveInit -= OnPasteInit;

                baseActions.UnregisterForEditAction(s_EditModes, EditInit);

                // unregister from generic property access
                this.OpennessPropertiesProvider.Unregister(baseActions);

                // openness read
                baseActions.UnregisterMethod("GetSharedAccess");
                baseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);
                baseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);

                // openness read access
                baseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);
                baseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);
                baseActions.UnregisterMethod("GetSharedAccess");
                baseActions.UnregisterMethod("GetSharedIoAssignment");
                baseActions.UnregisterMethod("SetSharedIoAssignment");

                // openness register method for project compile runtime
                baseActions.UnregisterMethod("SkipElementConsistencyCheck");

                baseActions.UnregisterMethod("CreateSharedIoAssignmentPropertyAdapter");

                // unregister multicast methods
                baseActions.UnregisterMulticastMethod("CheckConsistency", 1000, MethodCheckConsistency);

                baseActions.ExchangeInit -= OnExchangeInit;
            }

            if (configEvents != null)
            {
                // add/remove rule object depended on current changes
                configEvents.LinkCreated -= DeviceItemEvents_LinkCreated;
                configEvents.LinkDeleted -= OnDeviceItemToAssignedArChanged;
                configEvents.LinkCreated -= OnDeviceItemToAssignedArChanged;
                configEvents.UnregisterAttributeChanged("SharedIoAssignment", OnSharedIOAssignmentChanged);
            }
        }

        /// <summary>
        /// common edit-init action
        /// </summary>
        /// <param name="sender">common sender</param>
        /// <param name="eventArgs">action-init-data</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep(1000, EditPrepare);
            eventArgs.ActionManager.RegisterForStep(9010, EditFinalize);
        }

        /// <summary>
        /// Skip the hardware element consistency check of the submodule
        /// </summary>
        /// <param name="methodData">metho- data containing IConfigObject and scope core object</param>
        private void SkipElementConsistencyCheckMethod(IMethodData methodData)
        {
            var module = methodData.ConfigObject;
            if (SkipCheckNeeded(module.CoreObject) && module.HwcnBasicsFacade.WorkingContext.DlcResolver
                        .Get<IProjectIntegratedSharedDeviceService>()
                        ?.IsAssignedToPlc(module.CoreObject, (ICoreObject)methodData.Arguments["CompileScope"]) == false)
            {
                methodData.ReturnValue = true;
            }
            else
            {
                methodData.ReturnValue = false;
            }
        }

        private static bool HasArRelation(ICoreObject sharedObject)
        {
            return m_IODeviceConnectorUtility.GetIODeviceConnectorViaAssignedArRelation(sharedObject) != null;
        }

        private static bool SkipCheckNeeded(ICoreObject sharedObject)
        {
            return (DeviceItemType.IsSubModule(sharedObject) &&
                    !DeviceItemType.IsInterfaceSubmodule(sharedObject) ||
                    DeviceItemType.IsModule(sharedObject) &&
                    HasArRelation(sharedObject));
        }

        /// <summary>
        /// Gets the shared access of given shared device as EOM.
        /// </summary>
        /// <param name="methodData">
        /// The method data containing argument where key is <c>SharedObject</c> and value is <see cref="ICoreObject"/>,
        /// key is <c>Scope</c> and value is <see cref="ICoreObject"/> (<b>optional</b>).
        /// </param>
        /// <remarks>
        /// <para>
        /// Sets argument where key is <c>SharedAccess</c> and value is <see cref="AttributeValues.SharedIoAssignment"/>
        /// </para>
        /// </remarks>
        private void GenericMethodGetSharedAccess(IMethodData methodData)
        {
            // get arguments
            var sharedObject = methodData.Arguments["SharedObject"] as ICoreObject;
            var scope = methodData.Arguments["Scope"] as ICoreObject;

            // process
            AttributeValues.SharedIoAssignment result = this.DoGetSharedAccess(sharedObject, scope);

            // return values to caller
            methodData.Arguments["SharedAccess"] = result;
            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Gets the shared IO assignment of given shared device.
        /// </summary>
        /// <param name="methodData">
        /// The method data containing argument where key is <c>SharedObject</c> and value is <see cref="ICoreObject"/>,
        /// key is <c>Scope</c> and value is <see cref="ICoreObject"/> (<b>optional</b>).
        /// </param>
        private void GenericMethodGetSharedIoAssignment(IMethodData methodData)
        {
            // get arguments
            var sharedObject = methodData.Arguments["SharedObject"] as ICoreObject;
            var scope = methodData.Arguments["Scope"] as ICoreObject;

            // process
            AttributeValues.SharedIoAssignment result = this.DoGetSharedAccess(sharedObject, scope);

            // return values to caller
            methodData.ReturnValue = (uint)result;
        }

        private AttributeValues.SharedIoAssignment DoGetSharedAccess(ICoreObject sharedObject, ICoreObject scope)
        {
            if (sharedObject == null)
                sharedObject = this.AcfManager.ConfigObject.CoreObject;
            AttributeValues.SharedIoAssignment sharedAccess;
            if (scope == null)
                sharedAccess = SharedDeviceUtility.GetSharedAccess(sharedObject);
            else
                sharedAccess = SharedDeviceUtility.GetSharedAccess(sharedObject, scope);
            return sharedAccess;
        }

        /// <summary>
        /// Sets the shared access of given shared device as EOM.
        /// </summary>
        /// <param name="methodData">
        /// The method data containing argument where key is <c>SharedObject</c> and value is <see cref="Basics.Basics.IConfigBase"/>,
        /// key is <c>AssignmentValue</c> and value is the numeric assignment value.
        /// </param>
        private void GenericMethodSetSharedIoAssignment(IMethodData methodData)
        {
            // get arguments
            ICoreObject sharedObject = (methodData.Arguments["SharedObject"] as IConfigBase)?.CoreObject;
            var assignmentValue = Convert.ToUInt32(methodData.Arguments["AssignmentValue"]);

            // process
            IHwcnBasicsFacade hwcnBasicsFacade = this.AcfManager.ConfigObject.HwcnBasicsFacade;
            var sharedAccess = (AttributeValues.SharedIoAssignment)Enum.ToObject(typeof(AttributeValues.SharedIoAssignment), assignmentValue);
            if (sharedAccess == AttributeValues.SharedIoAssignment.NotAssigned ||
                sharedAccess == AttributeValues.SharedIoAssignment.Shared)
            {
                if (sharedObject == null)
                    sharedObject = this.AcfManager.ConfigObject.CoreObject;
                SharedDeviceUtility.SetAccess(sharedObject, sharedAccess,
                    false
                    , true, hwcnBasicsFacade);

                // return values to caller
                methodData.ReturnValue = true;
            }
            else
            {
                methodData.ReturnValue = false;
            }
        }

        /// <summary>
        /// Called on perform of method <c>GetBackPackAttributes</c>. Logic defined in method data merged with method logic.
        ///
        /// Collects known backpack attributes for acf from multicasted context.
        /// </summary>
        /// <param name="md"></param>
        private void MulticastMethod_GetBackPackAttributes(IMethodData md)
        {
            if (md == null)
                return;

            var attributes = md.Arguments["Attributes"] as IDictionary<long, string>;
            if (attributes == null)
                return;

            IConfigObject obj = md.ConfigObject;
            if (obj == null)
                return;

            var ac = new AttributeAccessCode();

            if (DeviceItemType.IsInterfaceSubmodule(obj))
            {
                uint arCount = obj.AttributeAccess.GetAnyAttribute<uint>(
                    "PnIoNumberOfAR", ac.GetNew(), 0u);
                if (ac.IsOkay)
                    attributes.Add(1061L, arCount.ToString());
            }
        }

        /// <summary>
        /// Called on perform of method <c>SetBackPackAttributes</c>. Logic defined in method data merged with method logic.
        ///
        /// Set known backpack attributes for acf from multicasted context.
        /// </summary>
        /// <param name="md"></param>
        private void MulticastMethod_SetBackPackAttributes(IMethodData md)
        {
            if (md == null)
                return;

            var attributes = md.Arguments["Attributes"] as IDictionary<long, string>;
            if (attributes == null)
                return;

            IConfigBase obj = md.ConfigObject;
            if (obj == null)
                return;

            bool isInterfaceSubMd = DeviceItemType.IsInterfaceSubmodule(obj);

            foreach (var elem in attributes)
            {
                switch (elem.Key)
                {
                    case 1061L:
                        if (isInterfaceSubMd)
                            obj.AttributeAccess.SetAnyAttribute<uint>("PnIoNumberOfAR",
                                Convert.ToUInt32(elem.Value));
                        break;
                    case 1065L:
                        if (isInterfaceSubMd)
                            obj.AttributeAccess.SetAnyAttribute<bool>("PnLLDPLegacyEnforce", Convert.ToBoolean(elem.Value));
                        break;
                    case 9001L:
                        SharedDeviceUtility.SetAccess(obj.CoreObject,
                            (AttributeValues.SharedIoAssignment)Convert.ToUInt32(elem.Value),
                            false, false, obj.HwcnBasicsFacade);
                        break;
                    default:
                        break;
                }
            }
        }

        /// <summary>
        /// Called at the beginning of a new exchange operation
        /// </summary>
        /// <param name="sender">common sender</param>
        /// <param name="eventArgs">action-init-data</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IExchangeActionData actionData = eventArgs.ActionData as IExchangeActionData;
            if (actionData == null)
                throw new ArgumentException("Event arguments are null or not of type IExchangeActionData",
                    nameof(eventArgs));

            if (eventArgs.ActionManager.IsCheckOnly)
                return;

            ActionObjectRoles roles = actionData.GetRoles(actionData.CurrentObject);

            if (roles.Equals(ActionObjectRoles.Source))
            {
                eventArgs.ActionManager.RegisterForStep(6000, ExchangePostExchange);
            }
            else if (roles.Equals(ActionObjectRoles.CreateTopLevel))
            {
                eventArgs.ActionManager.RegisterForStep(9000, ExchangePostCreated);
            }
        }

        /// <summary>
        /// Restore non-data related properties of module which was deleted during exchange
        /// </summary>
        /// <param name="stepNo">Current action step </param>
        /// <param name="data">>Napshot of data at the time of this callback. ActionData contains information
        /// like the current object ,roles of itemized ConfigObject, property adapters etc</param>
        private void ExchangePostExchange(int stepNo, IActionData data)
        {
            IExchangeActionData actionData = (IExchangeActionData)(((IExchangeActionData)data).GetFirstItem(data.CurrentObject, ActionObjectRoles.Source) as IActionDataExchangeItem).ActionData;
            var itemRoles = actionData.GetRoles(actionData.CurrentObject);
            if ((itemRoles & ActionObjectRoles.Source) != ActionObjectRoles.None)
            {
                AttributeAccessCode accessCode = new AttributeAccessCode();
                bool sharedCapable =
                    actionData.CurrentObject.AttributeAccess.GetAnyAttribute<bool>("IsSharedDeviceCapable", accessCode, false);
                if (!sharedCapable)
                {
                    actionData.CurrentObject.AttributeAccess.AddAnyAttribute("IsSharedDeviceCapable", null, true, true, true);
                }

                if (SharedDeviceUtility.GetSharedAccess(actionData.CurrentObject.CoreObject) == AttributeValues.SharedIoAssignment.Shared)
                {
                    AddressUtility.UpdateAddresses(actionData.CurrentObject.CoreObject, RewireTagsMode.CompleteRewire);
                    SharedDeviceUtility.SetDiagVisibility(actionData.CurrentObject.CoreObject, AttributeValues.SharedIoAssignment.Shared);
                }
            }
        }

        /// <summary>
        /// Restore data related properties of copy of shared module which was created during exchange
        /// such as reinitialize of submodule connector
        /// </summary>
        /// <param name="stepNo">Current action step (doesn't apply in this case)</param>
        /// <param name="data">Napshot of data at the time of this callback. ActionData contains information
        /// like the current object ,roles of itemized ConfigObject, property adapters etc</param>
        private void ExchangePostCreated(int stepNo, IActionData data)
        {
            IExchangeActionData actionData = (IExchangeActionData)(((IExchangeActionData)data).GetFirstItem(data.CurrentObject, ActionObjectRoles.CreateTopLevel) as IActionDataCreateItem).ActionData;
            var itemRoles = actionData.GetRoles(actionData.CurrentObject);
            if ((itemRoles & ActionObjectRoles.CreateTopLevel) != ActionObjectRoles.None)
            {
                var initAspect = new SharedDeviceItemInitializeAspect(actionData.CurrentObject);
                var initializer = new SharedDeviceItemInitializer();
                initializer.OnExchangePostCreate(initAspect);
            }
        }

        /// <summary>
        /// Create additional property adapters for SharedIoAssignment
        /// </summary>
        /// <param name="methodData">
        /// The method data containing argument where key is <c>SharedObject</c> and value is <see cref="ICoreObject"/>,
        /// key is <c>UseCompatibleAdapter</c> and value is <see cref="bool"/> (<b>optional</b>)
        /// </param>
        private void GenericMethodCreateSharedIoAssignmentPropertyAdapter(IMethodData methodData)
        {
            IPropertyAdapter newPropertyAdapter =
                SharedDeviceUtility.CreateSharedAccessPropertyAdapter(methodData);
            methodData.Arguments["PropertyAdapter"] = newPropertyAdapter;
            methodData.ReturnValue = true;
        }

        /// <summary>
        /// Checks whether the head module of the given device item supports shared device.
        /// </summary>
        /// <param name="deviceItem">The given device item.</param>
        /// <returns>
        ///   <c>true</c> if the head module supports shared device, otherwise <c>false</c>.
        /// </returns>
        private static bool IsSharedDeviceSupported(IConfigObject deviceItem)
        {
            IConfigObject moduleCfgObj = DeviceItemType.IsHeadmodule(deviceItem) ? deviceItem : NavigationUtilities.GetHeadmodule(deviceItem);

            bool psdSupported = false;
            if (moduleCfgObj != null)
                CoreAttributeAccess.GetAttribute<bool>(moduleCfgObj.ConfigObject.CoreObject, "PnIoSharedDeviceSupported",
                    "Siemens.Simatic.HwConfiguration.Model.IPersistentExpandoData",
                    out psdSupported, false, true);

            return psdSupported;
        }
    }
}

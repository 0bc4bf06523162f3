using System;
using System.Collections.Generic;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Common;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.SystemData.SystemRedundancy;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Interfaces;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxDeviceIOAreas;
using Siemens.Welrator.HwConfiguration.PNFunctions.DxDevice.DxTransferAreas;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.IODeviceManager;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIO;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PNIrt;
using Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule;

using Utility = Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility;
using EngineeringSystemState = Siemens.Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Acf for the interface of an IDevice
    /// <remarks>Created for ET200Sp CP and eventually connected to a PLCSIM</remarks>
    /// </summary>
    [Acf("AcfPnSwitchIFModeCp", 10, 5, 0)]
    public class AcfPnSwitchIFModeCp : AcfPnSwitchIFModeBase
    {
        #region Constants

        /// <summary>
        /// The name of the AcfPnModeDeviceIFCp used as a key for AcfManager.
        /// </summary>
        private const string m_AcfPnModeDeviceIFCpName = "AcfPnModeDeviceIFCp";

        /// <summary>
        /// The name of the AcfPnIDeviceSdbBase used as a key for AcfManager.
        /// </summary>
        private const string m_AcfPnIDeviceSdbBaseName = "AcfPnIDeviceSdbBase";

        /// <summary>
        /// The name of the AcfPnDeviceSdbStrategyCP used as a key for AcfManager.
        /// </summary>
        private const string m_AcfPnDeviceSdbStrategyCPName = "AcfPnDeviceSdbStrategyCP";

        /// <summary>
        /// PnTimeBase = 125us/4 = 31.25us.
        /// </summary>
        private const float s_PnTimeBase = 31.25f;

        /// <summary>
        /// The ID of the treenode that is selected when starting the configuration dialog of this acf
        /// </summary>
        private const string s_TreeNodeIdRealtimeSettings = "IDeviceRealTimeSettings_Anchor";
        #endregion // Constants

        #region Interface

        /// <summary>
        /// Gets the ACF of the Mode Ioloader
        /// </summary>
        protected virtual AcfAttribute AcfPnModeDeviceIfCpName => new AcfAttribute(m_AcfPnModeDeviceIFCpName, 10, 5, 0);

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfPnSwitchIFModeCp"/> class.
        /// </summary>
        /// <param name="acfInfo">The ACF info.</param>
        public AcfPnSwitchIFModeCp(IAcfInfo acfInfo) :
            base(acfInfo)
        {
        }

        /// <summary>
        /// Master method to register all the actions for this ACF
        /// </summary>
        /// <param name="mgr">the manager</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr is null)
            {
                throw new ArgumentNullException("mgr");
            }
            // The base initialization runs first. Action registration and the urgent mode ACF load
            // come after it.
            base.InitAcf(mgr);

            /// register all action related things!
            InitActions(mgr);

            /// load the mode acfs first
            AddUrgentAcfs(mgr);
        }

        /// <summary>
        /// Master method
        /// </summary>
        /// <param name="mgr">the manager</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr is null)
            {
                throw new ArgumentNullException("mgr");
            }
            base.PrepareRemove(mgr);

            /// unregister all action related things!
            CloseActions(mgr);
        }

        /// <summary>
        /// This method is called to adapt the mode of the interfaceSubmodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface.</param>
        protected override void RefreshOperatingMode(IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule == null)
            {
                return;
            }

            base.RefreshOperatingMode(interfaceSubmodule);

            var operatingMode = interfaceSubmodule.GetOperatingMode();
            if (operatingMode == PnIoOperatingMode.IDeviceSharedController || operatingMode == PnIoOperatingMode.IDeviceSharedDevice)
            {
                // Runs only for the two shared modes. The mode device ACF is added only when it is
                // missing and the virtual IDevice is not NOT_MANDATORY.
                AddAcfsToDeviceInterfaceOnIOAssignmentOrLoad(interfaceSubmodule);

                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                // load subacfs
                var pnVirtualIDeviceMandatory = (PnVirtualIDeviceMandatory)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnVirtualIDeviceMandatory",
                    attributeAccessCode, 0u);
                var modeDeviceIfAcf = interfaceSubmodule.AcfManager.GetAcfByName(AcfPnModeDeviceIfCpName.Name);
                if (modeDeviceIfAcf == null && pnVirtualIDeviceMandatory != PnVirtualIDeviceMandatory.NOT_MANDATORY)
                {
                    LoadModeDeviceIfAcf(interfaceSubmodule);
                }
                LoadAcfsForIDevice(interfaceSubmodule);
                LoadAcfClientExtensions(interfaceSubmodule);
            }
        }

        /// <summary>
        /// This method subscribes to the AcfsLoaded event of the Station's AcfManager, if the interface is in a shared IDevice mode.
        /// </summary>
        /// <param name="mgr">The AcfManager of the Station/Container</param>
        protected override void RegisterAcfsLoaded(IAcfManager mgr)
        {
            if (mgr == null)
            {
                return;
            }

            // Without a fallback value, this read relies on the attribute being present on the
            // station object.
            var operatingMode = (PnIoOperatingMode)(int)mgr.ConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode");
            if ((operatingMode == PnIoOperatingMode.IDeviceSharedController) || (operatingMode == PnIoOperatingMode.IDeviceSharedDevice))
            {
                // OnAcfsLoaded unsubscribes itself after one refresh.
                mgr.AcfsLoaded += OnAcfsLoaded;
            }
        }

        /// <summary>
        /// This method is called when the OpMode changes.
        /// </summary>
        ///<param name= "newOperatingMode"> target mode</param>
        ///<param name= "oldOperatingMode"> old mode</param>
        ///<param name= "supportedOperatingModes">list of supported mode</param>
        /// <param name="interfaceSubmodule">The main object.</param>
        /// <param name="createdDuringUndo">Flag if created during undo</param>
        protected override void ChangeOperatingMode(PnIoOperatingMode newOperatingMode,
                                                                PnIoOperatingMode oldOperatingMode,
                                                                List<PnIoOperatingMode> supportedOperatingModes,
                                                                IConfigBase interfaceSubmodule,
                                                                bool createdDuringUndo)
        {
            if (supportedOperatingModes == null)
            {
                return;
            }
            if (interfaceSubmodule == null)
            {
                return;
            }

            // During undo, objects are restored by undo itself, so only ACFs are loaded or
            // unloaded here.
            if (!createdDuringUndo)
            {
                ChangeOperatingMode(newOperatingMode, oldOperatingMode, supportedOperatingModes, interfaceSubmodule);
            }
            else
            {
                ChangeOperatingModeDuringUndo(newOperatingMode, oldOperatingMode, interfaceSubmodule);
            }
        }

        /// <summary>
        /// Edit start method for both dialogs. Must be able to initialize both dialogs
        /// cause ICMDevItfSubModul_Edit is taken over
        /// </summary>
        /// <param name="sequenceNumber">Not used</param>
        /// <param name="data">Standard arguments, currentObject is interface submodule</param>
        protected override void EditPrepare(int sequenceNumber, IActionData data)
        {
            if (data == null)
            {
                throw new ArgumentNullException("data");
            }

            var actionData = (IEditActionData)data;
            var treeNodeId = new List<string> { s_TreeNodeIdRealtimeSettings };

            // Property pages get full dialog controllers. "SelectedProperties" gets only the
            // individual adapters. Any other edit mode does nothing.
            if (actionData.EditMode != "EmbeddedPropertyPage" && actionData.EditMode != "PropertyPage")
            {
                if (actionData.EditMode == "SelectedProperties")
                {
                    var interfaceSubmodule = data.CurrentObject;
                    var itemizedActionData = (IItemizedActionData)actionData;
                    var actionDataEditItemFirst = itemizedActionData.GetFirstItem(interfaceSubmodule, ActionObjectRoles.CurrentObject) as IActionDataEditItem;
                    PropertyAdapterBase propertyAdapterBase = null;

                    var operatingMode = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0u);
                    // A bitwise test is used here, unlike the equality tests used elsewhere in
                    // this class.
                    if ((operatingMode & (uint)PnIoOperatingMode.IDeviceSharedController) != (uint)PnIoOperatingMode.IDeviceSharedController)
                    {
                        return;
                    }

                    var rtClassDialog = new PnIrtIFDecentralPvc(null, interfaceSubmodule, "PN_Device_Dialog", treeNodeId);
                    // propertyAdapterBase is not reset between names. An unrecognized name
                    // therefore re-adds the previous adapter.
                    foreach (var adapterName in actionDataEditItemFirst.AdapterNames)
                    {
                        if (adapterName == "RtClassRtRadioButton")
                        {
                            propertyAdapterBase = rtClassDialog.CreateAdapterRtClassRtRadioButton();
                        }
                        else if (adapterName == "RtClassIrtRadioButton")
                        {
                            propertyAdapterBase = rtClassDialog.CreateAdapterRtClassIrtRadioButton();
                        }
                        else if (adapterName == "SyncRoleComboBox")
                        {
                            propertyAdapterBase = rtClassDialog.CreateAdapterSyncRoleComboBox();
                        }

                        if (propertyAdapterBase != null)
                        {
                            actionDataEditItemFirst.TryAddPropertyAdapter(propertyAdapterBase);
                        }
                    }
                }

                return;
            }

            var sp = (IServiceProvider)actionData.CustomArguments["WorkingContextProvider"];

            var operatingMode2 = AttributeUtilities.GetOperatingMode(data.CurrentObject);
            if (operatingMode2 == PnIoOperatingMode.IDeviceSharedDevice || operatingMode2 == PnIoOperatingMode.IDeviceSharedController)
            {
                // due to unspecd legacy we cannot determine envrionment read only correctly in processexchange, so pvccontroller would always be in "not readonly" mode, so we have to make this state explicit
                var pvc = new PnVirtualDeviceDialogController(data.CurrentObject, sp)
                {
                    IsEnvironmentalReadOnly = (actionData.CustomArguments["ReadOnly"] as bool?) ?? default(bool)
                };

                var getPvcExtensions = GetPvcExtensions( data.CurrentObject );
                if( getPvcExtensions != null )
                {
                    PnIOIFDecentralPvcFactory.GetPnIOIFDecentralPvc( actionData.CurrentObject, 
                                                                                            s_iDeviceDialogName, 
                                                                                            treeNodeId, 
                                                                                            sp,
                                                                                            getPvcExtensions ).Initialize( actionData );
                }
                else
                {
                    new PnIrtIFDecentralPvc( sp, data.CurrentObject, s_iDeviceDialogName, treeNodeId ).Initialize( actionData );
                }
                ( (PropertyViewControllerBase) pvc ).Initialize( actionData );

                // Handled is set only for shared modes. Other modes fall through to other
                // handlers.
                actionData.Handled = true;
            }
        }

        /// <summary>
        /// Print start method for all property pages/documentation
        /// </summary>
        /// <param name="step">Not used</param>
        /// <param name="data">Standard arguments, currentObject is interface submodule</param>
        protected override void PrintMain(int step, IActionData data)
        {
        }

        /// <summary>
        /// Overrides FinalizeUploadOrImportMigration
        /// </summary>
        /// <param name="step">not used</param>
        /// <param name="data">the action data</param>
        protected override void FinalizeUploadImportMigration(int step, IActionData data)
        {
            base.FinalizeUploadImportMigration(step, data);

            if (data == null)
            {
                return;
            }

            var interfaceSubmodule = data.CurrentObject.ConfigObject;

            // The fallback here is 1u, while other reads in this class use 0u. So a missing
            // attribute is treated as whatever mode the value 1 stands for, not the value 0.
            var operatingMode = (PnIoOperatingMode)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 1u);
            if (operatingMode == PnIoOperatingMode.IDeviceSharedController)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                // load subacfs
                var pnVirtualIDeviceMandatory = (PnVirtualIDeviceMandatory)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnVirtualIDeviceMandatory",
                    attributeAccessCode, 0u);
                if (pnVirtualIDeviceMandatory != PnVirtualIDeviceMandatory.NOT_MANDATORY)
                {
                    LoadModeDeviceIfAcf(interfaceSubmodule);
                }
                LoadAcfsForIDevice(interfaceSubmodule);
                LoadAcfClientExtensions(interfaceSubmodule);

                // The update time is computed on demand by GetHandlerUpdateTime. It is never
                // stored.
                interfaceSubmodule.AttributeAccess.AddAnyAttribute<Int64>( "PnUpdateTime",
                                                                                                  GetHandlerUpdateTime,
                                                                                                  null );

                /// Generate new UUID when the IF is imported.
                /// Must be done after LoadAcfsForIDevice, because GenerateNewPnArUuid relies on the attribute from the Iacf.
                SdbUtility.GenerateNewPnArUuid(interfaceSubmodule);
            }
            else if (operatingMode == PnIoOperatingMode.IDeviceSharedDevice)
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                /// the amount of acfs to be loaded depends on the availability of the pnvirtualidevicemandatory attribute
                var pnVirtualIDeviceMandatory = (PnVirtualIDeviceMandatory)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnVirtualIDeviceMandatory",
                    attributeAccessCode, 0u);
                if (pnVirtualIDeviceMandatory != PnVirtualIDeviceMandatory.NOT_MANDATORY)
                {
                    LoadModeDeviceIfAcf(interfaceSubmodule);
                }
                LoadAcfsForIDevice(interfaceSubmodule);
                LoadAcfClientExtensions(interfaceSubmodule);
                /// Generate new UUID when the IF is imported.
                /// Must be done after LoadAcfsForIDevice, because GenerateNewPnArUuid relies on the attribute from the IacF.
                SdbUtility.GenerateNewPnArUuid(interfaceSubmodule);

                interfaceSubmodule.AttributeAccess.AddAnyAttribute<Int64>( "PnUpdateTime",
                                                                                                 GetHandlerUpdateTime,
                                                                                                 null );

                // Only the shared device mode rewires transfer module links after import.
                UpdateTransferModuleRealtionsAfterImport( interfaceSubmodule );
            }
        }

        internal void UpdateTransferModuleRealtionsAfterImport( IConfigObject interfaceSubmodule )
        {
            // The interface may have no virtual IDevice. In that case there are no transfer
            // relations to rewire.
            var vID = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule, true);
            if (vID == null)
            {
                return;
            }

            var virtualSubmodules = NavigationUtilities.GetVirtualSubmodules(vID);
            if (virtualSubmodules == null)
            {
                return;
            }

            foreach (var submodule in virtualSubmodules)
            {

                if (AttributeUtilities.PnIoIsTransferModule( submodule ))
                {
                    var wrapperContainer = new TransferModuleRelationWrapperContainer(submodule.ConfigObject);
                    foreach (var wrapper in wrapperContainer.Container)
                    {
                        var tmRelation = wrapper.TransferModuleRelation;
                        if (tmRelation != null)
                        {
                            var data = tmRelation.LinkAccess.GetLinkedObject((int)ConfigDeviceItemData.TransferredIOData);
                            if (data != null)
                            {
                                var type = DeviceItemType.Get(data);
                                if (type.Module)
                                {
                                    using (var link = tmRelation.LinkAccess.GetLinkCollection((int)ConfigDeviceItemData.TransferredIOData))
                                    {
                                        var submodules = PnNavigationUtility.GetSubmodulesSorted(data);
                                        if (submodules != null && submodules.Count > 0)
                                        {
                                            // A link that points at a whole module is redirected
                                            // to the module's first sorted submodule. Remove comes
                                            // before Add so the collection never holds both.
                                            // Modules without submodules keep their link.
                                            link.Remove(data);
                                            link.Add(submodules[0]);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// implementation for processexchange action
        /// </summary>
        /// <param name="exchangeActionData">action data</param>
        /// <param name="exchangeActionManager">action manager</param>
        protected override void ProcessExchangeAction(IExchangeActionData exchangeActionData, IActionManager exchangeActionManager)
        {
            if (exchangeActionData is null || exchangeActionManager is null)
            {
                return;
            }

            // delete all io-devideses when op-mode changes ( from controller to device and back )
            if ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.SourceObject) == ActionObjectRoles.SourceObject)
            {
                IActionDataExchangeItem actionDataExchangeItem = (IActionDataExchangeItem)exchangeActionData.GetFirstItem(exchangeActionData.CurrentObject, ActionObjectRoles.SourceObject);

                IConfigBase target = actionDataExchangeItem.Target;
                var toBeOpMode = (PnIoOperatingMode)(int)target.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 0u);

                if (exchangeActionManager.IsCheckOnly == false)
                {
                    // Going to the shared controller mode deletes existing IO devices only if the
                    // current mode support is lost. The update time attribute is removed in the
                    // same case.
                    if (toBeOpMode == PnIoOperatingMode.IDeviceSharedController &&
                        DeviceExchangeHelper.IsCurrentPnIoOperatingModeSupportLost( actionDataExchangeItem, toBeOpMode ) )
                    {
                        var controllers = target.AcfManager.LinkAccess.GetLinkedObjects((int)DeviceItemData.DeviceItems, null);
                        if (controllers != null)
                        {
                            foreach (IConfigBase controller in controllers)
                            {
                                // just to make sure that the Pnobject is part of the Controller station..
                                if (controller.AcfManager.GetAcfByName("AcfPnIODeviceBase") != null)
                                {
                                    PnObjectUtilities.DeleteObject(controller);
                                }
                            }
                        }
                        target.AttributeAccess.RemoveAttribute("PnUpdateTime");
                    }
                    if (toBeOpMode == PnIoOperatingMode.NORMAL)
                    {
                        var supportedModes = AttributeUtilities.GetPnIoOperatingModesSupported(target.ConfigObject);
                        // An interface that supports exactly NORMAL and the shared controller mode
                        // loses its IO devices when switching to NORMAL. The exception is when the
                        // exchange type itself is an IDevice.
                        if (supportedModes.Count == 2 &&
                            supportedModes.Contains(PnIoOperatingMode.NORMAL) &&
                            supportedModes.Contains(PnIoOperatingMode.IDeviceSharedController))
                        {
                            Int32 exchangeMode = 0;

                            // exchangeMode stays 0 if the type attribute is absent.
                            actionDataExchangeItem.ConfigObjectType.GetTypeAttributeAsInt32( "PnFunctions", out exchangeMode );
                            if (exchangeMode != (int)PnFunctionsExchange.IDevice)
                            {
                                var controllers = target.AcfManager.LinkAccess.GetLinkedObjects((int)DeviceItemData.DeviceItems, null);
                                if (controllers != null)
                                {
                                    foreach (IConfigBase controller in controllers)
                                    {
                                        // just to make sure that the Pnobject is part of the Controller station..
                                        if (controller.AcfManager.GetAcfByName("AcfPnIODeviceBase") != null)
                                        {
                                            PnObjectUtilities.DeleteObject(controller);
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            if ((exchangeActionData.GetRoles(exchangeActionData.CurrentObject) & ActionObjectRoles.TargetObject) == ActionObjectRoles.TargetObject)
            {
                IConfigBase currentObject = exchangeActionData.CurrentObject;
                if (currentObject != null)
                {
                    var supportedModes = AttributeUtilities.GetPnIoOperatingModesSupported(currentObject.ConfigObject);

                    // A target that cannot be a shared controller needs an IO controller. One is
                    // queued for creation only if no linked item already carries the controller
                    // ACF.
                    if (!supportedModes.Contains(PnIoOperatingMode.IDeviceSharedController))
                    {
                        var controllers = currentObject.AcfManager.LinkAccess.GetLinkedObjects((int)DeviceItemData.DeviceItems, null);
                        if (controllers != null)
                        {
                            bool better = false;

                            foreach (IConfigBase controller in controllers)
                            {
                                if (controller.AcfManager.GetAcfByName("AcfPnIOControllerBase") != null)
                                {
                                    better = true;
                                    break;
                                }
                            }

                            if (!better)
                            {
                                // then create a new controller as well..
                                /// Note: Use '11' created with V11 64Bit
                                /// and here is IO Controller
                                DlcVersion ControllerVersion = new DlcVersion(11, 0, 0, 0);
                                IConfigObjectTypeInfo metaControllerInfo = currentObject.HwcnBasicsFacade.HwcnMetaService.GetConfigObjectTypeInfo("IOController_PROFINET", ControllerVersion);
                                exchangeActionData.AddItemToCreate(metaControllerInfo, currentObject);
                            }
                        }
                    }

                    {

                        /// Generate new UUID only after AppClass was changed.
                        /// because the UUID is bound to the device and also to a particular AppClass.
                        var operatingMode = AttributeUtilities.GetOperatingMode(currentObject);
                        if (operatingMode == PnIoOperatingMode.IDeviceSharedController ||
                            operatingMode == PnIoOperatingMode.IDeviceSharedDevice)
                        {
                            SdbUtility.GenerateNewPnArUuid(currentObject);
                        }
                    }
                }
            }
            // The base handling runs last, after the mode-specific deletions and creations above.
            base.ProcessExchangeAction(exchangeActionData, exchangeActionManager);
        }

        /// <summary>
        /// Load the Iacf AcfPnModeDeviceIFCp.
        /// </summary>
        /// <param name="interfaceSubmodule">The <see cref="IConfigBase"/>.</param>
        protected void LoadModeDeviceIfAcf( IConfigBase interfaceSubmodule )
        {
            AcfUtility.AddAcf(interfaceSubmodule, AcfPnModeDeviceIfCpName);
        }

        /// <summary>
        /// Loads Acfs for I-Devices contained within the interfaceSubmodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface. Expected to be part of IDevice</param>
        protected virtual void LoadAcfsForIDevice(IConfigBase interfaceSubmodule)
        {
            AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(m_AcfPnIDeviceSdbBaseName, 10, 5, 0));
            AcfUtility.AddAcf(interfaceSubmodule, new AcfAttribute(m_AcfPnDeviceSdbStrategyCPName, 10, 5, 0));
        }

        /// <summary>
        /// Unloads Acfs for I-Devices contained within the interfaceSubmodule.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface. Expected to be part of IDevice</param>
        protected virtual void UnLoadAcfsForIDevice(IConfigBase interfaceSubmodule)
        {
            AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute(m_AcfPnIDeviceSdbBaseName, 10, 5, 0));
            AcfUtility.RemoveAcf(interfaceSubmodule, new AcfAttribute(m_AcfPnDeviceSdbStrategyCPName, 10, 5, 0));
            AcfUtility.RemoveAcf(interfaceSubmodule, AcfPnModeDeviceIfCpName);
        }

        /// <summary>
        /// Adds TranferMappingTable property page printing
        /// </summary>
        /// <param name="detailsPropertyAdapters">details advanced property container</param>
        /// <param name="printItem">print property container</param>
        /// <param name="configObject">configObject</param>
        /// <param name="item">address mapping item</param>
        /// <param name="transferAreaPrintSection">print section of the transfer area.</param>
        internal static void AddTransferMappingTablePrinting(IPropertyContainer detailsPropertyAdapters, IActionDataPrintItem printItem, IConfigObject configObject, Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressMapping.IAddressMapItem item, IPrintingSection transferAreaPrintSection)
        {
            // The mapping section is looked up by slot number. When it is absent, the routing
            // checks below are skipped and nothing is printed.
            var printSectionOfTranferMapping = transferAreaPrintSection.GetSubSection("DetailsNodeCatForward_" + item.UniqueSlotNumber.ToString());

            int routerCaps = configObject.AttributeAccess.GetAnyAttribute<int>("PnIoRouterCapabilities");
            // Bit 1 of the router capabilities means Forward and bit 2 means Transfer. Without
            // either bit, nothing is printed for this item.
            if ((routerCaps & (3/*Forward and/or Transfer*/)) != 0 && printSectionOfTranferMapping != null)
            {
                bool isUseSubslot = configObject.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceUseSubslot", new AttributeAccessCode(), true);
                var vsub = TransferModuleHelperFunctions.GetVirtualSubmodule(configObject, item.UniqueSlotNumber, isUseSubslot);
                if (vsub == null)
                {
                    return;
                }
                int commType = vsub.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType");
                // With Forward set, only the uplink communication type 20 is printed.
                if (((routerCaps & (1/*Forward*/)) == 1) && commType != 20)//AmPdevUplink
                {
                    return;/* Skip this item because Routing is enabled but item is not CommType::AmPdevUplink!*/
                }

                var wrapperContainer = new TransferModuleRelationWrapperContainer( (IConfigBase)vsub ) { };

                var containterCount = wrapperContainer.Container;
                // With Transfer set, only the downlink type 1 that has at least one relation is
                // printed. When both bits are set, both filters apply, so an item must satisfy
                // both.
                if ((routerCaps & (2/*Transfer*/)) == 2)
                {
                    if (commType != 1/*AmPdevDownlink*/)
                    {
                        return;/* Skip this item because Transfer is enabled but item is not CommType::AmPdevDownlink!*/
                    }
                    if (containterCount.Count == 0)
                    {
                        return;/* Skip this item because it has no transfer relations!*/
                    }
                }
                // print containers  
                var printVId = printSectionOfTranferMapping.AddSubSection("TranferMappingTable", new MultiLanguageString("Heading_TransferModuleConfiguration", typeof(PnDxDetailDialogController)).ToString(), 1, 0, 100, printItem);
                int tmSubsectionCount = 0;


                var detailsParentSectionId = printVId.SectionId;
                foreach (TransferModuleRelationWrapper containerElement in containterCount)
                {
                    if (!containerElement.IsDummy)
                    {
                        tmSubsectionCount++;
                        var indexStr = tmSubsectionCount.ToString();
                        // Row ids are numbered from 1 and count only non-dummy relations, so dummy
                        // entries leave no gap in the numbering.
                        var detailsNodeCatForwardRtActualHeadingSectionId = detailsParentSectionId + $"_Row{indexStr}";
                        if (printVId.GetSubSection(detailsNodeCatForwardRtActualHeadingSectionId) == null)
                        {
                            IPrintingSection subSection2 = printVId.AddSubSection(detailsNodeCatForwardRtActualHeadingSectionId, null, tmSubsectionCount, Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting.PrintingSectionStyle.Table, 100, printItem);
                            subSection2.AddProperty("Offest", Utility.GetResourceString("Heading_TransferModule_TargetOffset"), StringifyBitOffset(containerElement.TargetOffset), null, 2, false, 100, printItem);
                            string str;
                            str = containerElement.ToString();
                            subSection2.AddProperty("RelatedModule", Utility.GetResourceString("Heading_TransferModule_RemoteModule"), str, null, 3, false, 100, printItem);
                            subSection2.AddProperty("IOType", Utility.GetResourceString("Heading_TransferModule_IOType"), containerElement.IOType.ToString(), null, 4, false, 100, printItem);
                            subSection2.AddProperty("BeginOffset", Utility.GetResourceString("Heading_TransferModule_SourceOffset"), StringifyBitOffset(containerElement.SourceOffset), null, 5, false, 100, printItem);
                            // The end is the last bit of the source range, so it is offset +
                            // length - 1. Offset 16 with length 8 prints "2.7". A zero length
                            // wraps the ushort to 65535 when the offset is 0.
                            subSection2.AddProperty("EndOffset", Utility.GetResourceString("Heading_TransferModule_SourceEnd"), StringifyBitOffset((ushort)(containerElement.SourceOffset + containerElement.Length - 1)), null, 6, false, 100, printItem);
                        }
                        else
                        {
                            // If a row section with this id already exists, the row is added under
                            // the same id with "_1" appended. This avoids a duplicate section id.
                            IPrintingSection subSection2 = printVId.AddSubSection(detailsNodeCatForwardRtActualHeadingSectionId + "_1", null, tmSubsectionCount, Siemens.Welrator.HwConfiguration.Application.Services.Printing.PropertyPrinting.PrintingSectionStyle.Table, 100, printItem);
                            subSection2.AddProperty("Offest", Utility.GetResourceString("Heading_TransferModule_TargetOffset"), StringifyBitOffset(containerElement.TargetOffset), null, 2, false, 100, printItem);
                            string str;
                            str = containerElement.ToString();
                            subSection2.AddProperty("RelatedModule", Utility.GetResourceString("Heading_TransferModule_RemoteModule"), str, null, 3, false, 100, printItem);
                            subSection2.AddProperty("IOType", Utility.GetResourceString("Heading_TransferModule_IOType"), containerElement.IOType.ToString(), null, 4, false, 100, printItem);
                            subSection2.AddProperty("BeginOffset", Utility.GetResourceString("Heading_TransferModule_SourceOffset"), StringifyBitOffset(containerElement.SourceOffset), null, 5, false, 100, printItem);
                            subSection2.AddProperty("EndOffset", Utility.GetResourceString("Heading_TransferModule_SourceEnd"), StringifyBitOffset((ushort)(containerElement.SourceOffset + containerElement.Length - 1)), null, 6, false, 100, printItem);
                        }
                    }
                }

                // The routing time row is printed only if an adapter exists for this slot.
                if (detailsPropertyAdapters[$"TransferModuleRoutingTimeComboBox{item.UniqueSlotNumber}"] != null)
                {
                    var detailsRouteTimeHeadingSectionId = new MultiLanguageString("Heading_TransferModuleUpdateTime", typeof(PnDxDetailDialogController)).ToString();
                    var detailsRouteTimeSectionId = "TransferModuleRoutingTimeComboBox";
                    string strVal = detailsPropertyAdapters[$"TransferModuleRoutingTimeComboBox{item.UniqueSlotNumber}"].PropertyValue.ToString();
                    IPrintingSection subSection1 = printVId.AddSubSection(detailsRouteTimeHeadingSectionId, null, 2, 0, 100, printItem);
                    subSection1.AddProperty(detailsRouteTimeSectionId, detailsRouteTimeHeadingSectionId, strVal, null, 2, false, 100, printItem);
                }
            }
        }

        /// <summary>
        /// Converts to string from a value
        /// </summary>
        /// <param name="bitOffset">bit offset</param>
        /// <returns>representing a string</returns>
        private static string StringifyBitOffset(ushort bitOffset)
        {
            // Splits a bit offset into "byte.bit". For example, 27 becomes "3.3", because 27 / 8 =
            // 3 and 27 % 8 = 3.
            return Convert.ToString((int)(bitOffset / 8), 10) + "." + Convert.ToString((int)(bitOffset % 8), 10);
        }

        #endregion // Interface

        #region Implementation

        /// <summary>
        /// This method registers the action delegates for this acf.
        /// </summary>
        /// <param name="mgr">The AcfManager of the Station/Container.</param>
        private void InitActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.BaseActions;

            baseActions.CreateInit += OnCreateInit;
            baseActions.CopyInit += OnCopyInit;

            baseActions.FinalizeInit += FinalizeInit;

            // No multicast action methods have to be registered for administration station context
            IConfigBase station = mgr.AcfManager.ConfigObject;
            // Temporary contexts register only the init events, and CloseActions mirrors this
            // rule. The two methods must keep the same registrations to unregister symmetrically.
            if (station.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            // The prepare step at 1000 may switch NORMAL to IoController before the check at 5000
            // runs.
            baseActions.RegisterMulticastMethod("CheckConsistency", 1000, PrepareCheckConsistency);
            baseActions.RegisterMulticastMethod("CheckConsistency", 5000, MulticastMethod_CheckConsistency);

            baseActions.RegisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);

            baseActions.RegisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);

            baseActions.RegisterMethod("IsInterfaceSubmoduleIDeviceShareCapable", GenericMethodIsInterfaceSubmoduleIDeviceShareCapable);

        }

        /// <summary>
        /// This method unregisters the action delegates for this acf.
        /// </summary>
        /// <param name="mgr">The AcfManager of the Station/Container.</param>
        private void CloseActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.BaseActions;

            baseActions.CreateInit -= OnCreateInit;
            baseActions.CopyInit -= OnCopyInit;

            baseActions.FinalizeInit -= FinalizeInit;

            // No multicast action methods have to be registered for administration station context
            IConfigBase station = mgr.AcfManager.ConfigObject;
            if (station.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            baseActions.UnregisterMulticastMethod("CheckConsistency", 1000, PrepareCheckConsistency);
            baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MulticastMethod_CheckConsistency);

            baseActions.UnregisterMulticastMethod("GetBackPackAttributes", 5000, MulticastMethod_GetBackPackAttributes);

            baseActions.UnregisterMulticastMethod("SetBackPackAttributes", 5000, MulticastMethod_SetBackPackAttributes);

            baseActions.UnregisterMethod("IsInterfaceSubmoduleIDeviceShareCapable");
        }

        /// <summary>
        /// Loads first the mode ACFs
        /// </summary>
        /// <param name="mgr">station or container configobject</param>
        private void AddUrgentAcfs(IConfigObject mgr)
        {
            var interfaceSubmodule = mgr.ConfigObject;
            var operatingMode = interfaceSubmodule.GetOperatingMode();
            // load subacfs
            // This will guarantee that a mode ACF is loaded during the special case of 
            // in the device an interface subslot is inserted into another subslot.
            // This has such a big effort cause the interface subslot is our '1.4' and normally
            // not part of TryModeChange at such an early time
            if ((operatingMode == PnIoOperatingMode.IDeviceSharedController) || (operatingMode == PnIoOperatingMode.IDeviceSharedDevice))
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                var pnVirtualIDeviceMandatory = (PnVirtualIDeviceMandatory)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnVirtualIDeviceMandatory",
                    attributeAccessCode, 0u);
                if (pnVirtualIDeviceMandatory != PnVirtualIDeviceMandatory.NOT_MANDATORY)
                {
                    LoadModeDeviceIfAcf(interfaceSubmodule);
                }
            }
        }

        /// <summary>
        /// Changes the OperatingMode
        /// </summary>
        /// <param name="newOperatingMode">Desired OperatingMode</param>
        /// <param name="oldOperatingMode">Current OperatingMode</param>
        /// <param name="supportedOperatingModes">List of supported OperatingModes</param>
        /// <param name="interfaceSubmodule">The main object</param>
        private void ChangeOperatingMode(PnIoOperatingMode newOperatingMode,
                                                        PnIoOperatingMode oldOperatingMode,
                                                        System.Collections.Generic.ICollection<PnIoOperatingMode> supportedOperatingModes,
                                                        IConfigBase interfaceSubmodule)
        {
            if (newOperatingMode == PnIoOperatingMode.IDeviceSharedController)
            {
                IConfigBase iocIOSystemCarrier = NavigationUtilities.GetIOControllerIOSystemCarrier(interfaceSubmodule);
                // The old IO controller is disconnected, its connector purged, and it is then
                // deleted. Its sync domain link must be removed by hand, while the interface still
                // reports the old domain.
                if (iocIOSystemCarrier != null)
                {
                    DisconnectFromIOSystem(iocIOSystemCarrier, PnNavigationUtility.GetIOSystemOfIOController);
                    PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(interfaceSubmodule, iocIOSystemCarrier);
                    PnObjectUtilities.DeleteObject(iocIOSystemCarrier);

                    //Disconnect IO controller sync domain from old sync domain (only if interface was shareable)
                    //The IO controller is deleted, but virtual device is still part of its sync domain -> has to be removed manually
                    //The interface submodule has not yet changed its mode, so the sync domain in interface submodule is still alive
                    IConfigBase syncDomain = interfaceSubmodule.GetSyncDomainOfInterface();
                    if (syncDomain != null)
                    {
                        AcfDomain acfDomain = (AcfDomain)syncDomain.AcfManager.GetAcfByName("AcfSyncDomain");
                        if (acfDomain != null)
                        {
                            acfDomain.RemoveIOControllerInterface(interfaceSubmodule.CoreObject);
                        }
                    }
                }

                // Its no sense to check BM differences between V13 and V11 - so use the "stronger condition"
                var sysOverallCapabilities = new SystemRedundancyFeatureChecks();
                // Systems with redundancy support or share capability use the IO device manager.
                // Others get one local IO device marked as slave.
                if( sysOverallCapabilities.IsSdrSystemRedundancySupported() ||
                       SharedIDeviceService.IsSharedIDeviceCapable( interfaceSubmodule?.CoreObject ) )
                {
                    IODeviceManager.CreateIoDevices(interfaceSubmodule, true);
                }
                else
                {
                    // create an io-device with io-systemconnector
                    IConfigBase ioSystemIODeviceCarrier = NavigationUtilities.GetIODeviceIOSystemConnector(interfaceSubmodule);
                    if (ioSystemIODeviceCarrier == null)
                    {
                        ioSystemIODeviceCarrier = PnObjectUtilities.CreateIODevice(interfaceSubmodule, true, null);
                    }
                    ioSystemIODeviceCarrier.AttributeAccess.SetAnyAttribute<bool>("IsSlaveType", true);
                }
                // The virtual devices step is skipped for the pure NORMAL/shared controller pair.
                // It still runs below if a mandatory virtual IDevice is missing.
                if (supportedOperatingModes.Count != 2 ||
                    !(supportedOperatingModes.Contains(PnIoOperatingMode.NORMAL) && supportedOperatingModes.Contains(PnIoOperatingMode.IDeviceSharedController)))
                {
                    CreateRemoveVirtualDevices(interfaceSubmodule, newOperatingMode);
                }

                // load subacfs
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                var pnVirtualIDeviceMandatory = (PnVirtualIDeviceMandatory)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnVirtualIDeviceMandatory",
                    attributeAccessCode, 0u);
                if (pnVirtualIDeviceMandatory != PnVirtualIDeviceMandatory.NOT_MANDATORY)
                {
                    LoadModeDeviceIfAcf(interfaceSubmodule);
                    var virtualIDevice = NavigationUtilities.GetVirtualIDevice(interfaceSubmodule);
                    if (virtualIDevice == null)
                    {
                        CreateRemoveVirtualDevices(interfaceSubmodule, newOperatingMode);
                    }
                }
                LoadAcfsForIDevice(interfaceSubmodule);
                LoadAcfClientExtensions(interfaceSubmodule);

                interfaceSubmodule.AttributeAccess.AddAnyAttribute<Int64>( "PnUpdateTime",
                                                                                                GetHandlerUpdateTime,
                                                                                                null );

                // The optional flag is added with a default of false.
                interfaceSubmodule.AttributeAccess.AddAnyAttribute<bool>( "PnIoInterfaceIsOptional",
                                                                                                null,
                                                                                                false,
                                                                                                false,
                                                                                                true );

                //Generate new UUID when AppClass is changed from NORMAL to IDeviceSharedController.
                //( as with LoadAcfsForIDevice(interfaceSubmodule) -> the same place )
                SdbUtility.GenerateNewPnArUuid(interfaceSubmodule);
            }
            else if (newOperatingMode == PnIoOperatingMode.IoController)
            {
                //Create an io-controller if there is none
                IConfigBase iocIOSystemCarrier = NavigationUtilities.GetIOControllerIOSystemCarrier(interfaceSubmodule);
                if (iocIOSystemCarrier == null)
                {
                    PnObjectUtilities.CreateIOController(interfaceSubmodule,
                                                                                    Utility.GetActionMode( interfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState));
                }
                else
                {
                    iocIOSystemCarrier.AttributeAccess.SetAnyAttribute<bool>("IsMasterType", true);
                }
                //Remove all io-devices
                foreach (var iodevice in NavigationUtilities.GetIODevices(interfaceSubmodule))
                {
                    DisconnectFromIOSystem(iodevice.ConfigObject, PnNavigationUtility.GetIOSystemOfIODevice);
                    PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(interfaceSubmodule, iodevice.ConfigObject);
                    PnObjectUtilities.DeleteObject(iodevice.ConfigObject);
                }
                //Remove Virtual IDevice
                CreateRemoveVirtualDevices(interfaceSubmodule, newOperatingMode);

                //Remove Acf for IDevice
                UnLoadAcfsForIDevice(interfaceSubmodule);
                UnLoadAcfClientExtensions(interfaceSubmodule);

                interfaceSubmodule.AttributeAccess.RemoveAttribute( "PnUpdateTime" );

                //Connect the io-controller interface to the sync domain of the interface submodule
                IConfigBase syncDomain = interfaceSubmodule.GetSyncDomainOfInterface();
                if (syncDomain != null)
                {
                    AcfDomain acfDomain = (AcfDomain)syncDomain.AcfManager.GetAcfByName("AcfSyncDomain");
                    if (acfDomain != null)
                    {
                        acfDomain.AddIOControllerInterface(interfaceSubmodule);
                    }
                }
            }
            else if (newOperatingMode == PnIoOperatingMode.NORMAL)
            {
                //Remove io-controller if there is
                IConfigBase iocIOSystemCarrier = NavigationUtilities.GetIOControllerIOSystemCarrier(interfaceSubmodule);
                if (iocIOSystemCarrier != null)
                {
                    DisconnectFromIOSystem(iocIOSystemCarrier, PnNavigationUtility.GetIOSystemOfIOController);
                    PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(interfaceSubmodule, iocIOSystemCarrier);
                    PnObjectUtilities.DeleteObject(iocIOSystemCarrier);
                }
                //Remove all io-devices and the Virtual IDevice
                var iodevices = NavigationUtilities.GetIODevices(interfaceSubmodule);
                foreach (var iodevice in iodevices)
                {
                    DisconnectFromIOSystem(iodevice.ConfigObject, PnNavigationUtility.GetIOSystemOfIODevice);
                    // This call runs once per IO device and not at all when there are none.
                    CreateRemoveVirtualDevices(interfaceSubmodule, newOperatingMode);
                    PnObjectUtilities.PurgeIoConnectorFromConnectorsCollection(interfaceSubmodule, iodevice.ConfigObject);
                    PnObjectUtilities.DeleteObject(iodevice.ConfigObject);
                }

                //Remove Acf for IDevice
                if (iodevices.Count > 0)
                {
                    UnLoadAcfsForIDevice(interfaceSubmodule);
                }

                interfaceSubmodule.AttributeAccess.RemoveAttribute( "PnUpdateTime" );
            }
            else if (newOperatingMode == PnIoOperatingMode.IDeviceSharedDevice)
            {
                //Device is local I-Device -> Create an IO-Controller
                IConfigBase iocIOSystemCarrier = NavigationUtilities.GetIOControllerIOSystemCarrier(interfaceSubmodule);
                if (iocIOSystemCarrier == null)
                {
                    PnObjectUtilities.CreateIOController(interfaceSubmodule,
                                                                                    Utility.GetActionMode( interfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState));
                }
                else
                {
                    iocIOSystemCarrier.AttributeAccess.SetAnyAttribute<bool>("IsMasterType", true);
                }

                // create an io-device with io-systemconnector
                IConfigBase ioSystemIODeviceCarrier = NavigationUtilities.GetIODeviceIOSystemConnector(interfaceSubmodule);
                if (ioSystemIODeviceCarrier == null)
                {
                    ioSystemIODeviceCarrier = PnObjectUtilities.CreateIODevice(interfaceSubmodule, true, null);
                }
                ioSystemIODeviceCarrier.AttributeAccess.SetAnyAttribute<bool>("IsSlaveType", true);

                // it is local, so we need a mode ACf for now
                LoadModeDeviceIfAcf(interfaceSubmodule);

                LoadAcfsForIDevice(interfaceSubmodule);

                LoadAcfClientExtensions(interfaceSubmodule);

                CreateRemoveVirtualDevices(interfaceSubmodule, newOperatingMode);

                SdbUtility.GenerateNewPnArUuid(interfaceSubmodule);

                // The update time attribute is added only when coming from a mode that had removed
                // it.
                if (oldOperatingMode == PnIoOperatingMode.IoController ||
                    oldOperatingMode == PnIoOperatingMode.NORMAL)
                {
                    interfaceSubmodule.AttributeAccess.AddAnyAttribute<Int64>( "PnUpdateTime",
                                                                                                 GetHandlerUpdateTime,
                                                                                                 null );
                }

            }
        }

        /// <summary>
        /// This method calls the action to create and remove virtual i-devices.
        /// </summary>
        /// <param name="interfaceSubmodule">The interface submodule.</param>
        /// <param name="newOperatingMode">The new operating mode.</param>
        private static void CreateRemoveVirtualDevices(IConfigBase interfaceSubmodule, PnIoOperatingMode newOperatingMode)
        {
            // During upload no virtual devices are created or removed.
            if ((interfaceSubmodule.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemState.Uploading) == EngineeringSystemState.Uploading)
            {
                return;
            }

            IMethodData methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "IDeviceCreateDeleteVirtualIDevices";
            methodData.Arguments.Add("NewOperatingMode", newOperatingMode);
            interfaceSubmodule.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// This method calls the method that disconnects the object from the IO System, if it is connected to one.
        /// </summary>
        /// <param name="baseObject">The configuration object.</param>
        /// <param name="ioSystemGetter">Gets the IO system of the object.</param>
        private static void DisconnectFromIOSystem(IConfigBase baseObject, Func<IConfigBase, IConfigBase> ioSystemGetter)
        {
            // An object that is not in an IO system is left as is.
            if (ioSystemGetter(baseObject) == null)
            {
                return;
            }

            IMethodData methodData = baseObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "DisconnectFromMastersystem";
            // The disconnect runs without its check.
            methodData.Arguments["Check"] = false;
            baseObject.BaseActions.CallMethod(methodData);
        }

        /// <summary>
        /// changes the OperatingMode while an Undo
        /// </summary>
        /// <param name="newOperatingMode">Desired OperatingMode</param>
        /// <param name="oldOperatingMode">Current OperatingMode</param>
        /// <param name="interfaceSubmodule">The main object</param>
        private void ChangeOperatingModeDuringUndo(PnIoOperatingMode newOperatingMode, PnIoOperatingMode oldOperatingMode, IConfigBase interfaceSubmodule)
        {
            if (newOperatingMode == PnIoOperatingMode.IDeviceSharedController)
            {
                // load subacfs
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

                var pnVirtualIDeviceMandatory = (PnVirtualIDeviceMandatory)(int)interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnVirtualIDeviceMandatory",
                    attributeAccessCode, 0u);
                if (pnVirtualIDeviceMandatory != PnVirtualIDeviceMandatory.NOT_MANDATORY)
                {
                    LoadModeDeviceIfAcf(interfaceSubmodule);
                }
                LoadAcfsForIDevice(interfaceSubmodule);
                LoadAcfClientExtensions(interfaceSubmodule);
            }
            else if (newOperatingMode == PnIoOperatingMode.IoController)
            {
                if (oldOperatingMode == PnIoOperatingMode.IDeviceSharedController ||
                    oldOperatingMode == PnIoOperatingMode.IDeviceSharedDevice)
                {

                    UnLoadAcfsForIDevice(interfaceSubmodule);
                    UnLoadAcfClientExtensions(interfaceSubmodule);
                }
            }
            else if (newOperatingMode == PnIoOperatingMode.NORMAL)
            {
                if (oldOperatingMode == PnIoOperatingMode.IDeviceSharedController)
                {
                    IConfigBase ioDevice = NavigationUtilities.GetIODevice(interfaceSubmodule);

                    // LoadAcfsForIDevice was not undone, because the IoDevice still exists
                    if (ioDevice != null)
                    {
                        UnLoadAcfsForIDevice(interfaceSubmodule);
                    }

                }
            }
            else if (newOperatingMode == PnIoOperatingMode.IDeviceSharedDevice)
            {
                if (oldOperatingMode == PnIoOperatingMode.IoController)
                {
                    // load subacfs
                    LoadModeDeviceIfAcf(interfaceSubmodule);
                    LoadAcfsForIDevice(interfaceSubmodule);
                    LoadAcfClientExtensions(interfaceSubmodule);
                }
            }
        }

        /// <summary>
        /// Gets the update time: SendClockFactor * DeviceLocalReductionRatio * PnTimeBase of the first frame data of the IO device
        /// </summary>
        /// <param name="configAttributes">configObject</param>
        /// <param name="attributeProperties">ignored</param>
        /// <param name="accessCode">ignored</param>
        /// <param name="defaultValue">ignored</param>
        /// <returns>default 0 if no readable value found</returns>
        private Int64 GetHandlerUpdateTime(IConfigObject configAttributes, IAttributeProperties attributeProperties, AttributeAccessCode accessCode, Int64 defaultValue)
        {
            // Stays 0 when the interface has no frame data list or the list is empty. The default
            // value passed in by the caller is never used.
            Int64 rv = 0;
            var pnFrameDataList = configAttributes.ConfigObject.GetPnFrameDataListOfIODevice(false);
            if (pnFrameDataList != null && pnFrameDataList.Count > 0)
            {
                // Worked example: SendClockFactor 32 and DeviceLocalReductionRatio 4 give 32 * 4 *
                // 31.25 = 4000, so the update time is 4000 µs. The float product is truncated
                // toward zero when cast to Int64.
                rv = (Int64)(pnFrameDataList[0].SendClockFactor * pnFrameDataList[0].DeviceLocalReductionRatio * s_PnTimeBase);
            }
            return rv;
        }

        #region Event Handler

        /// <summary>
        /// Event called after all acfs from/to persistence are loaded.
        /// The method refreshes the OperatingMode and unregisters itself.
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnAcfsLoaded(object sender, AcfsLoadedEventArgs eventArgs)
        {
            IConfigBase interfaceSubmodule = eventArgs.AcfManager.ConfigObject;
            RefreshOperatingMode(interfaceSubmodule);
            UnregisterAcfsLoaded(eventArgs.AcfManager, OnAcfsLoaded);
        }

        /// <summary>
        /// Register step
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="e">Event arguments</param>
        private void OnCreateInit(object sender, ActionInitEventArgs e)
        {
            var createActionData = (ICreateActionData)e.ActionData;
            IConfigBase currentObject = createActionData.CurrentObject;
            if ((createActionData.GetRoles(currentObject) & ActionObjectRoles.CreatedObject) == ActionObjectRoles.CreatedObject)
            {
                var operatingMode = currentObject.GetOperatingMode();

                if (operatingMode == PnIoOperatingMode.IDeviceSharedController ||
                    operatingMode == PnIoOperatingMode.IDeviceSharedDevice)
                {
                    // Step 9000 creates the local IO device late in the create action, and only if
                    // one is missing.
                    e.ActionManager.RegisterForStep(9000, OnCreateFinalize);
                }
            }
        }

        /// <summary>
        /// Create IO device local if erabeled
        /// </summary>
        /// <param name="sequenceNumber">Not used</param>
        /// <param name="data">Standard arguments, currentObject is interface submodule</param>
        private void OnCreateFinalize(int sequenceNumber, IActionData data)
        {
            var io = NavigationUtilities.GetIODeviceIOSystemConnector(data.CurrentObject);
            if (io == null)
            {
                PnObjectUtilities.CreateIODevice(data.CurrentObject, false);
            }
        }

        /// <summary>
        /// Register step
        /// </summary>
        /// <param name="sender">Event sender</param>
        /// <param name="eventArgs">Event arguments</param>
        private void OnCopyInit(object sender, ActionInitEventArgs eventArgs)
        {
            var pasteActionData = (IPasteActionData)eventArgs.ActionData;
            IConfigBase currentObject = pasteActionData.CurrentObject;

            var supportedModes = AttributeUtilities.GetPnIoOperatingModesSupported(currentObject.ConfigObject);

            if (supportedModes.Contains(PnIoOperatingMode.NORMAL) &&
                supportedModes.Contains(PnIoOperatingMode.IDeviceSharedController) &&
                !supportedModes.Contains(PnIoOperatingMode.IoController))
            {
                var owner = currentObject.GetOwnerOfInterface();
                var device = currentObject.GetDevice();
                if (device != null && owner != null)
                {
                    var ownerRoles = pasteActionData.GetRoles(owner);
                    var deviceRoles = pasteActionData.GetRoles(device);
                    // A unique name is enforced only when the owner or the device is the root of
                    // the copy.
                    if ((ownerRoles & ActionObjectRoles.CopiedObjectsRoot) == ActionObjectRoles.CopiedObjectsRoot ||
                        (deviceRoles & ActionObjectRoles.CopiedObjectsRoot) == ActionObjectRoles.CopiedObjectsRoot)
                    {
                        eventArgs.ActionManager.RegisterForStep(5001, AfterCopyMain);
                    }
                }
            }
        }

        /// <summary>
        /// Validates unique name
        /// </summary>
        /// <param name="stepNo">step number</param>
        /// <param name="data">the action data</param>
        private void AfterCopyMain(int stepNo, IActionData data)
        {
            IConfigBase currentObject = data.CurrentObject;
            if (!Utility.HasObjectUniqueName(currentObject))
            {
                Utility.MakeNameUnique(currentObject);
            }
        }

        private void MulticastMethod_CheckConsistency(IMethodData methodData)
        {
            var interfaceSubmodule = methodData.ConfigObject;

            var operatingMode = AttributeUtilities.GetOperatingMode(interfaceSubmodule);
            var supportedModes = AttributeUtilities.GetPnIoOperatingModesSupported(interfaceSubmodule);

            // CHECK_CONSISTENCY : ALL_PORTS_DEACTIVATED
            if (supportedModes.Count == 2 &&
                supportedModes.Contains(PnIoOperatingMode.NORMAL) &&
                supportedModes.Contains(PnIoOperatingMode.IDeviceSharedController))
            {
                if (operatingMode == PnIoOperatingMode.NORMAL)
                {
                    CheckConsistencyUtility.CheckConsistency_ALL_PORTS_DEACTIVATED(methodData as ICheckConsistencyMethodData, "PnFunctionsInterfaceSubmodulesFeedback");
                }
            }

            // CHECK_CONSISTENCY : UPLOADED_CP_HAS_NO_CONTROLLER
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            // The attribute defaults to false, so no error is raised unless it is set.
            var checkControllerPresence = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("CheckControllerInConsistencyCheck", attributeAccessCode, false);
            if ((checkControllerPresence) && (NavigationUtilities.GetControllerInterfaceOfDeviceInterface((interfaceSubmodule)) == null))
            {
                var systemObject = interfaceSubmodule.GetOwnerOfInterface();

                var locationNavigator = interfaceSubmodule.HwcnBasicsFacade.CreateLocationNavigator(interfaceSubmodule, null, "LogicalNet");

                object[] locationNavigatorObjectParameters = new object[] { AttributeUtilities.GetName(systemObject) };

                var checkConsistencyMethodData = methodData as ICheckConsistencyMethodData;
                checkConsistencyMethodData.Log(interfaceSubmodule, "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_UPLOADEDCPHASNOCONTROLLER",
                    new MessageCellParameters(locationNavigator, locationNavigatorObjectParameters), null);

                checkConsistencyMethodData.SetReturnCode(interfaceSubmodule, ActionReturnCode.Error);


            }
        }

        /// <summary>
        /// Register step
        /// </summary>
        /// <param name="sender">sender</param>
        /// <param name="eventArgs">event args</param>
        private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IFinalizeActionData actionData = eventArgs.ActionData as IFinalizeActionData;
            ActionObjectRoles roles = actionData.GetRoles(actionData.CurrentObject);

            if ((ActionObjectRoles.DestinationObjectsRoot & roles) != ActionObjectRoles.DestinationObjectsRoot)
            {
                return;
            }

            // Finalize call back should be registered in case of upload only.
            if ((eventArgs.ActionData.CurrentObject.HwcnBasicsFacade.EngineeringSystemState & EngineeringSystemState.Uploading) == EngineeringSystemState.Uploading &&
                !Subtype.Get(eventArgs.ActionData.CurrentObject).UploadProxy)
            {
                eventArgs.ActionManager.RegisterForStep(1000, OnFinalizePrepareUpload);
            }
        }

        /// <summary>
        /// Registered for Finalize step in upload to store node attributes in upload proxy station.
        /// </summary>
        /// <param name="stepno">step number</param>
        /// <param name="data">action data</param>
        private void OnFinalizePrepareUpload(int stepno, IActionData data)
        {
            /// Get current IF and related device node.
            var actionObject = (data as IFinalizeActionData).CurrentObject;
            var node = NavigationUtilities.GetNode(actionObject.ConfigObject, 3);
            if (node == null)
            {
                return;
            }

            var subNet = node.GetSubnet();

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            var ipAddress = node.AttributeAccess.GetAnyAttribute<Int64>("NodeIPAddress", attributeAccessCode, 0L);

            //NOTE: The node number isn't important for upload as it is not persisted and is determined
            //      serially during transfer to upload proxy. Given value 1500 ensures that custom node is
            //      always inserted after device node in the upload proxy station.
            //      Given value should not conflict with valid IO controller id which is in range 1..99
            var stationNumber = 1500;

            //NOTE: We do not want finalize method being called for our custom virtual device. Hence,
            //      model type ReadOnly is given. Only IO System will be used in finalization.
            var modelType = PnIDeviceModel.UploadProxy;
            var pnPdevParametrizationDecentral = actionObject.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral",
                attributeAccessCode, 0u);

            var uploadProxyCreate = (IUploadProxyCreator)node.HwcnBasicsFacade.WorkingContext.DlcManager.Load(
                "Siemens.Welrator.HwConfiguration.BusinessLogic.UploadProxy.UploadProxyCreator");

            var vsub = uploadProxyCreate.NewVirtualDevicePN();
            vsub.Subnet = subNet?.CoreObject;
            vsub.PnStationNumber = stationNumber;
            vsub.ModelType = modelType;
            vsub.PnIPAddress = ipAddress;
            vsub.PnPdevParametrizationDecentral = pnPdevParametrizationDecentral;
            vsub.ObjectsToFinalize = new List<ObjectId> { };

            uploadProxyCreate.CreateUploadProxyPN(actionObject, vsub);
        }

        /// <summary>
        /// Gets method data to store node attributes.
        /// </summary>
        /// <param name="methodData">The method Date</param>
        private void MulticastMethod_GetBackPackAttributes(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            var dictionaryToInjectAttributes = methodData.Arguments["Attributes"] as IDictionary<Int64, String>;
            if (dictionaryToInjectAttributes == null)
            {
                return;
            }

            var configObject = methodData.ConfigObject;

            AttributeAccessCode accessCode = new AttributeAccessCode();

            var ioOperatingMode = configObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", accessCode, 0u);

            if (accessCode.IsOkay)
            {
                // Key 1030 carries the operating mode, and SetBackPackAttributes reads the same
                // key. Add throws if the key is already present.
                dictionaryToInjectAttributes.Add(1030, ioOperatingMode.ToString());
            }
        }

        /// <summary>
        /// Sets method data upon receiving from station during upload.
        /// </summary>
        /// <param name="methodData">The method data</param>
        private void MulticastMethod_SetBackPackAttributes(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            var dictionaryToExtractAttributes = methodData.Arguments["Attributes"] as IDictionary<Int64, String>;
            if (dictionaryToExtractAttributes == null)
            {
                return;
            }
            var configObject = methodData.ConfigObject;

            AttributeAccessCode accessCode = new AttributeAccessCode();

            String serializedAttribute;

            if (dictionaryToExtractAttributes.TryGetValue(1030, out serializedAttribute) == true)
            {
                // A non-numeric value makes Convert throw.
                var ioOperatingMode = Convert.ToUInt32(serializedAttribute);

                // The mode is written only on change, to avoid a needless set.
                if (configObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", accessCode, 0u) != ioOperatingMode)
                {
                    configObject.AttributeAccess.SetAnyAttribute<uint>("PnIoOperatingMode", ioOperatingMode);
                }
            }
        }

        /// <summary>
        /// Prepare method for CheckConsistency; sets the IoController mode if the mode is NORMAL and IoController is supported
        /// </summary>
        /// <param name="methodData">method data</param>
        private void PrepareCheckConsistency(IMethodData methodData)
        {
            var configObject = methodData.ConfigObject;
            if (configObject != null)
            {
                var value = configObject.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", new AttributeAccessCode(), 1u);
                if (value == (uint)PnIoOperatingMode.NORMAL)
                {
                    var supportedModes = AttributeUtilities.GetPnIoOperatingModesSupported(configObject);
                    if (supportedModes.Contains(PnIoOperatingMode.IoController))
                    {
                        configObject.AttributeAccess.SetAnyAttribute<uint>("PnIoOperatingMode", (uint)PnIoOperatingMode.IoController);
                    }
                }
            }
        }

        #endregion // Event Handler

        #endregion // Implementation
    }
}

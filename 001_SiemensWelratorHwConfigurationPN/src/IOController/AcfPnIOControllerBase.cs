using System;
using System.Collections;
using System.Collections.Generic;

using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.Log;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Assignments;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Methods;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.PNEom;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController.PNPns;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.PNFunctions.SLCClient.PnFrameGeneration;
using Siemens.Welrator.HwConfiguration.PNFunctions.SyncIOSystem;
using Siemens.Welrator.HwConfiguration.PNFunctions.SyncIOSystem.DomainItems;

using CommonPnObjectUtilities = Siemens.Welrator.HwConfiguration.PNFunctions.Common.PnObjectUtilities;
using DriveMeterModuleUtilities = Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor.AddressTailorUtility;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IOController
{
    [AcfAttribute("AcfPnIOControllerBase", 10, 5, 0, 0)]
    public class AcfPnIOControllerBase : AcfSingletonBase, IFinalizeImportOrMigration
    {
        /// <summary>
        /// Used both as the default of PnStationNumber and as the fallback in GetPnStationNumbers,
        /// so the two always agree.
        /// </summary>
        private const int m_PnStationNumberOfController = 0;
        /// <summary>
        /// Second entry of PnStationNumbers, added only when the parent interface is an I-device.
        /// </summary>
        private const int m_IDeviceStationNumber = 1500;
        /// <summary>
        /// Argument key shared by all receivers of one CheckConsistency multicast.
        /// </summary>
        private const string s_CentralCheckForwarderStationId = "CentralCheckForwarderStationId";


        /// <summary>
        /// Constructor
        /// </summary>
        /// <param name="acfInfo">Interface instance of ACF meta data.</param>
        public AcfPnIOControllerBase(IAcfInfo acfInfo)
                    : base(acfInfo)
        {   // -----------------------------------------------------------------
        }

        #region AcfBase implement

        /// <summary>
        /// Initializes ACF.
        /// </summary>
        /// <param name="mgr">Interface instance of AcfManager.</param>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null) throw new ArgumentNullException(nameof(mgr));
            base.InitAcf(mgr);

            // CreateInit is subscribed before the temporary-context exit, so persistent defaults
            // are still set there. PrepareRemove unsubscribes before its own exit, which keeps the
            // two methods symmetric.
            mgr.BaseActions.CreateInit += new ActionInitEventHandler(CreateInit);

            // exit, if we are in a CTX operation, hoping that the later passed IoControllerFacade is initialized in time...
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                // In a temporary context no transient attribute, method, edit action or link event
                // is registered. PrepareRemove skips CloseActions under the same condition, so
                // both exits must use the same test.
                return;
            }

            // Note: do this before other initializations, otherwise might result in wrong state
            Utility.UpdateCompatibleAcfLAddressX(mgr.AcfManager.ConfigObject, true);

            // LoadDxAcfs runs last, after every method and event of this object is registered.
            InitTransientAttributes(mgr);
            InitActions(mgr);
            LoadDxAcfs(mgr);
        }

        /// <summary>
        /// Loads DX ACFs
        /// </summary>
        /// <param name="mgr"></param>
        private void LoadDxAcfs(IConfigObject mgr)
        {
            // Without a parent device item, RefreshCCDXStatus is not called.
            IConfigBase deviceItem = mgr.AcfManager.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
            if (deviceItem != null)
            {
                IMethodData metData = deviceItem.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                metData.Name = "RefreshCCDXStatus";
                deviceItem.BaseActions.CallMethod(metData);
            }

        }

        /// <summary>
        /// Prepare ACF for being removed. Undo everything that was done in InitAcf, deinitialize yourself.
        /// </summary>
        /// <param name="mgr">Interface instance of AcfManager.</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null) throw new ArgumentNullException(nameof(mgr));
            base.PrepareRemove(mgr);

            // A new delegate removes the earlier subscription because delegates compare equal when
            // their target and method match.
            mgr.BaseActions.CreateInit -= new ActionInitEventHandler(CreateInit);

            // exit, if we are in a CTX operation...
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }
            // false reverses the update made with true in InitAcf.
            Utility.UpdateCompatibleAcfLAddressX(mgr.AcfManager.ConfigObject, false);

            CloseActions(mgr);
        }

        /// <summary>
        /// Checks if a mastersystem can be created.
        /// Customers may overrule this method to specify own checks.
        /// </summary>
        public virtual bool CanCreateMastersystem(IConfigObject controller)
        {
            // Returning false makes both CreateMastersystem and ConnectToMastersystem end with
            // ReturnValue false.
            return true;
        }
        #endregion

        #region methods

        /// <summary>
        /// Initializes the actions for this object.
        /// </summary>
        /// <param name="mgr">The ACF manager.</param>
        private void InitActions(IConfigObject mgr)
        {
            IBaseActions act = mgr.ConfigObject.BaseActions;
            IConfigEvents evt = mgr.ConfigObject.Events;

            // These names are the contract with callers. CloseActions must unregister exactly the
            // same set.
            act.RegisterMethod("ConnectToMastersystem", new MethodCallback(GenericMethodConnectToMastersystem));
            act.RegisterMethod("DisconnectFromMastersystem", new MethodCallback(GenericMethodDisconnectFromMastersystem));
            act.RegisterMethod("CreateMastersystem", new MethodCallback(GenericMethodCreateMastersystem));
            act.RegisterMethod("GetDeviceItem", new MethodCallback(GenericMethodGetDeviceItem));

            //EOM
            act.RegisterForEditAction(new[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, new ActionInitEventHandler(EditInitEom));

            // SLC
            var frame = new ControllerFrame();
            act.RegisterMethod("RefreshSLCInputData", new MethodCallback(frame.RefreshSLCInputDataController));

            // Navigation to Rack
            //
            act.RegisterMethod("NextStepToAddressContainer", new MethodCallback(GenericMethodNextStepToAddressContainer));
            act.RegisterMethod("GenericMethodClearSyncSettings", new MethodCallback(GenericMethodClearSyncSettings));

            // Consistency Check:
            act.RegisterMulticastMethod("CheckConsistency", 5000, new MethodCallback(MethodConsistencyCheck));

            // for receiving events
            evt.LinkCreated += new ConfigObjectEventHandler(OnIOSystemLinkCreated);
            evt.LinkDeleted += new ConfigObjectEventHandler(OnIOSystemLinkDeleted);
            // FinalizeInit is only subscribed outside a temporary context.
            act.FinalizeInit += new ActionInitEventHandler(FinalizeInit);
        }

        /// <summary>
        /// Initializes the transient attributes for this object.
        /// Transient attributes do not need to be saved/restored.
        /// </summary>
        /// <param name="mgr">The ACF manager.</param>
        private void InitTransientAttributes(IConfigObject mgr)
        {
            // PnStationNumbers
            mgr.AttributeAccess.AddArrayAttribute<int>("PnStationNumbers", new GetArrayAttributeCallback<int>(GetPnStationNumbers), null);
        }

        /// <summary>
        /// Initializes the persistent attributes for this PnIOController.
        /// </summary>
        /// <param name="data">The ActionInit data.</param>
        private void InitPersistentAttributes(IActionData data)
        {
            IAttributeAccess attrAcc = data.CurrentObject.AttributeAccess;
            // These defaults are applied at creation, after construction, so they win over ACF
            // file values. Station number is 0, reduction ratio 1, watchdog factor 3, frame class
            // 1 and sync role 0.
            attrAcc.AddAnyAttribute<bool>("IsMasterType", "IsMasterType", true, false); // PnInterfaceBase
            attrAcc.AddAnyAttribute<int>("PnStationNumber", "PnStationNumber", m_PnStationNumberOfController, false); // PnInterfaceBase
            attrAcc.AddAnyAttribute<long>("PnIoDeviceLocalReductionRatio", "PnIoDeviceLocalReductionRatio", 1L, false);

            attrAcc.AddAnyAttribute<byte>("PnIrtSyncRole", "PnIrtSyncRole", (byte)0, false); // DeviceItemBase
            attrAcc.AddAnyAttribute<byte>("PnUpdateTimeMode", "PnUpdateTimeMode", (byte)0, false); // DeviceItemBase
            attrAcc.AddAnyAttribute<long>("PnIoWatchdogFactor", "PnIoWatchdogFactor", 3L, false);
            attrAcc.AddAnyAttribute<long>("PnIoFrameClass", "PnIoFrameClass", 1L, false);

            // IoType starts at 0 and is recomputed by SetIOTypeAttribute in
            // FurtherNecessaryFinalizations.
            attrAcc.AddAnyAttribute<int>("IoType", "IoType", 0, false);
        }

        /// <summary>
        /// Closes the actions for the object.
        /// </summary>
        /// <param name="mgr">The ACF manager.</param>
        private void CloseActions(IConfigObject mgr)
        {
            IBaseActions act = mgr.ConfigObject.BaseActions;
            IConfigEvents evt = mgr.ConfigObject.Events;

            act.UnregisterMethod("ConnectToMastersystem");
            act.UnregisterMethod("DisconnectFromMastersystem");
            act.UnregisterMethod("CreateMastersystem");
            act.UnregisterMethod("GetDeviceItem");

            act.UnregisterMethod("RefreshSLCInputData");
            act.UnregisterMethod("NextStepToAddressContainer");
            act.UnregisterMethod("GenericMethodClearSyncSettings");

            //EOM
            act.UnregisterForEditAction(new[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, new ActionInitEventHandler(EditInitEom));

            // Consistency Check:
            act.UnregisterMulticastMethod("CheckConsistency", 5000, new MethodCallback(MethodConsistencyCheck));

            // for receiving events
            evt.LinkCreated -= new ConfigObjectEventHandler(OnIOSystemLinkCreated);
            evt.LinkDeleted -= new ConfigObjectEventHandler(OnIOSystemLinkDeleted);
            act.FinalizeInit -= new ActionInitEventHandler(FinalizeInit);
        }

        /// <summary>
        /// Eventhandler for creating a PnIOController.
        /// After the construction was finished initial values have to be set runtime dependent values.
        /// (Values from the ACF file would be overwritten during construction.)
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The ActionInit event data.</param>
        private void CreateInit(object sender, ActionInitEventArgs eventArgs)
        {
            InitPersistentAttributes(eventArgs.ActionData);
        }

        /// <summary>
        /// 'ActionInit' event handler for registering all handlers for the 'FinalizeUplaodOrImport' action event at once.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The ActionInit event data.</param>
        private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IActionData data = eventArgs.ActionData;
            if (data != null)
            {
                // This object is passed as the IFinalizeImportOrMigration implementation for the
                // current object.
                MigrationUtilities.FinalizeImportOrMigration(data, this);

                // BrowsingParameters is set to 1 only after the import or migration finalization
                // has run for this object.
                data.CurrentObject.AttributeAccess.SetAnyAttribute<long>("BrowsingParameters", 1L);
            }
        }

        /// <summary>
        /// Sets the IoType attribute at the passed controller object.
        /// </summary>
        /// <param name="configObject">The config object which has set the link to a new master system.</param>
        private void SetIOTypeAttribute(IConfigBase configObject)
        {
            // value to be set depends on ...
            ICoreObject masterSys = configObject.CoreObject.GetLinkedObject(DeviceItemBaseData.MasterToMastersystem); // ... whether an iosystem link is exists
            IConfigBase parent = configObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent); // ... and whether the controller
            AttributeValues.PnIoOperatingMode opMode = AttributeUtilities.GetOperatingMode(parent); // ... is in DP mode
            bool isCp = Subtype.Get(parent).CP; // ... that is a CP-1616 ...
            bool dontCreateAdrObject = parent.AttributeAccess.GetAnyAttribute<bool>("PnIoDoNotCreateAddressObjectForIoController", new AttributeAccessCode(), false); // ... and whether the ADO is disabled explicitly
            // Worked rule: IoType becomes 64 only when PnIoDoNotCreateAddressObjectForIoController
            // is false and either a master system is linked or the parent runs as IO supervisor
            // and is not a CP. Otherwise it is 0. For example, a CP in supervisor mode with no
            // link gets 0, and any object with that flag set gets 0 even with a link.
            int ioType = (((masterSys != null) || ((opMode == AttributeValues.PnIoOperatingMode.IoSupervisor) && (!isCp))) && (!dontCreateAdrObject)) ? 64 : 0;

            // set the value
            configObject.AttributeAccess.SetAnyAttribute<int>("IoType", ioType);
        }

        /// <summary>
        /// Edit init (not set as editable in ACF due to dependency)
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="e"></param>
        private void EditInitEom(object sender, ActionInitEventArgs e)
        {
            // The EOM edit runs as step 5000 of the edit action.
            e.ActionManager.RegisterForStep(5000, new ActionStepCallback(OnEomEdit));
        }

        /// <summary>
        /// Priority edit, called as first step of the edit
        /// </summary>
        /// <param name="stepno"></param>
        /// <param name="data"></param>
        private void OnEomEdit(int stepno, IActionData data)
        {
            IPrioEditActionData editData = data as IPrioEditActionData;
            if (editData == null)
            {
                return;
            }
            // The edit mode is the same for every item. Any mode other than the two EOM modes adds
            // no adapters.
            foreach (IActionDataPrioEditItem prioItem in editData.GetItems(data.CurrentObject, ActionObjectRoles.Downwards))
            {
                string editMode = editData.EditMode;
                switch (editMode)
                {
                    case "AllReadableEomAttributes":
                        AddSelectedPropertyAdapters(data.CurrentObject, prioItem, false);
                        break;
                    case "SelectedReadableEomAttributes":
                        AddSelectedPropertyAdapters(data.CurrentObject, prioItem, true);
                        break;
                }
            }
        }

        /// <summary>
        /// Method for performing the method CreateInterfaceSubSystem.
        /// This method can perform a berecheck if the submodule can connect to a controller device.
        /// The berecheck can be initiated by the caller by using the parameter 'check'.
        /// </summary>
        /// <param name="data">The invocation data.</param>
        /// <remarks>This method can also be called without any attribute.</remarks>
        private void GenericMethodCreateMastersystem(IMethodData data)
        {
            // Preconditions.
            if (data == null)
            {
                return;
            }

            // Starting with false makes every early return report failure. An already linked
            // master system also yields false, and nothing new is created.
            data.ReturnValue = false;

            int iLinkId = (int)DeviceItemData.MasterToMastersystem;
            IConfigBase linkedIOSystem = data.ConfigObject.AcfManager.LinkAccess.GetLinkedObject(iLinkId);
            IConfigBase parent = data.ConfigObject;

            if (linkedIOSystem != null)
            {
                return;
            }

            if (!CanCreateMastersystem(data.ConfigObject))
            {
                return;
            }

            // Check mode never creates anything. It returns true only when the module's container
            // exists, is not at the parking place and is not session read-only, and the first node
            // has node type 3.
            if (Utility.GetParameter<bool>(data, "Check"))
            {
                //check the availability of master interface
                IConfigBase module = parent.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
                IConfigBase rack = NavigationUtilities.GetContainer(module);
                if (rack == null)
                {
                    data.ReturnValue = false;
                    return;
                }

                if (GeneralUtilities.IsAtParkingPlace(rack))
                {
                    data.ReturnValue = false;
                    return;
                }

                if (rack.AttributeAccess.GetAnyAttribute<bool>("IsSessionReadOnly", new AttributeAccessCode(), false))
                {
                    data.ReturnValue = false;
                    return;
                }

                IConfigBase interfaceModule = NavigationUtilities.GetFirstNode(module);
                if (interfaceModule != null)
                {
                    if (AttributeUtilities.GetNodeType(interfaceModule) == 3)
                    {
                        data.ReturnValue = true;
                        return;
                    }
                    data.ReturnValue = false;
                    return;
                }
                data.ReturnValue = false;
                return;
            }

            // The new IO system is handed back to the caller through the "Mastersystem" argument.
            linkedIOSystem = CommonPnObjectUtilities.CreateIOSystem(parent);
            data.Arguments["Mastersystem"] = linkedIOSystem;

            data.ReturnValue = true;
        }

        /// <summary>
        /// Method for performing the method ConnectToIODevice.
        /// This method can perform a berecheck if the IODevice can be connected to a controller device.
        /// The berecheck can be initiated by the caller by using the parameter 'check'.
        /// </summary>
        /// <param name="data">The invocation data.</param>
        /// <remarks>This method can also be called without any attribute.</remarks>
        private void GenericMethodConnectToMastersystem(IMethodData data)
        {
            // Preconditions.
            if (data == null)
            {
                return;
            }
            data.ReturnValue = false;

            bool isCheck = Utility.GetParameter<bool>(data, "Check");

            // Source is the IO-device connector to link. It may be replaced by a free connector
            // further down.
            IConfigBase iODevice = Utility.GetParameter<IConfigBase>(data, "Source");

            IConfigBase cifsm = data.ConfigObject;

            if (!CanCreateMastersystem(data.ConfigObject))
            {
                return;
            }

            IConfigBase cif = cifsm.LinkAccess.ParentObject;
            // A Source that is not an IO device links nothing, and ReturnValue stays false.
            if (Utility.IsIODevice(iODevice))
            {
                IConfigBase ioCnTarget = iODevice;

                IConfigBase ioDevice = ioCnTarget.LinkAccess.ParentObject; // may be null in Ctx
                if (ioDevice == null || cif == null)
                {
                    data.ReturnValue = false;
                    return;
                }

                // No targetIoDevice  may be used
                if (Utility.GetParameter<bool>(data, "SysRedS2Projection"))
                {
                    IConfigBase targetIoDevice = NavigationUtilities.GetNotAssignedIODeviceConnector(NavigationUtilities.GetIODevices(ioDevice));
                    if (targetIoDevice != null)
                    {
                        ioCnTarget = targetIoDevice;
                    }
                }

                if (ioCnTarget == null)
                {
                    return;
                }

                // An interface cannot be connected to itself. A matching core object id ends the
                // call with ReturnValue false.
                if (ioDevice.CoreObject.Id == cif.CoreObject.Id)
                {
                    return;
                }

                if (!CheckConsistencyUtility.ValidateAgainstIOSystemLoopback(cif, ioDevice))
                {
                    return;
                }

                IConfigBase checkLinkedMastersystem = cifsm.LinkAccess.GetLinkedObject((int)DeviceItemData.MasterToMastersystem);
                IConfigBase checkIoDeviceMastersystem = ioCnTarget.LinkAccess.GetLinkedObject((int)DeviceItemData.HeadModuleToMastersystem);

                // A target that is this submodule itself is refused. So is a target already linked
                // to this controller's IO system, which is never relinked.
                if (ioCnTarget.CoreObject.Id == cifsm.CoreObject.Id)
                {
                    return;
                }
                if ((checkIoDeviceMastersystem != null) && (checkIoDeviceMastersystem == checkLinkedMastersystem))
                {
                    return;
                }
                if (isCheck)
                {
                    data.ReturnValue = true;
                    return;
                }
                if (!CheckConsistencyUtility.CheckPDEVModelCompatibility(cif, ioDevice, iODevice, "Msg_IOControllerDoesNotSupportIODevice", "Msg_AssignToIOController"))
                {
                    data.ReturnValue = false;
                    return;
                }

                // see FB EN#290034 for details about activating the action cache
                bool actionCacheActivated = GeneralUtilities.ActivateActionCache(data.ConfigObject.HwcnBasicsFacade.WorkingContext);

                // With no IO system yet, the interface first joins the device's existing subnet.
                // The IO system is then created on this submodule, and the device is linked to it
                // below.
                if (checkLinkedMastersystem == null)
                {
                    Utility.ConnectControllerToExistingSubnet(cif, ioDevice);
                    checkLinkedMastersystem = CommonPnObjectUtilities.CreateIOSystem(cifsm);
                }

                // If the target already belongs to another IO system, it is first moved to the
                // not-assigned link. PnIoDeviceFSUPriority is read before that move and written
                // back after it, so the device keeps its value across the relinking.
                using (var objectLink = ioCnTarget.LinkAccess.GetObjectLink((int)DeviceItemData.HeadModuleToMastersystem))
                {
                    if (objectLink.LinkedObject != null)
                    {
                        bool fsuPriority = ioDevice.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", new AttributeAccessCode(), false);
                        Utility.CreateNotAssignedLink(ioCnTarget);
                        ioDevice.AttributeAccess.SetAnyAttribute<bool>("PnIoDeviceFSUPriority", fsuPriority);
                    }
                }
                using (var objectLink = ioCnTarget.LinkAccess.GetObjectLink((int)DeviceItemData.HeadModuleToMastersystem))
                {
                    objectLink.LinkedObject = checkLinkedMastersystem?.ConfigObject;

                    string projectKey = IoSystemLinkEventSource.Log.GetProjectId(ioCnTarget.CoreObject);
                    IoSystemLinkEventSource.Log.CreateIoDeviceLink(ioCnTarget.CoreObject?.Id.ToString(),
                                                                   PnNavigationUtility.GetHeadDeviceOfInterface(ioDevice)?.CoreObject?.Id.ToString(),
                                                                   checkLinkedMastersystem != null ? checkLinkedMastersystem.CoreObject.Id.ToString() : null,
                                                                   projectKey
                        );
                }
                data.ReturnValue = true;

                //DCF Attribute has to be initialized again, because resetted during contypes switches (how could CnLs work?)
                uint parametrizationDecentral = ioDevice.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", new AttributeAccessCode(), 0u);
                ioDevice.Events.OnObjectChanged("PnPdevParametrizationDecentral", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", parametrizationDecentral);

                GeneralUtilities.DeactivateActionCache(data.ConfigObject.HwcnBasicsFacade.WorkingContext, actionCacheActivated);
            }
            // This runs after every path that passed CanCreateMastersystem. That includes a Source
            // that is not an IO device, check mode and failed compatibility checks.
            CheckAndSetLoadLimitation(cif);
        }

        /// <summary>
        /// Method for performing the method DisconnectInterfaceSubModuleFromNetwork.
        /// This method can perform a berecheck if the submodule can disconnected from the network.
        /// The berecheck can be initiated by the caller by using the parameter 'check'.
        /// </summary>
        /// <param name="data">The invocation data.</param>
        /// <remarks>This method can also be called without any attribute.</remarks>
        protected virtual void GenericMethodDisconnectFromMastersystem(IMethodData data)
        {
            // Preconditions.
            if (data == null)
            {
                return;
            }
            data.ReturnValue = false;

            bool isCheck = Utility.GetParameter<bool>(data, "Check");

            IConfigBase cif = data.ConfigObject;
            int iLinkId = (int)DeviceItemData.MasterToMastersystem;
            using (var acc = cif.LinkAccess.GetObjectLink(iLinkId))
            {
                IConfigBase ioSys = acc.LinkedObject;

                if (isCheck)
                {
                    data.ReturnValue = false;
                    return;
                }

                // see FB EN#290034 for details about activating the action cache
                bool actionCacheActivated = GeneralUtilities.ActivateActionCache(data.ConfigObject.HwcnBasicsFacade.WorkingContext);

                // delete the IoSystem in case of a local interface
                if (AttributeUtilities.GetOperatingMode(cif.LinkAccess.ParentObject) != AttributeValues.PnIoOperatingMode.IoSupervisor && acc.LinkedObject != null)
                {
                    Utility.CreateNotAssignedLink(acc.LinkedObject);
                    // official way to set the linked object to null as content of the not assigned link is copied
                    acc.LinkedObject = null;

                    // ioSys was taken before the link was cleared. The system is deleted only
                    // after the link no longer points to it.
                    CommonPnObjectUtilities.DeleteObject(ioSys);
                }

                GeneralUtilities.DeactivateActionCache(data.ConfigObject.HwcnBasicsFacade.WorkingContext, actionCacheActivated);
            }
            // Outside check mode the result is true even when there was nothing to delete.
            data.ReturnValue = true;
        }

        /// <summary>
        /// Returns device item
        /// </summary>
        /// <param name="data"></param>
        private void GenericMethodGetDeviceItem(IMethodData data)
        {
            // A missing Parent link returns null to the caller.
            IConfigBase device = data.ConfigObject.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent);
            data.ReturnValue = device;
        }

        /// <summary>
        /// Calls PnUI to open the next configobject
        /// </summary>
        /// <param name="methodData"></param>
        private void GenericMethodNextStepToAddressContainer(IMethodData methodData)
        {
            var cifsm = methodData.ConfigObject;
            IConfigBase cif = cifsm.LinkAccess.ParentObject;
            // The next object is the parent of this submodule.
            methodData.Arguments["NextConfigObject"] = cif;
        }
        /// <summary> Reset column "Sync" </summary>
        private void GenericMethodClearSyncSettings(IMethodData methodData)
        {
            AttributeAccessCode ac = methodData.ConfigObject.AttributeAccess.SetAnyAttribute<byte>("PnIrtSyncRole",
                                                                                                   (byte)0);
            // The result reflects only whether the sync role could be written.
            methodData.ReturnValue = ac.IsOkay;
        }

        /// <summary>
        /// Callback method for the Transient attribute 'PnStationNumbers'
        /// </summary>
        /// <param name="configAttributes"></param>
        /// <param name="properties"></param>
        /// <param name="accessCode"></param>
        /// <param name="defaultValue"></param>
        /// <returns></returns>
        private IArrayAccess<int> GetPnStationNumbers(IConfigObject configAttributes, IAttributeProperties properties, AttributeAccessCode accessCode, IArrayAccess<int> defaultValue)
        {
            // Worked example: index 0 holds PnStationNumber, which falls back to 0 when it can't
            // be read. If the parent interface is an I-device, index 1 holds 1500, giving [0,
            // 1500].
            IArrayAccess<int> array = configAttributes.AttributeAccess.CreateEmptyArray<int>();
            AttributeAccessCode aac = new AttributeAccessCode();
            int stationNumber = configAttributes.AttributeAccess.GetAnyAttribute<int>("PnStationNumber", aac, m_PnStationNumberOfController);
            array.SetValue(0, stationNumber);

            if (AttributeUtilities.IsIDevice(configAttributes.ConfigObject.LinkAccess.ParentObject))
            {
                array.SetValue(1, m_IDeviceStationNumber);
            }

            return array;
        }

        /// <summary>
        /// When MasterToMastersystem link is created - distributes 'MastersystemConnectionChanged()' methods
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The config object event data.</param>
        private void OnIOSystemLinkCreated(object sender, ConfigObjectEventArgs e)
        {
            LinkCreatedEventArgs link = e as LinkCreatedEventArgs;
            if (link == null)
            {
                return;
            }

            // no processing if operation is UNDO or REDO, as this is only used to restore the values, that were overwritten with UNDO
            if (e.CreatedDuringUndo == true)
            {
                return;
            }


            // The facade is loaded only to read the engineering-system state flags and is unloaded
            // at once. ies is a snapshot of the state at that moment.
            IHwcnBasicsFacade basicsContext = base.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates ies = basicsContext.EngineeringSystemState;
            base.WorkingContext.DlcManager.Unload(basicsContext as Siemens.Automation.Basics.IDlc);

            // ProfiEnergy groups are special link, this is currently the only halfway reasonable possibility to distinguish from master link
            if (link.Relation.Id != DeviceItemData.MasterToMastersystem)
            {
                return;
            }

            IConfigBase cifsm = link.ConfigObject; // MPI_G_HW_MPI_SUBMODULE_IF
            IConfigBase cif = cifsm.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent); // Interface

            // During a PLC type change the only action is setting IoType to 64 for ASOM-based
            // containers. The operating-mode switch and the notifications are skipped.
            if ((ies & Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates.EsPlcTypeChangeInProgress) != 0)
            {
                if (GeneralUtilities.IsContainerAsomBased(cif.CoreObject))
                {
                    // AOM type change form other type to S7-1500
                    cifsm.AttributeAccess.SetAnyAttribute<int>("IoType", 64);
                }
            }
            else if ((ies & (Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates.EsObjectCreationInProgress | Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates.EsImportInProgress)) == 0)
            {
                // Change operating mode if added IoSystem is remote or local (but not Subsystem (CP 1616)
                var ac = new AttributeAccessCode();
                // An unreadable operating mode falls back to IoController, so no switch happens.
                // Only an IoDevice interface is turned into a controller.
                var operatingMode = cif.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", ac, (uint)AttributeValues.PnIoOperatingMode.IoController);

                if (operatingMode == (uint)AttributeValues.PnIoOperatingMode.IoDevice)
                {
                    cif.AttributeAccess.SetAnyAttribute<uint>("PnIoOperatingMode", (uint)AttributeValues.PnIoOperatingMode.IoController);

                    //Synchronisation INCLUDING the syncDomainInterfaceMembers
                    Utility.InformDomainControllerOperatingModeChanged(NavigationUtilities.GetSyncDomainOfInterface(cif), cif);
                    Utility.InformDomainControllerOperatingModeChanged(NavigationUtilities.GetMediaRedundancyDomainOfInterface(cif), cif);
                }

                // INFORM CONTROLLER (make sure, sync domain exists, so do this after all links are set)
                Utility.InformDeviceItemsMastersystemChanged(cif, link.AddedObject, MastersystemConnectionChanged.States.Connected, MastersystemConnectionChanged.Roles.Controller, cifsm);

                //Register master system for error group evaluation for those which shall be print
                Utility.RegisterIoSystemDiag(cif);
            }
        }


        /// <summary>
        /// When MasterToMastersystem link is deleted - distributes 'MastersystemConnectionChanged()' methods
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">The config object event data.</param>
        private void OnIOSystemLinkDeleted(object sender, ConfigObjectEventArgs e)
        {
            LinkDeletedEventArgs link = e as LinkDeletedEventArgs;
            if (link == null)
            {
                return;
            }

            // no processing if operation is UNDO or REDO, as this is only used to restore the values, that were overwritten with UNDO
            if (e.CreatedDuringUndo == true)
            {
                return;
            }

            IHwcnBasicsFacade basicsContext = base.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.Basics.Basics.HwcnBasicsFacade") as IHwcnBasicsFacade;
            Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates ies = basicsContext.EngineeringSystemState;
            base.WorkingContext.DlcManager.Unload(basicsContext as Siemens.Automation.Basics.IDlc);

            // Perform processing only if no concrete in progress and no change of PLC type :-
            // - object creation or import to avoid unnecessary synchronization
            // - PlcTypeChange to avoid change of operating mode for remote interfaces (should not happen when PLC has been deleted)
            if ((ies & (Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates.EsObjectCreationInProgress | Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates.EsImportInProgress | Welrator.HwConfiguration.Basics.Basics.EngineeringSystemStates.EsPlcTypeChangeInProgress)) == 0)
            {
                // ProfiEnergy groups are special link, this is currently the only halfway reasonable possibility to distinguish from master link
                if (link.Relation.Id != DeviceItemData.MasterToMastersystem)
                {
                    return;
                }

                IConfigBase mpiSubmodule = link.ConfigObject; // PNIO_CNTRL
                IConfigBase iface = mpiSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Parent); // PNIO_IF

                // INFORM CONTROLLER
                Utility.InformDeviceItemsMastersystemChanged(iface, link.RemovedObject, MastersystemConnectionChanged.States.Disconnected,
                    MastersystemConnectionChanged.Roles.Controller, mpiSubmodule);

                var ac = new AttributeAccessCode();
                // Here the fallback is IoSupervisor, so an unreadable mode does not unregister
                // diagnostics. The creation handler uses IoController as its fallback.
                uint operatingMode = iface.AttributeAccess.GetAnyAttribute<uint>("PnIoOperatingMode", ac, (uint)AttributeValues.PnIoOperatingMode.IoSupervisor);

                if (operatingMode == (uint)AttributeValues.PnIoOperatingMode.IoController)
                {
                    //Unregister master system for error group evaluation
                    Utility.UnregisterIoSystemDiag(iface);
                }


                if (iface != null && iface.AttributeAccess.GetAnyAttribute<bool>("PnIoCreateVirtualIoSystem", new AttributeAccessCode(), false))
                {
                    IMethodData metData = iface.HwcnBasicsFacade.CreateMethodData();
                    metData.Name = "ManageVirtualIoSystem";
                    iface.BaseActions.CallMethod(metData);
                }

                // Local address tailoring will be switched off automatically as soon if there is no active connection on the IoControllerInterface
                if (DriveMeterModuleUtilities.IsAddressTailoringEnabledIoControllerInterfaceStartObject(iface))
                {
                    DriveMeterModuleUtilities.SetAddressTailoringState(iface, false);
                }

                // This undoes CheckAndSetLoadLimitation once no central IO communication is left
                // on the interface.
                if (!Utility.HasCentralInterfaceIoCommunication(iface))
                {
                    iface.AttributeAccess.SetAnyAttribute<bool>("PnNRTFeedInLoadLimitationActivated", false);
                }
            }
        }

        /// <summary>
        /// Performs the consistency check of master <-> IODevice connection.
        /// The master needs disposal here because some attributes can or must be accessed compared with the IODevice side.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        protected virtual void MethodConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }
            ICoreObject containerDeviceCo = NavigationUtilities.GetDevice(methodData.ConfigObject.CoreObject);
            // The first station to handle this multicast stores its device id under this key.
            // Later calls from any other station then return early, so only that one station
            // checks and reports. Read-only objects never check.
            ObjectId? forwarderId = (ObjectId?)methodData.Arguments[s_CentralCheckForwarderStationId];

            if ((methodData.ConfigObject.OperationalMode & OperationalModes.ReadOnly) != 0 ||
                (forwarderId.HasValue && containerDeviceCo != null && containerDeviceCo.Id != forwarderId.Value))
            {
                // Only station "Central checker" checks and gives errors

                return;
            }

            if (containerDeviceCo != null)
            {
                methodData.Arguments[s_CentralCheckForwarderStationId] = containerDeviceCo.Id;
            }

            // The cast requires every caller of CheckConsistency to pass an
            // ICheckConsistencyMethodData. Any other IMethodData throws InvalidCastException.
            ICheckConsistencyMethodData cdata = (ICheckConsistencyMethodData)methodData;
            int iLinkId = (int)DeviceItemData.MasterToMastersystem;
            // cif here is the linked IO system. Without one there is nothing to forward.
            IConfigBase cif = methodData.ConfigObject.LinkAccess.GetLinkedObject(iLinkId);

            if (cif == null)
            {
                return;
            }

            if (cif != null)
            {
                // The same methodData is forwarded to the IO system only when InitializeReturnCode
                // succeeds. The IO system's return code is copied back to this object in both
                // cases.
                if (cdata.InitializeReturnCode(cif))
                {
                    cif.BaseActions.CallMethod(methodData);
                }
                cdata.SetReturnCode(methodData.ConfigObject, cdata.GetReturnCode(cif));
            }
        }

        /// <summary>
        /// if Supported -> activate RT feed-in load limitation
        /// <param name="controllerInterfaceSubmodule">The controller interface</param>
        /// </summary>
        private void CheckAndSetLoadLimitation(IConfigBase controllerInterfaceSubmodule)
        {
            var ac = new AttributeAccessCode();
            var supported = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnNRTFeedInLoadLimitationSupported", ac, false);

            if (supported &&
                Utility.HasCentralInterfaceIoCommunication(controllerInterfaceSubmodule))
            {
                // set to true only if new, keep the setting otherwise even if the limitation is not supported anymore (use-cases: hardware exchange, OS migration, etc.)
                controllerInterfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnNRTFeedInLoadLimitationActivated", true);
            }
        }
        #endregion

        #region priority edit

        /// <summary>
        /// Add PropertyAdapters to the prio edit item
        /// </summary>
        /// <param name="currentObject"></param>
        /// <param name="prioItem"></param>
        /// <param name="isSelectedProperty"></param>
        private bool AddSelectedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem, bool isSelectedProperty)
        {
            bool result = true;


            //Add all Propertyadapters, i.e. the adapters passed as 'isSelectedProperty' == false
            IList<string> adapterNames = prioItem.AdapterNames;
            IoControllerEomPropertyAdapterFactory factory = new IoControllerEomPropertyAdapterFactory(currentObject);

            // In "all" mode an empty request means every adapter. Otherwise the requested names
            // are filtered to those the factory knows, in request order. "Selected" mode with an
            // empty request adds nothing.
            if (adapterNames.Count == 0 && isSelectedProperty == false)
            {
                adapterNames = factory.GetAllPropertyAdapterNames();
            }
            else
            {
                IList<string> foundAdapters = new List<string>();
                IList<string> allAdapters = factory.GetAllPropertyAdapterNames();
                foreach (string adapter in adapterNames)
                {
                    if (allAdapters.Contains(adapter))
                    {
                        foundAdapters.Add(adapter);
                    }
                }
                adapterNames = foundAdapters;
            }

            foreach (string adapterName in adapterNames)
            {
                IPropertyAdapter propertyAdapter = factory.GetPropertyAdapter(adapterName);
                // A failed adapter does not stop the loop. It only makes the overall result false.
                if (AddPropertyAdapter(prioItem, propertyAdapter) == false)
                {
                    result = false;
                }
            }

            return result;
        }

        /// <summary>
        /// Adds a PropertyAdapter to the given prioEdit item
        /// </summary>
        /// <param name="prioItem">The prioItem</param>
        /// <param name="propertyAdapter">The given propertyAdapter</param>
        /// <returns>True if the given propertyAdapter could be added, False otherwise</returns>
        private static bool AddPropertyAdapter(IActionDataPrioEditItem prioItem, IPropertyAdapter propertyAdapter)
        {
            bool returnValue = false;
            // A null adapter or item counts as not added.
            if (null != propertyAdapter && null != prioItem)
            {
                returnValue = prioItem.TryAddPropertyAdapter(propertyAdapter, 42);
            }
            return returnValue;
        }

        #endregion

        #region IFinalizeImportOrMigration members

        /// <summary>
        /// Returns the ConfigObject where the passed attribute has to be set after an upload/import.
        /// </summary>
        /// <param name="configObject">A ConfigObject.</param>
        /// <param name="attributeName">The name of the attribute, which will be tested, maybe has to be set.</param>
        /// <returns>The config object of the attribute to set.</returns>
        public virtual Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject GetObjectToSetUploadImportAttribute(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigBase configObject, string attributeName)
        {
            // Only these four attributes are set on the passed object itself. For every other name
            // null is returned.
            if ((attributeName == "LastModifiedBy") ||
                (attributeName == "PnStationNumber") ||
                (attributeName == "PnIoFrameClass") ||
                (attributeName == "PnIrtSyncRole"))
            {
                return configObject.ConfigObject;
            }
            return null;
        }

        /// <summary>
        /// Checks if a special attribute has to be set after upload/import and sets it, if necessary.
        /// <para />
        /// It is checked, whether the passed attribute has to be set and the attributeValue is set to the passed configObject.
        /// </summary>
        /// <param name="configObject">The config object, the attribute has to be set at.</param>
        /// <param name="attributeName">The name of the attribute.</param>
        /// <param name="attributeValue">The value of the attribute.</param>
        /// <returns>Returns true, if the passed attribute has to be set by the caller.</returns>
        public virtual bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName,
          object attributeValue)
        {
            // Always false, so the caller never has to set any attribute itself.
            return false;
        }

        /// <summary>
        /// Executes additional download actions (if needed).
        /// </summary>
        /// <param name="configObject">The config object, that has to be finalized further.</param>
        public virtual void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
            if (configObject == null)
            {
                // A null object is rejected before IoType is recomputed.
                throw new System.ArgumentNullException("configObject");
            }
            SetIOTypeAttribute(configObject);
        }
        #endregion
    }
}

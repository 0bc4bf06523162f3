/*
 * Attaches head-module behaviour to a configuration object by subscribing to its create, copy,
 * move, delete, exchange, finalize and edit actions and by registering named methods. This happens
 * only when the component is initialised outside a temporary context, and the same subscriptions
 * are removed when it is prepared for removal. On create and paste, the rack's position-number and
 * slot-group attributes are aligned with the head module, and the device's remaining placed items
 * are linked to its head modules. On delete, rack defaults are restored when no other placed head
 * module remains, IO system connectors are disconnected and port interconnections are removed. On
 * exchange, shared-device rules are checked in the check-only pass and follow-up steps are
 * scheduled in the executing pass; import or migration finalisation rebuilds the head links.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.CommonServices;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Addresses;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.Exchange;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.LinkChangeHandlers;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOConnectors;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.IOSystem;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.Modules;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice
{
    /// <summary>
    /// Base class for head modules.
    /// </summary>
    [Acf("AcfPnHeadmoduleBase", 10, Basics.Acf.AcfOptions.None)]
    public class AcfPnHeadmoduleBase : AcfSingletonBase, IFinalizeImportOrMigration
    {
        #region Fields

        /// <summary>
        /// Needed actions
        /// </summary>
        private static readonly string[] m_AcfEditModes = new[]
        {
            "PropertyPage",
            "EmbeddedPropertyPage",
            "PropertiesForTable"
        };

        /// <summary>
        /// Each component instance has its own handler. The link-created and link-deleted events
        /// subscribed in InitActions are wrapped into event objects and forwarded to it, so it sees
        /// every link change of the managed object while the subscription lasts.
        /// </summary>
        private LinkChangeHandlers.RedundantPartnerHandler RedundantPartnerHandler { get; } = new(new RedundancyModeChangeNotifier(), new LAddressCapabilitesChangeNotifier());


        /// <summary>
        /// Pairs one collection of head modules with the device items that must be linked to them.
        /// CollectDeviceItems fills it, and CreateHeadsRelation passes the heads as a single
        /// argument for each device item in turn.
        /// </summary>
        protected class PairHeadsDeviceItems
        {
            /// <summary>
            /// Created through the facade, so it can be handed directly as the HeadObjects method
            /// argument or added to a Heads link collection.
            /// </summary>
            public IConfigObjectCollection Heads { get; }

            public List<IConfigBase> DeviceItems { get; }

            /// <summary>
            /// Both members start empty. A null facade throws at once, because the heads collection
            /// can only be created through it.
            /// </summary>
            public PairHeadsDeviceItems(IHwcnBasicsFacade facade)
            {
                if (facade == null)
                {
                    throw new ArgumentNullException("facade");
                }
                this.Heads = facade.CreateConfigObjectCollection(null, false);
                this.DeviceItems = new List<IConfigBase>();
            }
        }
        #endregion

        /// <inheritdoc cref="AcfSingletonBase" />
        public AcfPnHeadmoduleBase(IAcfInfo acfInfo) : base(acfInfo)
        {
        }

        #region Action init event handler
        /// <summary>
        /// Edit init event handler.
        /// </summary>
        /// <param name="sender">Sender object</param>
        /// <param name="eventArgs">Callback argument</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            // Nothing is added in a check-only pass, so the property table is only extended when
            // the edit really runs.
            if (eventArgs.ActionManager.IsCheckOnly)
            {
                return;
            }
            IEditActionData editData = eventArgs.ActionData as IEditActionData;
            // Only the table edit mode adds the head submodule; the two property-page modes are
            // registered but pass through unchanged. Action data that is not edit data casts to
            // null and is ignored.
            if (editData != null && editData.EditMode == "PropertiesForTable")
            {
                AddHeadSubmoduleToEdit(editData);
            }
        }
        #endregion

        #region ACFs method overrides
        /// <inheritdoc/>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }
            // The base initialisation runs even for temporary contexts; only the action and event
            // subscriptions below are skipped there.
            base.InitAcf(mgr);
            // Temporary contexts get no handlers. PrepareRemove makes the same check, so it never
            // unregisters handlers that were never registered.
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }
            InitActions(mgr);
        }

        /// <inheritdoc/>
        /// <param name="mgr">The acfManager reference.</param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }
            base.PrepareRemove(mgr);
            // Mirrors the check in InitAcf, keeping registration and unregistration paired for the
            // same kind of context.
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }
            CloseActions(mgr);
        }
        #endregion

        #region Method
        /// <summary>
        /// Method handler for "CheckConsistency"
        /// </summary>
        /// <param name="methodData">Method data</param>
        protected virtual void MethodCheckConsistency(IMethodData methodData)
        {
            ICheckConsistencyMethodData checkData = (ICheckConsistencyMethodData)methodData;
            // A null method data casts to a null reference and ends the check without logging
            // anything.
            if (checkData == null)
            {
                return;
            }

            // Virtual so derived head modules can replace or extend the checks; the slot-model
            // check is the only one made here.
            ConsistencyCheck_CheckAgainstSlotModel(checkData);
        }
        /// <summary>
        /// This method is used to get the next relevant object data relevant for AddressContainer.
        /// </summary>
        /// <param name="data">Method data</param>
        private void GenericMethod_NextStepToAddressContainer(IMethodData data)
        {
            // The resolved object goes back to the caller in this argument of the same method
            // data. The return value only reports whether an IO device was found.
            string attributeName = "NextConfigObject";
            IConfigBase interfaceObj = data.ConfigObject;
            // get the IODevice for the interface submodule
            IConfigBase ioDevice = NavigationUtilities.GetIODevice((IConfigObject)PnNavigationUtility.GetInterfaceSubmodule(interfaceObj), null);
            if (ioDevice != null)
            {
                // the linked master object - if a master already exists -
                // got the respective AddressContainer
                IConfigBase masterSystem = ((IConfigObject)ioDevice).LinkAccess.GetLinkedObject((int)DeviceItemData.HeadModuleToMastersystem);
                // With a master system assigned, the next object is that system's master. Without
                // one, it is the device itself, so the rack's address container is used.
                if (masterSystem != null)
                {
                    IConfigBase masterObject = ((IConfigObject)masterSystem).LinkAccess.GetLinkedObject((int)MastersystemData.Master);
                    data.Arguments[attributeName] = masterObject;
                }
                else
                {
                    // if we have no master, cross navigation to device backplane and use address container of the rack
                    IConfigBase device = NavigationUtilities.GetDevice((IConfigObject)interfaceObj);
                    data.Arguments[attributeName] = device;
                }
                data.ReturnValue = true;
            }
            else
            {
                data.ReturnValue = false;
            }
        }
        #endregion

        /// <summary>
        /// Adds every element of the current object whose PositionNumber reads successfully as 0 to
        /// the edit. Reading with a default of -1 means elements without the attribute are never
        /// picked. Each match also records the current object as the object whose addresses are
        /// shown.
        /// </summary>
        protected void AddHeadSubmoduleToEdit(IActionData editData)
        {
            if (editData == null)
            {
                throw new ArgumentNullException("editData");
            }
            int headDeviceItemDataElements = (int)DeviceItemData.Elements;
            // Elements are read through the DeviceItemData.Elements link; each one is checked on
            // its own, so several position-0 elements would all be added.
            foreach (IConfigBase headPort in ((IConfigObject)editData.CurrentObject).LinkAccess.GetObjectCollection(headDeviceItemDataElements))
            {
                AttributeAccessCode aac = new AttributeAccessCode();
                aac.Reset();
                // The access code is reset per element, so a failed read on one element does not
                // affect the next.
                int pposNr = ((IConfigObject)headPort).AttributeAccess.GetAnyAttribute<int>("PositionNumber", aac, -1);
                if (aac.IsOkay && pposNr == 0)
                {
                    editData.AddObject(headPort.CoreObject);
                    editData.CustomArguments["AddressLogic_AddressShownObject"] = editData.CurrentObject;
                }
            }
        }

        /// <summary>
        /// Reports a failure only when two things hold: the IO device is assigned to a controller
        /// interface that does not allow slot 0 without submodule 1, and the module sits at a
        /// position number above 0. Example: controller flag false, module at position 2, first
        /// interface resolving to a config object; CC_DIFFERENT_SLOTMODELS is then logged against
        /// that interface and its return code is set to Fail.
        /// </summary>
        protected virtual void ConsistencyCheck_CheckAgainstSlotModel(ICheckConsistencyMethodData checkData)
        {
            if (checkData == null)
                return;

            // Check if Interface Slot 2 is allowed to be configured and existing (in order to open the project).
            using (var t = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectInterfaceContainer>(checkData.ConfigObject.CoreObject, checkData.ConfigObject.HwcnBasicsFacade))
            {
                // The typed object is disposed when the using block ends. Only the first PN
                // interface is looked at.
                var pnioDevice = t.PnInterfaces.FirstOrDefault().PNIODevice;

                // Check is only needed for IO-Systems modules and not for IO-Controllers.
                ITypedModelObjectPNInterface pnIOController = null;
                // The null-conditional read leaves the controller null for a device without an IO
                // device part or without a master system, and the check then stops.
                ITypedModelObjectIOSystem headModuleToMasterSystem = pnioDevice?.HeadModuleToMasterSystem;
                if (pnioDevice != null && headModuleToMasterSystem != null)
                {
                    pnIOController = headModuleToMasterSystem.PNIOController.PNInterface;
                }
                // A controller that allows slot 0 without submodule 1 accepts any slot model, so
                // nothing is logged.
                if (pnIOController == null || pnIOController.PnIoAllowSlot0WithoutSubmodule1)
                {
                    return;
                }

                // Module can only be inserted in slot 2 and above.
                if (AttributeUtilities.GetPositionNumber(checkData.ConfigObject.CoreObject) > 0)
                {
                    // Check if there is a submodule inserted.
                    IConfigBase firstSubModule = GeneralUtilities.GetConfigObjectForCoreId(t.PnInterfaces.FirstOrDefault().CoreID, checkData.ConfigObject.HwcnBasicsFacade, checkData.ConfigObject.CoreObject.Context);
                    // The feedback goes to the config object resolved from the first interface's
                    // core id, not to the checked module. If that id resolves to nothing, no
                    // failure is recorded.
                    if (firstSubModule != null)
                    {
                        // The message uses empty cell parameters, and the final argument names the
                        // options category it is filed under.
                        checkData.Log(firstSubModule, "PnFunctionsInterfaceSubmodulesFeedback", "CC_DIFFERENT_SLOTMODELS", new MessageCellParameters(null, null), "AdvancedOptions");
                        checkData.SetReturnCode(firstSubModule, ActionReturnCode.Fail);
                    }
                }
            }
        }

        #region Action init event handler
        /// <summary>
        /// Init actions.
        /// </summary>
        /// <param name="mgr">Object management</param>
        private void InitActions(IConfigObject mgr)
        {
            // Every subscription here has a counterpart in CloseActions. A handler added here but
            // not removed there would stay attached after the component is removed. The multicast
            // registrations use the same names and numbers in both places so that unregistration
            // matches them.
            var baseActions = mgr.ConfigObject.BaseActions;
            if (baseActions != null)
            {
                baseActions.CreateInit += OnCreateInit;
                baseActions.CopyInit += OnCopyInit;
                baseActions.MoveInit += OnMoveInit;
                baseActions.DeleteInit += OnDeleteInit;
                baseActions.ExchangeInit += OnExchangeInit;
                baseActions.FinalizeInit += FinalizeInit;
                baseActions.RegisterForEditAction(m_AcfEditModes, EditInit);
                // Methods
                baseActions.RegisterMethod("NextStepToAddressContainer", GenericMethod_NextStepToAddressContainer);
                baseActions.RegisterMethod("GetAssignedMasters",GetAssignedMastersCallback);
                baseActions.RegisterMulticastMethod("ProcessTreeAnchor", 0, MethodProcessTreeAnchor);
                // CheckConsistency is registered as a multicast method, so MethodCheckConsistency
                // runs alongside other registered handlers rather than replacing them.
                baseActions.RegisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);

                // Link events are subscribed only when BaseActions exists, which is the same
                // condition CloseActions uses to unsubscribe them.
                mgr.Events.LinkCreated += OnRedundantPartnerLinkCreated;
                mgr.Events.LinkDeleted += OnRedundantPartnerLinkDeleted;
            }
        }

        private void OnRedundantPartnerLinkDeleted(object sender, ConfigObjectEventArgs args)
        {
            // Each deleted link is wrapped into a LinkDeletedEvent before the handler sees it.
            RedundantPartnerHandler.OnLinkDeleted(new LinkDeletedEvent(args));
        }

        private void OnRedundantPartnerLinkCreated(object sender, ConfigObjectEventArgs args)
        {
            // Each created link is wrapped into a LinkCreatedEvent before the handler sees it.
            RedundantPartnerHandler.OnLinkCreated(new LinkCreatedEvent(args));
        }

        /// <summary>
        /// Close actions.
        /// </summary>
        /// <param name="mgr">Object management</param>
        private void CloseActions(IConfigObject mgr)
        {
            // Removes each handler and registration made in InitActions, under the same
            // BaseActions condition.
            var baseActions = mgr.ConfigObject.BaseActions;
            if (baseActions != null)
            {
                baseActions.MoveInit -= OnMoveInit;
                baseActions.CopyInit -= OnCopyInit;
                baseActions.CreateInit -= OnCreateInit;
                baseActions.DeleteInit -= OnDeleteInit;
                baseActions.FinalizeInit -= FinalizeInit;
                baseActions.ExchangeInit -= OnExchangeInit;
                baseActions.UnregisterForEditAction(m_AcfEditModes, EditInit);
                baseActions.UnregisterMethod("NextStepToAddressContainer");
                baseActions.UnregisterMethod("GetAssignedMasters");
                baseActions.UnregisterMulticastMethod("ProcessTreeAnchor", 0, MethodProcessTreeAnchor);
                baseActions.UnregisterMulticastMethod("CheckConsistency", 5000, MethodCheckConsistency);

                mgr.Events.LinkCreated -= OnRedundantPartnerLinkCreated;
                mgr.Events.LinkDeleted -= OnRedundantPartnerLinkDeleted;
            }
        }
        #endregion

        #region Create/Paste/Move
        /// <summary>
        /// Called on create init.
        /// </summary>
        /// <param name="sender">Initiator.</param>
        /// <param name="e">Event args.</param>
        private void OnCreateInit(object sender, ActionInitEventArgs e)
        {
            // Create init is expected to carry create action data; any other type fails the cast
            // here.
            var createData = (ICreateActionData)e.ActionData;
            // Only objects that are a paste root of this create schedule CreateMain at step 5000;
            // other objects in the same create schedule nothing.
            if ((createData.GetRoles(createData.CurrentObject) & ActionObjectRoles.PasteRoot) != ActionObjectRoles.None)
            {
                e.ActionManager.RegisterForStep(5000, CreateMain);
            }
        }

        private void FinalizeInit(object sender, ActionInitEventArgs args)
        {
            // Import and migration are recognised from the engineering-system state flags. Only
            // then is the finalisation step registered, at step 1000.
            EngineeringSystemStates engineeringSystemState = args.ActionData.CurrentObject.HwcnBasicsFacade.EngineeringSystemState;
            if (engineeringSystemState.HasFlag(EngineeringSystemStates.ImportInProgress) ||
                engineeringSystemState.HasFlag(EngineeringSystemStates.MigrationInProgress))
            {
                args.ActionManager.RegisterForStep(1000, FinalizeImportOrMigration);
            }
        }

        private void FinalizeImportOrMigration(int step, IActionData data)
        {
            // Passes this component as the IFinalizeImportOrMigration implementation, whose three
            // members are at the end of this class.
            MigrationUtilities.FinalizeImportOrMigration(data, this);
        }

        private void CreateMain(int stepNo, IActionData data)
        {
            // The step receives generic action data, so anything that is not create data is
            // ignored.
            if (!(data is ICreateActionData createData))
            {
                return;
            }

            ActionObjectRoles roles = createData.GetRoles(createData.CurrentObject);

            // The paste-root role is checked again because the step only gets the action data, not
            // the init decision.
            if ((roles & ActionObjectRoles.PasteRoot) != ActionObjectRoles.None)
            {
                if (createData.GetFirstItem(createData.CurrentObject, roles) is IActionDataCreateItem firstActionCreateItem)
                {
                    // Objects at the parking place are skipped entirely, so rack attributes, the
                    // device attribute and head links are only set for placed head modules.
                    if (!createData.CurrentObject.IsAtParkingPlace())
                    {
                        AttributeAccessCode aac = new AttributeAccessCode();
                        // SetRackAttributesNotRequired defaults to false, so rack attributes are
                        // set unless the head module explicitly carries true.
                        bool setRackAttributesNotRequired = data.CurrentObject.AttributeAccess.GetAnyAttribute<bool>("SetRackAttributesNotRequired", aac, false);
                        if (!setRackAttributesNotRequired)
                        {
                            SetRackAttributes(data.CurrentObject);
                        }
                        SetDeviceAttributes(data.CurrentObject);
                        // Head links are built on the parent of the first create item, which
                        // serves as the device here.
                        CreateLinkToHeadmodules(firstActionCreateItem.ParentObject);
                    }
                }
            }
        }

        /// <summary>
        /// Handler for Paste finalize.
        /// </summary>
        /// <param name="sender">Initiator.</param>
        /// <param name="e">Action arguments.</param>
        private void OnCopyInit(object sender, ActionInitEventArgs e)
        {
            // Copy data is read as paste data by direct cast.
            IPasteActionData pasteData = (IPasteActionData)e.ActionData;
            // If the device item is a root object
            const ActionObjectRoles rolesPasteRoot = ActionObjectRoles.PasteRoot |
                                                     ActionObjectRoles.MoveRoot |
                                                     ActionObjectRoles.MirrorRoot;
            // Copy, move and mirror roots all schedule PasteFinalize at step 9000; other pasted
            // objects do not.
            if ((pasteData.GetRoles(pasteData.CurrentObject) & rolesPasteRoot) != ActionObjectRoles.None)
            {
                e.ActionManager.RegisterForStep(9000, PasteFinalize);
            }
        }

        /// <summary>
        /// Moving an Headmodule to another device all relation to subsequent objects must be deleted.
        /// </summary>
        /// <param name="sender">calling object</param>
        /// <param name="e">additional arguments</param>
        private void OnMoveInit(object sender, ActionInitEventArgs e)
        {
            IPasteActionData pasteData = e.ActionData as IPasteActionData;
            if (pasteData != null)
            {
                ActionObjectRoles roles = pasteData.GetRoles(pasteData.CurrentObject);
                const ActionObjectRoles rolesPasteRoot = ActionObjectRoles.PasteRoot |
                                                         ActionObjectRoles.MoveRoot |
                                                         ActionObjectRoles.MirrorRoot;
                if ((roles & rolesPasteRoot) != ActionObjectRoles.None)
                {
                    // The first item of the current object carries the custom arguments that
                    // PasteFinalize reads back later.
                    IActionDataItem firstActionCopyItem = pasteData.GetFirstItem(pasteData.CurrentObject, roles);

                    // Remember the old device and rack for later comparison
                    if (firstActionCopyItem != null)
                    {
                        // The old device and rack are captured before the move changes them, so
                        // PasteFinalize can tell whether the head module left its device or rack.
                        firstActionCopyItem.CustomArguments["OldDevice"] = NavigationUtilities.GetDevice(pasteData.CurrentObject);
                        firstActionCopyItem.CustomArguments["OldRackPN"] = pasteData.CurrentObject.GetRack();
                    }

                    e.ActionManager.RegisterForStep(9000, PasteFinalize);
                }
            }
        }

        /// <summary>
        /// Handler for Delete init.
        /// </summary>
        /// <param name="sender">Initiator.</param>
        /// <param name="e">Event args.</param>
        private void OnDeleteInit(object sender, ActionInitEventArgs e)
        {
            // Delete always schedules the pre-delete cleanup at step 1000, whatever role the
            // object has.
            e.ActionManager.RegisterForStep(1000, OnDeletePreDelete);
        }

        /// <summary>
        /// Handler to notify exchange init.
        /// </summary>
        /// <param name="sender">Initiator</param>
        /// <param name="eventArgs">Event args.</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            // The cast uses as, so action data that is not exchange data arrives as null and
            // ProcessExchangeAction returns at once.
            ProcessExchangeAction(eventArgs.ActionData as IExchangeActionData, eventArgs.ActionManager);
        }

        /// <summary>
        /// Before an head module is deleted, all slave devices must be uncoupled from the IO system, in case of diskless operation.
        /// </summary>
        /// <param name="stepno">Ignored.</param>
        /// <param name="data">calling object</param>
        private void OnDeletePreDelete(int stepno, IActionData data)
        {
            // Rack attributes are reset against the current rack only while the module is placed;
            // a parked module has no rack to restore. The remaining steps run for parked and
            // placed modules alike.
            if (!data.CurrentObject.IsAtParkingPlace())
            {
                ResetRackAttributes(data.CurrentObject, data.CurrentObject.GetRack());
            }

            //Internal call to not reset the Interconnections a second time on rollback after delete.
            DisconnectFromIOSystemInternal(data.CurrentObject, false);

            // Port interconnections are removed after the IO system disconnect, and the registered
            // addresses are reset last.
            EnsurePortInterconnections(data);
            ResetRegisteredItemsForPISDCapableHeadmodule(data.CurrentObject);
        }

        private void EnsurePortInterconnections(IActionData data)
        {
            // Null data throws, as does a null current object; a current object without interface
            // submodules just returns.
            if (data is null)
            {
                throw new ArgumentNullException(nameof(data));
            }

            if (data.CurrentObject is null)
            {
                throw new ArgumentException(nameof(data.CurrentObject));
            }

            // The submodule collection is disposed when the block ends. Ports are gathered into a
            // list first, so the removal loop does not run while the submodules are being
            // iterated.
            using (ICoreObjectCollection interfaceSubModules = data.CurrentObject.CoreObject.GetInterfaceSubmodules())
            {
                if (interfaceSubModules is null || interfaceSubModules.Count < 1)
                {
                    return;
                }

                IList<ICoreObject> portList = GetPortList(interfaceSubModules);
                foreach (ICoreObject port in portList)
                {
                    RemovePortInterconnectionFromPort(port);
                }
            }
        }

        /// <summary>
        /// Flattens the ports of all given interface submodules into one list; a submodule with a
        /// null or empty port collection adds nothing. Example: two submodules with 2 and 0 ports
        /// give a list of 2. Each port collection is disposed after its ports are copied.
        /// </summary>
        private IList<ICoreObject> GetPortList(ICoreObjectCollection interfaceSubModules)
        {
            List<ICoreObject> portList = new List<ICoreObject>();
            foreach (object isSubModule in interfaceSubModules)
            {
                using (ICoreObjectCollection ports = ((ICoreObject)isSubModule).GetPortModulesCore())
                {
                    if (ports is null || ports.Count < 1)
                    {
                        continue;
                    }
                    foreach (ICoreObject port in ports)
                    {
                        portList.Add(port);
                    }
                }
            }
            return portList;
        }

        private void RemovePortInterconnectionFromPort(ICoreObject port)
        {
            // A port without partner ports returns here without any method call.
            IList<ICoreObject> partnerPorts = Utility.GetPartnerPorts(port);
            if (partnerPorts is null || partnerPorts.Count < 1 || port == null)
            {
                return;
            }

            IConfigObject configObject = port.GetConfigObject();
            foreach (var partnerPort in partnerPorts)
            {
                IConfigObject partnerConfigObject = partnerPort.GetConfigObject();
                // A fresh method data is built for each partner. Each one calls
                // DeletePortInterconnection on this port's config object with Check set to false
                // and the partner as argument.
                IMethodData methodData = configObject.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "DeletePortInterconnection";
                methodData.Arguments.Add("Check", false);
                methodData.Arguments.Add("PartnerPort", partnerConfigObject);
                configObject.BaseActions.CallMethod(methodData);
            }
        }

        /// <summary>
        /// Paste finalize.
        /// </summary>
        /// <param name="stepNo">step no. -ignored-</param>
        /// <param name="data">calling object</param>
        private void PasteFinalize(int stepNo, IActionData data)
        {
            // Action data that is not paste data is ignored. Without a first item for the current
            // object, nothing changes.
            IPasteActionData pasteData = data as IPasteActionData;
            if (pasteData != null)
            {
                ActionObjectRoles roles = pasteData.GetRoles(pasteData.CurrentObject);
                IConfigBase newDevice = pasteData.NewParent;
                IActionDataItem firstCopyAction = pasteData.GetFirstItem(pasteData.CurrentObject, roles);

                // Reset the connection to upward objects.
                if (firstCopyAction != null)
                {
                    // The old device and rack are read from the custom arguments stored in
                    // OnMoveInit; the as casts give null for anything that is not a config object.
                    IConfigBase oldDevice = firstCopyAction.CustomArguments["OldDevice"] as IConfigBase;
                    IConfigBase oldRackPN = firstCopyAction.CustomArguments["OldRackPN"] as IConfigBase;

                    // Logically dependent item links are cleared when the module lands on another
                    // device or on the parking place. This keeps it from holding links to items of
                    // the device it left.
                    if ((oldDevice != newDevice) || data.CurrentObject.IsAtParkingPlace())
                    {
                        using (IConfigLinkCollection collection = data.CurrentObject.LinkAccess.GetLinkCollection((int)DeviceItemBaseData.LogicallyDependentItems))
                        {
                            collection.Clear();
                        }
                    }

                    // The old rack is reset only when it was recorded and differs from the current
                    // one. ResetRackAttributes still keeps the rack unchanged if another placed
                    // head module remains on the module's device.
                    if (oldRackPN != null && oldRackPN != data.CurrentObject.GetRack())
                    {
                        ResetRackAttributes(data.CurrentObject, oldRackPN);
                    }

                    // Only in case of move a new device has been assigned
                    if (!data.CurrentObject.IsAtParkingPlace() && newDevice != null)
                    {
                        // A placed module with a new parent gets head links built on that parent,
                        // IsCentral set to false on it, and its rack attributes recalculated.
                        CreateLinkToHeadmodules(newDevice);

                        // On each Paste the value of the IsCentral attribute is only set to false.
                        newDevice.AttributeAccess.SetAnyAttribute<bool>("IsCentral", false);
                        SetRackAttributes(data.CurrentObject);
                    }
                }
            }
        }

        /// <summary>
        /// The check-only pass inspects the exchange-new item and can block the exchange with a
        /// message. The executing pass inspects the exchange-old item and schedules follow-up
        /// steps. Example: check-only pass, mode Downgrade, higher connectors still connected to
        /// another PLC; the message is logged with that PLC's name and the return code becomes
        /// Fail.
        /// </summary>
        protected virtual void ProcessExchangeAction(IExchangeActionData data, IActionManager exchangeActionManager)
        {
            if (exchangeActionManager == null || data is not IExchangeActionData exchangeData)
            {
                return;
            }

            // Example: IsCheckOnly true selects ExchangeNew, and both the exchange item and the
            // role filter below use that role.
            var roles = exchangeActionManager.IsCheckOnly ? ActionObjectRoles.ExchangeNew : ActionObjectRoles.ExchangeOld;
            var exchangeDataItem = (IActionDataExchangeItem)exchangeData.GetFirstItem(exchangeData.CurrentObject, roles);



            // The real shared-device exchange is registered only in the executing pass, once the
            // first exchange part has finished in either context, and only for the object in the
            // exchange-old role. This happens before the role filter below, so it does not depend
            // on that filter.
            if (!exchangeActionManager.IsCheckOnly &&
                (data.CurrentObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.ExchangeInProgressFirstPartFinished) ||
                 data.CurrentObject.HwcnBasicsFacade.EngineeringSystemState.HasFlag(EngineeringSystemStates.ExContextExchangeInProgressFirstPartFinished)) &&
                (data.GetRoles(data.CurrentObject) & ActionObjectRoles.ExchangeOld) == ActionObjectRoles.ExchangeOld)
            {
                //On executed exchange and finish of first part, do real exchange of shared device items. Regard old/new association.
                exchangeActionManager.RegisterForStep(5025, ExchangeExchange);
            }

            // Objects without the selected role stop here, so the checks and later steps run only
            // for the role chosen above.
            if ((exchangeData.GetRoles(exchangeData.CurrentObject) & roles) == ActionObjectRoles.None)
            {
                return;
            }

            if (exchangeActionManager.IsCheckOnly)
            {
                // Each mode reports at most one reason, namely the first check in its else-if
                // chain that matches; any other mode passes unchecked.
                switch (PisdExchangeService.CheckExchangeMode(exchangeDataItem))
                {
                    case PisdExchangeService.ExchangeMode.Upgrade:
                        if (PisdExchangeService.IsIllegalPlcSingleAssignScenario(exchangeDataItem))
                        {
                            PreventExchange(exchangeData, "SHAREDDEVICE_ILLEGAL_PLC_SINGLEASSIGN_SCENARIO");
                        }
                        else if (PisdExchangeService.IsIllegalHSystemSingleAssignScenario(exchangeDataItem))
                        {
                            PreventExchange(exchangeData, "SHAREDDEVICE_ILLEGAL_HSYSTEM_SINGLEASSIGN_SCENARIO");
                        }
                        else if (PisdExchangeService.IsIllegalMultiAssignScenario(exchangeDataItem))
                        {
                            PreventExchange(exchangeData, "SHAREDDEVICE_ILLEGAL_MULTIASSIGN_SCENARIO");
                        }

                        break;
                    case PisdExchangeService.ExchangeMode.RegradeLessConnectors:
                        // The out values carry the current and new connection counts into the
                        // message parameters.
                        if (PisdExchangeService.IsMultiAssignedConnectionLost(exchangeDataItem, out int currentConnectionCount, out int newConnectionCount))
                        {
                            PreventExchange(exchangeData, "SHAREDDEVICE_NUMBER_OF_ASSIGNED_CONTROLLERS_MSG", currentConnectionCount, newConnectionCount);
                        }
                        break;
                    case PisdExchangeService.ExchangeMode.Downgrade:
                        // The out value supplies the other PLC's name for the message.
                        if (PisdExchangeService.AreHigherConnectorsConnected(exchangeDataItem, out string otherPlcName))
                        {
                            PreventExchange(exchangeData, "SHAREDDEVICE_HIGHER_CONNECTORS_CONNECTED_MSG", otherPlcName);
                        }
                        else if (PisdExchangeService.IsIllegalStrictMultiAssignScenario(exchangeDataItem))
                        {
                            PreventExchange(exchangeData, "SHAREDDEVICE_ILLEGAL_STRICT_MULTIASSIGN_SCENARIO");
                        }
                        else if (PisdExchangeService.IsIllegalOoPScenario(exchangeDataItem))
                        {
                            PreventExchange(exchangeData, "SHAREDDEVICE_ILLEGAL_OOP_SCENARIO_MSG");
                        }
                        break;
                }
            }

            // Losing the shared-device feature only warns in the check pass and does not fail the
            // exchange. In the executing pass it schedules disabling shared IO assignment at step
            // 6000.
            if (DeviceExchangeHelper.IsSharedDeviceFeatureLost(exchangeDataItem))
            {
                if (exchangeActionManager.IsCheckOnly)
                {
                    exchangeData.FeedbackContext.Log("Hwcn-PnFunctions-SharedDeviceFeedback",
                        "SHAREDDEVICE_FEATURE_LOST_DEVICE_MSG", DisplayStrategy.OutputWindow | DisplayStrategy.StatusBar,
                        new MessageCellParameters(null, null));
                }
                else
                {
                    exchangeActionManager.RegisterForStep(6000, ExchangePostExchangeSharedDeviceLost);
                }
            }

            // Everything below concerns the executing pass only.
            if (exchangeActionManager.IsCheckOnly)
            {
                return;
            }

            // Rack attributes are recalculated after the exchange only in the handler of the old
            // object.
            if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.ExchangeOld) == ActionObjectRoles.ExchangeOld)
            {
                exchangeActionManager.RegisterForStep(6000, ExchangePostExchangeSetRackAttributes);
            }
        }

        #region Prevent exchange

        /// <summary>
        /// Every overload ends in the MessageCellParameters version, which logs to the
        /// shared-device feedback category and sets Fail; the overloads differ only in the message
        /// parameters they build.
        /// </summary>
        private static void PreventExchange(IActionData actionData, string messageId)
        {
            PreventExchange(actionData, messageId, new MessageCellParameters());
        }

        private static void PreventExchange(IActionData actionData, string messageId, int par1, int par2)
        {
            // The two counts become message parameters in this order, current first and new
            // second, as passed from the RegradeLessConnectors case.
            PreventExchange(actionData, messageId, new MessageCellParameters(parameters: new object[] { par1, par2 }));
        }

        private static void PreventExchange(IActionData actionData, string messageId, string plcName)
        {
            PreventExchange(actionData, messageId, new MessageCellParameters(parameters: new object[] { plcName }));
        }

        /// <summary>
        /// The message is shown both in the output window and in the status bar.
        /// </summary>
        private static void PreventExchange(IActionData actionData, string messageId, MessageCellParameters messageCellParameters)
        {
            actionData.FeedbackContext.Log("Hwcn-PnFunctions-SharedDeviceFeedback", messageId,
                                           DisplayStrategy.OutputWindow | DisplayStrategy.StatusBar, messageCellParameters);
            actionData.ReturnCode = ActionReturnCode.Fail;
        }

        #endregion

        private static void ExchangePostExchangeSetRackAttributes(int stepNo, IActionData actionData)
        {
            if (actionData is null)
            {
                return;
            }

            // The device is resolved after the exchange, so the check uses the configuration as it
            // is now.
            IConfigBase device = actionData.CurrentObject.GetDevice();
            if (!actionData.CurrentObject.IsAtParkingPlace() && device is not null)
            {
                // Potentially the config is again completely changed, so update DeviceObject for rack attributes calculation.
                // After new exchange, too: set rack attributes accordingly
                SetRackAttributes(actionData.CurrentObject);
            }
        }

        private static void ExchangePostExchangeSharedDeviceLost(int stepNo, IActionData actionData)
        {
            // Only exchange data is handled; the shared IO assignment is disabled starting from
            // the exchange-old item, with false as the second argument.
            if (actionData is not IExchangeActionData exchangeData)
            {
                return;
            }

            DeviceExchangeHelper.DisableSharedIoAssignmentOnDevices((IActionDataExchangeItem)exchangeData.GetFirstItem(exchangeData.CurrentObject, ActionObjectRoles.ExchangeOld), false);
        }

        private static void ExchangeExchange(int stepNo, IActionData data)
        {
            // Runs the shared-device exchange with the step's action data; the role and state
            // checks were already made when the step was registered.
            PisdExchangeService.DoExchange(data);
        }

        /// <summary>
        /// On create or paste successful, set the rack attributes of the device. If the device has other submodules than one
        /// with position number 0 the available space has to be reduced by these modules.
        /// </summary>
        /// <param name="headmodule">the affected head module</param>
        private static void SetRackAttributes(IConfigObject headmodule)
        {
            // Each rack value is taken from the head module first, then from the rack's Xdd
            // default, then from the rack's current value. It is written only if the rack
            // attribute exists and is writable. Without a rack, nothing is changed.
            IConfigBase rack = headmodule.GetRack();
            if (rack is null)
            {
                return;
            }

            AttributeAccessCode aac = new AttributeAccessCode();

            // A value present on the head module is used as it stands, without looking at the
            // rack.
            string availablePositionNumbers =
                headmodule.AttributeAccess.GetAnyAttribute<string>("RackAvailablePositionNumbers", aac, string.Empty);
            if (!aac.IsOkay)
            {
                // The access code is reset so the failed head-module read does not carry over into
                // the rack read.
                aac.Reset();
                availablePositionNumbers = rack.AttributeAccess.GetAnyAttribute<string>(
                    "Xdd:AvailablePositionNumbers/DEFAULT_VALUE",
                    aac, string.Empty);
                if (!aac.IsOkay)
                {
                    // Falls back to the rack's own current value, so writing it back leaves the
                    // rack unchanged in that case.
                    availablePositionNumbers = rack.AttributeAccess.GetAnyAttribute<string>(
                        "AvailablePositionNumbers",
                        aac, string.Empty);
                }
            }

            IAttributeProperties attributeProperties =
                rack.AttributeAccess.GetAttributeProperties("AvailablePositionNumbers");
            if (attributeProperties is not null &&
                !attributeProperties.IsReadOnly)
            {
                rack.AttributeAccess.SetAnyAttribute<string>("AvailablePositionNumbers", availablePositionNumbers);
            }

            // Also set RackInvisiblePositionNumbers. This value is found in the head module and should only be copied to the rack once.
            // There is no adjustment correlation between these attributes if manually set
            SetRackInvisiblePositionNumber(headmodule);

            aac.Reset();
            // Example: a head module without RackSlotGroupCount on a rack without an Xdd default
            // ends with slotGroupCount 1, which is then written if SlotGroupCount is writable.
            int slotGroupCount = headmodule.AttributeAccess.GetAnyAttribute<int>("RackSlotGroupCount", aac, 0);
            if (!aac.IsOkay)
            {
                aac.Reset();
                slotGroupCount = rack.AttributeAccess.GetAnyAttribute<int>(
                    "Xdd:SlotGroupCount/DEFAULT_VALUE",
                    aac, 1);
                if (!aac.IsOkay)
                {
                    slotGroupCount = 1;
                }
            }

            attributeProperties = rack.AttributeAccess.GetAttributeProperties("SlotGroupCount");
            if (attributeProperties is not null &&
                !attributeProperties.IsReadOnly)
            {
                rack.AttributeAccess.SetAnyAttribute<int>("SlotGroupCount", slotGroupCount);
            }
        }

        /// <summary>
        /// Reset the rack attributes if needed.
        /// </summary>
        /// <param name="headmodule">the affected head module</param>
        /// <param name="rack">The rack to revert from.</param>
        private void ResetRackAttributes(IConfigObject headmodule, IConfigBase rack)
        {
            // Both the module's device and the given rack are needed; the rack may be an old one
            // the module has just left.
            IConfigBase device = headmodule.GetDevice();
            if (device is null || rack is null)
            {
                return;
            }

            // Defaults are restored only when no other placed head module on the device still
            // relies on the rack settings.
            if (IsRackAttributesResetNeeded(headmodule, device))
            {
                SetDefaultRackAttributes(rack);
            }
        }

        /// <summary>
        /// Checks weather rack attributes need reset.
        /// </summary>
        /// <param name="headmodule"></param>
        /// <param name="device"></param>
        /// <returns></returns>
        private bool IsRackAttributesResetNeeded(IConfigObject headmodule, IConfigBase device)
        {
            // Returns false as soon as another placed head module is found among the device's
            // logical elements, matching the module itself by core id and ignoring it. Example: a
            // device holding placed head modules A and B; deleting A finds B, so the result is
            // false and the rack is kept. With only A the result is true, and so it is for a null
            // or empty collection.
            using (ICoreObjectCollection logicalElementsCollection = device.CoreObject.GetLinkedObjects(ConfigDeviceData.LogicalElements))
            {
                if (logicalElementsCollection != null && logicalElementsCollection.Count > 0)
                {
                    foreach (ICoreObject logicalElement in logicalElementsCollection)
                    {
                        if (logicalElement.IsHeadmodule() && !logicalElement.IsAtParkingPlace() &&
                            logicalElement.Id != headmodule.ConfigObject.CoreObject.Id)
                        {
                            return false;
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Each rack attribute is written only when its Xdd default is readable; otherwise its
        /// current value stays.
        /// </summary>
        private void SetDefaultRackAttributes(IConfigBase rack)
        {
            AttributeAccessCode aac = new AttributeAccessCode();
            aac.Reset();
            string availablePositionNumbers = rack.AttributeAccess.GetAnyAttribute<string>("Xdd:AvailablePositionNumbers/DEFAULT_VALUE", aac, string.Empty);
            if (aac.IsOkay)
            {
                rack.AttributeAccess.SetAnyAttribute<string>("AvailablePositionNumbers", availablePositionNumbers);
            }

            aac.Reset();
            // The fallback of 1 is only a read default; it is written only if the Xdd read
            // succeeds.
            int slotGroupCount = rack.AttributeAccess.GetAnyAttribute<int>("Xdd:SlotGroupCount/DEFAULT_VALUE", aac, 1);
            if (aac.IsOkay)
            {
                rack.AttributeAccess.SetAnyAttribute<int>("SlotGroupCount", slotGroupCount);
            }
        }

        /// <summary>
        /// On create or paste successful, set the device attributes.
        /// </summary>
        /// <param name="headModule">the affected head module</param>
        private void SetDeviceAttributes(IConfigObject headModule)
        {
            IConfigBase device = headModule.GetDevice();
            if (device is not null)
            {
                // Any device carrying a head module is marked non-central; a module without a
                // device is left alone.
                device.AttributeAccess.SetAnyAttribute<bool>("IsCentral", false);
            }
        }

        /// <summary>
        /// Method handler for "ProcessTreeAnchor"
        /// </summary>
        /// <param name="methodData">Method data</param>
        private void MethodProcessTreeAnchor(IMethodData methodData)
        {
            // Forwards the same method data to each element at position 0, so the head port, not
            // the head module, handles the tree anchor. Elements without a readable PositionNumber
            // fall to the default -1 and are skipped.
            int headDeviceItemDataElements = (int)DeviceItemData.Elements;

            // Head module has to find the head port (position 0).
            foreach (IConfigBase headPort in methodData.ConfigObject.LinkAccess.GetObjectCollection(headDeviceItemDataElements))
            {
                AttributeAccessCode aac = new AttributeAccessCode();
                aac.Reset();
                int pposNr = headPort.AttributeAccess.GetAnyAttribute<int>("PositionNumber", aac, -1);
                if (aac.IsOkay && pposNr == 0)
                {
                    // Only dispatch head port
                    headPort.BaseActions.CallMethod(methodData);
                }
            }
        }
        #endregion

        private void CreateLinkToHeadmodules(IConfigBase device)
        {
            // Collection goes through the virtual CollectDeviceItems, so derived classes can
            // change which heads and items are linked without touching CreateHeadsRelation.
            List<PairHeadsDeviceItems> associatedObjects = CollectDeviceItems(device);
            CreateHeadsRelation(device, associatedObjects);
        }

        /// <summary>
        /// Returns a list with a single pair. Its heads are the device's placed head modules; its
        /// device items are every other placed logical element except CPUs and IO system
        /// connectors. A null device throws.
        /// </summary>
        protected virtual List<PairHeadsDeviceItems> CollectDeviceItems(IConfigBase device)
        {
            if (device == null)
            {
                throw new ArgumentNullException("device");
            }

            PairHeadsDeviceItems paireHeadDevice = new PairHeadsDeviceItems(device.HwcnBasicsFacade);
            List<PairHeadsDeviceItems> associatedObjects = new List<PairHeadsDeviceItems>()
            {
                paireHeadDevice
            };
            int DeviceVelraRaalElements = (int)DeviceData.LogicalElements;
            using (IConfigLinkCollection logicalElements = device.LinkAccess.GetLinkCollection(DeviceVelraRaalElements))
            {
                foreach (IConfigBase item in logicalElements)
                {
                    // Parked elements are ignored in both groups, so they neither act as heads nor
                    // receive head links.
                    if (!item.IsAtParkingPlace())
                    {
                        if (item.IsHeadmodule())
                        {
                            paireHeadDevice.Heads.Add(item);
                        }
                        else if (!DeviceItemType.IsCpu(item) && !DeviceItemType.IsIOSystemConnector(item))
                        {
                            paireHeadDevice.DeviceItems.Add(item);
                        }
                    }
                }
            }
            return associatedObjects;
        }

        /// <summary>
        /// One method data per pair is reused for all of that pair's device items. HeadObjects is
        /// set once, and ConnectObject is overwritten for each item.
        /// </summary>
        private void CreateHeadsRelation(IConfigBase device, List<PairHeadsDeviceItems> associatedObjects)
        {
            foreach (PairHeadsDeviceItems pair in associatedObjects)
            {
                IMethodData methodData = device.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "CreateHeadLinks";
                methodData.Arguments["HeadObjects"] = pair.Heads;
                for (int i = 0, c = pair.DeviceItems.Count; i < c; i++)
                {
                    IConfigBase deviceItem = pair.DeviceItems[i];
                    methodData.Arguments["ConnectObject"] = deviceItem;
                    // In a temporary context, or when an item's CreateHeadLinks call returns
                    // false, the heads are added directly to the item's Heads link collection.
                    // Only submodules and sub-submodules get this direct link; other item types
                    // stay unlinked.
                    if (deviceItem.HwcnBasicsFacade.IsTemporaryContext ||
                        !deviceItem.BaseActions.CallMethod(methodData))
                    {
                        DeviceItemType itemType = DeviceItemType.Get(deviceItem);
                        // do a direct set of the values
                        if (itemType.Submodule || itemType.SubSubmodule)
                        {
                            using (IConfigLinkCollection linkCollection = deviceItem.LinkAccess.GetLinkCollection((int)DeviceItemBaseData.Heads))
                            {
                                linkCollection.AddRange(pair.Heads);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Disconnects the given head module from its IO system if present. A DCP exchange or the deletion of the head module is performed afterwards.
        /// </summary>
        /// <param name="headModule">Head module object.</param>
        /// <param name="bCheck">Flag to indicate if disconnect should only be checked.</param>
        private void DisconnectFromIOSystemInternal(IConfigBase headModule, bool bCheck)
        {
            // Without an interface submodule there is no connector and nothing to disconnect.
            IConfigBase interfaceSubModule = PnNavigationUtility.GetInterfaceSubmodule(headModule);
            if (interfaceSubModule == null)
            {
                return;
            }

            List<IConfigBase> connectors = new List<IConfigBase>();
            // A device that is not PISD-capable contributes at most its single IO device
            // connector. A PISD-capable one contributes every connector assigned to the interface
            // submodule.
            if (!ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(headModule))
            {
                IConfigBase ioDeviceIOSystemConnector = interfaceSubModule.GetIODeviceIOSystemConnector();
                if (ioDeviceIOSystemConnector != null)
                {
                    connectors.Add(ioDeviceIOSystemConnector);
                }
            }
            else
            {
                var remainingConnectors = ProjectIntegratedSharedDeviceService.GetAssignedConnectors(interfaceSubModule)
                    .Select(x => x.GetConfigObject());
                connectors.AddRange(remainingConnectors);
            }

            foreach (IConfigBase connector in connectors)
            {
                // Delete hiearchy and check (bCheck = true) the links to its master system
                IMethodData methodData = connector.HwcnBasicsFacade.CreateMethodData();
                methodData.Name = "DisconnectFromMastersystem";
                // The same method data, with bCheck as its Check argument, serves for both calls
                // below.
                methodData.Arguments["Check"] = bCheck;
                // Do direct call, since some properties have to be preset on the links or addresses prior to the configuration in this step.
                connector.BaseActions.CallMethod(methodData);
                // Yes, this is intended to be called twice! On call directly from another head module or IO device,
                // the attributes must be reset before the exchange is run. Otherwise, the attributes would be overwritten
                // by the remaining/new unit in exchange.
                connector.BaseActions.CallMethod(methodData);
            }
        }

        private void ResetRegisteredItemsForPISDCapableHeadmodule(IConfigBase headModule)
        {
            // Only a PISD-capable, placed head module has its fixed address manager reset, through
            // the working context's resolver.
            if (ProjectIntegratedSharedDeviceService.BelongsToPisdCapableIoDevice(headModule) &&
                !headModule.IsAtParkingPlace())
            {
                headModule.CoreObject.GetWorkingContext().DlcResolver.Get<IPisdLAddressService>().ResetFixedAddressManager(headModule.CoreObject);
            }
        }

        private void GetAssignedMastersCallback(IMethodData methodData)
        {
            // A missing or non-enumerable Submodules argument gives a null input array; null
            // entries keep their position as null core objects.
            var iconfigbaseArray = methodData.Arguments["Submodules"] as IEnumerable<IConfigBase>;
            var inputArray = iconfigbaseArray?.Select(a => a?.CoreObject).ToArray();

            ICoreObject[] result = IntegratedSharedIAndIoDeviceService.GetAssignedTarget(inputArray);
            // One Int64 is returned per result entry: the first eight bytes of the target's Id
            // byte array read by BitConverter in machine byte order, or -1 where no target was
            // found.
            var outputBytes = result.Select(x => x is { }
                  ? BitConverter.ToInt64(x.Id.ToByteArray(), 0)
                  : -1).ToArray();

            methodData.ReturnValue = outputBytes;
        }

        public IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            // Always returns null, whatever object or attribute is given.
            return null;
        }

        public bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            // Always returns false, whatever attribute and value are given.
            return false;
        }

        public void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
            // Parked objects are skipped; for placed ones, head links are rebuilt on their device
            // during import or migration finalisation.
            if (!configObject.IsAtParkingPlace())
            {
                CreateLinkToHeadmodules(configObject.GetDevice());
            }
        }

        /// <summary>
        /// Uses the same three-stage fallback as SetRackAttributes, from head module to the rack's
        /// Xdd default to the rack's current value, and writes only to a writable attribute.
        /// Without a rack, nothing happens.
        /// </summary>
        private static void SetRackInvisiblePositionNumber(IConfigObject headmodule)
        {
            IConfigBase rack = headmodule.GetRack();
            if (rack is not null)
            {
                AttributeAccessCode aac = new AttributeAccessCode();

                string rackInvisiblePositionNumbers =
                    headmodule.AttributeAccess.GetAnyAttribute<string>("RackInvisiblePositionNumbers", aac, string.Empty);
                if (!aac.IsOkay)
                {
                    aac.Reset();
                    rackInvisiblePositionNumbers = rack.AttributeAccess.GetAnyAttribute<string>("Xdd:InvisiblePositionNumbers/DEFAULT_VALUE", aac, string.Empty);
                    if (!aac.IsOkay)
                    {
                        rackInvisiblePositionNumbers = rack.AttributeAccess.GetAnyAttribute<string>("InvisiblePositionNumbers", aac, string.Empty);
                    }
                }

                IAttributeProperties attributeProperties = rack.AttributeAccess.GetAttributeProperties("InvisiblePositionNumbers");
                if (attributeProperties is not null && !attributeProperties.IsReadOnly)
                {
                    rack.AttributeAccess.SetAnyAttribute<string>("InvisiblePositionNumbers", rackInvisiblePositionNumbers);
                }
            }
        }
    }
}

/*
 * Attaches MRP behaviour to an interface submodule object. InitAcf subscribes the create, exchange
 * and EOM edit actions and registers named generic methods and a multicast consistency check on
 * the object's BaseActions, and PrepareRemove removes exactly that set again. The generic methods
 * turn the interface's MRP settings into parameter records (0x8051 check, 0x8052 adjust) and parse
 * such records back into roles, domain membership, per-instance data and diagnosis flags. Data
 * that one call must leave for a later call of the same upload is kept in the
 * "HwcnUploadSessionData" session cache. Multiple MRP instances are linked instance core objects
 * numbered from 1, kept next to the single PnMrpRole attribute, and the consistency check and
 * IFinalizeImportOrMigration members validate and repair both after editing, import or migration.
 */
using System;
using System.Collections.Generic;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks.Openness;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.DPFunctions;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.DomainManagement;
using Siemens.Welrator.HwConfiguration.PNFunctions.Mrp.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp;
using Siemens.Welrator.HwConfiguration.PNFunctions.MultipleMrp.ASOM_SDB;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.PNInterface.PnMrp;

namespace Siemens.Welrator.HwConfiguration.PNFunctions
{
    [AcfAttribute("AcfPnMrpIF", 1, 0, 0, 0)]
    public class AcfPnMrpIF : AcfBase, IFinalizeImportOrMigration
    {
        /// <summary>
        /// Created on first use of the OpennessUtilities property and then reused for the lifetime
        /// of this object.
        /// </summary>
        private OpennessUtilities m_OpennessUtilities;

        /// <summary>
        /// Records whether InitAcf registered "GetSelectedRingPortsOfInstance", so PrepareRemove
        /// unregisters only what was registered even if multiple-instance availability has changed
        /// since.
        /// </summary>
        private bool m_IsInstanceRingPortsMethodRegistered;

        /// <summary>
        /// Forwards to the manager's config object, so it is only usable after InitAcf has set the
        /// manager.
        /// </summary>
        public virtual IConfigBase ConfigObject
        {
            get
            {
                return AcfManager.ConfigObject;
            }
        }

        /// <summary>
        /// Lazy getter: the ?? assignment creates the instance once, and later reads return the
        /// same object.
        /// </summary>
        public OpennessUtilities OpennessUtilities
        {
            get
            {
                return m_OpennessUtilities ?? (m_OpennessUtilities = new OpennessUtilities());
            }
        }

        /// <summary>
        /// Not cached; each read asks MultipleMrpUtilities again for the current config object, so
        /// the answer follows later attribute changes.
        /// </summary>
        private bool IsMultipleMrpSupported
        {
            get
            {
                return MultipleMrpUtilities.AreMultipleInstancesAvailable(ConfigObject);
            }
        }

        public AcfPnMrpIF(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        /// <summary>
        /// Order matters here: base.InitAcf must run first, because InitActions and the
        /// registrations below read AcfManager.ConfigObject, which the base call provides.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            InitActions();

            // The five method names below are always registered; PrepareRemove unregisters the
            // same names, so a name added here must also be removed there.
            IBaseActions tsk = AcfManager.ConfigObject.BaseActions;
            tsk.RegisterMethod("GetInterfaceMrpParameterBlocks", GenericMethodGetInterfaceMrpParameterBlocks);
            tsk.RegisterMethod("SetInterfaceMrpParameterBlocks", GenericMethodSetInterfaceMrpParameterBlocks);
            tsk.RegisterMethod("GetSelectedRingPorts", GenericMethodGetSelectedRingPorts);
            tsk.RegisterMethod("GetIsMultipleMrpActive", GenericMethodIsMultipleMrpActive);
            tsk.RegisterMethod("GetPnMrpDomainNameService", GenericMethodGetPnMrpDomainNameService);
            // The per-instance ring port method exists only for interfaces with multiple MRP
            // instances available at init time; the result is kept in the field for PrepareRemove.
            m_IsInstanceRingPortsMethodRegistered = MultipleMrpUtilities.AreMultipleInstancesAvailable(ConfigObject);
            if (m_IsInstanceRingPortsMethodRegistered)
            {
                tsk.RegisterMethod("GetSelectedRingPortsOfInstance", GenericMethodGetSelectedRingPortsOfInstance);
            }

            // The consistency check joins the multicast "CheckConsistency" method at step 5000;
            // unregistering needs the same name, step and delegate.
            tsk.RegisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
            tsk.FinalizeInit += FinalizeInit;

            // Both EOM edit modes are routed to EditInitEom; OnEomEdit later tells them apart by
            // EditMode.
            tsk.RegisterForEditAction(new string[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, EditInitEom);
        }

        /// <summary>
        /// Mirrors InitAcf in reverse: unregisters methods, the consistency check, the edit-action
        /// and FinalizeInit handlers, detaches create and exchange handlers, then calls the base
        /// last.
        /// </summary>
        public override void PrepareRemove()
        {
            IBaseActions tsk = AcfManager.ConfigObject.BaseActions;
            tsk.UnregisterMethod("GetInterfaceMrpParameterBlocks");
            tsk.UnregisterMethod("SetInterfaceMrpParameterBlocks");
            tsk.UnregisterMethod("GetSelectedRingPorts");
            tsk.UnregisterMethod("GetIsMultipleMrpActive");
            tsk.UnregisterMethod("GetPnMrpDomainNameService");
            // Clearing the flag keeps a second PrepareRemove call from unregistering the instance
            // method twice.
            if (m_IsInstanceRingPortsMethodRegistered)
            {
                tsk.UnregisterMethod("GetSelectedRingPortsOfInstance");
                m_IsInstanceRingPortsMethodRegistered = false;
            }
            tsk.UnregisterMulticastMethod("CheckConsistency", 5000, MethodConsistencyCheck);
            tsk.UnregisterForEditAction(new string[] { "AllReadableEomAttributes", "SelectedReadableEomAttributes" }, EditInitEom);
            tsk.FinalizeInit -= FinalizeInit;

            CloseActions();
            base.PrepareRemove();
        }

        #region Interface Exchange Action

        /// <summary>
        /// Exchange entry point; the action data is cast with as, so a non-itemized action data
        /// reaches ProcessExchangeAction as null.
        /// </summary>
        private void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            ProcessExchangeAction(eventArgs.ActionData as IItemizedActionData, eventArgs.ActionManager);
        }

        /// <summary>
        /// Runs once per object taking part in an exchange. The outgoing (Original) object saves
        /// its MRP role into the shared CustomArguments, and the Changed or Inserted object then
        /// reads it back in UpdateMrpRole, so the role survives a device exchange. Afterwards two
        /// feedback messages may be logged for redundant-device exchanges.
        /// </summary>
        private void ProcessExchangeAction(IItemizedActionData exchangeActionData, IActionManager exchangeActionManager)
        {
            IConfigBase currentObject = exchangeActionData.CurrentObject;
            ActionObjectRoles objectRoles = exchangeActionData.GetRoles(currentObject);

            // Handled first, before the role is saved, for the case where the default role changes
            // from not-in-ring.
            PnMrpRoleRHDeviceExchangeHelper mrpRoleRhDeviceHelper = new PnMrpRoleRHDeviceExchangeHelper();
            mrpRoleRhDeviceHelper.HandleDefaultMrpRoleIsChangedFromNotInRing(exchangeActionData, exchangeActionManager);

            // Saving is skipped in check-only runs, so a check-only exchange never leaves a
            // "PnMrpRole" custom argument behind.
            if ((ActionObjectRoles.Original == (objectRoles & ActionObjectRoles.Original)) && !exchangeActionManager.IsCheckOnly)
            {
                if (currentObject.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", new AttributeAccessCode(), false))
                {
                    uint mrpStateToReset = currentObject.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), (uint)PnMrpRole.None);
                    exchangeActionData.CustomArguments.Add("PnMrpRole", mrpStateToReset);
                }
            }

            // Both changed and newly inserted objects receive the saved role; UpdateMrpRole itself
            // ignores submodules without MRP support.
            if ((ActionObjectRoles.Changed == (objectRoles & ActionObjectRoles.Changed)) || (ActionObjectRoles.Inserted == (objectRoles & ActionObjectRoles.Inserted)))
            {
                IConfigBase interfaceSubmodule = exchangeActionData.CurrentObject;
                if (interfaceSubmodule != null)
                {
                    UpdateMrpRole(exchangeActionData, interfaceSubmodule);
                }
            }

            // Loss of MRP interconnection support only produces an error-only log entry; the
            // exchange itself continues.
            PnMrpInterConnectionRHDeviceExchangeHelper mrpRhExchangeHelper = new PnMrpInterConnectionRHDeviceExchangeHelper();
            if (mrpRhExchangeHelper.IsMrpInterconnectionSupportLost(exchangeActionData, exchangeActionManager))
            {
                exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback",
                "MRP_INTERCONNECTION_SUPPORT_LOST", Automation.CommonServices.DisplayStrategy.ErrorOnly, new Automation.CommonServices.MessageCellParameters(null, new object[] { string.Empty, string.Empty }));
            }

            // Logs that the manager role was changed automatically when the RH helper reports the
            // device role set to manager.
            if (mrpRhExchangeHelper.IsDeviceMrpRoleSetToManager(exchangeActionData, exchangeActionManager, exchangeActionData.CurrentObject))
            {
                exchangeActionData.FeedbackContext.Log("PnFunctionsInterfaceSubmodulesFeedback", "CC_MANAGER_ROLE_CHANGE_TO_MANAGER_ROLE_AUTO",
                                                        Automation.CommonServices.DisplayStrategy.ErrorOnly, new Automation.CommonServices.MessageCellParameters(null, new object[] { string.Empty, string.Empty }));
            }
        }

        /// <summary>
        /// Applies the role saved by the Original object to the new submodule, adapting it to the
        /// manager variants the new submodule supports. Example: a saved Manager on a submodule
        /// supporting NormManagerAuto becomes NormManagerAuto; a saved NormManagerAuto on a
        /// submodule supporting neither automatic variant becomes Manager.
        /// </summary>
        private void UpdateMrpRole(IActionData exchangeActionData, IConfigBase interfaceSubmodule)
        {
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", new AttributeAccessCode(), false))
            {
                // A missing argument means no role was saved (unsupported source or check-only
                // run); the submodule's role is then left unchanged.
                object role = exchangeActionData.CustomArguments["PnMrpRole"];
                if (role == null)
                {
                    return;
                }

                // The saved value is a boxed uint written by ProcessExchangeAction, so it is
                // unboxed as uint before conversion to the enum.
                PnMrpRole mrpRole = (PnMrpRole)Enum.ToObject(typeof(PnMrpRole), (uint)role);

                // NormManagerAuto support is tested before ManagerAuto support, so a submodule
                // offering both maps the manager roles to NormManagerAuto.
                if (DomainManagementUtility.IsMrpNormManagerAutoSupported(interfaceSubmodule))
                {
                    if (mrpRole == PnMrpRole.ManagerAuto || mrpRole == PnMrpRole.Manager)
                    {
                        mrpRole = PnMrpRole.NormManagerAuto;
                    }
                }
                else if (DomainManagementUtility.IsMrpManagerAutoSupported(interfaceSubmodule))
                {
                    if (mrpRole == PnMrpRole.NormManagerAuto || mrpRole == PnMrpRole.Manager)
                    {
                        mrpRole = PnMrpRole.ManagerAuto;
                    }
                }
                else
                {
                    // Without any automatic manager support only NormManagerAuto needs mapping;
                    // Manager, ManagerAuto and Client pass through unchanged.
                    if (mrpRole == PnMrpRole.NormManagerAuto)
                    {
                        mrpRole = PnMrpRole.Manager;
                    }
                }

                // Removing the argument after use keeps another changed object in the same
                // exchange from applying the role a second time.
                interfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", Convert.ToUInt32(mrpRole));
                exchangeActionData.CustomArguments.Remove("PnMrpRole");
            }
        }

        #endregion

        #region Create Interface Submodule Actions

        /// <summary>
        /// Runs at step 9000 of a create action; only interfaces declaring more than one instance
        /// get instance objects, so a value of 0 or 1 creates none.
        /// </summary>
        private void OnCreateFinalize(int stepNo, IActionData data)
        {
            int instanceNumber = data.CurrentObject.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new AttributeAccessCode(), 0);
            // Example: PnMrpMaxInstances = 3 creates instances 1, 2 and 3.
            if (instanceNumber > 1)
            {
                CreateMultipleMRPInstances(instanceNumber);
            }
        }

        /// <summary>
        /// Instance numbers are 1-based and run up to and including numberOfInstances.
        /// </summary>
        private void CreateMultipleMRPInstances(int numberOfInstances)
        {
            for (int mrpInstanceNumber = 1; mrpInstanceNumber <= numberOfInstances; mrpInstanceNumber++)
            {
                PnObjectUtilities.CreateMRPInstance(ConfigObject, mrpInstanceNumber);
            }
        }

        /// <summary>
        /// Registers the finalize step only when this ACF's own object is among the inserted
        /// objects of the create action.
        /// </summary>
        private void OnCreateInit(object sender, ActionInitEventArgs e)
        {
            IConfigBase selfObject = AcfManager.ConfigObject;

            ICreateActionData createData = (ICreateActionData)e.ActionData;
            ActionObjectRoles roles = createData.GetRoles(selfObject);

            // Objects only touched by the create action, but not inserted, get no instances.
            if ((roles & ActionObjectRoles.Inserted) == ActionObjectRoles.Inserted)
            {
                e.ActionManager.RegisterForStep(9000, OnCreateFinalize);
            }
        }

        #endregion

        /// <summary>
        /// Must pair with CloseActions; each += here has a matching -= there.
        /// </summary>
        private void InitActions()
        {
            IBaseActions init = AcfManager.ConfigObject.BaseActions;
            init.CreateInit += OnCreateInit;
            init.ExchangeInit += OnExchangeInit;
        }

        private void CloseActions()
        {
            IBaseActions init = AcfManager.ConfigObject.BaseActions;
            init.CreateInit -= OnCreateInit;
            init.ExchangeInit -= OnExchangeInit;
        }

        /// <summary>
        /// Defers the work to step 5000 of the EOM edit action.
        /// </summary>
        private void EditInitEom(object sender, ActionInitEventArgs e)
        {
            e.ActionManager.RegisterForStep(5000, OnEomEdit);
        }

        /// <summary>
        /// Fills each priority-edit item with property adapters from
        /// MrpIFEomPropertyAdapterFactory. Edit actions that do not carry IPrioEditActionData are
        /// ignored.
        /// </summary>
        private void OnEomEdit(int stepno, IActionData data)
        {
            IPrioEditActionData prioActionData = data as IPrioEditActionData;
            if (prioActionData == null)
            {
                return;
            }

            // Only items whose role is PriorisationObject for the current object are processed.
            IEnumerable<IActionDataItem> prioItems = prioActionData.GetItems(data.CurrentObject, ActionObjectRoles.PriorisationObject);

            IEomPropertyAdapterFactory eomPropertyFactory = new MrpIFEomPropertyAdapterFactory(data.CurrentObject);

            foreach (IActionDataPrioEditItem prioItem in prioItems)
            {
                // Edit modes other than the two registered ones fall through the switch and add
                // nothing.
                switch (prioActionData.EditMode)
                {
                    case "AllReadableEomAttributes":
                        AddSelectedPropertyAdapters(prioItem, eomPropertyFactory, false);
                        break;

                    case "SelectedReadableEomAttributes":
                        // "FindAll" counts only when it is a boxed bool true; a missing key or any
                        // other type takes the selected-adapters branch.
                        object customArg = data.CustomArguments["FindAll"];
                        if ((customArg != null) && (customArg is Boolean) && ((bool)customArg == true))
                        {
                            AddAllRequestedPropertyAdapters(data.CurrentObject, prioItem);
                        }
                        else
                        {
                            AddSelectedPropertyAdapters(prioItem, eomPropertyFactory, true);
                        }
                        break;
                }
            }
        }

        /// <summary>
        /// Adds every requested name that is in the factory's priority list through
        /// OpennessUtilities. Names outside that list are skipped without affecting the result;
        /// false means at least one add failed.
        /// </summary>
        private bool AddAllRequestedPropertyAdapters(IConfigBase currentObject, IActionDataPrioEditItem prioItem)
        {
            MrpIFEomPropertyAdapterFactory ifPropertyFactory = new MrpIFEomPropertyAdapterFactory(currentObject);
            IList<string> allPropertyAdapters = ifPropertyFactory.GetAllPropertyAdapterNamesForPriority();

            // The names come from the item; an empty list adds nothing and returns true.
            IList<string> requestedProperties = prioItem.AdapterNames;

            bool allAdaptersCorrect = true;
            foreach (string propertyName in requestedProperties)
            {
                // Filtering against the priority list keeps unknown or non-priority names from
                // reaching GetPropertyAdapter.
                if (allPropertyAdapters.Contains(propertyName))
                {
                    IPropertyAdapter propertyAdapter = ifPropertyFactory.GetPropertyAdapter(propertyName);
                    bool retCode = OpennessUtilities.AddPropertyAdapterForPriority(prioItem, propertyAdapter);
                    if (!retCode)
                    {
                        // One property adapter could not be added. Remember it and continue with the others.
                        allAdaptersCorrect = false;
                    }
                }
            }

            return allAdaptersCorrect;
        }

        /// <summary>
        /// Chooses the names to add, then adds each adapter via AddPropertyAdapter; the result is
        /// false as soon as any add fails, but all names are still tried.
        /// </summary>
        private bool AddSelectedPropertyAdapters(IActionDataPrioEditItem prioItem, IEomPropertyAdapterFactory eomFactory, bool isSelectedProperty)
        {
            bool allAdaptersCorrect = true;
            IList<string> requestedProperties = prioItem.AdapterNames;
            // Only for "all readable" mode (isSelectedProperty false) does an empty request mean
            // every known adapter; in "selected" mode an empty request stays empty and adds
            // nothing.
            if ((requestedProperties.Count == 0 && !isSelectedProperty))
            {
                requestedProperties = eomFactory.GetAllPropertyAdapterNames();
            }
            else
            {
                // Otherwise the requested names are kept in their order, minus any the factory
                // does not know. Example: requested {A, X}, known {A, B} leaves {A}.
                IList<string> allPropertyAdapters = new List<string>();
                IList<string> allPossibleAdapters = eomFactory.GetAllPropertyAdapterNames();
                foreach (string attributeName in requestedProperties)
                {
                    if (allPossibleAdapters.Contains(attributeName))
                    {
                        allPropertyAdapters.Add(attributeName);
                    }
                }

                requestedProperties = allPropertyAdapters;
            }

            // requestedProperties now holds only factory-known names, so each GetPropertyAdapter
            // call targets a known adapter.
            foreach (string propertyName in requestedProperties)
            {
                IPropertyAdapter propertyAdapter = eomFactory.GetPropertyAdapter(propertyName);
                if (!AddPropertyAdapter(prioItem, propertyAdapter))
                {
                    // Could not add a property adapter. Remember it and continue with the other.
                    allAdaptersCorrect = false;
                }
            }

            return allAdaptersCorrect;
        }

        /// <summary>
        /// Returns false for a null adapter, a null item or a disabled adapter, without calling
        /// TryAddPropertyAdapter.
        /// </summary>
        private static bool AddPropertyAdapter(IActionDataPrioEditItem prioItem, IPropertyAdapter propertyAdapter)
        {
            bool addRequestSuccessfull = false;
            // Disabled adapters count as a failed add, which makes the callers report false.
            if ((propertyAdapter != null) && (prioItem != null) && (propertyAdapter.Enable))
            {
                addRequestSuccessfull = prioItem.TryAddPropertyAdapter(propertyAdapter, 42);
            }

            return addRequestSuccessfull;
        }

        /// <summary>
        /// Consistency check on this interface. With alternative redundancy set, only that mode is
        /// checked; otherwise an interface without MRP support, or with role None and no active
        /// multiple instances, is skipped, and the rest is checked for ring ports, subnet, fast
        /// startup and sync role.
        /// </summary>
        private void MethodConsistencyCheck(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            IConfigBase interfaceSubmodulePnMrp = AcfManager.ConfigObject;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();

            ICheckConsistencyMethodData checkData = (ICheckConsistencyMethodData)methodData;

            // The attribute value decides the branch; the MRP role checks below are not run for
            // alternative redundancy.
            if (interfaceSubmodulePnMrp.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", attributeAccessCode, false))
            {
                // SSM use case
                CheckAlternativeRedundancy(checkData);
            }
            else
            {
                // A fresh access code is used here, so an error on this read does not affect the
                // code used for the next two reads.
                uint maxInstances = interfaceSubmodulePnMrp.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", new AttributeAccessCode(), 0);
                bool MrpSupported = interfaceSubmodulePnMrp.AttributeAccess.GetAnyAttribute<bool>("PnMrpSupported", attributeAccessCode.GetNew(), false);
                // The uint attribute is cast through int to the enum; a missing attribute reads as
                // 0.
                PnMrpRole mrpRole = (PnMrpRole)(int)interfaceSubmodulePnMrp.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", attributeAccessCode.GetNew(), 0);

                // Active multiple instances keep the check running even when the interface-level
                // role is None, since roles then sit on the instances.
                if (!MrpSupported || (mrpRole == PnMrpRole.None && !MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodulePnMrp, 0)))
                {
                    return;
                }

                // With more than one possible instance, active instances get the multiple-instance
                // checks; otherwise the interface is checked like a single-instance one.
                if (maxInstances > 1)
                {
                    if (MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodulePnMrp, 0))
                    {
                        MultipleMrpConsistencyChecker.CheckMultipleMRPRolesAndDomains(checkData, interfaceSubmodulePnMrp);
                        MultipleMrpConsistencyChecker.CheckMultipleMRPRingPorts(checkData, interfaceSubmodulePnMrp);
                    }
                    else
                    { 
                        MultipleMrpConsistencyChecker.CheckSingleMRPRoles(checkData, interfaceSubmodulePnMrp);
                        CheckSelectedPorts(checkData);
                    }
                }
                else
                {
                    CheckSelectedPorts(checkData);
                }
                
                // Runs for every MRP case that got this far; CheckSubnetConnection itself returns
                // when PnMrpRole is None.
                CheckSubnetConnection(checkData);

                // check special functions
                CheckFSU(checkData);
                CheckSyncRole(checkData);
            }
        }

        /// <summary>
        /// Builds the requested MRP record (0x8051 or 0x8052) for this interface.
        /// methodData.ReturnValue is first set to the "needed" flag; when the record is needed it
        /// is either returned raw (key "isRecordwithoutHeader" present) or wrapped in a parameter
        /// dataset and written to Arguments["PDInterfaceMrpDataBlockEntry"].
        /// </summary>
        private void GenericMethodGetInterfaceMrpParameterBlocks(IMethodData methodData)
        {
            // A caller passing "central" gets nothing back for interfaces whose
            // PnPdevParametrizationDecentral is 1; ReturnValue and the arguments stay as they
            // were.
            if ((methodData != null)
                && (methodData.Arguments["central"] != null))
            {
                AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                if ((methodData.ConfigObject != null)
                    && (methodData.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(
                    "PnPdevParametrizationDecentral", attributeAccessCode, 0) == 1))
                {
                    //Do nothing and return empty
                    return;
                }
            }

            // Convert.ToInt32 also accepts the dataset number as another numeric or string type.
            int selectedDataSet = Convert.ToInt32(methodData.Arguments["SelectedDataset"]);
            bool isRecordwithoutHeader = false;
            // Only the presence of the key matters; its value is never read.
            for (int i = 0; i < methodData.Arguments.Count; i++)
            {
                if (methodData.Arguments.AllKeys[i] == "isRecordwithoutHeader")
                {
                    isRecordwithoutHeader = true;
                }
            }
            byte[] sdbBlob = null;
            bool isNeeded = false;
            try
            {
                // Any other dataset number leaves isNeeded false and sdbBlob null, so nothing is
                // produced.
                switch (selectedDataSet)
                {
                    case 0x8051: // PDInterfaceMrpDataCheck
                        {
                            sdbBlob = SdbUtility.GetPDInterfaceMrpDataCheck(this.AcfManager.ConfigObject, out isNeeded);
                            methodData.ReturnValue = isNeeded;
                            break;
                        }
                    case 0x8052: // PDInterfaceMrpDataAdjust
                        {
                            sdbBlob = SdbUtility.GetPDInterfaceMrpDataAdjust(this.AcfManager.ConfigObject, out isNeeded);
                            methodData.ReturnValue = isNeeded;
                            break;
                        }
                }
            }
            catch (Exception exception)
            {
                throw new PNFunctionsException("GenericMethodGetInterfaceMrpParameterBlocks", exception);
            }
            // Needed records overwrite the bool ReturnValue with the raw bytes in the header-less
            // case; otherwise ReturnValue stays true and the bytes go into the argument.
            if (isNeeded)
            {
                // Header-less callers get exactly the bytes SdbUtility produced.
                if (isRecordwithoutHeader)
                {
                    methodData.ReturnValue = sdbBlob;
                }
                else
                {
                    // The dataset wraps one block; its number is the requested dataset and its
                    // identifier is 0.
                    ParameterDatasetStruct parameterDataset = new ParameterDatasetStruct(false);
                    parameterDataset.ParaDSNumber = selectedDataSet;
                    parameterDataset.ParaDSIdentifier = 0;
                    parameterDataset.AddParaBlock(sdbBlob);
                    methodData.Arguments["PDInterfaceMrpDataBlockEntry"] = parameterDataset.ToByteArray;
                }
            }
            else
            {
                // Header-less callers get null when the record is not needed; the other callers
                // keep the false ReturnValue.
                if (isRecordwithoutHeader)
                {
                    methodData.ReturnValue = null;
                }
            }
        }

        /// <summary>
        /// Parses an MRP record, typically from an upload, into this interface. Blobs under 8 bytes
        /// are ignored. For 0x8051 the check data is applied or cached; for 0x8052 one or more
        /// adjust blocks are read, each giving a domain name and role that SetMrpInstanceData
        /// applies. ReturnValue becomes true once a known dataset was processed.
        /// </summary>
        private void GenericMethodSetInterfaceMrpParameterBlocks(IMethodData methodData)
        {
            int selectedDataSet = Convert.ToInt32(methodData.Arguments["SelectedDataset"]);
            byte[] blob = (byte[])methodData.Arguments["PDInterfaceMrpDataBlockEntry"];
            // Eight bytes is the smallest length for which the header test and stripping below are
            // in range.
            if (blob == null || blob.Length < 8)
            {
                return;
            }

            IConfigBase currentConfigObject = methodData.ConfigObject;
            IConfigBase module = NavigationUtilities.GetContainer(currentConfigObject);

            BlobCreator blobCreator = new BlobCreator(blob);
            // Byte order follows "IsIntelFormat": true reads little-endian, false or missing reads
            // big-endian.
            blobCreator.BigEndian = !Convert.ToBoolean(methodData.Arguments["IsIntelFormat"]);
            blobCreator.Index = 4;  // Skip the headers of the blob to get the block id
            // Reads the 16-bit value at bytes 4 and 5, which is compared with the dataset number
            // below.
            ushort block_id = (ushort)blobCreator.DeSerializeShort();

            // Example: a 40-byte blob for 0x8052 whose bytes 4 and 5 hold 0x8052 is reduced to its
            // last 32 bytes; when the value differs, the blob is used as given.
            if (block_id == selectedDataSet)
            {
                // Datarecords which do not include the parameter block headers are requested from the fw and then concatenated with header.
                // Therefore we need to remove these headers here to guarantee a coherent integration.
                byte[] blobWithoutHeader = new byte[(blob.Length - 8)];
                Array.Copy(blob, 8, blobWithoutHeader, 0, blobWithoutHeader.Length);
                blob = blobWithoutHeader;
            }

            // Dataset numbers other than the two cases leave ReturnValue unset.
            switch (selectedDataSet)
            {
                case 0x8051: // PDInterfaceMrpDataCheck
                    {
                        // Receiving a check record marks the interface as MRP-capable before the
                        // role is read.
                        currentConfigObject.AttributeAccess.SetAnyAttribute<bool>("PnMrpSupported", true);
                        AttributeAccessCode acac = new AttributeAccessCode();
                        PnMrpRole role = (PnMrpRole)(int)(currentConfigObject.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", acac, 0));

                        // With multiple instances available the check data is applied at once,
                        // since SetMrpDataCheck spreads it over the instances.
                        if (IsMultipleMrpSupported)
                        {
                            SetMrpDataCheck(blob, currentConfigObject);
                        }
                        else
                        {
                            // With a single role set, the check data can be applied directly to
                            // the interface.
                            if (role != PnMrpRole.None)
                            {
                                SetMrpDataCheck(blob, currentConfigObject);
                            }
                            else
                            {
                                // Role None on an ASOM-based or CP module: the blob is cached
                                // under the interface's core object id, and SetMrpInstanceData
                                // applies it later once an adjust block has set a role. On other
                                // modules with role None the check data is dropped.
                                if (GeneralUtilities.IsAsomBased(module.CoreObject) || DeviceItemType.IsCp(module.CoreObject))
                                {
                                    //
                                    // PN-CP does not create SDB information and does not use PDEV.
                                    // But BusinessLogic needs ASOM data to use - Store it at session cache
                                    //
                                    ISessionCache sessionCache = currentConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.DPFunctions.Common.SessionCache") as ISessionCache;
                                    if (sessionCache != null)
                                    {
                                        string cacheKey = "HwcnUploadSessionData";
                                        // The key is per interface, so several interfaces in one
                                        // upload do not overwrite each other's cached blob.
                                        string itemKey = string.Format("MrpParameterBlocks_{0}", currentConfigObject.CoreObject.Id);

                                        if (!sessionCache.IsCacheActive(cacheKey))
                                        {
                                            sessionCache.ActivateCache(cacheKey);
                                        }
                                        sessionCache.SetItem<byte[]>(cacheKey, itemKey, blob);
                                    }
                                }
                            }
                        }
                        methodData.ReturnValue = true;
                        break;
                    }
                case 0x8052: // PDInterfaceMrpDataAdjust
                    {
                        const int ADJUSTDATASETLENGTH = 23; // MRP Version 1.0   (Datablock length in byte)

                        int adjustBlockLength = ADJUSTDATASETLENGTH;
                        byte[] adjustBlock = new byte[adjustBlockLength];
                        if (blob.Length < 8)
                        {
                            return;
                        }

                        // Byte 5 equal to 1 selects the V1.1 layout with a header and possibly
                        // several blocks; any other value is read as one V1.0 block at offset 6.
                        bool isMrpBlocksV1_1 = (blob[5] == 0x01);

                        if (isMrpBlocksV1_1 && !IsMultipleMrpSupported)
                        {
                            // A V1.1 record on an interface without multiple-instance support sets
                            // PnMrpMaxInstances to 1 before it is parsed. The multiple-instance
                            // loop below reads this attribute as its upper bound.
                            currentConfigObject.AttributeAccess.SetAnyAttribute<byte>("PnMrpMaxInstances", 1);
                        }

                        int blockLength = 0;
                        string nameOfStation = string.Empty;
                        // V1.0: a 23-byte adjust block at offset 6 followed by the domain name,
                        // applied to the interface with instance number 0 and active count 0.
                        if (!isMrpBlocksV1_1)
                        {
                            // The block spans bytes 6 to 28, and byte 28 (block byte 22) gives the
                            // length of the name that starts at byte 29.
                            int startIndexOfBlob = 6;
                            if (!TryReadAdjustBlock(blob, startIndexOfBlob, adjustBlock, out nameOfStation))
                            {
                                return;
                            }

                            SetMrpInstanceData(currentConfigObject, module, adjustBlock, nameOfStation, isMrpBlocksV1_1, 0, 0);
                        }
                        else
                        {
                            // V1.1: blocks start after an 8-byte header; each block begins with a
                            // 4-byte lead whose bytes 2 and 3 hold the length of what follows, and
                            // the adjust data sits 6 bytes into each block.
                            int headerOffset = 8;
                            int startIndexOfBlob = 6;
                            // Byte 7 of the blob holds the number of blocks; it is passed on as
                            // the active instance count.
                            int numberOfInstances = blob[startIndexOfBlob + 1];

                            // With multiple instances available, blocks are assigned to instance
                            // numbers in order, skipping instances restored as inactive from the
                            // session cache.
                            if (IsMultipleMrpSupported)
                            {
                                // Restoring runs before the loop so that these instance numbers
                                // are excluded from block assignment.
                                List<int> inactiveInstanceNumbers = RestoreInactiveInstances(currentConfigObject);
                                int maxInstances = currentConfigObject.AttributeAccess.GetAnyAttribute<int>("PnMrpMaxInstances", new AttributeAccessCode(), 0);
                                // Bound is PnMrpMaxInstances, not the block count in byte 7;
                                // reading stops at the first block that runs past the blob end.
                                for (int mrpInstanceNumber = 1; mrpInstanceNumber <= maxInstances; mrpInstanceNumber++)
                                {
                                    if (!inactiveInstanceNumbers.Contains(mrpInstanceNumber))
                                    {
                                        // Example: the first block lies at headerOffset 8, so its
                                        // adjust data starts at byte 14 and its length is read
                                        // from bytes 10 and 11.
                                        if (!TryReadAdjustBlock(blob, headerOffset + startIndexOfBlob, adjustBlock, out nameOfStation))
                                        {
                                            return;
                                        }
                                        // Read16 comes from BufferManager; unlike the header check
                                        // above, it does not use the IsIntelFormat setting.
                                        blockLength = BufferManager.Read16(blob, headerOffset + 2);

                                        PDInterfaceMrpDataAdjustStruct adjustData = new PDInterfaceMrpDataAdjustStruct(adjustBlock, nameOfStation);
                                        // A decoded role of 0 makes the loop move on to the next
                                        // block once and use that block for this same instance
                                        // number.
                                        if (adjustData.MrpRole == 0)
                                        {
                                            //fix faulty blob - skip this Instance and take next one
                                            headerOffset += (blockLength + 4);
                                            if (!TryReadAdjustBlock(blob, headerOffset + startIndexOfBlob, adjustBlock, out nameOfStation))
                                            {
                                                return;
                                            }
                                            blockLength = BufferManager.Read16(blob, headerOffset + 2);
                                        }

                                        SetMrpInstanceData(currentConfigObject, module, adjustBlock, nameOfStation, isMrpBlocksV1_1, mrpInstanceNumber, numberOfInstances);
                                        // Advances past the block plus its 4-byte lead. Example: a
                                        // length of 40 at headerOffset 8 moves to 52, so the next
                                        // adjust data starts at byte 58.
                                        headerOffset += (blockLength + 4);
                                    }
                                }
                            }
                            else
                            {
                                // Without multiple-instance support, every block is applied to the
                                // interface itself with instance number 0.
                                for (int count = 0; count < numberOfInstances; count++)
                                {
                                    if (!TryReadAdjustBlock(blob, headerOffset + startIndexOfBlob, adjustBlock, out nameOfStation))
                                    {
                                        return;
                                    }
                                    blockLength = BufferManager.Read16(blob, headerOffset + 2);
                                    // The offset is advanced before applying, so a skipped or
                                    // failing apply does not affect where the next block is read.
                                    headerOffset += (blockLength + 4);

                                    // Each block overwrites the interface role in turn when it
                                    // decodes to a role; after a single block SetMrpInstanceData
                                    // writes it to the interface.
                                    SetMrpInstanceData(currentConfigObject, module, adjustBlock, nameOfStation, isMrpBlocksV1_1, 0, numberOfInstances);
                                }
                            }
                        }
                        methodData.ReturnValue = true;
                        break;
                    }
            }
        }

        /// <summary>
        /// Rebuilds links for instances recorded as inactive in the upload session cache for this
        /// interface's subnet and returns their instance numbers. An entry matches when device
        /// name, interface name and MRP domain name all equal the cached names by ordinal
        /// comparison. Returns an empty list without an interface, subnet or cached data, and null
        /// when the session cache cannot be loaded.
        /// </summary>
        private List<int> RestoreInactiveInstances(IConfigBase interfaceSubmodule)
        {
            List<int> restoredInstances = new List<int>();
            if (interfaceSubmodule == null)
            {
                return restoredInstances;
            }
            // The subnet is found through the interface's node without going up levels.
            IConfigBase subnet = NavigationUtilities.GetSubnet(NavigationUtilities.GetNode(interfaceSubmodule, NavigationUtilities.TraverseUplevel.NONE));
            IConfigBase headModule = NavigationUtilities.GetHeadmodule(interfaceSubmodule) as IConfigBase;
            MultipleMrpInterfaceSubmoduleHandler mrpHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);

            if (subnet == null)
            {
                return restoredInstances;
            }

            // The same session cache component is used as in the record handlers, but here the
            // item is keyed by the subnet's id.
            ISessionCache sessionCache = subnet.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.DPFunctions.Common.SessionCache") as ISessionCache;
            if (sessionCache != null)
            {
                string cacheKey = "HwcnUploadSessionData";
                // One entry per subnet, so every interface on the subnet reads the same
                // inactive-instance list and filters it by its own names.
                string itemKey = string.Format("MultipleMrpBlocks_{0}", subnet.CoreObject.Id);

                // The lookup returns the data kept under this key, if any, for this subnet.
                MultipleMrpInactiveInstanceData multipleMrpBlocks = sessionCache.GetItem<MultipleMrpInactiveInstanceData>(cacheKey, itemKey);
                ICollection<IConfigBase> domains = (subnet.AcfManager.GetAcfByName("AcfDomainManagement") as IAcfDomainManagement).GetDomainsOfType(PnDomainType.Mrp).Values;
                string deviceName = AttributeUtilities.GetName(headModule);
                string interfaceName = AttributeUtilities.GetName(interfaceSubmodule);

                // Without cached data the loop is skipped and the empty list is returned.
                if (multipleMrpBlocks != null)
                {
                    foreach (IConfigBase mrpDomain in domains)
                    {
                        string domainName = AttributeUtilities.GetName(mrpDomain);

                        foreach (MultipleMrpInactiveInstanceData.InstanceData instaceData in multipleMrpBlocks.m_InstanceDataList)
                        {
                            // All three names must match exactly, including case.
                            if (deviceName.Equals(instaceData.DeviceName, StringComparison.Ordinal)
                                && interfaceName.Equals(instaceData.InterfaceName, StringComparison.Ordinal)
                                && domainName.Equals(instaceData.DomainName, StringComparison.Ordinal))
                            {
                                // For a match the instance is linked to the interface and to the
                                // domain, its number is recorded, and the interface is added to
                                // the domain's participants.
                                ICoreObject instance = mrpHandler.GetInstanceOfInterface(instaceData.InstanceNumber);
                                interfaceSubmodule.ConfigObject.CoreObject.AddLink(DeviceItemBaseData.InterfaceToDomainInstances, instance);
                                instance.AddLink(DomainInstanceData.DomainInstanceToDomain, mrpDomain.CoreObject);
                                restoredInstances.Add(instaceData.InstanceNumber);

                                AcfMediaRedDomain redDomain = mrpDomain.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
                                redDomain.AddInterfaceSubmodule(interfaceSubmodule);
                            }
                        }
                    }
                }
                // Each number appears once per matching cached entry, so duplicate cache entries
                // give duplicates here.
                return restoredInstances;
            }
            return null;
        }

        /// <summary>
        /// Applies one decoded adjust block. The interface joins the MRP domain whose encoded name
        /// matches domainName, or the subnet's default MRP domain; the role byte is mapped to
        /// PnMrpRole and stored on the interface or on the instance with number
        /// currentActiveInstanceNumber. Nothing happens when no domain is found.
        /// </summary>
        private void SetMrpInstanceData(IConfigBase interfaceSubmodule, IConfigBase module, byte[] mrpDataAdjustBlockData, string domainName, bool isMrpBlocksV1_1, int currentActiveInstanceNumber, int numberOfActiveInstances)
        {
            // The domain name comes from the blob after the adjust block, so matching depends on
            // GetMrpDomainWithName's name encoding.
            IConfigObject domainForIf = GetMrpDomainWithName(interfaceSubmodule, domainName);

            if (domainForIf != null)
            {
                // Availability of multiple instances decides whether the interface joins only the
                // domain or is also registered as a participant for one instance number.
                bool useMultipleMrp = MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule);

                // The same AcfMediaRedDomain ACF is used in both branches; only the
                // multiple-instance branch also calls AddMRPParticipant.
                if (!useMultipleMrp)
                {
                    (domainForIf.AcfManager.GetAcfByName("AcfMediaRedDomain") as IAcfDomain).AddInterfaceSubmodule(interfaceSubmodule);
                }
                else
                {
                    AcfMediaRedDomain redDomain = domainForIf.AcfManager.GetAcfByName("AcfMediaRedDomain") as AcfMediaRedDomain;
                    redDomain.AddInterfaceSubmodule(interfaceSubmodule);
                    redDomain.AddMRPParticipant(interfaceSubmodule, currentActiveInstanceNumber);
                }

                // Decoding happens after the domain step, so the domain link is made even when the
                // role turns out to be None.
                PDInterfaceMrpDataAdjustStruct adjustStruct = new PDInterfaceMrpDataAdjustStruct(mrpDataAdjustBlockData, domainName);

                PnMrpRole role;
                // Role byte mapping: 1 is Client, 2 is Manager in V1.1 blocks and ManagerAuto in
                // V1.0 blocks, 3 is NormManagerAuto, and any other value is None.
                switch (adjustStruct.MrpRole)
                {
                    case 1:
                        role = PnMrpRole.Client;
                        break;
                    case 2:
                        if (isMrpBlocksV1_1)
                        {
                            role = PnMrpRole.Manager;
                        }
                        else
                        {
                            role = PnMrpRole.ManagerAuto;
                        }
                        break;
                    case 3:
                        role = PnMrpRole.NormManagerAuto;
                        break;
                    default:
                        role = PnMrpRole.None;
                        break;
                }

                // Role None writes nothing and skips the cached check data below.
                if (role != PnMrpRole.None)
                {
                    // A single active instance is stored in the interface-level PnMrpRole even
                    // when multiple instances are available.
                    if (!useMultipleMrp || numberOfActiveInstances == 1)
                    {
                        interfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", (uint)role);
                    }
                    else
                    {
                        // Otherwise the first linked instance whose PnInstanceNumber equals the
                        // current number gets the role; when none matches, no role is written.
                        foreach (ICoreObject instance in interfaceSubmodule.ConfigObject.CoreObject.GetLinkedObjects(DeviceItemBaseData.InterfaceToDomainInstances))
                        {
                            if (AttributeUtilities.GetAttribute<int>(instance, "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", "PnInstanceNumber") == currentActiveInstanceNumber)
                            {
                                CoreAttributeAccess.SetAttribute(instance, "PnInstanceMrpRole", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", (uint)role);
                                break;
                            }
                        }
                    }

                    if (GeneralUtilities.IsAsomBased(module.CoreObject) || DeviceItemType.IsCp(module.CoreObject))
                    {
                        //
                        // PN-CP does not create SDB information and does not use PDEV.
                        // But BusinessLogic needs ASOM data to use - Store it at session cache
                        // Now set the SDB
                        //
                        ISessionCache sessionCache = interfaceSubmodule.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.DPFunctions.Common.SessionCache") as ISessionCache;
                        if (sessionCache != null)
                        {
                            string cacheKey = "HwcnUploadSessionData";
                            string itemKey = string.Format("MrpParameterBlocks_{0}", interfaceSubmodule.CoreObject.Id);
                            // Reads the blob cached by the 0x8051 branch while the role was still
                            // None; now that a role is set, it is applied.
                            byte[] blob = sessionCache.GetItem<byte[]>(cacheKey, itemKey);

                            // No cached blob means the check record was not cached earlier, so
                            // diagnosis attributes are left alone.
                            if (blob != null)
                            {
                                SetMrpDataCheck(blob, interfaceSubmodule);
                            }
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Decodes the 22-byte check blocks of a 0x8051 record into diagnosis flags. With byte 5
        /// equal to 1, byte 7 gives the block count and blocks begin at offset 14; otherwise one
        /// block is read at offset 6. A block past the blob end stops the loop.
        /// </summary>
        private void SetMrpDataCheck(byte[] datasetBlob, IConfigBase interfaceSubmodule)
        {
            int dataCheckStructLength = 22;
            byte[] mrpDataCheckBlockData = new byte[dataCheckStructLength];
            int offset = 6;
            int numberOfInstances = 1;
            bool useMultipleInstances = MultipleMrpUtilities.AreMultipleInstancesAvailable(interfaceSubmodule);

            // Shorter blobs are ignored, since byte 5 decides the layout.
            if (datasetBlob == null || datasetBlob.Length < 6)
            {
                return;
            }

            // V1.1 layout: count and an extra 8-byte header are read only after making sure byte 7
            // exists.
            if (datasetBlob[5] == 1)
            {
                if (datasetBlob.Length < 8)
                {
                    return;
                }
                // A count of 0 makes the loop below read nothing.
                numberOfInstances = datasetBlob[7];
                offset += 8;
            }

            MultipleMrpInterfaceSubmoduleHandler mrpInterfaceSubmoduleHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            for (int i = 0; i < numberOfInstances; i++)
            {
                // Blocks are 28 bytes apart: 22 data bytes plus a 6-byte gap. Example: in V1.1
                // block 0 starts at 14, block 1 at 42, block 2 at 70.
                int blockOffset = offset + (i * dataCheckStructLength) + (i * 6);
                // A truncated record keeps the flags already set by earlier blocks and stops at
                // the first block out of range.
                if (!IsInRange(datasetBlob, blockOffset, dataCheckStructLength))
                {
                    break;
                }
                Array.Copy(datasetBlob, blockOffset, mrpDataCheckBlockData, 0, dataCheckStructLength);
                PDInterfaceMrpDataCheckStruct dataCheckStruct = new PDInterfaceMrpDataCheckStruct(mrpDataCheckBlockData);

                // With one block, or without multiple-instance support, the flag goes to the
                // interface's PnMrpDiagnosis; each later block overwrites the earlier value.
                if (!useMultipleInstances || numberOfInstances == 1)
                {
                    interfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>("PnMrpDiagnosis", dataCheckStruct.MrpCheckMrpDomainUUID);
                }
                else
                {
                    // MrpInstance in the block is 0-based and instance objects are 1-based, hence
                    // the +1.
                    CoreAttributeAccess.SetAttribute(mrpInterfaceSubmoduleHandler.GetInstanceOfInterface(dataCheckStruct.MrpInstance + 1), "PnInstanceDiagnostics", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", dataCheckStruct.MrpCheckMrpDomainUUID);
                }
            }
        }

        /// <summary>
        /// Copies adjustBlock.Length bytes from blockOffset and reads the ASCII name that follows
        /// it, with the length taken from byte 22 of the copied block. Returns false, with an empty
        /// name, when either part does not fit in the blob; adjustBlock must be at least 23 bytes
        /// long.
        /// </summary>
        private static bool TryReadAdjustBlock(byte[] blob, int blockOffset, byte[] adjustBlock, out string nameOfStation)
        {
            nameOfStation = string.Empty;
            if (!IsInRange(blob, blockOffset, adjustBlock.Length))
            {
                return false;
            }

            Array.Copy(blob, blockOffset, adjustBlock, 0, adjustBlock.Length);
            // Example: with a 23-byte block at offset 6 and byte 22 of the block equal to 10, the
            // name is read from bytes 29 to 38.
            int nameOfStationLength = adjustBlock[22];
            if (!IsInRange(blob, blockOffset + adjustBlock.Length, nameOfStationLength))
            {
                return false;
            }

            // ASCII decoding replaces bytes above 127 with '?'.
            nameOfStation = System.Text.Encoding.ASCII.GetString(blob, blockOffset + adjustBlock.Length, nameOfStationLength);
            return true;
        }

        /// <summary>
        /// Checks that length bytes starting at offset lie inside data, without computing offset +
        /// length.
        /// </summary>
        private static bool IsInRange(byte[] data, int offset, int length)
        {
            // Comparing with data.Length - length avoids integer overflow for large values.
            // Example: data of 30 bytes, length 23: offset 7 is accepted, offset 8 is not.
            return offset >= 0 && length >= 0 && offset <= data.Length - length;
        }

        /// <summary>
        /// Returns the subnet's MRP domain whose encoded name equals requiredName, ignoring case;
        /// when none matches, the first MRP domain flagged as default; otherwise null, also when
        /// the interface has no subnet.
        /// </summary>
        private IConfigObject GetMrpDomainWithName(IConfigBase ifSubmodule, string requiredName)
        {
            IConfigBase subnet = PnNavigationUtility.GetSubnetFromInterfaceSubmodule(ifSubmodule);

            if (subnet != null)
            {
                IConfigObjectCollection domains = subnet.LinkAccess.GetObjectCollection((int)SubnetData.Domains);

                AttributeAccessCode acCode = new AttributeAccessCode();

                foreach (IConfigObject domain in domains)
                {
                    // A new access code per domain, so IsOkay below reflects only this domain's
                    // read.
                    PnDomainType domainType = (PnDomainType)domain.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", acCode.GetNew(), (byte)0);

                    // Domains whose type attribute cannot be read are skipped even if the default
                    // value happens to match.
                    if (acCode.IsOkay && (domainType == PnDomainType.Mrp))
                    {
                        string name = AttributeUtilities.GetName(domain);

                        // The domain name is encoded with the PROFINET name-of-station converter
                        // before comparing, since requiredName comes from the device record; the
                        // encoded result replaces name.
                        Automation.DomainServices.PnNameOfStationConverter.EncodePnNameOfStation(name, null, null, out name, false);

                        // Ordinal, case-insensitive comparison; the first matching domain in
                        // collection order wins.
                        if (String.Compare(name, requiredName, StringComparison.OrdinalIgnoreCase) == 0)
                        {
                            return domain;
                        }
                    }
                }

                // Second pass, only after no name matched: the default MRP domain is used as
                // fallback.
                foreach (IConfigObject domain1 in domains)
                {
                    if ((domain1.AttributeAccess.GetAnyAttribute<byte>("PnDomainType", acCode.GetNew(), (byte)0) == (byte)PnDomainType.Mrp)
                        && (domain1.AttributeAccess.GetAnyAttribute<bool>("PnIsDefaultDomain", new AttributeAccessCode(), false)))
                    {
                        return domain1;
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Writes the collection from GetSelectedMrpPorts into the "SelectedRingPorts" argument;
        /// nothing is returned through ReturnValue.
        /// </summary>
        private void GenericMethodGetSelectedRingPorts(IMethodData methoddata)
        {
            methoddata.Arguments["SelectedRingPorts"] = GetSelectedMrpPorts();
        }

        /// <summary>
        /// Registered only when multiple instances were available at InitAcf; "InstanceNumber" must
        /// hold a boxed int.
        /// </summary>
        private void GenericMethodGetSelectedRingPortsOfInstance(IMethodData methoddata)
        {
            MultipleMrpInterfaceSubmoduleHandler handler = new MultipleMrpInterfaceSubmoduleHandler(ConfigObject);
            // The handler resolves the ports chosen for the given instance number.
            methoddata.Arguments["SelectedRingPorts"] = handler.GetSelectedPortsOfInstance((int)methoddata.Arguments["InstanceNumber"]);
        }

        /// <summary>
        /// Uses instance 0 as the argument to AreMultipleInstancesActive, as the consistency check
        /// does.
        /// </summary>
        private void GenericMethodIsMultipleMrpActive(IMethodData methoddata)
        {
            methoddata.Arguments["IsMultipleMrpActive"] = MultipleMrpUtilities.AreMultipleInstancesActive(ConfigObject, 0);
        }

        /// <summary>
        /// Returns the Name of the interface's media redundancy domain through ReturnValue, or an
        /// empty string when the attribute is missing; without a domain ReturnValue is left
        /// unchanged.
        /// </summary>
        private void GenericMethodGetPnMrpDomainNameService(IMethodData methodData)
        {
            IConfigBase mediaRedundancyDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(AcfManager.ConfigObject);
            if (mediaRedundancyDomain == null)
            {
                return;
            }

            // A missing Name attribute yields an empty string rather than null.
            string domainName = mediaRedundancyDomain.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
            methodData.ReturnValue = domainName;
            return;
        }

        #region Consistency Check Methods

        /// <summary>
        /// Checks the alternative-redundancy case: an interface with the flag set must support it,
        /// and when it does its MRP role must be None. Each failure sets an error return code and
        /// logs one message under "AdvancedOptions".
        /// </summary>
        private void CheckAlternativeRedundancy(ICheckConsistencyMethodData checkData)
        {
            // check if AlternativeRedundancy is activated
            IConfigBase interfaceSubmoduleMrp = AcfManager.ConfigObject;
            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // The flag is read again here, so the method also returns early when called while the
            // flag is off.
            if (!interfaceSubmoduleMrp.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancy", attributeAccessCode, false))
            {
                return;
            }
            attributeAccessCode.Reset();

            // check if AlternativeRedundancy is supported
            bool alternativeRedundancySupported = interfaceSubmoduleMrp.AttributeAccess.GetAnyAttribute<bool>("PnAlternativeRedundancySupported", attributeAccessCode, false);
            attributeAccessCode.Reset();

            // An unsupported interface logs only the support error; the role is not checked then.
            if (!alternativeRedundancySupported)
            {
                // generate feedback: Not supported
                checkData.SetReturnCode(interfaceSubmoduleMrp, ActionReturnCode.Error);
                checkData.Log(interfaceSubmoduleMrp, "PnFunctionsInterfaceSubmodulesFeedback",
                    "CC_ERROR_MRP_NO_SUPPORT_OF_ALTERNATIVE_REDUNDANCY",
                    new Automation.CommonServices.MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(interfaceSubmoduleMrp) }),
                    "AdvancedOptions");
            }
            else
            {
                //SSM Role is checked in MRP check consistency to report Role error and no Redundancy error.
                uint mrpRole = interfaceSubmoduleMrp.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), (uint)PnMrpRole.None);
                // Any role other than None conflicts with alternative redundancy and is reported
                // as a role error.
                if (mrpRole != (uint)PnMrpRole.None)
                {
                    checkData.SetReturnCode(interfaceSubmoduleMrp, ActionReturnCode.Error);
                    checkData.Log(interfaceSubmoduleMrp, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRP_ROLE_INCORRECT",
                        new Automation.CommonServices.MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(interfaceSubmoduleMrp) }),
                        "AdvancedOptions");
                }
            }
        }

        #region Helper methods for Consistency Check

        /// <summary>
        /// Verifies whether the assigned subnet is deleted or not.
        /// </summary>
        /// <param name="checkData"></param>
        private void CheckSubnetConnection(ICheckConsistencyMethodData checkData)
        {
            // Only interfaces with a role are checked; an assigned node without a subnet gives the
            // same error as a missing node.
            IConfigBase interfaceSubmodulePnMrp = AcfManager.ConfigObject;

            if (interfaceSubmodulePnMrp.AttributeAccess.GetAnyAttribute<uint>("PnMrpRole", new AttributeAccessCode(), (uint)PnMrpRole.None) == (uint)PnMrpRole.None)
            {
                return;
            }

            // check if the MRP secondary assignment corresponds to an existing subnet
            IConfigBase assignedNet = NavigationUtilities.GetNode(interfaceSubmodulePnMrp, NavigationUtilities.TraverseUplevel.NONE);
            // The node is looked up without going up levels; no node means the interface is not
            // attached to any network.
            if (assignedNet == null)
            {
                checkData.SetReturnCode(interfaceSubmodulePnMrp, ActionReturnCode.Error);
                checkData.Log(interfaceSubmodulePnMrp, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRP_NO_NETWORK",
                    new Automation.CommonServices.MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(interfaceSubmodulePnMrp) }),
                    "sec_MediaRedundancyHeader");
                return;
            }
            // The node exists but has no subnet, for example because the subnet was deleted.
            if (NavigationUtilities.GetSubnet(assignedNet.ConfigObject) == null)
            {
                checkData.SetReturnCode(interfaceSubmodulePnMrp, ActionReturnCode.Error);
                checkData.Log(interfaceSubmodulePnMrp, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRP_NO_NETWORK",
                    new Automation.CommonServices.MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(interfaceSubmodulePnMrp) }),
                    "sec_MediaRedundancyHeader");
                return;
            }
        }

        /// <summary>
        /// Logs a feedback entry (not an error) when fast startup priority is enabled on an MRP
        /// interface, since the message treats that combination as not allowed.
        /// </summary>
        private void CheckFSU(ICheckConsistencyMethodData checkData)
        {
            IConfigBase interfaceSubmodulePnMrp = AcfManager.ConfigObject;

            // check special functions - FSU not supported for MRP
            if (interfaceSubmodulePnMrp.AttributeAccess.GetAnyAttribute<bool>("PnIoDeviceFSUPriority", new AttributeAccessCode(), false))
            {
                checkData.SetReturnCode(interfaceSubmodulePnMrp, ActionReturnCode.Feedback);
                checkData.Log(interfaceSubmodulePnMrp, "PnFunctionsInterfaceSubmodulesFeedback", "CC_WARNING_MRP_FASTSTARTUP_NOTALLOWED",
                    new Automation.CommonServices.MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(interfaceSubmodulePnMrp) }),
                    "AdvancedOptions");
            }
        }

        /// <summary>
        /// Reports one error for each port of the interface whose adjusted sync role is other than
        /// NotSynchronized, unless the interface supports PnIrtMrpdSupported; interfaces without a
        /// port list are skipped.
        /// </summary>
        private void CheckSyncRole(ICheckConsistencyMethodData checkData)
        {
            IConfigBase interfaceSubmodulePnMrp = AcfManager.ConfigObject;
            // The IO connectors are the interface's ports; a null list ends the check.
            List<ICoreObject> commPortCoreObjects = NavigationUtilities.GetIOConnectors(interfaceSubmodulePnMrp.CoreObject);
            if (commPortCoreObjects == null)
            {
                return;
            }

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // With PnIrtMrpdSupported set, synchronized ports are allowed and nothing is checked.
            if (interfaceSubmodulePnMrp.AttributeAccess.GetAnyAttribute<bool>("PnIrtMrpdSupported", attributeAccessCode, false))
            {
                return;
            }

            foreach (ICoreObject commPortCoreObject in commPortCoreObjects)
            {
                // Each synchronized port gets its own log entry, so two such ports give two
                // errors.
                if (PnAttributeUtility.GetAdjustedSyncRole(commPortCoreObject) != PnIrtSyncRole.NotSynchronized)
                {
                    IConfigBase headDevice = PnNavigationUtility.GetHeadDeviceOfInterface(interfaceSubmodulePnMrp);
                    // The location reads device/interface/port, built from the head device name,
                    // the interface name and the port's Name attribute.
                    string Location = AttributeUtilities.GetName(headDevice) + "/" +
                        AttributeUtilities.GetName(interfaceSubmodulePnMrp) + "/" +
                        AttributeUtilities.GetAttribute(commPortCoreObject, "Siemens.Automation.ObjectFrame.ICoreAttributes", "Name");

                    checkData.SetReturnCode(interfaceSubmodulePnMrp, ActionReturnCode.Error);
                    checkData.Log(interfaceSubmodulePnMrp, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRP_SYNC_NOTALLOWED",
                         new Automation.CommonServices.MessageCellParameters(null, new object[] { Location }), "AdvancedOptions");
                }
            }
        }

        /// <summary>
        /// Verifies whether exactly two ring ports are selected
        /// </summary>
        /// <param name="checkData"></param>
        private void CheckSelectedPorts(ICheckConsistencyMethodData checkData)
        {
            IConfigBase interfaceSubmodulePnMrp = AcfManager.ConfigObject;

            // Uses the same selection as the generic method, so default ports count when none are
            // selected explicitly; one, three or zero ports all give the error.
            if (GetSelectedMrpPorts().Count != 2)
            {
                checkData.SetReturnCode(interfaceSubmodulePnMrp, ActionReturnCode.Error);
                checkData.Log(interfaceSubmodulePnMrp, "PnFunctionsInterfaceSubmodulesFeedback", "CC_ERROR_MRP_WRONGPORTNUMBER",
                    new Automation.CommonServices.MessageCellParameters(null, new object[] { Utility.GetNameWithContainer(interfaceSubmodulePnMrp) }),
                    "sec_MediaRedundancyHeader");
            }
        }

        #endregion

        #region Get selected Mrp ports

        /// <summary>
        /// Returns the selected MRP ports of the MrpIf
        /// If none of the ports is selected, the default ports are returned
        /// </summary>
        /// <returns></returns>
        private IConfigObjectCollection GetSelectedMrpPorts()
        {
            // Explicitly selected ring ports take precedence. When none are selected, the first
            // two default ring ports in slot and port order are used; when no port is a default
            // ring port, the explicit selection is returned as is, possibly empty.
            IConfigBase interfaceSubmodulePnMrp = AcfManager.ConfigObject;
            IConfigObjectCollection mrpPorts = NavigationUtilities.GetPortModules(interfaceSubmodulePnMrp);
            IConfigObjectCollection selectedMrpPorts = interfaceSubmodulePnMrp.ConfigObject.HwcnBasicsFacade.CreateConfigObjectCollection(null, false);

            List<IConfigBase> defaultRingPorts = new List<IConfigBase>();

            AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
            // A port can be both selected and default; it is then collected in both lists.
            foreach (IConfigBase mrpPort in mrpPorts)
            {
                if (mrpPort.AttributeAccess.GetAnyAttribute<bool>("PnMrpIsSelectedRingPort", attributeAccessCode.GetNew(), false))
                {
                    selectedMrpPorts.Add(mrpPort);
                }

                if (mrpPort.AttributeAccess.GetAnyAttribute<bool>("PnMrpIsDefaultRingPort", attributeAccessCode.GetNew(), false))
                {
                    defaultRingPorts.Add(mrpPort);
                }
            }

            // No default ports: the result is only the explicit selection.
            if (defaultRingPorts.Count == 0)
            {
                return selectedMrpPorts;
            }

            // If no selected port has been set return the default ports
            if (selectedMrpPorts.Count == 0)
            {
                // Sorting by slot and port number makes the fallback predictable. Example:
                // defaults on ports 3, 1 and 2 of one slot give ports 1 and 2.
                defaultRingPorts.Sort(new Comparison<IConfigBase>(Utility.ComparePortsBySlotAndPortNumber));
                const int countOfRequiredRingPorts = 2;
                // At most two defaults are taken; with a single default port the result holds one
                // port.
                for (int i = 0; i < countOfRequiredRingPorts; i++)
                {
                    if (i < defaultRingPorts.Count)
                    {
                        selectedMrpPorts.Add(defaultRingPorts[i]);
                    }
                }
            }

            return selectedMrpPorts;
        }
        #endregion

        #endregion

        #region Finalize Init handler
        /// <summary>
        /// At the end of init, hands the action data and this object, as the
        /// IFinalizeImportOrMigration implementation, to MigrationUtilities; no action data means
        /// nothing to finalize.
        /// </summary>
        private void FinalizeInit(object sender, ActionInitEventArgs eventArgs)
        {
            IActionData actionData = eventArgs.ActionData;
            if (actionData != null)
            {
                MigrationUtilities.FinalizeImportOrMigration(actionData, this);
            }
        }
        #endregion

        #region IFinalizeImportOrMigration members
        /// <summary>
        /// Only "PnMrpDiagnosis" is redirected, to this ACF's config object; null for any other
        /// attribute.
        /// </summary>
        public IConfigObject GetObjectToSetUploadImportAttribute(IConfigBase configObject, string attributeName)
        {
            if (attributeName == "PnMrpDiagnosis")
            {
                return (IConfigObject)ConfigObject;
            }

            return null;
        }

        /// <summary>
        /// Handles the three multiple-role, multiple-diagnosis and role attributes itself and
        /// returns true for them; false tells the caller to handle any other attribute.
        /// </summary>
        public bool CheckAndSetSpecialUploadImportAttribute(IConfigBase configObject, string attributeName, object attributeValue)
        {
            switch (attributeName)
            {
                case "PnMrpMultipleRoles":
                    SetPnMrpMultipleRoles(configObject, attributeValue);
                    return true;

                case "PnMrpMultipleDiagnosis":
                    SetPnMrpMultipleDiagnosis(configObject, attributeValue);
                    return true;

                case "PnMrpRole":
                    CheckAndSetPnMrpRole(configObject, attributeValue);
                    return true;

                default:
                    return false;
            }
        }

        /// <summary>
        /// Clears PnMrpRole to 0 when more than one instance carries a role, so an interface-level
        /// role does not coexist with several instance roles. Example: max instances 4 with
        /// instance roles 1, 2, 0, 0 gives a count of 2 and resets PnMrpRole.
        /// </summary>
        public void FurtherNecessaryFinalizations(IConfigBase configObject)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            // Make sure there are no more multiple mrp instances with a mrp role for upload of older projects
            AttributeAccessCode accessCode = new AttributeAccessCode();
            // An interface without a readable PnMrpMaxInstances attribute is left unchanged.
            uint maxInstances = configObject.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", accessCode, 0);
            if (accessCode.IsOkay)
            {
                uint mrpRole;
                uint mrpInstancesWithRoleCount = 0;
                // Instance numbers run from 1 to maxInstances; a role of 0 does not count.
                for (int mrpInstanceNumber = 1; mrpInstanceNumber <= maxInstances; mrpInstanceNumber++)
                {
                    mrpRole = (uint)MultipleMrpUtilities.GetMultipleRole(configObject, mrpInstanceNumber);
                    mrpInstancesWithRoleCount += (uint)(mrpRole == 0 ? 0 : 1);
                }

                // Exactly one instance with a role keeps PnMrpRole as it is.
                if (mrpInstancesWithRoleCount > 1)
                {
                    configObject.AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", 0);
                }
            }
        }

        /// <summary>
        /// Writes an imported PnMrpRole, turning ManagerAuto into NormManagerAuto when the
        /// interface offers NormManagerAuto but not ManagerAuto; all other values are written
        /// unchanged. attributeValue must be a boxed uint, since it is unboxed with (uint).
        /// </summary>
        protected void CheckAndSetPnMrpRole(IConfigBase configObject, object attributeValue)
        {
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            Dictionary<PnMrpRole, string> visibleMrpRoles = MultipleMrpUtilities.GetVisibleMrpRoles(configObject);
            // The visible roles for the interface decide the mapping; when both manager variants
            // are visible ManagerAuto is kept.
            if (visibleMrpRoles.ContainsKey(PnMrpRole.NormManagerAuto) && !visibleMrpRoles.ContainsKey(PnMrpRole.ManagerAuto) && ((uint)attributeValue == (uint)PnMrpRole.ManagerAuto))
            {
                attributeValue = PnMrpRole.NormManagerAuto;
            }

            configObject.AttributeAccess.SetAnyAttribute<uint>("PnMrpRole", Convert.ToUInt32(attributeValue));
        }

        /// <summary>
        /// Applies an imported uint[] of roles, one per instance, in order: element i goes to
        /// instance i+1. Instance 1 is also linked to the interface's media redundancy domain, then
        /// the interface is registered with the subnet's domain management as supporting multiple
        /// instances.
        /// </summary>
        protected void SetPnMrpMultipleRoles(IConfigBase interfaceSubmodule, object attributeValue)
        {
            if (interfaceSubmodule == null)
            {
                throw new ArgumentNullException("interfaceSubmodule");
            }

            uint[] multipleRoles = attributeValue as uint[];
            uint maxInstances = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", new AttributeAccessCode(), 0);
            // Arrays whose length differs from PnMrpMaxInstances are ignored entirely. Example: 2
            // roles for an interface with 4 instances sets nothing.
            if (multipleRoles == null || multipleRoles.Length != maxInstances)
            {
                return;
            }

            MultipleMrpInterfaceSubmoduleHandler mrpIfHandler = new MultipleMrpInterfaceSubmoduleHandler(interfaceSubmodule);
            // Missing instance objects are skipped, but the loop still continues to the next
            // index.
            for (int instanceNumber = 0; instanceNumber < maxInstances; instanceNumber++)
            {
                // set mrp role for every instance
                ICoreObject instanceCoreObject = mrpIfHandler.GetInstanceOfInterface(instanceNumber + 1);

                if (instanceCoreObject != null)
                {
                    CoreAttributeAccess.SetAttribute(instanceCoreObject, "PnInstanceMrpRole", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", multipleRoles[instanceNumber]);
                }

                // for the first instance link the domain
                if (instanceNumber == 0)
                {
                    // Only the first instance gets the domain link, and only when both the domain
                    // and the instance exist.
                    IConfigBase mediaRedundancyDomain = NavigationUtilities.GetMediaRedundancyDomainOfInterface(interfaceSubmodule);
                    if (mediaRedundancyDomain != null && instanceCoreObject != null)
                    {
                        instanceCoreObject.AddLink(DomainInstanceData.DomainInstanceToDomain, mediaRedundancyDomain.ConfigObject.CoreObject);
                    }
                }
            }

            // The subnet is found through the interface's node, as in RestoreInactiveInstances.
            IConfigBase subnet = NavigationUtilities.GetSubnet(NavigationUtilities.GetNode(interfaceSubmodule.ConfigObject, NavigationUtilities.TraverseUplevel.NONE));
            AcfDomainManagement domMan = subnet.AcfManager.GetAcfByName("AcfDomainManagement") as AcfDomainManagement;
            MultipleMrpUtilities.AddMultipleInstanceSupportedInterface(interfaceSubmodule, domMan);
        }

        /// <summary>
        /// Applies an imported bit mask of diagnosis flags: bit i sets PnInstanceDiagnostics on
        /// instance i+1. Values that are not a boxed long, or a null object, are ignored.
        /// </summary>
        protected void SetPnMrpMultipleDiagnosis(IConfigBase configObject, object attributeValue)
        {
            // Only a boxed long is accepted; an int or uint value ends the method without changes.
            if (!(attributeValue is long) || configObject == null)
            {
                return;
            }

            long multipleDiagnosis = (long)attributeValue;
            uint maxInstances = configObject.AttributeAccess.GetAnyAttribute<uint>("PnMrpMaxInstances", new AttributeAccessCode(), 0);

            MultipleMrpInterfaceSubmoduleHandler mrpIfHandler = new MultipleMrpInterfaceSubmoduleHandler(configObject);
            for (int instanceNumber = 0; instanceNumber < maxInstances; instanceNumber++)
            {
                // Example: mask 5 (binary 101) with 3 instances gives true for instances 1 and 3
                // and false for instance 2.
                bool diagnosisOfinstance = ((multipleDiagnosis >> instanceNumber) & 1) == 1;
                ICoreObject instanceCoreObject = mrpIfHandler.GetInstanceOfInterface(instanceNumber + 1);
                if (instanceCoreObject != null)
                {
                    CoreAttributeAccess.SetAttribute(instanceCoreObject, "PnInstanceDiagnostics", "Siemens.Welrator.HwConfiguration.Model.IPersistentExpandoData", diagnosisOfinstance);
                }
            }
        }

        #endregion
    }
}

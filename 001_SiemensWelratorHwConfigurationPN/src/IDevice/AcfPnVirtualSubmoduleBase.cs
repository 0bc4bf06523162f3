using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.TransferModule;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SharedDevice;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice.Openness;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using IMethodData = Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IMethodData;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;
using Siemens.Automation.ObjectFrame;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Acf for singleton object.
    /// </summary>
    [Acf("AcfPnVirtualSubmoduleBase", 10, 5, 0, 0)]
    public class AcfPnVirtualSubmoduleBase : AcfSingletonBase
    {
        #region Private fields

        /// <summary>
        /// Control ID for the FBS parameter 'InterfaceSubModule'
        /// </summary>
        private const string c_FeedbackArgument = "InterfaceSubmodule";

        /// <summary>
        /// Control ID for the FBS for wrong I/O router transfer time for virtual submodule
        /// </summary>
        private const string c_FbsRoutingTimeToLow = "MSG_ROUTINGTIME_TO_LOW";

        private DynamicEomPropertyInfra m_OpennessPropertiesProvider;
        private DynamicEomPropertyInfra OpennessPropertiesProvider
        {
            get
            {
                var adapterDictionary = new Dictionary<string, Func<IActionDataPrioEditItem, IEomPropertyAdapterFactory>>()
                {
                    { "SharedDeviceAccessConfigured", (a) => new PisidSharedDeviceAccessConfiguredVirtualSubmoduleFactory(a.ActionData.CurrentObject.CoreObject) },
                    { "SharedDeviceAssignmentTarget", (a) => new PisidSharedDeviceAssignmentTargetVirtualSubmoduleFactory(a.ActionData.CurrentObject.CoreObject) },
                    { "SharedDeviceAccessType", (a) =>  new PisidSharedDeviceAccessTypeVirtualSubmoduleFactory(a.ActionData.CurrentObject.CoreObject) }
                };
                // Only the first access creates the provider, and later accesses return that same
                // instance. Register in InitActions and Unregister in CloseActions therefore act
                // on one object. The dictionary built above is only used on that first access.
                return m_OpennessPropertiesProvider ?? (m_OpennessPropertiesProvider = new DynamicEomPropertyInfra(adapterDictionary));
            }
        }

        #endregion

        #region Construction

        /// <summary>
        /// Initializes a new instance of the <see cref="AcfPnVirtualSubmoduleBase"/> class.
        /// </summary>
        /// <param name="acfInfo">Information about the acf.</param>
        public AcfPnVirtualSubmoduleBase(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #endregion

        #region IAcf implementation

        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // The base class is always initialized, including in a temporary context. Only the
            // action registration below is skipped there.
            base.InitAcf(mgr);

            // -----------------------------
            // Do not init any logic on temporary objects
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            InitActions(mgr);
        }

        public override void PrepareRemove(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            // The temporary-context exit mirrors InitAcf: nothing was registered there, so nothing
            // is unregistered here.
            base.PrepareRemove(mgr);

            // -----------------------------
            // Do not init any logic on temporary objects
            if (mgr.AcfManager.ConfigObject.HwcnBasicsFacade.IsTemporaryContext)
            {
                return;
            }

            CloseActions(mgr);
        }

        #endregion

        #region Private methods

        /// <summary>
        /// Initialize actions.
        /// </summary>
        /// <param name="mgr">The ACF manager.</param>
        private void InitActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.BaseActions;

            // Every name registered here must be unregistered under the same name in CloseActions.
            // Otherwise the handler stays bound after removal.
            baseActions.RegisterMethod("NextStepToAddressContainer", GenericMethodNextStepToAddressContainer);
            baseActions.RegisterMethod("CheckConsistency", MethodCheckConsistency);
            baseActions.RegisterMethod("PrepareCheckConsistency", MethodPrepareCheckConsistency);
            baseActions.RegisterMethod("GetSubmoduleIdentNumber", GenericMethodGetSubmoduleIdentNumber);
            
            // The multicast handler is removed by priority and delegate, so CloseActions must pass
            // the same ExecutionPriority and method.
            baseActions.RegisterMulticastMethod("GetPropertyViewControlId", (int)ExecutionPriority.Low, MethodGetPropertyViewControlId);

            baseActions.RegisterMethod("IsAssignedInsideProject", GenericMethodIsAssignedInsideProject);

            // Registering for the PropertyPage edit action only hooks EditPrepare into the Method
            // stepping level. The dialog itself is opened later, in EditPrepare.
            baseActions.RegisterForEditAction(
                new string[] { "PropertyPage" }, 
                EditInit);
            
            OpennessPropertiesProvider.Register(baseActions);

            // These event subscriptions are removed with the same handlers in CloseActions.
            baseActions.FinalizeInit += FinalizeInit;
            baseActions.ExchangeInit += OnExchangeInit;
        }

        /// <summary>
        /// Close actions.
        /// </summary>
        /// <param name="mgr">The ACF manager.</param>
        private void CloseActions(IConfigObject mgr)
        {
            IBaseActions baseActions = mgr.BaseActions;

            baseActions.UnregisterMethod("NextStepToAddressContainer");
            baseActions.UnregisterMethod("CheckConsistency");
            baseActions.UnregisterMethod("PrepareCheckConsistency");
            baseActions.UnregisterMethod("GetSubmoduleIdentNumber");
            baseActions.UnregisterMethod("IsAssignedInsideProject");

            baseActions.UnregisterMulticastMethod("GetPropertyViewControlId", (int)ExecutionPriority.Low, MethodGetPropertyViewControlId);

            baseActions.UnregisterForEditAction(
                new string[] { "PropertyPage" },
                EditInit);

            OpennessPropertiesProvider.Unregister(baseActions);

            baseActions.FinalizeInit -= FinalizeInit;
            baseActions.ExchangeInit -= OnExchangeInit;
        }

        /// <summary>
        /// Generic method that returns the next parent config object.
        /// </summary>
        /// <param name="methodData">The actual method data.</param>
        private void GenericMethodNextStepToAddressContainer(IMethodData methodData)
        {
            // The next address container is the grandparent of this submodule, that is, the parent
            // of the VirtualSubmoduleItem.
            IConfigBase nextObject = methodData.ConfigObject.LinkAccess.ParentObject.LinkAccess.ParentObject;
            methodData.Arguments["NextConfigObject"] = nextObject;
        }

        /// <summary>
        /// Generic Method that checks if a module is assigned inside or outside of the project
        /// </summary>
        /// <param name="methodData">The actual method data</param>
        private void GenericMethodIsAssignedInsideProject(IMethodData methodData)
        {
            // Project opening might run dataspace cleanup, ignore this method till project is fully loaded.
            if (methodData.ConfigObject == null)
            {
                methodData.ReturnValue = false;
                return;
            }

            ISharedAccessInfo targetDeviceAccessInfo = IntegratedSharedIAndIoDeviceService.GetSharedAccessInfo(methodData.ConfigObject);
            // Submodules outside an integrated shared-capable I-device always count as assigned
            // inside the project.
            if (!targetDeviceAccessInfo.BelongsToIntegratedSharedCapableIDevice)
            {
                methodData.ReturnValue = true;
                return;
            }

            methodData.ReturnValue = targetDeviceAccessInfo.IsAssignedInsideProject(false);
        }


        /// <summary>
        /// Generic method that calculates the submodule ident number (CRC16 over submodule config database)
        /// </summary>
        /// <param name="methodData">The actual method data</param>
        private void GenericMethodGetSubmoduleIdentNumber(IMethodData methodData)
        {
            IConfigBase virtualSM = methodData.ConfigObject;

            // Project opening might run dataspace cleanup, ignore this method till project is fully loaded.
            if (virtualSM == null)
            {
                // While the project is still loading there is no config object, and 0 is returned
                // instead of a checksum.
                methodData.ReturnValue = 0;
                return;
            }

            AttributeAccessCode ac = new AttributeAccessCode();
            // A missing attribute counts as false here, so the opposite submodule is looked up.
            // The other readers of this attribute in this class default to true instead.
            bool myDevIsSharedInput = virtualSM.LinkAccess.ParentObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", ac.GetNew(), false);

            // 1. Check whether we are part of a shared interface or not.
            if (myDevIsSharedInput == false)
            {
                // Although we are a non shared Virtual Submodule, it may still be part of a shared I/O. If we are, ask my shared I/O sibling for
                // it's ident number.
                IConfigBase oppositeVSM = IDeviceUtility.GetOppositeVirtualSubmodule(virtualSM);
                // The ident number is only taken from the opposite virtual submodule when this
                // device is not the local virtual I-device. Otherwise the checksum is always
                // computed locally, even if an opposite exists.
                if (oppositeVSM != null)
                {
                    methodData.ReturnValue = oppositeVSM.AttributeAccess.GetAnyAttribute<int>("PnSubmoduleIdentNumber", ac.GetNew(), 0);
                    return;
                }
            }

            // 2. Enough checked, we have to calculate the CRC16 checksum, cause there is no shared interface counterpart.
            ushort crc = 0;

            // serialize information into octetstream
            CRC16 cRC16 = new CRC16();
            OctetStream os = new OctetStream();

            // 2.1 read the octetstream parameters from the virtual submodule, contained in the VirtualSubmoduleItem class
            IoType maxIoTypes = (IoType)virtualSM.AttributeAccess.GetAnyAttribute<int>("IoType", ac, 0);
            SubmoduleIdentNumberUtility.AddressParams addressParams = new SubmoduleIdentNumberUtility.AddressParams();
            addressParams.DataType = "OctetString";

            SubmoduleIdentNumberUtility.SubmoduleParams submoduleParams = new SubmoduleIdentNumberUtility.SubmoduleParams();
            submoduleParams.InputAddresses = new List<SubmoduleIdentNumberUtility.AddressParams>();
            submoduleParams.OutputAddresses = new List<SubmoduleIdentNumberUtility.AddressParams>();
            submoduleParams.FParamDataRecord = false;
            submoduleParams.FParam_Index = 0;
            submoduleParams.FParam_DescCRC = 0;

            // 2.2 Check whether this is a fail safe module with fail safe parameter record
            // This is required, e.g. if I-Port and F-Port are combined and F-parameter assigned
            IConfigBase firstTransferredIOData = virtualSM.LinkAccess.GetLinkedObject((int)ConfigDeviceItemData.TransferredIOData);
            // A linked TransferredIOData object switches on the F-parameter record. Its index
            // stays 0 and only the descriptor CRC is taken from the linked object.
            if (firstTransferredIOData != null)
            {
                submoduleParams.FParamDataRecord = true;
                submoduleParams.FParam_Index = 0;
                submoduleParams.FParam_DescCRC = firstTransferredIOData.AttributeAccess.GetAnyAttribute<uint>("Failsafe_F_ParamDescCRC", ac.GetNew(), 0);
            }

            // Any other IoType, including the default 0 when the attribute is missing, adds no
            // addresses. Both lists stay empty and only the record data reaches the checksum.
            switch (maxIoTypes)
            {
                // map IoType to config board attributes for address calculations
                case IoType.IoTypeInput:
                    // In an unchecked context the int range is truncated to ushort, so a range of
                    // 65537 becomes 1 and 65536 becomes 0. The truncated value is what enters the
                    // checksum.
                    addressParams.Length = (ushort)virtualSM.AttributeAccess.GetAnyAttribute<int>("InAddressRange", new AttributeAccessCode(), 0);
                    // On the local virtual I-device the directions are mirrored: its input range
                    // is serialized as an output address and its output range as an input address.
                    if (myDevIsSharedInput == true)
                    {
                        submoduleParams.OutputAddresses.Add(addressParams);
                    }
                    else
                    {
                        submoduleParams.InputAddresses.Add(addressParams);
                    }
                    break;

                case IoType.IoTypeOutput:
                    addressParams.Length = (ushort)virtualSM.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", new AttributeAccessCode(), 0);
                    if (myDevIsSharedInput == true)
                    {
                        submoduleParams.InputAddresses.Add(addressParams);
                    }
                    else
                    {
                        submoduleParams.OutputAddresses.Add(addressParams);
                    }
                    break;

                case IoType.IoTypeInputOutput:
                    addressParams.Length = (ushort)virtualSM.AttributeAccess.GetAnyAttribute<int>("InAddressRange", new AttributeAccessCode(), 0);
                    if (myDevIsSharedInput == true)
                    {
                        submoduleParams.OutputAddresses.Add(addressParams);
                    }
                    else
                    {
                        submoduleParams.InputAddresses.Add(addressParams);
                    }

                    addressParams.Length = (ushort)virtualSM.AttributeAccess.GetAnyAttribute<int>("OutAddressRange", new AttributeAccessCode(), 0);
                    if (myDevIsSharedInput == true)
                    {
                        submoduleParams.InputAddresses.Add(addressParams);
                    }
                    else
                    {
                        submoduleParams.OutputAddresses.Add(addressParams);
                    }
                    break;
            }

            // fill octetstream data
            SubmoduleIdentNumberUtility.SerializeIOData(submoduleParams, "Input", os);
            SubmoduleIdentNumberUtility.SerializeIOData(submoduleParams, "Output", os);
            SubmoduleIdentNumberUtility.SerializeRecordData(submoduleParams, os);

            // 2.3 compute crc checksum
            crc = cRC16.BlockChecksum(os.data);

            // Return computed value
            methodData.ReturnValue = crc;
        }


        /// <summary>
        /// Method that check if the I/O router has the right transfer time
        /// </summary>
        /// <param name="methodData">The actual method data.</param>
        private void MethodCheckConsistency(Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            ICheckConsistencyMethodData data = (ICheckConsistencyMethodData)methodData;
            // Only transfer modules are checked. The routing time is checked before the relation
            // container runs its own checks, and both report into the same data.
            if (AttributeUtilities.PnIoIsTransferModule(data.ConfigObject))
            {
                this.CheckIoRouterTransferTime(data, methodData.ConfigObject);

                TransferModuleRelationWrapperContainer myContainer = new TransferModuleRelationWrapperContainer(data.ConfigObject);
                myContainer.CheckConsistency(data);
            }
        }

        /// <summary>
        /// Method is checking if virtual submodule length is the same as input or output length of interface sub
        /// </summary>
        /// <param name="interfaceSub">The interface submodule</param>
        /// <param name="virtualSubmodule">The virtual submodule</param>
        /// <returns>True if there is an error, otherwise false</returns>
        private bool TestVirtualSubmoduleLength(IConfigObject interfaceSub, IConfigObject virtualSubmodule)
        {
            bool testTrue = false;
            bool consumerExists = interfaceSub.GetControllerOfDevice() != null;

            // Must be used to choose myrelation
            // Depending on device out or intput is defined
            AttributeAccessCode ac = new AttributeAccessCode();
            // A missing attribute counts as true here, so it is treated as the local virtual
            // I-device.
            bool myDevIsSharedInput = virtualSubmodule.LinkAccess.ParentObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", ac, true);

            // Shared Input
            if (consumerExists && !myDevIsSharedInput)
            {
                testTrue = true;
                return testTrue;
            }

            // Shared Output
            if (!consumerExists && myDevIsSharedInput)
            {
                testTrue = true;
                return testTrue;
            }

            return testTrue;
        }

        /// <summary>
        /// Method that registers for the prepare method.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="eventArgs">The <see cref="Basics.Basics.Actions.ActionInitEventArgs"/> instance containing the event data.</param>
        private void EditInit(object sender, ActionInitEventArgs eventArgs)
        {
            eventArgs.ActionManager.RegisterForStep((int)SteppingLevelConstants.Levels.Method, EditPrepare);
        }

        /// <summary>
        /// Method to initialize all things that need offline data.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="args">The <see cref="Basics.Basics.Actions.ActionInitEventArgs"/> instance containing the event data.</param>
        private void FinalizeInit(object sender, ActionInitEventArgs args)
        {
            // The mask makes any one of import, offline/online compare or upload enough to
            // schedule the post-processing step.
            if ((args.ActionData.ActionMode &
                 (ActionModes.IsImport | ActionModes.IsOfflineOnlineCompare | ActionModes.IsUpload)) > 0)
            {
                // Running at PostAction means the attributes are written after the imported or
                // uploaded object is in place.
                args.ActionManager.RegisterForStep((int)SteppingLevelConstants.Levels.PostAction, FinalizeUploadImportMigration);
            }
        }

        /// <summary>
        /// Executed on the start of an exchange operation.
        /// </summary>
        /// <param name="sender">The sender.</param>
        /// <param name="e">Data belonging to the event.</param>
        private void OnExchangeInit(object sender, ActionInitEventArgs e)
        {
            IExchangeActionData exchangeActionData = (IExchangeActionData)e.ActionData;

            foreach (ICoreObject coreObject in exchangeActionData.ActionObjects)
            {
                // Items are matched to action objects by core object Id. Objects with no matching
                // item or no config object are skipped.
                IActionDataItem actionDataItem = exchangeActionData.Items.FirstOrDefault(x => x.Target.CoreObject.Id == coreObject.Id);
                IConfigBase configObject = coreObject.GetConfigObject();
                if (actionDataItem != null && configObject != null)
                {
                    // For exchange operations, the model manager has to take care of the correct assignment of
                    // external interface and internal submodules (if sibling device was part of shared interface).
                    IActionDataExchangeItem item = actionDataItem as IActionDataExchangeItem;
                    SharedIDeviceService.ModelManager.KeepSharedIoAssignmentDuringExchange(configObject, item);
                }
            }
        }

        /// <summary>
        /// Executed when uploading or importing the object. Allows to do some post-processing
        /// steps on the imported object.
        /// </summary>
        /// <param name="step">Step that is currently being executed.</param>
        /// <param name="data">Data of the current action.</param>
        protected virtual void FinalizeUploadImportMigration(int step, IActionData data)
        {
            if (data == null)
            {
                return;
            }

            IFinalizeActionData finalizeData = data as IFinalizeActionData;
            if (finalizeData == null)
            {
                return;
            }

            var currentObject = data.CurrentObject;

            // The IoType stored in the legacy attribute is forwarded to the GUI attribute.
            IoType ioTypeStorage = (IoType)currentObject.AttributeAccess.GetAnyAttribute<int>("IoTypeStorage", new AttributeAccessCode(), 0);
            // Input/output cannot be forwarded as a single value. It is collapsed to input on the
            // local virtual I-device, or to output otherwise, and a missing attribute counts as
            // the local one.
            if (ioTypeStorage == IoType.IoTypeInputOutput)
            {
                // For input/output the value to be written depends on whether the device is the local virtual I-device.
                bool myDevIsSharedInput = currentObject.LinkAccess.ParentObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", new AttributeAccessCode(), true);
                currentObject.AttributeAccess.SetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoTypeStorage", myDevIsSharedInput ? (int)IoType.IoTypeInput : (int)IoType.IoTypeOutput);
            }
            else if (ioTypeStorage != IoType.IoTypeUnknown)
            {
                currentObject.AttributeAccess.SetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoTypeStorage", (int)ioTypeStorage);
            }

            // If this is an upload or import use the PositionNumber to calculate the AddressMappingNumber correctly
            int positionNumber = currentObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), -1);
            currentObject.AttributeAccess.SetAnyAttribute<int>("PnAddressMappingNumber", positionNumber);
        }

        /// <summary>
        /// Opens the dialog for the next value node.
        /// </summary>
        /// <param name="sequenceNumber">The execution sequence number of the command.</param>
        /// <param name="data">The context data for the passed command.</param>
        private void EditPrepare(int sequenceNumber, IActionData data)
        {
            IEditActionData actionData = data as IEditActionData;

            if (actionData != null)
            {
                // The interface submodule is reached through the ISlave link of the device, which
                // is the grandparent of the current object.
                int nextConfigObjectKey = (int)DeviceItemData.ISlave; 
                IConfigBase device = data.CurrentObject.GetParent().GetParent();

                if (device != null)
                {
                    IConfigBase interfaceSub = device.LinkAccess.GetLinkedObject(nextConfigObjectKey);
                    if (interfaceSub != null)
                    {
                        IServiceProvider workingContextProvider = (IServiceProvider)actionData.CustomArguments["WorkingContextProvider"];
                        // A missing operation mode becomes an empty string. A missing or non-bool
                        // ReadOnly argument counts as not read-only.
                        PnVirtualDeviceDialogController dialogController = new PnVirtualDeviceDialogController(interfaceSub, workingContextProvider, null, actionData.CurrentObject, actionData.CustomArguments["PropertyViewOperationMode"] as string ?? string.Empty)
                        {IsEnvironmentalReadOnly = (actionData.CustomArguments["ReadOnly"] as bool?) ?? false};
                        
                        dialogController.Initialize(actionData);
                        // Handled is only set once a dialog was initialized. Without a device or
                        // an ISlave link the action is left unhandled.
                        actionData.Handled = true;
                    }
                }
            }
        }

        /// <summary>
        /// Prepare checkconsistency method. E.g. closing open relation brackets
        /// </summary>
        /// <param name="methodData">The action argument</param>
        private void MethodPrepareCheckConsistency(IMethodData methodData)
        {
            if (AttributeUtilities.PnIoIsTransferModule(methodData.ConfigObject))
            {
                TransferModuleRelationWrapperContainer myContainer = new TransferModuleRelationWrapperContainer(methodData.ConfigObject, true);
                myContainer.CleanUpRelations();
            }
        }

        /// <summary>
        /// Method that check if the I/O router has the right transfer time
        /// </summary>
        /// <param name="data">The action data</param>
        /// <param name="virtualSubmodule">The virtual submodule</param>
        private void CheckIoRouterTransferTime(ICheckConsistencyMethodData data, IConfigBase virtualSubmodule)
        {
            AttributeAccessCode ac = new AttributeAccessCode();

            IConfigBase virtualSubmoduleItem = data.ConfigObject.LinkAccess.ParentObject;

            IConfigObject device = virtualSubmoduleItem.LinkAccess.ParentObject;

            int virtualSubmoduleItemPosition = AttributeUtilities.GetPositionNumber(virtualSubmoduleItem);
            // If the feedback argument is absent or is not an IConfigBase, no routing time check
            // is made and no error is reported.
            IConfigObject myInterfaceSub = (IConfigObject)(data.Arguments[c_FeedbackArgument] as IConfigBase);

            if ((myInterfaceSub != null))
            {
                int transferModuleRoutingTime = AttributeUtilities.GetTransferModuleRoutingTime(myInterfaceSub, virtualSubmoduleItemPosition, false);

                ac.Reset();
                // The routing time is only checked when the device is not the local virtual
                // I-device. A missing attribute counts as true, which skips the check.
                if (!device.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice", ac, true))
                {
                    int result = TransferModuleHelperFunctions.CalculateRequiredRoutingTime(myInterfaceSub, virtualSubmodule);
                    // Equal values pass. With a configured routing time of 4, a required time of 4
                    // is accepted and 5 raises the error.
                    if (result > transferModuleRoutingTime)
                    {
                        object[] variables = { result };
                        // This argument matches a branch in MethodGetPropertyViewControlId, so
                        // navigating from the message lands on the routing time combo box.
                        TransferModuleHelperFunctions.SetFeedbackMessage(data, c_FbsRoutingTimeToLow, variables, "TransferModuleGotoUpdateTimeId");
                        data.SetReturnCode(data.ConfigObject, ActionReturnCode.Error);
                    }
                }
            }
        }

        /// <summary>
        /// Method for multicast GetPropertyViewControlId
        /// </summary>
        /// <param name="methodData">Method data containing all information</param>
        private static void MethodGetPropertyViewControlId(IMethodData methodData)
        {
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            // This is a multicast chain: when an earlier handler has already returned true, this
            // one leaves the arguments alone.
            if ((methodData.ReturnValue == null) || (!(bool)methodData.ReturnValue))
            {
                string controlId, treeNodeId;
                // Only the text before the first dot is compared, so "InAddressRangeUI.Sub"
                // matches "InAddressRangeUI".
                string[] node = methodData.Arguments["AttributeName"].ToString().Split('.');
                if (node[0] == "OutAddressRangeUI" || node[0] == "InAddressRangeUI")
                {
                    // A missing position defaults to 1000 here. With position 3 and name "VSM1"
                    // the tree node is "DetailsNode3.VSM1".
                    int positionNumber = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 1000);
                    string currentSubModuleName = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", new AttributeAccessCode(), string.Empty);
                    treeNodeId = string.Format("DetailsNode{0}.{1}", positionNumber, currentSubModuleName);
                    controlId = "DetailsNode.DetailsNodeDummy.DetailedNodeCatForward.RemoteAddressForward";

                    methodData.Arguments["ControlId"] = controlId;
                    methodData.Arguments["TreeNodeId"] = treeNodeId;
                    methodData.ReturnValue = true;
                }
                else if (node[0] == "TransferModuleGotoUpdateTimeId" || node[0] == "TransferModuleGotoGridId")
                {
                    AttributeAccessCode ac = new AttributeAccessCode();
                    string currentSubModuleName = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<string>("Name", ac, string.Empty);
                    int positionNumber = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<int>("PositionNumber", ac.GetNew(), 1000);
                    treeNodeId = string.Format("DetailsNode{0}.{1}", positionNumber, currentSubModuleName);
                    // Only TransferModuleGotoUpdateTimeId selects the routing time combo box.
                    // TransferModuleGotoGridId selects the grid.
                    controlId = (node[0] == "TransferModuleGotoUpdateTimeId")
                        ? "DetailsNode.sec_AddressMappingSubslotTransferModule.TransferModuleRoutingTimeComboBox"
                        : "DetailsNode.sec_AddressMappingSubslotTransferModule.TransferModuleGrid";

                    methodData.Arguments["ControlId"] = controlId;
                    methodData.Arguments["TreeNodeId"] = treeNodeId;
                    methodData.ReturnValue = true;
                }
            }
        }

        #endregion
    }
}

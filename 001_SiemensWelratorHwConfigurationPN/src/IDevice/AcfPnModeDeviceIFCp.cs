/*
 * Adds CP-specific behaviour to the PROFINET IDevice interface of a config object by extending
 * AcfPnModeDeviceIFBase. InitAcf registers named methods (SDB-2002 record read, module-ident
 * lookup) and a subnet-change multicast handler, plus, on System300 objects only, a command target
 * on the command router; PrepareRemove unregisters all of them. During an exchange, OnExchangeInit
 * handles the two roles: on the target it checks or converts ProfiSafe virtual submodules, and on
 * the source it schedules ExchangePostExchange. After a real exchange, ExchangePostExchange either
 * rebuilds the virtual IDevice into one module per submodule or renumbers its positions. The
 * module-ident helpers pick values from fixed lookup tables keyed by address range and fall back
 * to a computed value when no table entry exists.
 */
using System;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.AddressTailor;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
    /// <summary>
    /// Registers the class under the name "AcfPnModeDeviceIFCp"; the two numeric arguments are
    /// passed to AcfAttribute unchanged.
    /// </summary>
    [Acf("AcfPnModeDeviceIFCp", 10, 5)]
    public class AcfPnModeDeviceIFCp : AcfPnModeDeviceIFBase
    {
        #region Private Fields

        /// <summary>
        /// Returned by VirtualPnDeviceTypeName, so the base class creates virtual PN-Devices of
        /// this CP-specific type.
        /// </summary>
        private const string s_VirtualPnDeviceTypeName = "IDevice\\MDD_Virtual_PnDeviceCP_1.0";

        /// <summary>
        /// Loaded only once, on System300 objects, in InitActions; it stays null otherwise, which
        /// makes UnregisterCommandTarget skip unregistration.
        /// </summary>
        private Automation.CommonServices.ICommandRouter m_CommandRouter;
        /// <summary>
        /// Set by RegisterCommandTarget and cleared by UnregisterCommandTarget once it has been
        /// removed from the router.
        /// </summary>
        private Automation.CommonServices.ICommandTarget m_CommandTarget;

        #endregion

        #region Public Properties

        /// <summary>
        /// Overwrite in derived class 
        /// to return the fully qualified name of the virtual device type
        /// </summary>
        protected override string VirtualPnDeviceTypeName
        {
            get { return s_VirtualPnDeviceTypeName; }
        }

        #endregion

        #region Public Methods

        public AcfPnModeDeviceIFCp(IAcfInfo acfInfo)
            : base(acfInfo) { }

        /// <summary>
        /// Rejects a null manager before the base class sees it, then lets the base initialise
        /// before InitActions reads AcfManager.BaseActions and AcfManager.ConfigObject.
        /// </summary>
        public override void InitAcf(IAcfManager mgr)
        {
            if (mgr == null)
            {
                throw new ArgumentNullException("mgr");
            }

            base.InitAcf(mgr);

            InitActions();
        }

        /// <summary>
        /// Runs base cleanup first, then unregisters the methods, the multicast handler and the
        /// command target that InitActions registered.
        /// </summary>
        public override void PrepareRemove()
        {
            base.PrepareRemove();

            CloseActions();
        }

        #endregion

        #region Overrides of AcfPnModeDeviceIFBase
        /// <summary>
        /// Helper function for Exchange
        /// </summary>
        /// <param name="sender"></param>
        /// <param name="eventArgs"></param>
        protected override void OnExchangeInit(object sender, ActionInitEventArgs eventArgs)
        {
            // The base handler runs before the argument checks, so base exchange handling also
            // happens for calls that throw here.
            base.OnExchangeInit(sender, eventArgs);

            if (eventArgs == null)
            {
                throw new ArgumentNullException("eventArgs");
            }

            var exchangeData = eventArgs.ActionData as IExchangeActionData;

            if (exchangeData == null)
            {
                throw new ArgumentException("Event arguments are not of type IExchangeActionData", "eventArgs");
            }

            // Roles are read for the object this ACF is attached to; Source and Target decide
            // which of the branches below apply.
            ActionObjectRoles objectRoles = exchangeData.GetRoles(exchangeData.CurrentObject);

            // register for step only in case of real exchange. 
            if (!eventArgs.ActionManager.IsCheckOnly && objectRoles.Equals(ActionObjectRoles.Source))
            {
                // The post-exchange step is registered only for a real exchange with this object
                // as source, so ExchangePostExchange never runs in check-only mode.
                eventArgs.ActionManager.RegisterForStep((int)ActionExecutionStepNo.ExchangePostExchange, ExchangePostExchange);
            }

            if (eventArgs.ActionManager.IsCheckOnly && objectRoles.Equals(ActionObjectRoles.Target))
            {
                // Target in check-only mode: ChangeVirtualSubmoduleConfigObjectTypes logs feedback
                // for a ProfiSafe submodule and returns without changing anything.
                ChangeVirtualSubmoduleConfigObjectTypes(exchangeData, eventArgs.ActionManager.IsCheckOnly);
            }

            if (!eventArgs.ActionManager.IsCheckOnly && objectRoles.Equals(ActionObjectRoles.Target))
            {
                // Target in a real exchange: the same method queues every ProfiSafe virtual
                // submodule for conversion to the generic virtual submodule type.
                ChangeVirtualSubmoduleConfigObjectTypes(exchangeData, eventArgs.ActionManager.IsCheckOnly); 
            }
        }
        
        /// <summary>
        /// Changes virtual submodule config object according to submodule type. In case of safety interface module type, it shows a feedback, exchange is not done
        /// </summary>
        /// <param name="exchangeData">Exchange Action Data</param>
        /// <param name="isCheckOnly">Is check only</param>
        private void ChangeVirtualSubmoduleConfigObjectTypes(IExchangeActionData exchangeData, bool isCheckOnly)
        {
            // Gets the local virtual IDevice (true) of the exchanged object; its virtual
            // submodules are the ones tested against the ProfiSafe type.
            IConfigObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(exchangeData.CurrentObject.ConfigObject, true);
            List<IConfigObject> submodules = NavigationUtilities.GetVirtualSubmodules(virtualIDevice);

            // The submodule which is not supported is the safety interface submodule.
            IConfigObjectTypeInfo safetyInterfaceModuleConfigObjectType =
                exchangeData.CurrentObject.HwcnBasicsFacade.GetCompatibleConfigObjectType("IDevice\\MDD_Virtual_PnNcmProfiSafeSubmodule_1.0");
            // Types are compared by the name of their compatible type on both sides, so a
            // submodule whose type maps to the same compatible ProfiSafe type also matches.
            foreach (IConfigObject virtualSubModule in submodules)
            {
                if (
                        exchangeData.CurrentObject.HwcnBasicsFacade.
                        GetCompatibleConfigObjectType(virtualSubModule.ConfigObject.ConfigObjectType.Name).
                        Name == safetyInterfaceModuleConfigObjectType.Name)
                {
                    // In check-only mode only the first matching submodule is reported, because
                    // the method returns right after logging.
                    if (isCheckOnly)
                    {
                        // Prepare feedback
                        string subModuleName = AttributeUtilities.GetName(virtualSubModule);
                        exchangeData.FeedbackContext.Log("PCStationFeedback", "EX_PROFISAFE_NOT_SUPPORTED",
                            Automation.CommonServices.DisplayStrategy.Default,
                            new Automation.CommonServices.MessageCellParameters(null, subModuleName));
                        // Returning stops the loop, so later submodules are neither checked nor
                        // logged.
                        return;
                    }
                    // In a real exchange each match is queued as an exchange item with the generic
                    // virtual submodule type, and KeepAllAttributes keeps the existing attribute
                    // values on the new type.
                    IConfigObjectTypeInfo virtualSubmoduleConfigObjectType = exchangeData.CurrentObject.HwcnBasicsFacade.GetCompatibleConfigObjectType("IDevice\\MDD_Virtual_PnSubmodule_1.0");
                    IActionDataExchangeItem item = exchangeData.AddItemToExchange(virtualSubModule.ConfigObject, virtualSubmoduleConfigObjectType);
                    item.KeepAllAttributes();
                }
            }
        }

        /// <summary>
        /// Adapts the virtual IDevice model after a real exchange
        /// </summary>
        /// <param name="stepNo">exchange step number</param>
        /// <param name="data">exchange action data</param>
        private void ExchangePostExchange(int stepNo, IActionData data)
        {
            // Casts without checking, so data must be an IExchangeActionData that has a Source
            // item for the current object; otherwise the cast or the dereference throws.
            IActionDataExchangeItem exchangeItem = ((IExchangeActionData)data).GetFirstItem(data.CurrentObject, ActionObjectRoles.Source) as IActionDataExchangeItem;
            // Uses the action data of the exchange item, not the data passed in, for the role
            // check below.
            IExchangeActionData exchangeData = (IExchangeActionData)exchangeItem.ActionData;

            // Tests the Source bit with a mask, so a combined role that includes Source also
            // passes.
            if ((exchangeData.GetRoles(exchangeData.CurrentObject) & ActionObjectRoles.Source) != 0)
            {
                // Model type 3 interfaces, marked by the PnIDeviceModus3 attribute on the source,
                // are left unchanged after the exchange.
                if (!IsModelType3(exchangeItem.Source))
                {
                    AdaptIDeviceModelAfterExchange(exchangeItem, exchangeData);
                }
            }
        }
        #endregion

        #region Overloaded method of BaseActions


        /// <summary>
        /// Keeps the CP's address-tailoring state in line with its controller: false when no
        /// controller is found, otherwise the controller's PnIoAddressTailoringEnabled attribute.
        /// </summary>
        protected override void MethodIOSystemConnectionChanged(IMethodData methodData)
        {
            base.MethodIOSystemConnectionChanged(methodData);
            // The base handler has already run when a null methodData makes this method return.
            if (methodData == null)
            {
                return;
            }
            IConfigBase interfaceSubmodule = methodData.ConfigObject;
            IConfigBase controller = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            if (controller == null)
            {
                AddressTailorUtility.SetAddressTailoringStateOnCP(interfaceSubmodule, false);
            }
            else
            {
                bool IsAddressTailoringEnabled = controller.AttributeAccess.GetAnyAttribute<bool>("PnIoAddressTailoringEnabled");
                AddressTailorUtility.SetAddressTailoringStateOnCP(interfaceSubmodule, IsAddressTailoringEnabled);
            }

        }
        /// <summary>
        /// Initializes the actions.
        /// </summary>
        private void InitActions()
        {
            // Each registration here has a matching unregistration in CloseActions, with the same
            // name and positioning, so that PrepareRemove removes exactly what was added.
            IBaseActions acfBaseActions = AcfManager.BaseActions;
            acfBaseActions.RegisterMethod("GetSdb2002Pdev1ABlock", GenericMethodGetSdb2002Pdev1ABlock);
            acfBaseActions.RegisterMethod("GetModuleIdentOfIDeviceVirtualModule", GenericMethodGetModuleIdentOfIDeviceVirtualModule);
            // AfterDefault positioning runs this handler after the default subnet-change handling.
            acfBaseActions.RegisterMulticastMethod("SubnetConnectionChanged",
                                                   (int)ActionMethodPositioning.AfterDefault,
                                                   MulticastMethod_SubnetConnectionChanged);
            // The null check makes the router load and the command target registration happen only
            // once, even if InitActions runs again.
            if (m_CommandRouter == null && Subtype.IsSystem300(AcfManager.ConfigObject))
            {
                m_CommandRouter = AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Automation.CommonServices.CommandRouter") as Automation.CommonServices.ICommandRouter;
                // Called only after m_CommandRouter is assigned, because RegisterCommandTarget
                // uses the router directly.
                RegisterCommandTarget(AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager);
            }
        }

        /// <summary>
        /// Closes the actions.
        /// </summary>
        private void CloseActions()
        {
            IBaseActions acfBaseActions = AcfManager.BaseActions;
            acfBaseActions.UnregisterMethod("GetSdb2002Pdev1ABlock");
            acfBaseActions.UnregisterMethod("GetModuleIdentOfIDeviceVirtualModule");
            acfBaseActions.UnregisterMulticastMethod("SubnetConnectionChanged",
                                                     (int)ActionMethodPositioning.AfterDefault,
                                                     MulticastMethod_SubnetConnectionChanged);
            // Unregisters the command target last; it is a no-op when no router or target was set
            // up.
            UnregisterCommandTarget();
        }

        private void RegisterCommandTarget(Automation.Basics.IDlcManager dlcMan)
        {
            if (dlcMan == null)
            {
                throw new ArgumentNullException("dlcMan");
            }
            // The command target is registered for this single command name at parameter routing
            // level.
            var commands = new [] { "Hwcn.AddressMapping.AMGetCustomCommunicationDialogXmlCommand" };
            m_CommandTarget = dlcMan.Load("Siemens.Simatic.HwConfiguration.Basics.Utilities.NcmIDeviceISlaveAddressMapCommandTarget") as Automation.CommonServices.ICommandTarget;
            m_CommandRouter.RegisterCommandTarget(Automation.CommonServices.CommandRoutingLevel.Parameter, m_CommandTarget, commands);
        }

        private void UnregisterCommandTarget()
        {
            // Unregisters only when both router and target exist, but clears the router in every
            // case so a later InitActions can load it again.
            if ((m_CommandRouter != null) && (m_CommandTarget != null))
            {
                m_CommandRouter.UnregisterCommandTarget(m_CommandTarget);
                m_CommandTarget = null;
            }
            m_CommandRouter = null;
        }

        /// <summary>
        /// Read the SDB-2002 record set.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        /// <exception cref="System.ArgumentException">Prm Data block should not be null.</exception>
        private void GenericMethodGetSdb2002Pdev1ABlock(IMethodData methodData)
        {
            // The selected record index picks which SdbUtility builder is used; the cast assumes
            // the argument is an int.
            int targetRecordSetIndex = (int)methodData.Arguments["SelectedDataset"];
            byte[] sdbData = null;
            bool result = false;

            // Every SDB-2002 REC-Set is managed in a separate method now
            try
            {
                // Only the four listed record indices are handled; for any other value result
                // stays false, ReturnValue is not set and no SdbBlock argument is written.
                switch (targetRecordSetIndex)
                {
                    case 0x802C:
                        // Each case writes the builder's success flag to ReturnValue, and that
                        // same flag decides below whether the block is wrapped.
                        sdbData = SdbUtility.GetSdb2002Pdev1ABlockDS802C(AcfManager.ConfigObject, out result);
                        methodData.ReturnValue = result;
                        break;
                    case 0x8051:
                        sdbData = SdbUtility.GetPDInterfaceMrpDataCheck(AcfManager.ConfigObject, out result);
                        methodData.ReturnValue = result;
                        break;
                    case 0x8052:
                        sdbData = SdbUtility.GetPDInterfaceMrpDataAdjust(AcfManager.ConfigObject, out result);
                        methodData.ReturnValue = result;
                        break;
                    // implemented for Mixed UDP
                    case 0x8070:
                        sdbData = SdbUtility.GetSdb2002Pdev1ABlockDS8070(AcfManager.ConfigObject, out result);
                        methodData.ReturnValue = result;
                        break;
                }
            }
            catch (Exception e)
            {
                throw new PNFunctionsException(@"GenericMethodGetSdb2002Pdev1ABlock", e);
            }

            // On success the raw block is wrapped in a parameter dataset whose number is the
            // requested index and whose identifier is 0, then returned as bytes in the SdbBlock
            // argument.
            if (result)
            {
                var paraDatasetStruct = new ParameterDatasetStruct(false);
                paraDatasetStruct.ParaDSNumber = targetRecordSetIndex;
                paraDatasetStruct.ParaDSIdentifier = 0;
                if (sdbData == null)
                {
                    // A builder that reports success but returns no data is rejected here, before
                    // anything is written to SdbBlock.
                    throw new ArgumentException("Prm Data block should not be null.");
                }
                paraDatasetStruct.AddParaBlock(sdbData);
                methodData.Arguments["SdbBlock"] = paraDatasetStruct.ToByteArray;
            }
        }

        /// <summary>
        /// Gets the module ident of the virtual PN-Device.
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private static void GenericMethodGetModuleIdentOfIDeviceVirtualModule(IMethodData methodData)
        {
            // Stays 0 when the PnVirtualModule argument is null or no CP is found; the helpers
            // return -1 for an object that is not a virtual module or has no children.
            int moduleIdent = 0;

            // Get argument
            var VirtualModuleObj = (IConfigObject) methodData.Arguments["PnVirtualModule"];

            if (VirtualModuleObj != null)
            {
                // Get the CP from the sub device item
                IConfigObject cp = NavigationUtilities.GetCPFromSubDeviceItem(methodData.ConfigObject);

                if (cp != null)
                {
                    // PC stations use the PC table set; every other CP uses the S7 table set.
                    if (Subtype.IsSystemPC(cp))
                    {
                        moduleIdent = GetModuleIdentOfPCIDeviceVirtualModule(VirtualModuleObj);
                    }
                    else
                    {
                        moduleIdent = GetModuleIdentOfS7IDeviceVirtualModule(VirtualModuleObj);
                    }
                }
            }

            methodData.ReturnValue = moduleIdent;
        }

        /// <summary>
        /// Subnet Connection Changed
        /// </summary>
        /// <param name="methodData">The method data.</param>
        private void MulticastMethod_SubnetConnectionChanged(IMethodData methodData)
        {
            // ReturnValue is set to true before any check, so every early return below still
            // reports true.
            methodData.ReturnValue = true;
            // Acts only when no state is given or the state is AfterInsertSubnet; all other
            // subnet-change states return at once.
            if (methodData.Arguments["State"] != null &&
                (BusinessLogic.Constants.Methods.SubnetConnectionChanged.States)methodData.Arguments["State"] !=
                BusinessLogic.Constants.Methods.SubnetConnectionChanged.States.AfterInsertSubnet)
            {
                return;
            }

            IConfigBase cpu = AcfManager.ConfigObject;

            // return if idevice isn't on master cpu
            if (NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(cpu.CoreObject) == null)
            {
                return;
            }

            List<Automation.ObjectFrame.ICoreObject> iDevObjs = new List<Automation.ObjectFrame.ICoreObject>();
            // An integrated shareable device may have several IO devices; otherwise the single IO
            // device is used and the list has one entry.
            if (IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(cpu.CoreObject))
            {
                iDevObjs = NavigationUtilities.GetIODevices(cpu.CoreObject);
            }
            else
            {
                iDevObjs.Add(NavigationUtilities.GetIODevice(cpu.CoreObject, null));
            }
            if (iDevObjs.Count == 0)
            {
                return;
            }

            // check subnet and cpu subnet
            IConfigBase interfaceSubmoduleSubnet = PnNavigationUtility.GetSubnetFromInterfaceSubmodule(cpu);

            // With no subnet on the interface submodule, every collected IO device gets a
            // not-assigned link.
            if (interfaceSubmoduleSubnet == null)
            {
                foreach (Automation.ObjectFrame.ICoreObject io in iDevObjs)
                {
                    Utility.CreateNotAssignedLink(cpu.HwcnBasicsFacade.GetConfigObject(io));
                }
                return;
            }

            // check subnet and cpu node subnet
            IConfigObject controller = NavigationUtilities.GetControllerOfDevice(cpu);

            if (controller == null)
            {
                return;                
            }


            // The subnet of the controller's node carrier is compared with the interface subnet;
            // if either the controller or that subnet is missing, nothing is changed.
            IConfigBase cpuNodeSubnet = PnNavigationUtility.GetSubnetFromNodeCarrier(controller);

            if (cpuNodeSubnet == null)
            {
                return;
            }
            // Subnets are compared by reference; if they differ, each IO device gets a
            // not-assigned link, the same as when no interface subnet exists.
            if (interfaceSubmoduleSubnet != cpuNodeSubnet)
            {
                foreach (Automation.ObjectFrame.ICoreObject io in iDevObjs)
                {
                    Utility.CreateNotAssignedLink(cpu.HwcnBasicsFacade.GetConfigObject(io));
                }
                return;
            }
        }

        #endregion

        #region Private Helpers        

        /// <summary>
        /// Returns a module ident for an S7 virtual module, taken from the first child submodule's
        /// IO type and address range.
        /// </summary>
        private static int GetModuleIdentOfS7IDeviceVirtualModule(IConfigObject virtualModule)
        {
            // PN-IO and IO
            var mapping_PnIO_IO = new Dictionary<int, int>()
            {
                {1, 16781312},
                {2, 16785408},
                {4, 16793600},
                {8, 16809984},
                {16, 16842752},
                {32, 16908288},
                {64, 17039360},
                {240, 17760256},
            };

            // PNIO and In
            var mapping_PnIO_In = new Dictionary<int, int>()
            {
                {1, 33554433},
                {2, 33554434},
                {4, 33554436},
                {8, 33554440},
                {16, 33554448},
                {32, 33554464},
                {64, 33554496},
                {240, 33554672},
            };

            // Input uses the table named mapping_PnIO_IO and Output uses mapping_PnIO_In; any
            // other IO type has no table and ends in the fallback below.
            var mapping = new Dictionary<AttributeValues.IoType, Dictionary<int, int>>(2)
            {
                {AttributeValues.IoType.Input, mapping_PnIO_IO},
                {AttributeValues.IoType.Output, mapping_PnIO_In}
            };

            int defaultModuleIdent = -1;

            // Objects that are not both virtual and a module get -1.
            if (!DeviceItemType.IsVirtual(virtualModule) || !DeviceItemType.IsModule(virtualModule))
            {
                return defaultModuleIdent;
            }

            // The local flag is read from the parent of the virtual module, which is the virtual
            // device.
            bool isLocalIdevice = virtualModule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice");
            IConfigObjectCollection virtualSubmodules = virtualModule.LinkAccess.GetLinkedObjects((int)DeviceItemData.Children, null);
            // Only the first child submodule counts; an empty or missing child list gives -1.
            if (virtualSubmodules == null || virtualSubmodules.Count == 0 || virtualSubmodules[0] == null)
            {
                return defaultModuleIdent;
            }

            IConfigObject virtualSubmodule = virtualSubmodules[0];
            var objAccessCode = new AttributeAccessCode();

            AttributeValues.IoType ioType =
                (AttributeValues.IoType)(virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("IoType", objAccessCode));

            // Undefined IoType is replaced by the GUI forward type, but only for a local IDevice.
            if (ioType == AttributeValues.IoType.Undefined && isLocalIdevice)
            {
                ioType = (AttributeValues.IoType)virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoType", objAccessCode);
            }

            // For a local IDevice, Input and Output are swapped; other values stay as they are.
            if (isLocalIdevice)
            {
                if (ioType == AttributeValues.IoType.Input)
                {
                    ioType = AttributeValues.IoType.Output;
                }
                else if (ioType == AttributeValues.IoType.Output)
                {
                    ioType = AttributeValues.IoType.Input;
                }
            }
            int inAddressRange = 0;
            int outAddressRange = 0;
            int addressRangeValue = 0;

            if (ioType == AttributeValues.IoType.Input)
            {
                // For a local IDevice the range attribute named for the opposite direction is
                // read, so after the swap above it is still the one named for the submodule's
                // stored direction.
                inAddressRange =
                    virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(isLocalIdevice
                                                                             ? "OutAddressRange"
                                                                             : "InAddressRange", objAccessCode.GetNew());
                addressRangeValue = inAddressRange;
            }
            else if (ioType == AttributeValues.IoType.Output)
            {
                outAddressRange =
                    virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(isLocalIdevice
                                                                             ? "InAddressRange"
                                                                             : "OutAddressRange", objAccessCode.GetNew());
                addressRangeValue = outAddressRange;
            }


            int moduleIdent;

            // Both the IO type and the exact range must be in the tables. Example: Input with
            // range 8 gives 16809984.
            if (mapping.ContainsKey(ioType) && mapping[ioType].ContainsKey(addressRangeValue))
            {                
                moduleIdent = mapping[ioType][addressRangeValue];
            }
            else
            {
                // fallback => default module ident built from prefix, in-byte and out-byte
                moduleIdent = 268435456
                              + inAddressRange*65536
                              + outAddressRange;
            }

            return moduleIdent;
        }

        /// <summary>
        /// Falls back to 1 when PnIDeviceFirstVirtualModuleNumber cannot be read; this number is
        /// where module numbering starts in MoveVirtualModulesFromValidSlotsToNewPNDevice.
        /// </summary>
        protected override int GetMinVirtualModuleNumber(IConfigBase iDeviceInterfaceSubmodule)
        {
            if (iDeviceInterfaceSubmodule == null)
            {
                throw new ArgumentNullException("iDeviceInterfaceSubmodule");
            }

            return iDeviceInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIDeviceFirstVirtualModuleNumber", 
                new AttributeAccessCode(), 1);
        }

        /// <summary>
        /// The PC variant follows the S7 helper, but it also handles InOutput, chooses its table
        /// set through a prefix and adds a type-dependent modifier to the table value.
        /// </summary>
        private static int GetModuleIdentOfPCIDeviceVirtualModule(IConfigObject virtualModule)
        {
            // The prefix is 1 by default and 4 for AMCommunicationType 20. It selects a table from
            // mapping and multiplies the fallback base, so mapping[prefix] always exists.
            ushort prefix = 1;
            // PNIO and IO
            var mapping_PnIO_IO = new Dictionary<int, int>(11)
            {
                {1, 32},
                {2, 56},
                {4, 35},
                {8, 59},
                {16, 38},
                {20, 42},
                {32, 53},
				{64, 47},
				{128, 288},
                {240, 50},
                {254, 45}
            };

            // PNIO and In
            var mapping_PnIO_In = new Dictionary<int, int>(11)
            {
                {1, 64},
                {2, 88},
                {4, 67},
                {8, 91},
                {16, 70},
                {20, 74},
                {32, 85},
				{64, 79},
				{128, 94},
                {240, 82},
                {254, 77}
            };

            var mappingForNoToolMode = new Dictionary<int, int>(11)
            {
                {1, 128},
                {2, 148},
                {4, 131},
                {8, 150},
                {16, 134},
                {20, 137},
                {32, 152},
                {64, 140},
                {128, 154},
                {240, 143},
                {254, 146}
            };

            // Key 2 is never selected, because prefix is only ever 1 or 4.
            var mapping = new Dictionary<ushort, Dictionary<int, int>>(3)
            {
                {1, mapping_PnIO_IO},
                {2, mapping_PnIO_In},
                {4, mappingForNoToolMode},
            };

            int defaultModuleIdent = -1;

            if (!DeviceItemType.IsVirtual(virtualModule) || !DeviceItemType.IsModule(virtualModule))
            {
                return defaultModuleIdent;
            }
            IConfigObjectCollection virtualSubmodules = virtualModule.LinkAccess.GetLinkedObjects((int)DeviceItemData.Children, null);
            if (virtualSubmodules == null || virtualSubmodules.Count == 0 || virtualSubmodules[0] == null)
            {
                return defaultModuleIdent;
            }

            IConfigObject virtualSubmodule = virtualSubmodules[0];

            // special support for IO-Link devices. (module idents are different) - PC only.
            int deviceIdent = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType");
            // AMCommunicationType 20 switches to the table set for key 4.
            if (deviceIdent == 20)
            {
                prefix = 4;
            }

            bool isLocalIdevice = virtualModule.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>("PnIsLocalVirtualIDevice");
            var objAccessCode = new AttributeAccessCode();

            AttributeValues.IoType ioType =
                (AttributeValues.IoType)(virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("IoType", objAccessCode));

            if (ioType == AttributeValues.IoType.Undefined && isLocalIdevice)
            {
                ioType = (AttributeValues.IoType)virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("PnVirtualSubmoduleGuiForwardIoType", objAccessCode);
            }

            if (isLocalIdevice)
            {
                if (ioType == AttributeValues.IoType.Input)
                {
                    ioType = AttributeValues.IoType.Output;
                }
                else if (ioType == AttributeValues.IoType.Output)
                {
                    ioType = AttributeValues.IoType.Input;
                }
            }

            int inAddressRange = 0;
            int outAddressRange = 0;
            int addressRangeValue = 0;

            // InOutput is tested first, so a type that matches the InOutput mask never reaches the
            // Input or Output branches.
            if (Is(ioType,AttributeValues.IoType.InOutput))
            {
                inAddressRange = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(isLocalIdevice ? "OutAddressRange" : "InAddressRange", objAccessCode.GetNew());
                outAddressRange = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(isLocalIdevice ? "InAddressRange" : "OutAddressRange", objAccessCode.GetNew());

                // A symmetric InOutput uses its common range as the key; an asymmetric one uses
                // 255, which is not in any table, so it always gets the computed value.
                if (inAddressRange == outAddressRange)
                {
                    addressRangeValue = inAddressRange;
                }
                else
                {
                    //PC: InOutput asymetrically Slot/02  (255)
                    addressRangeValue = 255;
                }
            }
            else if (Is(ioType,AttributeValues.IoType.Input))
            {
                inAddressRange = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(isLocalIdevice ? "OutAddressRange" : "InAddressRange", objAccessCode.GetNew());
                addressRangeValue = inAddressRange;
            }
            else if (Is(ioType, AttributeValues.IoType.Output))
            {
                outAddressRange = virtualSubmodule.AttributeAccess.GetAnyAttribute<int>(isLocalIdevice ? "InAddressRange" : "OutAddressRange", objAccessCode.GetNew());
                addressRangeValue = outAddressRange;
            }

            // Computed first as the fallback. Example: prefix 1, in 4, out 8 gives 268435456 +
            // 262144 + 8 = 268697608; with prefix 4 the base is 1073741824.
            int moduleIdent = 268435456*prefix + inAddressRange*65536 + outAddressRange;
            if (mapping[prefix].ContainsKey(addressRangeValue))
            {
                // For InOutput the modifier is -6 only for range 64 and 0 otherwise; for other
                // types it is the numeric IoType value itself. Example: prefix 1, InOutput, in =
                // out = 64 gives 47 - 6 = 41.
                int modifier = 0;
                if (Is(ioType,AttributeValues.IoType.InOutput))
                {
                    modifier = addressRangeValue == 64 ? -6 : 0; //one or other Output type
                }
                else modifier = (int)ioType;
                moduleIdent = mapping[prefix][addressRangeValue] + modifier;

            }
            return moduleIdent;
        }

        /// <summary>
        /// Fast trick to mask combined bits
        /// which allows us to mask, combined IO-flags
        /// </summary>
        /// <param name="source">source value</param>
        /// <param name="question">question mask</param>
        /// <returns>true: if all bits are set specified by question value</returns>
        private static bool Is(AttributeValues.IoType source, AttributeValues.IoType question)
        {
            // With a nonzero question, true only if all of its bits are set in source. With
            // question 0 the mask becomes all bits, so the result is true only when source is also
            // 0, which lets Undefined be tested exactly.
            return (source & (question != 0 ? question : ~question)) == question;
        }

        /// <summary>
        /// Rearrange the submodules of a Idevice with subslot to an old Idevice
        /// </summary>
        /// <param name="item">subslot Idevice item</param>
        private void RearrangeIdeviceFromSphToOldIdevice(IActionDataExchangeItem item)
        {
            // Reset IRT time sync role for exchange node
            var objAccessCode = new AttributeAccessCode();
            // When PnPdevParametrizationDecentral on the source is above 0, the IRT sync role of
            // the target's IO device is cleared. It is written only if the read succeeded and gave
            // a nonzero role.
            if (item.Source.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", objAccessCode) > 0)
            {
                IConfigObject exchangeNode = NavigationUtilities.GetIODevice(item.Target, null);
                var attrAccessInfo = new AttributeAccessCode();
                int isTimeSyncRole = exchangeNode.AttributeAccess.GetAnyAttribute<byte>("PnIrtSyncRole", attrAccessInfo);
                if (attrAccessInfo.IsOkay && isTimeSyncRole > 0)
                {
                    exchangeNode.AttributeAccess.SetAnyAttribute("PnIrtSyncRole", (byte)0);
                }
            }

            // special handlings for local virtual IDevice case
            IConfigBase localVirtualIDevice = NavigationUtilities.GetVirtualIDevice(item.Target,  true);
            // The local (true) and non-local (false) virtual IDevices are each rebuilt separately
            // when present on the target.
            if (localVirtualIDevice != null)
            {
                this.ModifyVirtualIDeviceAndSubItems(item.Target, localVirtualIDevice, true);
            }

            IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(item.Target, false);
            if (virtualIDevice != null)
            {
                this.ModifyVirtualIDeviceAndSubItems(item.Target, virtualIDevice, false);
            }

        }

        /// <summary>
        /// Modify the virtual IDevice and its sub items
        /// </summary>
        /// <param name="target">target to modify</param>
        /// <param name="virtualIDevice">virtual IDevice</param>
        /// <param name="isLocal">whether the virtual IDevice is the local one</param>
        private void ModifyVirtualIDeviceAndSubItems(IConfigBase target, IConfigBase virtualIDevice, bool isLocal)
        {        
            // 1. create new virtual PN-Device
            IConfigBase newDevice = CreateVirtualPnDevice(target, isLocal);

            // 2. create new Virtual option
            IConfigBase newVirtualModule = GetVirtualModule(isLocal, 2);
            // The new module gets the minimum module number read from the target interface.
            newVirtualModule.AttributeAccess.SetAnyAttribute("PositionNumber", 
                                                             GetMinVirtualModuleNumber(target));

            // 3. move virtual module to new device
            newVirtualModule.LinkAccess.GetLinkCollection((int)DeviceItemData.Parent)[0] = (IConfigObject)newDevice;

            // 4. modify new virtual slot 2 (actual slot 1) and its submodule
            MoveVirtualModulesFromValidSlotsToNewPNDevice(newDevice, isLocal);

            // Non-local devices have their addresses updated once for the whole new device; local
            // devices are updated per submodule in ModifyVirtualSubmoduleWithinExchange.
            if(!isLocal) {
				// Update addresses
				AddressUtility.UpdateAddresses(newDevice.CoreObject, BusinessLogic.Addresses.RewireTagsMode.OnlyMove);
			}

            // 5. delete old virtual IDevice
            PnObjectUtilities.DeleteObject(virtualIDevice);
        }
		

        /// <summary>
        /// Move the virtual modules from valid slots (since V8.1) to the new virtual PN-Device
        /// </summary>
        /// <param name="newDevice">new virtual PN-Device</param>
        /// <param name="isLocalIdevice">isLocalIdevice</param>
        private void MoveVirtualModulesFromValidSlotsToNewPNDevice(IConfigBase newDevice, bool isLocalIdevice)
        {
            // create new modules
            IList<IConfigBase> virtualSubmodules = VirtualObjectsUtility.GetVirtualSubmodulesSortedUseSubslot(newDevice, 
                "PositionNumber");

            // Module numbers start at the parent interface's minimum and increase by one per
            // submodule. Example: minimum 1 and three submodules: the first stays in the module
            // that already exists, the second gets a new module 2, the third a new module 3.
            int moduleNumber = GetMinVirtualModuleNumber(newDevice.LinkAccess.ParentObject);
            int virtualSubmoduleCount = virtualSubmodules.Count;
            for (int i = 0; i < virtualSubmoduleCount; i++)
            {
                IConfigObject virtualModule = null;
                // The first submodule stays under the module that was moved to the new device; a
                // new module is created only from the second submodule on.
                if (i >= 1)
                {
                    virtualModule = (IConfigObject)this.CreateVirtualPnModule(newDevice, moduleNumber, moduleNumber);
                } 

                // virtualModule is null only for the first submodule, so it keeps its current
                // parent.
                if (virtualModule != null)
                {
                    virtualSubmodules[i].LinkAccess.GetLinkCollection((int)DeviceItemData.Parent)[0] = virtualModule.ConfigObject;
                }

                // Every submodule, including the first, is then placed at position 1 within its
                // module.
                ModifyVirtualSubmoduleWithinExchange(virtualSubmodules[i], isLocalIdevice);
                moduleNumber++;
            }
        }

        /// <summary>
        /// Modifies a virtual submodule within the exchange
        /// </summary>
        /// <param name="virtualSubmodule">virtual submodule</param>
        /// <param name="isLocalIdevice">isLocalIdevice</param>
        private void ModifyVirtualSubmoduleWithinExchange(IConfigBase virtualSubmodule, bool isLocalIdevice)
        {
            // virtual submodule has to be a member of the first slot
            virtualSubmodule.AttributeAccess.SetAnyAttribute("PositionNumber", 
                1);
                        
            // make virtual submodule a valid address allocation module and 
            // reset AM communication type
            virtualSubmodule.AttributeAccess.SetAnyAttribute("PnAddressMappingNumber",
                                                             1);
            // AMCommunicationType 21 is reset to 1; any other value is kept.
            if (virtualSubmodule.AttributeAccess.GetAnyAttribute<int>("AMCommunicationType") 
                == 21)
            {
                virtualSubmodule.AttributeAccess.SetAnyAttribute("AMCommunicationType",
                                                                 1);
            }
			
			// For a local IDevice, IoType goes back to 0 and the submodule's addresses are updated
			// with OnlyMove tag rewiring.
			if(isLocalIdevice) {  
				// reset virtual submodule IoType back to Undefined
				virtualSubmodule.AttributeAccess.SetAnyAttribute("IoType", 0);
                // Update addresses
                AddressUtility.UpdateAddresses(virtualSubmodule.CoreObject, BusinessLogic.Addresses.RewireTagsMode.OnlyMove);
			}

        }

        /// <summary>
        /// Adapt the virtual PN-Device model after exchange
        /// </summary>
        /// <param name="exchangeItem">exchange item</param>
        /// <param name="exchangeData">exchange action data</param>
        private void AdaptIDeviceModelAfterExchange(IActionDataExchangeItem exchangeItem, IExchangeActionData exchangeData)
        {
            // Rearrange virtual IDevice with subslots to the old model
            if (PnAttributeUtility.GetIDeviceUseSubslot(exchangeItem.Source))
            {
                this.RearrangeIdeviceFromSphToOldIdevice(exchangeItem);
                return;
            }

            // Get current target IDevice
            IConfigBase currentTargetIDevice = exchangeItem.Target;
            // Without subslots, only the position numbers of the local and the non-local virtual
            // IDevice are renumbered, when they exist on the target.
            if (currentTargetIDevice != null)
            {
                // Re-arrange virtual IDevices, to shorten vertical distance
                IConfigBase targetVirtualIDevice = NavigationUtilities.GetVirtualIDevice(currentTargetIDevice, true);
                if (targetVirtualIDevice != null)
                {
                    this.ReArrangePositionNumbers(targetVirtualIDevice);
                }

                targetVirtualIDevice = NavigationUtilities.GetVirtualIDevice(currentTargetIDevice, false);
                if (targetVirtualIDevice != null)
                {
                    this.ReArrangePositionNumbers(targetVirtualIDevice);
                }
            }
        }

        /// <summary>
        /// Checks whether the interfacesubmodule is of ModelType3 or not.
        /// </summary>
        /// <param name="interfaceSubmodule">interface submodule</param>
        /// <returns> True if ModelType3  </returns>
        private bool IsModelType3(IConfigBase interfaceSubmodule)
        {
            // Called by ExchangePostExchange on the exchange source to skip the model adaptation
            // for interfaces marked PnIDeviceModus3.
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceModus3");
        }
        #endregion
    }
}

/*
 * Manages the address mappings and virtual modules of a virtual I-Device for a device interface,
 * and runs that interface's consistency check. Creating and deleting mappings works by filling an
 * IMethodData with named arguments and dispatching it through the config object's BaseActions;
 * results come back in the same argument collection. Virtual modules exist in pairs: one on the
 * device returned by GetVirtualIDevice(..., true) and one on the device returned with false. Both
 * use the same position and address mapping numbers, so a single position number finds both.
 * InitAcf must run before the other members, because they reach the object through
 * AcfManager.ConfigObject. InitAcf registers a transfer-area rule method, and PrepareRemove
 * unregisters only that method.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Exceptions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Resources;
using Siemens.Welrator.HwConfiguration.Basics.Topology;
using Siemens.Welrator.HwConfiguration.Basics.Topology.Utilities;

using Siemens.Welrator.HwConfiguration.PNFunctions.ConfigurationParametrization;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Basics.PluginExtension;
using System.Linq.Expressions;
using Siemens.Automation.CommonServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Resources;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Logging.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.NumberProviderServices.Interface;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks;
using Siemens.Welrator.HwConfiguration.PNFunctions.IntegratedSharedDevice.ConsistencyChecks.ARandCrPeerAndIso;
using Siemens.Welrator.HwConfiguration.BusinessLogic.IFunctions.PnCommunicationRelation;
using Siemens.Welrator.HwConfiguration.BusinessLogic.ARAdjustment;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IDevice
{
	/// <summary>
	/// The PN functions for IO device (PnMode) base class including the acf and its standard actions
	/// </summary>
	[Acf("AcfPnModeDeviceIFBase", 10, 5, 0, 0)]
	public abstract partial class AcfPnModeDeviceIFBase : AcfBase, IAcfIDevice
	{
		#region Fields

		/// <summary>
		/// Min Virtual Submodule Number
		/// </summary>
		internal const int MinVirtualSubmoduleNumber = 1000;

		/// <summary>
		/// Min Virtual Submodule Number for I-Device modus 3
		/// </summary>
		internal const int MinVirtualSubmoduleNumberModus3 = 1;

		/// <summary>
		/// Min Virtual Module Number
		/// </summary>
		internal const int MinVirtualModuleNumber = 1;

		internal const int DefaultMaxAddressMappings = 32;

		internal const int PositionNumberOfSingleVirtualModule = 2;

		/// <summary>
		/// Virtual Module Name
		/// </summary>
		private const string m_VirtualPnModuleName = "VirtualPnModule";

		/// <summary>
		/// Communication Submodule Name
		/// </summary>
		private const string m_PnIDeviceCommunication = "PnIDeviceCommunication";

		/// <summary>
		/// Synchronization Submodule Name
		/// </summary>
		private const string m_PnIDeviceSynchronization = "PnIDeviceSynchronization";

		private const string c_FeedbackArgument = "InterfaceSubmodule";

		private const int m_DefaultFSHelloInterval = 30;

		private const int m_DefaultFSHelloRetry = 15;

		private const int m_DCPHelloReqOnLinkUp = 1;

		private const int m_DCPHelloReqOnLinkUpAfterHelloDelay = 2;

		#endregion

		#region Construction

		/// <summary>
		/// The constructor.
		/// </summary>
		/// <param name="acfInfo">the acfInfo</param>
		protected AcfPnModeDeviceIFBase(IAcfInfo acfInfo) : base(acfInfo) { }

        #endregion Construction

        #region Properties

        /// <summary>
        /// In derived classes this property should be overridden. The return value is the name of the corresponding virtual pn device.
        /// </summary>
        protected abstract string VirtualPnDeviceTypeName { get; }

        /// <summary>
        /// Whether the I-Device works in modus 3
        /// </summary>
        private bool isIDeviceModus3
        {
            get
            {
                // With no config object there is nothing to read, so modus 3 is reported as off.
                if (AcfManager.ConfigObject != null)
                {
                    AttributeAccessCode accessCode = new AttributeAccessCode();
                    // False is passed as the default value, so an interface that never set this
                    // attribute counts as not being in modus 3.
                    return AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceModus3", accessCode, false);
                }
                return false;
            }
        }

        #endregion

        #region Members

        /// <summary>
        /// Creates a new virtual submodule and lets the dispatched "CreateAddressMapping" method
        /// choose its virtual module. Both position numbers are read back from the argument
        /// collection. The result is true only when the dispatch succeeds and the method's own
        /// ReturnValue is true; in every other case both out values stay -1.
        /// </summary>
        public bool CreateAddressMapping(IoType ioType, int inByteLength, int outByteLength, IConfigObjectTypeInfo configObjectTypeInfo, int communicationType, out int virtualModulePositionNumber, out int virtualSubmodulePositionNumber)
        {
            bool retVal = false;
            // -1 marks "nothing created". Callers get it whenever the method returns false,
            // because the outputs are assigned only on full success.
            virtualSubmodulePositionNumber = -1;
            virtualModulePositionNumber = -1;
            IMethodData methodData = AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "CreateAddressMapping";
            methodData.Arguments.Add("IOTypeForLocalVirtualSubmodule", ioType);
            methodData.Arguments.Add("ConfigObjectTypeInfo", configObjectTypeInfo);
            methodData.Arguments.Add("CommunicationType", communicationType);
            methodData.Arguments.Add("InByteLength", inByteLength);
            methodData.Arguments.Add("OutByteLength", outByteLength);

            // Two results are checked in turn. CallMethod's boolean comes first, and ReturnValue
            // is read only when that boolean is true. A failed dispatch therefore never reaches
            // the argument lookups below.
            if (AcfManager.ConfigObject.BaseActions.CallMethod(methodData))
            {
                if (Convert.ToBoolean(methodData.ReturnValue))
                {
                    // The called method writes its results back into the same Arguments collection
                    // it was given, under "PositionNumber" and "VirtualModulePositionNumber".
                    virtualSubmodulePositionNumber = Convert.ToInt32(methodData.Arguments["PositionNumber"]);
                    virtualModulePositionNumber = Convert.ToInt32(methodData.Arguments["VirtualModulePositionNumber"]);

                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Variant that places the new submodule in a virtual module the caller names. The module
        /// position is sent as an input argument, so only the submodule's "PositionNumber" is read
        /// back. The out value stays -1 on any failure.
        /// </summary>
        public bool CreateAddressMapping(IoType ioType, int inByteLength, int outByteLength, IConfigObjectTypeInfo configObjectTypeInfo, int communicationType, int virtualModulePositionNumber, out int virtualSubmodulePositionNumber)
        {
            bool retVal = false;
            virtualSubmodulePositionNumber = -1;
            IMethodData methodData = AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "CreateAddressMapping";
            methodData.Arguments.Add("IOTypeForLocalVirtualSubmodule", ioType);
            methodData.Arguments.Add("ConfigObjectTypeInfo", configObjectTypeInfo);
            methodData.Arguments.Add("CommunicationType", communicationType);
            methodData.Arguments.Add("InByteLength", inByteLength);
            methodData.Arguments.Add("OutByteLength", outByteLength);
            // This argument is the only difference from the overload that lets the callee choose
            // the module.
            methodData.Arguments.Add("VirtualModulePositionNumber", virtualModulePositionNumber);
            if (AcfManager.ConfigObject.BaseActions.CallMethod(methodData))
            {
                if (Convert.ToBoolean(methodData.ReturnValue))
                {
                    virtualSubmodulePositionNumber = Convert.ToInt32(methodData.Arguments["PositionNumber"]);

                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Create new Address Mapping for GSDML 2.4 Refactoring
        /// </summary>
        public bool CreateAddressMapping(IoType ioType, int inByteLength, int outByteLength, IConfigObjectTypeInfo configObjectTypeInfo, int communicationType, SharedAccessResult sharedAccess, out int virtualModulePositionNumber, out int virtualSubmodulePositionNumber)
        {
            // Same flow as the first overload, with one extra "SharedAccess" argument. On success
            // both position numbers are read back; on failure both stay -1.
            bool retVal = false;
            virtualSubmodulePositionNumber = -1;
            virtualModulePositionNumber = -1;
            IMethodData methodData = AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "CreateAddressMapping";
            methodData.Arguments.Add("IOTypeForLocalVirtualSubmodule", ioType);
            methodData.Arguments.Add("ConfigObjectTypeInfo", configObjectTypeInfo);
            methodData.Arguments.Add("CommunicationType", communicationType);
            methodData.Arguments.Add("InByteLength", inByteLength);
            methodData.Arguments.Add("OutByteLength", outByteLength);
            // The SharedAccessResult is passed on unchanged. Any effect it has on the mapping
            // happens inside the dispatched method.
            methodData.Arguments.Add("SharedAccess", sharedAccess);

            if (AcfManager.ConfigObject.BaseActions.CallMethod(methodData))
            {
                if (Convert.ToBoolean(methodData.ReturnValue))
                {
                    virtualSubmodulePositionNumber = Convert.ToInt32(methodData.Arguments["PositionNumber"]);
                    virtualModulePositionNumber = Convert.ToInt32(methodData.Arguments["VirtualModulePositionNumber"]);

                    retVal = true;
                }
            }

            return retVal;
        }
        /// <summary>
        /// Create new Address Mapping for GSDML 2.4 Refactoring
        /// </summary>
        public bool CreateAddressMapping(IoType ioType, int inByteLength, int outByteLength, IConfigObjectTypeInfo configObjectTypeInfo, int communicationType, SharedAccessResult sharedAccess, int virtualModulePositionNumber, out int virtualSubmodulePositionNumber)
        {
            // Combines the shared-access argument with a module position the caller chooses. As in
            // the other fixed-module overload, only the submodule position is returned.
            bool retVal = false;
            virtualSubmodulePositionNumber = -1;
            IMethodData methodData = AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "CreateAddressMapping";
            methodData.Arguments.Add("IOTypeForLocalVirtualSubmodule", ioType);
            methodData.Arguments.Add("ConfigObjectTypeInfo", configObjectTypeInfo);
            methodData.Arguments.Add("CommunicationType", communicationType);
            methodData.Arguments.Add("InByteLength", inByteLength);
            methodData.Arguments.Add("OutByteLength", outByteLength);
            methodData.Arguments.Add("SharedAccess", sharedAccess);
            methodData.Arguments.Add("VirtualModulePositionNumber", virtualModulePositionNumber);

            if (AcfManager.ConfigObject.BaseActions.CallMethod(methodData))
            {
                if (Convert.ToBoolean(methodData.ReturnValue))
                {
                    virtualSubmodulePositionNumber = Convert.ToInt32(methodData.Arguments["PositionNumber"]);

                    retVal = true;
                }
            }

            return retVal;
        }

        /// <summary>
        /// Gathers the matching virtual submodule from each virtual I-Device that exists, then
        /// hands the whole list to one "DeleteAddressMapping" dispatch. How a submodule is looked
        /// up depends on the numbers given. If both are set, it is found by module and submodule
        /// position. If either is -1, the other number alone identifies the submodule. Examples:
        /// (3, 5) looks for submodule 5 in module 3; (-1, 5) and (5, -1) both look for single
        /// number 5.
        /// </summary>
        public bool DeleteAddressMapping(int virtualModulePositionNumber, int virtualSubmodulePositionNumber)
        {
            List<IConfigObject> virtualSubmodulesToDelete = new List<IConfigObject>();
            //first find the submodules from either virtual iDevice which have to be deleted:
            IConfigObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(AcfManager.ConfigObject, true);
            IConfigObject virtualIDeviceSNMP = NavigationUtilities.GetVirtualIDevice(AcfManager.ConfigObject, false);
            // This use-subslot flag is applied only to lookups by a single number; lookups by
            // module and submodule do not use it.
            bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(AcfManager.ConfigObject);

            // The module number wins unless it is -1. So (3, -1) gives 3 and (-1, 5) gives 5. Only
            // the single-number lookups use this value.
            var virtualSubmoduleNumber = virtualModulePositionNumber == -1 ? virtualSubmodulePositionNumber : virtualModulePositionNumber;

            if (virtualIDevice != null)
            {
                if (virtualSubmodulePositionNumber != -1 && virtualModulePositionNumber != -1)
                {
                    virtualSubmodulesToDelete.Add((IConfigObject)PnNavigationUtility.GetVirtualSubmodule(virtualIDevice, virtualModulePositionNumber, virtualSubmodulePositionNumber, false));
                }
                else
                {
                    virtualSubmodulesToDelete.Add((IConfigObject)VirtualObjectsUtility.GetVirtualSubmodule(virtualIDevice, virtualSubmoduleNumber, false, useSubslot));
                }
            }
            if (virtualIDeviceSNMP != null)
            {
                if (virtualSubmodulePositionNumber != -1 && virtualModulePositionNumber != -1)
                {
                    virtualSubmodulesToDelete.Add((IConfigObject)PnNavigationUtility.GetVirtualSubmodule(virtualIDeviceSNMP, virtualModulePositionNumber, virtualSubmodulePositionNumber, false));
                }
                else
                {
                    virtualSubmodulesToDelete.Add((IConfigObject)VirtualObjectsUtility.GetVirtualSubmodule(virtualIDeviceSNMP, virtualSubmoduleNumber, false, useSubslot));
                }
            }
            //now the action can be executed
            IMethodData methodData = AcfManager.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "DeleteAddressMapping";
            // One dispatch removes the submodules of both virtual I-Devices, so the local device
            // and the SNMP device are handled in the same call.
            methodData.Arguments["VirtualSubmodulesToDelete"] = virtualSubmodulesToDelete;
            // The && short-circuits, so ReturnValue is read only when the dispatch itself
            // succeeded.
            return AcfManager.ConfigObject.BaseActions.CallMethod(methodData) && Convert.ToBoolean(methodData.ReturnValue);

        }

        /// <summary>
        /// Deletes the address mapping with all submodules of the virtual module at interface and snmp interface
        /// identified by the position number
        /// </summary>
        /// <param name="virtualModulePositionNumber">is the position number of the virtual module which should be deleted</param>
        public bool DeleteAddressMapping(int virtualModulePositionNumber)
        {
            // Removes the module at this position from both virtual I-Devices, local first and
            // then SNMP. The result is true whatever the two deletions do.
            DeleteVirtualModule(GetVirtualModule(true, virtualModulePositionNumber), false);
            DeleteVirtualModule(GetVirtualModule(false, virtualModulePositionNumber), false);
            return true;
        }

        /// <summary>
        /// Takes the next free position number and the next free address mapping number, then
        /// creates a virtual module with those numbers on the local virtual I-Device. If an SNMP
        /// virtual I-Device exists, it creates a matching module there too. Returns the chosen
        /// position number.
        /// </summary>
        public int CreateVirtualModuleAtInterface(IConfigBase pnInterface)
        {

            IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(pnInterface, true);
            IConfigBase virtualIDeviceSNMP = NavigationUtilities.GetVirtualIDevice(pnInterface, false);

            // Both free numbers are computed only from the local device's modules and then reused
            // on the SNMP device. This keeps each pair of modules under one position number.
            int nextFreeVirtualModulePositionNumber = GetNextFreeNumber(NavigationUtilities.GetVirtualModules(virtualIDevice), "PositionNumber");
            int nextFreeVirtualModuleAddressMappingNumber = GetNextFreeNumber(NavigationUtilities.GetVirtualModules(virtualIDevice), "PnAddressMappingNumber");
            CreateVirtualPnModule(virtualIDevice, nextFreeVirtualModulePositionNumber, nextFreeVirtualModuleAddressMappingNumber);
            if (virtualIDeviceSNMP != null)
            {
                CreateVirtualPnModule(virtualIDeviceSNMP, nextFreeVirtualModulePositionNumber, nextFreeVirtualModuleAddressMappingNumber);
            }

            return nextFreeVirtualModulePositionNumber;
        }

        public int CreateVirtualModuleAtInterface(IConfigBase pnInterface, int virtualModulePositionNumber, int virtualModuleAddressMappingNumber)
        {
            // Passing null for the type info makes the full overload call the
            // CreateVirtualPnModule variant that takes no type info.
            return CreateVirtualModuleAtInterface(pnInterface, virtualModulePositionNumber, virtualModuleAddressMappingNumber, null);
        }

        public int CreateVirtualModuleAtInterface(IConfigBase pnInterface, int virtualModulePositionNumber, int virtualModuleAddressMappingNumber, IConfigObjectTypeInfo cfgTypeInfo)
        {
            // Unlike the overload that picks free numbers, this one rejects a null interface
            // before navigating from it.
            if (pnInterface == null)
            {
                throw new ArgumentNullException("pnInterface");
            }

            IConfigBase virtualIDevice = NavigationUtilities.GetVirtualIDevice(pnInterface, true);
            IConfigBase virtualIDeviceSNMP = NavigationUtilities.GetVirtualIDevice(pnInterface, false);
            // The existing-module checks go through GetVirtualModule, which navigates from
            // AcfManager.ConfigObject. The devices that modules are created under are found from
            // pnInterface.
            IConfigBase virtualModule = GetVirtualModule(true, virtualModulePositionNumber);
            IConfigBase virtualModuleSNMP = GetVirtualModule(false, virtualModulePositionNumber);
            if (virtualIDevice != null)
            {
                // A module that already exists at this position is left as it is, and the
                // requested number is still returned. Calling this twice with the same numbers
                // therefore creates the module only once per device.
                if (virtualModule == null)
                {
                    // The type info only chooses which CreateVirtualPnModule overload runs. The
                    // SNMP branch below makes the same choice, so both devices get modules of the
                    // same kind.
                    if (cfgTypeInfo != null)
                    {
                        CreateVirtualPnModule(virtualIDevice, virtualModulePositionNumber, virtualModuleAddressMappingNumber, cfgTypeInfo);
                    }
                    else
                    {
                        CreateVirtualPnModule(virtualIDevice, virtualModulePositionNumber, virtualModuleAddressMappingNumber);
                    }
                }
            }
            if (virtualIDeviceSNMP != null)
            {
                if (virtualModuleSNMP == null)
                {
                    if (cfgTypeInfo != null)
                    {
                        CreateVirtualPnModule(virtualIDeviceSNMP, virtualModulePositionNumber, virtualModuleAddressMappingNumber, cfgTypeInfo);
                    }
                    else
                    {
                        CreateVirtualPnModule(virtualIDeviceSNMP, virtualModulePositionNumber, virtualModuleAddressMappingNumber);
                    }
                }
            }

            return virtualModulePositionNumber;
        }

        /// <summary>
        /// Returns the virtual submodule
        /// </summary>
        /// <param name="forLocalSlave">Whether to get the virtual submodule for local slave or for SNMP</param>
        /// <param name="virtualModulePositionNumber">The virtual module position number - should be != -1 or virtualSubmodulePosNum</param>
        /// <param name="virtualSubmodulePositionNumber">The virtual submodule position number - should be != -1 or virtualModulePosNum</param>
        /// <returns>The virtual submodule</returns>
        public IConfigBase GetVirtualSubmodule(bool forLocalSlave, int virtualModulePositionNumber, int virtualSubmodulePositionNumber)
        {
            // The device chosen by forLocalSlave is looked up first. A null result ends both
            // lookup paths with null.
            IConfigObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(AcfManager.ConfigObject, forLocalSlave);
            bool slOneModule = false;
            int virtualSubmoduleNumber = -1;
            // When exactly one number is -1, the other one alone identifies the submodule.
            // Example: (-1, 7) selects single number 7, and (4, -1) selects 4.
            if (virtualModulePositionNumber == -1)
            {
                slOneModule = true;
                virtualSubmoduleNumber = virtualSubmodulePositionNumber;

            }
            // This test runs second, so when both numbers are -1 the single-number path is still
            // taken and looks up -1.
            if (virtualSubmodulePositionNumber == -1)
            {
                slOneModule = true;
                virtualSubmoduleNumber = virtualModulePositionNumber;
            }
            if (slOneModule)
            {
                // The use-subslot flag is read from this object's own configuration, whichever
                // device forLocalSlave selects.
                bool useSubslot = PnAttributeUtility.GetIDeviceUseSubslot(AcfManager.ConfigObject);
                if (virtualIDevice != null)
                {
                    return VirtualObjectsUtility.GetVirtualSubmodule(virtualIDevice, virtualSubmoduleNumber, false, useSubslot);
                }
                return null;
            }

            if (virtualIDevice != null)
            {
                // With both numbers set, for example (4, 7), the submodule is found as submodule 7
                // of virtual module 4.
                return PnNavigationUtility.GetVirtualSubmodule(virtualIDevice, virtualModulePositionNumber, virtualSubmodulePositionNumber, false);
            }
            return null;
        }

        /// <summary>
        /// Returns the virtual module
        /// </summary>
        /// <param name="forLocalSlave">Whether to get the virtual submodule for local slave or for SNMP</param>
        /// <param name="virtualModulePositionNumber">The virtual module position number</param>
        /// <returns>The virtual module</returns>
        public IConfigBase GetVirtualModule(bool forLocalSlave, int virtualModulePositionNumber)
        {
            // The ?. operator passes null on instead of throwing when no manager is attached yet.
            // Any null result from navigation makes this method return null.
            IConfigObject virtualIDevice = NavigationUtilities.GetVirtualIDevice(AcfManager?.ConfigObject, forLocalSlave);
            if (virtualIDevice != null)
            {
                return PnNavigationUtility.GetVirtualModule(virtualIDevice, virtualModulePositionNumber, false);
            }

            return null;
        }

        #endregion

        #region Methods Acf

        /// <summary>
        /// Overrides InitAcf of the base
        /// </summary>
        /// <param name="mgr">the acfMgr</param>
        public override void InitAcf(IAcfManager mgr)
        {
            // The argument is checked before base.InitAcf, so a null manager fails here and not
            // partway through initialisation.
            if (mgr == null)
                throw new ArgumentNullException("mgr");

            base.InitAcf(mgr);
            // Runs after base initialisation and before the attributes are added. PrepareRemove
            // tears things down in the opposite order.
            InitActions();

            //RefreshPVC-Flag is always different when a new PVC is created -> thus RefreshPVC-Flag is a volatile attribute
            mgr.ConfigObject.AttributeAccess.AddAnyAttribute<bool>("RefreshPVC", null, false, false, "Siemens.Simatic.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
            // These attributes are added with the same attribute set name as the last argument.
            // The transfer-area name starts as "Transfer Area".
            mgr.ConfigObject.AttributeAccess.AddAnyAttribute<string>("AMLastAddedTransferArea", null, "Transfer Area", false, "Siemens.Simatic.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");
            mgr.ConfigObject.AttributeAccess.AddArrayAttribute<int>("AMLastRemovedTransferAreaIndexes", null, false, "Siemens.Simatic.HwConfiguration.Basics.Basics.SecondaryDataAttributeSet");

            // Registered under a name that PrepareRemove unregisters explicitly. The two strings
            // must stay identical, or removing the component leaves a handler registered.
            mgr.ConfigObject.BaseActions.RegisterMethod("CreateTransferAreaMappingRule", MethodCreateTransferAreaMappingRule);
        }

        public override void PrepareRemove()
        {
            //when the acf is removed, we need to unregister only our own methods: if we call UnregisterAllMethods we will interfere with PNDevInterface
            AcfManager.ConfigObject.BaseActions.UnregisterMethod("CreateTransferAreaMappingRule");
            // The order here mirrors InitAcf in reverse: our method is unregistered first, then
            // base cleanup runs, then CloseActions.
            base.PrepareRemove();
            CloseActions();
        }

        /// <summary>
        /// When there is no IO-System at the interface, the existing virtual I-Device is deleted.
        /// </summary>
        /// <param name="methodData">Data structure holding information about called method</param>
        protected virtual void MethodPrepareCheckConsistency(IMethodData methodData)
        {
            if (methodData == null)
                throw new ArgumentNullException("methodData");

            IConfigBase doCheck = methodData.ConfigObject;

            // Passing false selects the device that the other members call virtualIDeviceSNMP. The
            // device found with true is not deleted here.
            IConfigObject iDevInterface = NavigationUtilities.GetVirtualIDevice(doCheck, false);
            IConfigObject ioSystem = NavigationUtilities.GetIOSystemFromIODeviceInterfaceSubmodule(doCheck.ConfigObject);
            // Deletion happens only when both conditions hold: no IO system is found from this
            // interface submodule, and a virtual I-Device exists to remove.
            if (ioSystem == null)
            {
                if (iDevInterface != null)
                {
                    DeleteVirtualIDevice(iDevInterface);
                }
            }

        }

        protected virtual void MethodCheckConsistency(IMethodData methodData)
        {
            // Method data that is not check data is ignored, so this handler does nothing for
            // other calls.
            ICheckConsistencyMethodData ccmd = methodData as ICheckConsistencyMethodData;
            if (ccmd == null) { return; }

            // Records this config object in the shared CacheData before any check runs.
            ccmd.CacheData[ccmd.ConfigObject] = 1;

            // 1) Check the virtual submodule system
            this.CheckConsistencyAddressMapping(ccmd);
            IConfigBase device = methodData.ConfigObject;

            // 2) Check for available transfer-areas
            PnIoOperatingMode mode = AttributeUtilities.GetOperatingMode(device);

            // Steps 2 to 8 run only when the interface works as an IO controller or an IO device.
            // Other modes go straight to the shared checks and the forwarding.
            if (mode == PnIoOperatingMode.IoController || mode == PnIoOperatingMode.IoDevice)
            {
                if (mode == PnIoOperatingMode.IoDevice)
                {
                    AttributeAccessCode accessCode = new AttributeAccessCode();
                    // The error needs four things to be true together. First, decentral PDEV
                    // parametrization is above 0. Second, the controller has at least one IO
                    // device. Third, the container is a CPU or a similar type. Fourth,
                    // PnAllowRTinPDEVMode is false. Example: a value of 1, two IO devices, a CPU
                    // and no RT permission logs the error.
                    if (device.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", accessCode, 0u) > 0u
                        && NavigationUtilities.GetIoDevicesOfIoController(NavigationUtilities.GetIOController(device.CoreObject)).Count > 0)
                    {
                        if (DeviceItemType.IsCpu(NavigationUtilities.GetContainer(device)) || CheckOtherTypeWhichIsSimilarToCpu(device))
                        {
                            if (!device.AttributeAccess.GetAnyAttribute<bool>("PnAllowRTinPDEVMode", accessCode.GetNew(), false))
                            {
                                ccmd.Log(device, "PnFunctionsInterfaceSubmodulesFeedback", "CC_CONTROLLER_WITH_IODEVICES_PARAMETRIZATION_INHERITANCE",
                                    new MessageCellParameters(device.HwcnBasicsFacade.CreateLocationNavigator(device, null, null), new object[] { Utility.GetNameWithContainer(device) }),
                                    "PnPdevParametrizationDecentral");
                                // Marks this device's result as Error; the checks that follow
                                // still run.
                                ccmd.SetReturnCode(device, ActionReturnCode.Error);
                            }
                        }
                    }

                    CheckConsistencyIDeviceCentralPdevSynchronizationRole(ccmd);
                    // Only for IOD central PDev-Synchronization the Check "available transfer-areas"
                    bool pnIDeviceAllowedWithoutTAs = device.AttributeAccess.GetAnyAttribute<bool>("PnIDeviceAllowedWithoutTAs", new AttributeAccessCode(), false);
                    // The transfer-area check is skipped only when the interface explicitly allows
                    // an I-Device without transfer areas.
                    if (!pnIDeviceAllowedWithoutTAs)
                    {
                        CheckConsistencyAvailableTransferArea(ccmd);
                    }
                }

                // 3) Check consistency of port interconnection 
                CheckConsistencyUtility.CheckConsistency_ALL_PORTS_DEACTIVATED(ccmd, "PnFunctionsInterfaceSubmodulesFeedback");

                // 4)
                FastStartupUtility.CheckConsistencyFastStartup(ccmd, "PnFunctionsInterfaceSubmodulesFeedback");

                // 5) device exchange not possible without MMC
                CheckConsistencyUtility.ConsistencyCheck_DeviceExchangeWithoutMMC(ccmd, "PnFunctionsInterfaceSubmodulesFeedback");

                // 6) tool changer decentral not in combination with I-device
                ToolChangerUtility.ConsistencyCheck_ToolChangerDecentral(ccmd, "PnFunctionsInterfaceSubmodulesFeedback");

                // 7) the migration-process is only useful for I-device
                this.ConsistencyCheck_NewSlotModel(ccmd);

                // 8) New model for SharedIDevice
                this.ConsistencyCheck_SharedIDevice(ccmd);
            }

            // 9) Perform basic consistency checks for shared IOSystem
            var sharedIDeviceConsistencyChecks = new SharedIDeviceConsistencyChecks(ccmd, null);
            // Shared-IOSystem checks run in every operating mode, but only when IsRequired is set.
            // The outside-of-project result is computed once and passed to both checks.
            if (sharedIDeviceConsistencyChecks.IsRequired)
            {
                bool hasOutsideOfProjectSub = sharedIDeviceConsistencyChecks.HasOutsideOfProjectSubmodule();
                sharedIDeviceConsistencyChecks.CheckPnIoNumberOfArVsOutsideModules(hasOutsideOfProjectSub);
                sharedIDeviceConsistencyChecks.CheckControllerNotSupportShared(hasOutsideOfProjectSub);
            }

            // 10) Propagate CheckConsistency and fastModeIDevice to it's virtual IDevice:
            this.ForwardConsistencyCheck(methodData);
            // Propagation with false always happens. Propagation with true waits until the
            // forwarder test below has passed.
            this.PropagateConsistencyCheckToVirtualDevice(methodData, device, false);

            //finally, return if not the central check forwarder station:
            ICoreObject stationOfCheckForwarder = NavigationUtilities.GetDevice(methodData.ConfigObject.CoreObject);

            // The station that the check is being run from. It may be absent, in which case the
            // station comparison below is skipped.
            var forwarderStationIdArg = (ObjectId?)methodData.Arguments["CentralCheckForwarderStationId"];
            // Returns early if this device's operational mode has the outside-forwarder flag set.
            // It also returns early if a forwarder station id was given and this device's station
            // has a different id. Only the forwarder station, or any station when no id is given,
            // goes on.
            if ((device.OperationalMode & OperationalModes.CheckConsiForwarderOutside) != 0 
                || (forwarderStationIdArg != null && stationOfCheckForwarder != null && stationOfCheckForwarder.Id != forwarderStationIdArg.Value))
                return;

            // The default is true, so the local virtual device also gets the check unless the
            // attribute explicitly says it is not mandatory.
            if (AcfManager.ConfigObject.AttributeAccess.GetAnyAttribute<bool>("LocalVirtualDeviceMandatory", new AttributeAccessCode(), true))
            {
                this.PropagateConsistencyCheckToVirtualDevice(methodData, device, true);
            }
        }
        #endregion Methods

        #region Private/Helper methods



        /// <summary>
        /// Check for ExecProp or FastModeIDevice and forward to IOD.
        /// If there are mixed settings, the settings of the I-Device win.
        /// Only if the I-Device is not in faulty settings it can forward to all IODs in the same IO-Controller.
        /// </summary>
        /// <param name="methodData">Data structure holding information about called method</param>
        private void ForwardConsistencyCheck(IMethodData methodData)
        {
            // Tests the same outside-forwarder flag as the check method, but on this component's
            // own config object; when the flag is set, nothing is forwarded.
            if (((UInt32)AcfManager.ConfigObject.OperationalMode & (UInt32)(OperationalModes.CheckConsiForwarderOutside)) == (UInt32)(OperationalModes.CheckConsiForwarderOutside) )
                return;

            IConfigBase iDevice = methodData.ConfigObject;

            List<IConfigObject> ioDevices = NavigationUtilities.GetIODevices(iDevice);
            if (ioDevices != null)
            {
                //The IO-Devices on which the ID needs to call CC as well. If their is no IO-Device cross project,
                //computescope is empty. Thus the IO-Device need to check, if they have the scope in his IO-Controllers
                //and than forward with the help of the iDevice, because the iDevice have direct access to IO-Devices.
                ICheckConsistencyMethodData ccMd = methodData as ICheckConsistencyMethodData;
                // The compile scope is a core object. The "as" cast gives null when the argument
                // holds anything else.
                var computeScope = ccMd.Arguments["CompileScope"] as ICoreObject;

                foreach (IConfigObject ioDev in ioDevices)
                {

                    // Forwards to an IO device in two cases: when the compile scope is this
                    // I-Device's own station, or when the IO device is connected to the scope. In
                    // the first case every IO device receives the check.
                    if (computeScope == NavigationUtilities.GetDevice(iDevice.CoreObject) || 
                        IntegratedSharedIAndIoDeviceService.IsConnectedTo(ioDev.ConfigObject.CoreObject, computeScope))
                    {
                        // Only IO devices whose return code could be initialised are called; the
                        // others are skipped without changing the I-Device's result.
                        if (ccMd.InitializeReturnCode(ioDev.ConfigObject))
                        {
                            // The same method data object is reused, so each IO device's handler
                            // sees the same arguments and the same CacheData as this check.
                            ioDev.BaseActions.CallMethod(methodData);
                            // The I-Device's return code takes each IO device's result;
                            // SetReturnCode keeps the worst, so an earlier error is not lost.
                            ccMd.SetReturnCode(iDevice, ccMd.GetReturnCode(ioDev.ConfigObject));
                        }
                    }
                }
            }
        }


        #endregion
    }
}

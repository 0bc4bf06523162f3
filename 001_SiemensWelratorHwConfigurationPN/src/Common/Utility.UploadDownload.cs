/*
 * Builds and consumes parameter data records for a network interface submodule, its ports and its
 * modules. The upload helpers read attributes and related domain objects, such as the sync domain
 * and the MRP interconnection domain. They then either return serialized blocks from SdbUtility or
 * CompileUtility, or assemble structs such as PDSyncDataStruct and ParameterDatasetStruct. When a
 * feature is not configured they return an empty array or null, and which one depends on the
 * method. The download direction receives a dictionary of record number to bytes and dispatches
 * each entry through SetDataRecordsConf and then UploadOneDataset to generic methods, which are
 * invoked by name with named arguments through CallMethod. Small predicates decide fast startup,
 * time sync over PTCP and reporting system support.
 */
using System.Collections;
using System.Collections.Generic;
using System.Reflection;
using System.Runtime.CompilerServices;

// Automation:
using Siemens.Automation.ObjectFrame;

// PN:
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Structs;

using HWCNBasicsActions = Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;

using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using PnIrtSyncRole = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIrtSyncRole;
using PnIoOperatingMode = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.PnIoOperatingMode;


namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    public static partial class Utility
    {
        #region "Upload utility functions (PLUS)"

        // This is used on both IODevice and IOController side
        internal static byte[] GetPDIRDataPlus(IConfigBase interfaceSubmodule, IPnDeviceSdbStrategyBase sdbStrategy, IList<object> modules)
        {
            // The result is an empty array, not null, unless a strategy exists and its IRT mode
            // equals 2, so callers that test for null will not catch this case.
            if (sdbStrategy == null || sdbStrategy.GetIrtMode() != 2)
            {
                return new byte[0];
            }
            // The slot comes from the first module or from the head-module container;
            // GetSlotNumber has its own fallbacks, which end in 0.
            var slotNumber = GetSlotNumber(interfaceSubmodule, modules);
            var access = new AttributeAccessCode();
            // The subslot defaults to 0 when PnSubslotNumber cannot be read, and the access status
            // is not checked here.
            int subslotNumber = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", access.GetNew(), 0);
            return sdbStrategy.GetPDIRData(slotNumber, subslotNumber);
        }
        /// <summary>
        /// Resolves the slot in a fixed order of preference. A virtual first module gives its
        /// FixedPositionNumber. Otherwise a non-shared head module gives the container's
        /// CpuRtSlotNumber, or failing that its position number. A shared head module gives the
        /// position of the first unshared module. Every path that finds nothing yields 0, including
        /// an empty module list and a null container.
        /// </summary>
        internal static int GetSlotNumber(IConfigBase deviceItfSubmodule, IList<object> modules)
        {
            // The container is fetched before the module check but is used only when the first
            // module is not virtual.
            var container = NavigationUtilities.GetContainer(deviceItfSubmodule);
            int slotNumber = 0;
            if (modules.Count > 0)
            {
                var firstModule = (IConfigObject)modules[0];
                // A virtual first module returns at once and skips the shared-device check
                // entirely.
                if (DeviceItemType.IsVirtual(firstModule))
                {
                    var access = new AttributeAccessCode();
                    return firstModule.AttributeAccess.GetAnyAttribute<int>("FixedPositionNumber", access, 0);
                }
                if (container != null)
                {
                    if (!SharedDeviceUtility.IsHeadModuleShared(container.ConfigObject.CoreObject))
                    {
                        var access = new AttributeAccessCode();
                        // access.IsOkay separates a real slot number from the 0 default, since 0
                        // alone could also mean a failed read.
                        slotNumber = container.AttributeAccess.GetAnyAttribute<int>(AttributeNames.CpuRtSlotNumber, access, 0);
                        if (access.IsOkay)
                            return slotNumber;

                        return AttributeUtilities.GetPositionNumber(container.ConfigObject.CoreObject);
                    }
                    else
                    {
                        // On a shared head module the container's own slot is ignored and the
                        // first unshared module in the list decides the slot; if there is none,
                        // control falls through to 0.
                        var scope = SharedDeviceUtility.GetFirstNotSharedModule(modules);
                        if (scope != null)
                            return AttributeUtilities.GetPositionNumber(scope);
                    }
                }
            }
            return 0;
        }

        /// <summary>
        /// Only incoming interfaces with RT sync produce a record; both "not synced" and "no sync
        /// domain" yield an empty array.
        /// </summary>
        internal static byte[] GetPdSyncDataPlus(IConfigBase interfaceSubmodule)
        {
            if (!SdbUtility.IsRTSync(interfaceSubmodule, PnInterfaceType.PnIncomingInterface))
                return new byte[0];

            var syncDomain = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)interfaceSubmodule);

            if (syncDomain != null)
                return GetPdSyncData(syncDomain, PnInterfaceType.PnIncomingInterface, interfaceSubmodule);

            return new byte[0];
        }

        /// <summary>
        /// Fills a PDSyncDataStruct from the sync domain's AcfSyncDomain extension and from the
        /// sync role of the IO controller or IO device behind the interface, then serializes it. It
        /// returns an empty array for a null domain, a missing extension or a missing IO-system
        /// member.
        /// </summary>
        internal static byte[] GetPdSyncData(IConfigBase syncDomain, PnInterfaceType interfaceType, IConfigBase interfaceSubmodule)
        {
            if (syncDomain == null)
                return new byte[0];

            // The extension is looked up by name, so a missing or differently typed one makes the
            // "as" cast yield null and the method returns empty.
            var acfSyncDomain = ((IConfigObject)syncDomain.ConfigObject).AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
            if (acfSyncDomain == null)
                return new byte[0];

            PDSyncDataStruct pdSyncData = new PDSyncDataStruct();
            // The PTCP subdomain ID is the sync domain's UUID, and the interval, PLL window and
            // factor fields are copied unchanged from the extension.
            pdSyncData.PTCPSubdomainID = acfSyncDomain.GetSyncDomainUuid();
            pdSyncData.ReservedIntervalBegin = acfSyncDomain.ReservedIntervalBegin;
            pdSyncData.ReservedIntervalEnd = acfSyncDomain.ReservedIntervalEnd;
            pdSyncData.PLLWindow = acfSyncDomain.PllWindow;
            pdSyncData.SyncSendFactor = acfSyncDomain.SyncSendFactor;
            pdSyncData.SendClockFactor = acfSyncDomain.SendClockFactor;
            pdSyncData.PTCPTimeoutFactor = acfSyncDomain.PtcpTimeoutFactor;

            // Outgoing interfaces take their role from the IO controller, and every other
            // interface type takes it from the IO device.
            ICoreObject ioSystemMember = interfaceType == PnInterfaceType.PnOutgoingInterface
                ? NavigationUtilities.GetIOController(interfaceSubmodule.CoreObject)
                : NavigationUtilities.GetIODevice(interfaceSubmodule.CoreObject, null);
            if (ioSystemMember == null)
                return new byte[0];

            // A role matching no case leaves startup time, SyncID, SyncRole, priority 1 and the
            // takeover factor at their struct defaults, while priority 2 and the domain name below
            // are still filled.
            switch (PnAttributeUtility.GetAdjustedSyncRole(ioSystemMember))
            {
                case PnIrtSyncRole.PrimarySyncMaster:
                case PnIrtSyncRole.SyncMaster:
                    // A sync master waits the redundant startup time only when the domain has a
                    // secondary master, and starts at 0 without one. Masters carry SyncRole 2 and
                    // priority 1 of 1, the secondary master priority 1 of 2, and slaves SyncRole 1
                    // with priority 0.
                    pdSyncData.PTCPMasterStartupTime = acfSyncDomain.SecondarySyncMaster != null ? m_MasterStartupTimeRedundant : 0;
                    pdSyncData.SyncID = 0;
                    pdSyncData.SyncRole = 2;
                    pdSyncData.PTCPMasterPriority1 = 1;
                    pdSyncData.PTCPTakeoverTimeoutFactor = 3;
                    break;
                case PnIrtSyncRole.SyncSlave:
                    pdSyncData.PTCPMasterStartupTime = 0;
                    pdSyncData.SyncID = 0;
                    pdSyncData.SyncRole = 1;
                    pdSyncData.PTCPMasterPriority1 = 0;
                    pdSyncData.PTCPTakeoverTimeoutFactor = 2;
                    break;
                case PnIrtSyncRole.SecondarySyncMaster:
                    pdSyncData.PTCPMasterStartupTime = m_MasterStartupTimeRedundant;
                    pdSyncData.SyncID = 0;
                    pdSyncData.SyncRole = 2;
                    pdSyncData.PTCPMasterPriority1 = 2;
                    pdSyncData.PTCPTakeoverTimeoutFactor = 3;
                    break;
            }
            // Priority 2 comes from a shared field for every role, including roles that matched no
            // case.
            pdSyncData.PTCPMasterPriority2 = m_MasterPriority2;

            string encodedName;
            // The domain name passes through the station-name encoder, and the length field is
            // taken from the encoded string, so it can differ from the raw name's length.
            PnNameOfStationConverter.EncodePnNameOfStation(AttributeUtilities.GetName(syncDomain), null, null, out encodedName, false);
            pdSyncData.SyncDomainNameLength = encodedName.Length;
            pdSyncData.SyncDomainName = encodedName;
            return pdSyncData.ToByteArray;
        }

        /// <summary>
        /// Produces the port's MRP adjust record only when the interface supports MRP and either
        /// has a nonzero MRP role or has multiple MRP instances active; otherwise it returns null.
        /// </summary>
        internal static byte[] GetPDPortMrpDataAdjustPlus(IConfigBase interfaceSubmodule, IConfigBase port)
        {
            if (!((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpSupported, new AttributeAccessCode(), false))
                return null;

            if ((((IConfigObject)interfaceSubmodule).AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnMrpRole, new AttributeAccessCode(), 0) == 0)
                 && (MultipleMrp.MultipleMrpUtilities.AreMultipleInstancesActive(interfaceSubmodule, 0) == false))
                return null;

            // update is only an out argument that the call requires, and its value is discarded.
            bool update = false;
            return SdbUtility.GetPDPortMrpDataAdjust(port, out update);
        }

        /// <summary>
        /// Four gates must all pass, and each failure returns null: interconnection diagnosis is
        /// enabled, the port supports interconnection, the selected interconnection role is
        /// nonzero, and the port belongs to an MRP interconnection domain.
        /// </summary>
        internal static byte[] GetPDPortMrpIcDataCheckPlus(IConfigBase portSubmodule)
        {
            if (!((IConfigObject)portSubmodule).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnMrpInterconnDiagnosis, new AttributeAccessCode(), false))
                return null;

            if (!((IConfigObject)portSubmodule).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnPortMrpInterconnSupported, new AttributeAccessCode(), false))
                return null;

            if (((IConfigObject)portSubmodule).AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnMrpInterconnSelectedRole, new AttributeAccessCode(), 0) == 0)
                return null;

            if (NavigationUtilities.GetMRPIDomainOfPort((IConfigObject)portSubmodule) == null)
                return null;

            bool update = false;
            return SdbUtility.GetPDPortMrpIcDataCheck(portSubmodule, out update);
        }

        /// <summary>
        /// Uses the same gates as the check record except the diagnosis flag, so an adjust record
        /// can exist where no check record is produced.
        /// </summary>
        internal static byte[] GetPDPortMrpIcDataAdjustPlus(IConfigBase portSubmodule)
        {
            if (!((IConfigObject)portSubmodule).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnPortMrpInterconnSupported, new AttributeAccessCode(), false))
                return null;

            if (((IConfigObject)portSubmodule).AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnMrpInterconnSelectedRole, new AttributeAccessCode(), 0) == 0)
                return null;

            if (NavigationUtilities.GetMRPIDomainOfPort((IConfigObject)portSubmodule) == null)
                return null;

            bool update = false;
            return SdbUtility.GetPDPortMrpIcDataAdjust(portSubmodule, out update);
        }

        /// <summary>
        /// Returns null when SdbUtility decides no adjust record is needed; otherwise the TLV
        /// builder is called with true as its third argument.
        /// </summary>
        internal static byte[] GetPortDataAdjustPlus(IConfigObject port, PnInterfaceType interfaceType)
        {
            if (!SdbUtility.IsPDPortDataAdjustToGenerate(port))
                return null;

            return CompileUtility.GetTLVSubBlockForPortDataAdjust(port, interfaceType, true);
        }

        /// <summary>
        /// Check records are produced only for PDEV interfaces.
        /// </summary>
        internal static byte[] GetPortDataCheckPlus(IConfigObject port, IConfigBase interfaceSubmodule, PnInterfaceType interfaceType)
        {
            if (!IsPdevInterface(interfaceSubmodule))
                return null;

            // The same portData instance goes first to the generation test and then to the
            // builder, so keep that instance shared and that order.
            SdbUtility.PDPortData portData = new SdbUtility.PDPortData();

            if (!SdbUtility.IsPDPortDataCheckToGenerate(port, interfaceType, portData))
                return null;

            return CompileUtility.GetTLVSubBlockForPortDataCheck(port, interfaceType, true, portData);
        }

       
        /// <summary>
        /// Returns dataset 32816, the number that UploadOneDataset routes to isochronous mode data,
        /// or null. A block is built only when the interface is isochronous, the module has clock
        /// sync mode on, and isochronous records are not marked unsupported. A module item must
        /// also have no submodules, while a submodule item qualifies directly, and items of any
        /// other type yield null.
        /// </summary>
        private static ParameterDatasetStruct GetIsochronBlock(IConfigBase module, IConfigBase interfaceSubModule)
        {
            ParameterDatasetStruct paraDS = null;
            var access = new AttributeAccessCode();
            bool throwIsochronBlock = false;
            if (module != null && interfaceSubModule != null)
            {
                bool isIsochron = interfaceSubModule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsochron, access.GetNew(), false);
                // isoDataModel stays InterfaceProcessing unless the interface is isochronous; in
                // that case the attribute, which defaults to InterfaceProcessing, is cast to the
                // enum.
                PnIsoDataModel isoDataModel = PnIsoDataModel.InterfaceProcessing;
                if (isIsochron)
                    isoDataModel = (PnIsoDataModel)interfaceSubModule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnIsoDataModel, access.GetNew(), (uint)PnIsoDataModel.InterfaceProcessing);

                if (DeviceItemType.Get((IConfigObject)module).Module)
                {
                    //No submodules:
                    if (PnNavigationUtility.GetSubmodules(module, false).Count == 0 && (isIsochron &&
                        ((IConfigObject)module).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.ClockSyncMode, access.GetNew(), false) &&
                        !((IConfigObject)module).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsoRecordNotSupported, access.GetNew(), false)))
                    {
                        throwIsochronBlock = true;                       
                    }
                }

                else
                {
                    //Only submodules:
                    if (DeviceItemType.Get((IConfigObject)module).Submodule)
                    if (isIsochron && ((IConfigObject)module).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.ClockSyncMode, access.GetNew(), false) &&
                        !((IConfigObject)module).AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIsoRecordNotSupported, access.GetNew(), false))
                    {
                        throwIsochronBlock = true;                       
                    }
                }
                    if (throwIsochronBlock)
                    {
                        bool update;
                        var block = SdbUtility.GetIsochronousModeData(interfaceSubModule, module, out update, isoDataModel);

                        // The dataset is created only when SdbUtility reports update and returns a
                        // non-null block; in every other case the method still returns null.
                        if (update && block != null)
                        {
                            paraDS = new ParameterDatasetStruct();
                            paraDS.ParaDSNumber = 32816;
                            paraDS.AddParaBlock(block);
                        }
                    }               
            }
            return paraDS;
        }

        /// <summary>
        /// Asks the interface submodule for its fast startup hello block through the generic
        /// GetFSHelloBlock method, wraps it in a PDFSUDataAdjustStruct and puts that into dataset
        /// 32912, which UploadOneDataset treats as the FSU hello block.
        /// </summary>
        internal static ParameterDatasetStruct GetPDFSUDataAdjust(IConfigBase interfaceSubmodule)
        {
            ParameterDatasetStruct paraDS = new ParameterDatasetStruct() { ParaDSNumber = 32912 };
            PDFSUDataAdjustStruct dataAdjust = new PDFSUDataAdjustStruct();
            IMethodData method = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "GetFSHelloBlock";
            interfaceSubmodule.BaseActions.CallMethod(method);

            // A false return value becomes a PNFunctionsException, so callers must expect this
            // method to throw rather than return null.
            if (!(bool)method.ReturnValue)
                throw new PNFunctionsException("GenericMethod: GetFSHelloBlockfailed.");

            // The "as" cast yields null when the argument is missing or is not a byte array, and
            // that null goes to AddSubblock unchecked.
            byte[] fsHelloBlock = method.Arguments["FSHelloBlock"] as byte[];
            dataAdjust.AddSubblock(fsHelloBlock);
            paraDS.AddParaBlock(dataAdjust.ToByteArray);
            return paraDS;
        }
        #endregion

        #region "Download utility functions (PLUS)"

        /// <summary>
        /// Writes downloaded data records back into the configuration. Each record is dispatched by
        /// its number: a few numbers are handled here, and every other number goes to
        /// UploadOneDataset. A dataRecords object that is not a Dictionary&lt;uint, byte[]&gt; is
        /// ignored without error.
        /// </summary>
        internal static void SetDataRecordsConf(object dataRecords, IConfigBase interfaceSubmodule, IConfigObject module)
        {
            Dictionary<uint, byte[]> dict = dataRecords as Dictionary<uint, byte[]>;
            if (dict != null)
            {
                IMethodData method;
                // The flag returned by the MRP adjust handler is passed to the MRP check handler.
                // It only has an effect if record 32850 is enumerated before 32849; otherwise the
                // check handler receives false.
                var mrpInterconnDataCheckFound = false;
                foreach (var dataset in dict)
                {
                    switch (dataset.Key)
                    {
                        case 32812: // PDIRData
                            // The generic method is created and invoked on the interface
                            // submodule, not on the module.
                            method = ((IConfigObject)interfaceSubmodule).ConfigObject.HwcnBasicsFacade.CreateMethodData();
                            method.Name = "SetPDIRData";
                            method.Arguments["DataRecordBlock"] = dataset.Value;
                            ((IConfigObject)interfaceSubmodule).BaseActions.CallMethod(method);
                            break;

                        case 32813: // PDSyncData
                            method = ((IConfigObject)interfaceSubmodule).ConfigObject.HwcnBasicsFacade.CreateMethodData();
                            method.Name = "SetPdSyncDataParameters";
                            method.Arguments["PdSyncDataStructEntry"] = dataset.Value;
                            method.Arguments["InterfaceType"] = PnInterfaceType.PnIncomingInterface;
                            ((IConfigObject)interfaceSubmodule).BaseActions.CallMethod(method);
                            break;

                        case 32850: // PDInterfaceMrpDataAdjust
                            mrpInterconnDataCheckFound = SetDataRecordConfForPDInterfaceMrpDataAdjust(interfaceSubmodule, module, dataset);
                            break;

                        case 32849: // PDInterfaceMrpDataCheck
                            SetDataRecordConfForPDInterfaceMrpDataCheck(interfaceSubmodule, module, mrpInterconnDataCheckFound, dataset);
                            break;

                         // SNMP adjust records go to a dedicated uploader that takes the
                         // interface's core object, instead of going through a generic method.
                         case 33280: // SNMP adjust
                            var builder = new Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SecurityClass.Interpreter.CimSnmpAdjustRecordUploader();
                            builder.Upload(interfaceSubmodule.CoreObject, dataset.Value);
                            break;
                        default:
                            // Records 32812, 32813, 32849 and 32850 are handled above, so their
                            // cases in UploadOneDataset are never reached from this loop.
                            UploadOneDataset(dataset.Key, dataset.Value, interfaceSubmodule, module);
                            break;
                    }
                }
            }

        }

        /// <summary>
        /// Fast startup counts as active only when all of these hold: the interface reports both
        /// FSU priority and DCP hello support, it is assigned to the PLC for the given scope, both
        /// attribute reads succeed, and the operating mode is not local operation.
        /// </summary>
        private static bool DoIsFastStartupActivated(IConfigBase interfaceSubmodule, ICoreObject scope = null)
        {
            var access = new AttributeAccessCode();
            // The non-short-circuit & runs both attribute reads, so the shared access code's
            // status covers both of them.
            bool fastStartupSupported =
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoDeviceFSUPriority, access, false) &
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoDCPHelloSupported, access, false);
            // Assignment to the PLC is checked only when a scope is given; a null scope counts as
            // assigned.
            bool isAssignedToPlc = scope == null || IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(interfaceSubmodule.ConfigObject.CoreObject, scope);
            bool result = fastStartupSupported && isAssignedToPlc;
            // just to be on the safe side!
            if (access.IsOkay)
                return (AttributeUtilities.GetOperatingMode(interfaceSubmodule) != PnIoOperatingMode.LocalOperation) && result;
            else
                return false;
        }

        internal static bool IsFastStartupActivated(IConfigBase interfaceSubmodule, ICoreObject scope)
        {
            return DoIsFastStartupActivated(interfaceSubmodule, scope);
        }

        internal static bool IsTimeSyncOverPtcpActivated(IConfigBase interfaceSubmodule)
        {
            // Time sync counts as active only when the role attribute reads successfully and is
            // nonzero; a failed read counts as inactive.
            var access = new AttributeAccessCode();
            int role = interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnTimeSyncOverPtcpRole, access, 0);
            if (access.IsOkay && (role != 0))
                return true;
            return false;
        }

        /// <summary>
        /// checks whether the reporting system for the I Device interface can be enabled
        /// both, the I Device interface and the master/plc must support the function
        /// </summary>
        internal static bool IsSoeSupportedBySystem(IConfigBase interfaceSubmodule, IConfigBase ioControllerInterface)
        {
            var access = new AttributeAccessCode();
            // The controller side is checked first, and a null controller interface returns false
            // without the device interface being read.
            bool enabledForMaster = ioControllerInterface != null && ioControllerInterface.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoReportingSystemSupportedIOC, access, false);
            if (!enabledForMaster)
                return false;

            bool enabledForDevice = interfaceSubmodule != null && interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(AttributeNames.PnIoReportingSystemSupported, access.GetNew(), false);
            if (!enabledForDevice)
                return false;

            return true;
        }
        #endregion

        #region Upload utility functions (non-PLUS)

        /// <summary>
        /// Routes one record by its number to the setter that writes it into the configuration.
        /// Records 32812, 32814 and every unlisted number are ignored without error. All port
        /// records share Upload_SetPortParameterBlocks, and both interface MRP records share one
        /// setter.
        /// </summary>
        internal static void UploadOneDataset(uint dsNumber, byte[] block, IConfigBase interfaceSubmodule, IConfigObject module)
        {
            switch (dsNumber)
            {
                case 32815: // PP_EXPECT_PD_INTERFACE_DATA_CHECK
                    Upload_SetPortParameterBlocks(dsNumber, block, module);
                    break;
                case 32811: // PP_EXPECT_PD_INTERFACE_DATA_ADJUST
                    Upload_SetPortParameterBlocks(dsNumber, block, module);
                    break;
                case 32816: //PP_EXPECT_PD_ISOCHRON_MODE_DATA
                    Upload_SetIsochronousModeData(interfaceSubmodule, block, module);
                    break;
                case 32866: //PP_EXPECT_PD_PORT_MRP_DATA_ADJUST                        
                    Upload_SetPortParameterBlocks(dsNumber, block, module);
                    break;
                case 32865: //PP_EXPECT_PD_PORT_DATA_CHECK                        
                    Upload_SetPortParameterBlocks(dsNumber, block, module);
                    break;
                case 32867://PP_EXPECT_PD_PORT_DATA_ADJUST                    
                    Upload_SetPortParameterBlocks(dsNumber, block, module);
                    break;
                case 32813://PP_EXPECTED_PD_SYNC_DATA
                    // Here sync data is set through the module argument, while SetDataRecordsConf
                    // sets the same record through the interface submodule.
                    Upload_SetExpectedPDSyncData(block, module);
                    break;
                case 32849://PP_EXPECT_PD_INTERFACE_MRP_DATA_CHECK
                    Upload_SetInterfaceMrpParameterBlocks(dsNumber, block, module);
                    break;
                case 32850://PP_EXPECT_PD_INTERFACE_MRP_DATA_ADJUST
                    Upload_SetInterfaceMrpParameterBlocks(dsNumber, block, module);
                    break;
                case 32851://PP_EXPECT_PD_PORT_MRP_DATA
                    Upload_SetPortMrpParameterBlocks(dsNumber, block, module);
                    break;
                case 32912://Fast Startup (FSU) hello block
                    Upload_SetFSHelloBlock(block,interfaceSubmodule);
                    break;
                case 94337://for Pd Master Tailor Data Struct
                    Upload_SetPdMasterTailorDataStructBlock(block, interfaceSubmodule);
                    break;
                case 32814:
                case 32812://PP_EXPECT_PD_IR_DATA 
                default:
                    break;
            }
        }

        private static void Upload_SetPortMrpParameterBlocks(uint dsNumber, byte[] block, IConfigObject port)
        {
            IMethodData method = port.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "SetPortMrpParameterBlocks";
            method.Arguments["SelectedDataset"] = dsNumber;
            method.Arguments["PdPortDataBlockEntry"] = block;
            port.BaseActions.CallMethod(method);
        }

        private static void Upload_SetPortParameterBlocks(uint dsNumber, byte[] block, IConfigObject port)
        {
            // The interface type is always incoming, and the method is invoked on whatever object
            // is passed as module, which this method calls port.
            int interfaceType = (int)PnInterfaceType.PnIncomingInterface;
            IMethodData method = port.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "SetPortParameterBlocks";
            method.Arguments.Add("SelectedDataset", dsNumber);
            method.Arguments.Add("InterfaceType", interfaceType);
            method.Arguments.Add("PdPortDataBlockEntry", block);
            port.BaseActions.CallMethod(method);
        }
      
        private static void Upload_SetIsochronousModeData(IConfigBase interfaceSubmodule, byte[] block, IConfigObject module)
        {
                // Clock sync mode is set on the module before the block is parsed, so if parsing
                // throws, the module keeps clock sync mode set to true.
                module.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.ClockSyncMode, true);

                IsochronModeDataBlockStruct isochronModeDataBlockStruct = new IsochronModeDataBlockStruct(block);
			
				// The interface is marked isochronous, and the TI and TO times parsed from the
				// block are stored on it.
				interfaceSubmodule.AttributeAccess.SetAnyAttribute<bool>(AttributeNames.PnIsochron, true);
				interfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>(AttributeNames.PnIsoTi, isochronModeDataBlockStruct.TI);			   
				interfaceSubmodule.AttributeAccess.SetAnyAttribute<uint>(AttributeNames.PnIsoTo, isochronModeDataBlockStruct.TO);
				
                return;
        }

        private static void Upload_SetInterfaceMrpParameterBlocks(uint dsNumber, byte[] block, IConfigObject ifSubmodule)
        {
            // Records aimed at anything other than an interface submodule are dropped without
            // error.
            if (!DeviceItemType.IsInterfaceSubmodule(ifSubmodule))
                return;
            IMethodData method = ifSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "SetInterfaceMrpParameterBlocks";
            method.Arguments.Add("SelectedDataset", dsNumber);
            method.Arguments.Add("PDInterfaceMrpDataBlockEntry", block);
            ifSubmodule.BaseActions.CallMethod(method);
        }

        private static void Upload_SetExpectedPDSyncData(byte[] block, IConfigObject ifSubmodule)
        {
            // Calls the same generic method as the PDSyncData case in SetDataRecordsConf, with the
            // incoming interface type, but on the module argument.
            IMethodData method = ifSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "SetPdSyncDataParameters";
            method.Arguments.Add("PdSyncDataStructEntry", block);
            method.Arguments["InterfaceType"] = PnInterfaceType.PnIncomingInterface;
            ifSubmodule.BaseActions.CallMethod(method);

        }

        private static void Upload_SetFSHelloBlock(byte[] block, IConfigBase interfaceSubmodule)
        {
            // Counterpart of GetPDFSUDataAdjust; it pushes the record bytes back through the
            // generic SetFSHelloBlock method.
            IMethodData method = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "SetFSHelloBlock";
            method.Arguments["FSHelloBlock"] = block;
            interfaceSubmodule.BaseActions.CallMethod(method);
        }
        private static void Upload_SetPdMasterTailorDataStructBlock(byte[] block, IConfigBase interfaceSubmodule)
        {
            // Null or empty blocks are skipped, so the generic method is never called without
            // data.
            if (block == null || block.Length == 0)
                return;
            IMethodData method = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "SetPdMasterTailorDataStruct";
            // A boolean flag set to true is sent alongside the block argument.
            method.Arguments["PdMasterTailorDataStruct"] = true;
            method.Arguments.Add("PdMasterTailorDataStructBlock", block);
            interfaceSubmodule.BaseActions.CallMethod(method);
        }


        #endregion

        /// <summary>
        /// Reads the attribute only to learn whether the read succeeded; the value is discarded,
        /// and the access status becomes the result.
        /// </summary>
        internal static bool CheckAttributeExistence(IConfigBase configObject, string attributeName)
        {
            var access = new AttributeAccessCode();
            configObject.AttributeAccess.GetGenericAttribute(attributeName, access);
            return access.IsOkay;
        }

        /// <summary>
        /// Returns false only when the port has no interface; an interface outside any sync domain
        /// still returns true and changes no counters.
        /// </summary>
        internal static bool IncreaseSLCCounterByPort(IConfigBase port)
        {
            var ifready = NavigationUtilities.GetInterfaceOfPort(port);
            if (ifready == null)
                return false;

            var syncDomain = NavigationUtilities.GetSyncDomainOfInterface((IConfigObject)ifready);
            if (syncDomain != null)
                AttributeUtilities.IncreaseSLCCountersOfAddressContainersInSyncDomain(syncDomain);
            return true;
        }
    }
}

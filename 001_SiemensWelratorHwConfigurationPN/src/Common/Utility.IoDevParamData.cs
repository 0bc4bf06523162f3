/*
 * Builds the parameter record of a PN IO device as a ParameterDataBlockStruct. GetIoDevParamData
 * asks the sdbStrategy and the helpers below for byte blocks, wraps each one in a
 * ParameterDatasetStruct tagged with its dataset number, and appends the datasets in a fixed
 * order. The helpers build the device properties, the expected-submodule configuration (grouped by
 * slot or by API, depending on the block version), the communication data with a derived UUID, and
 * the IOCR entries; the last two are padded to 16 bytes. GetIoDevParamData calls InitializeArData
 * with the controller interface before any other strategy call. A helper result of null adds no
 * dataset.
 */
using Siemens.Automation.FrameApplication.Implementation;
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.PNFunctions.IDevice.SharedIDevice;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.TypedModelObjects.PNFunctions.PNInterface;
using Siemens.Welrator.HwConfiguration.Services.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities._Interfaces.Services;
using Siemens.Automation.DomainServices.Interfaces;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using Siemens.Automation.Features;
using Siemens.Welrator.HwConfiguration.PNFunctions.SysRed;
using Siemens.Welrator.HwConfiguration.Services.Functions.PNFunctions.IDevice.SharedIDevice;
using Siemens.Automation.ReleaseManagement;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions.MethodDatas;
using Siemens.Welrator.HwConfiguration.Services.Utilities.Common.BusinessLogic.TSN.Constants;
using Siemens.Welrator.HwConfiguration.Basics.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Services.Functions.IDevice;
using Siemens.Welrator.HwConfiguration.Model;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.Common
{
    public static partial class Utility
    {
        /// <summary>The SRP field of a device that supports no system redundancy procedure.</summary>
        private const int UNSPECIFIED_SR_PROTOCOL = 0;

        /// <summary>
        /// Datasets are appended in the order the code runs, and each is added only when its block
        /// is non-null, except the IR info block, which is added whenever the strategy requires it.
        /// For a local iDevice only the device data, the expected-submodule data (with its block
        /// type rewritten) and the optional IO config data are written. stationNumber is used only
        /// when the system-redundancy info dataset is requested.
        /// </summary>
        internal static ParameterDataBlockStruct GetIoDevParamData(IPnDeviceSdbStrategy sdbStrategy, IConfigBase interfaceSubmodule, IConfigBase ioControllerInterface, bool isLocaliDevice, int? stationNumber = null)
        {
            var ioDeviceRecordDatasetBlockStruct = new ParameterDataBlockStruct(false);

            // The strategy is primed with the controller interface before GetModules and the other
            // getters are called on it.
            sdbStrategy.InitializeArData(ioControllerInterface);
            // The same module list feeds both the expected-submodule data and the submodule
            // properties further down.
            var modules = sdbStrategy.GetModules();

            var deviceDatabloc = GetDeviceDataBlockPlus(sdbStrategy, interfaceSubmodule, ioControllerInterface);

            // A null device block means no 0x3060 dataset. The record still goes on to the next
            // blocks.
            if (null != deviceDatabloc)
            {
                var ioDeviceRecordDataset = new ParameterDatasetStruct();
                ioDeviceRecordDataset.ParaDSNumber = (ushort)0x3060;
                ioDeviceRecordDataset.AddParaBlock(deviceDatabloc);
                ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(ioDeviceRecordDataset);
            }

            ExpectedSubmoduleDataStruct expectedsubmodule = GetArConfigurationDataPlus(sdbStrategy, modules);
            if (expectedsubmodule != null)
            {
                var ioPlannedRecordDataset = new ParameterDatasetStruct();
                // For a local iDevice the block type inside the struct and the dataset number are
                // both set to 0x3081. Otherwise the struct keeps the block type it was built with
                // and only the dataset number becomes 0x3101.
                if (isLocaliDevice)
                {
                    expectedsubmodule.BlockType = (ushort)0x3081;
                    ioPlannedRecordDataset.ParaDSNumber = (ushort)0x3081;
                }
                else
                    ioPlannedRecordDataset.ParaDSNumber = (ushort)0x3101;

                // ToByteArray is read after BlockType was changed, so the serialized block carries
                // the rewritten type.
                ioPlannedRecordDataset.AddParaBlock(expectedsubmodule.ToByteArray);
                ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(ioPlannedRecordDataset);
            }

            // The IO config dataset is written only when this attribute is set on the device's
            // interface submodule, for local and non-local devices alike.
            if (interfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.PnIoGenerateIOConfigDataIDevice, new AttributeAccessCode(), false))
            {
                var ioConfigData = GetIOConfigDataPlus(interfaceSubmodule);
                if (null != ioConfigData)
                {
                    var iodeviceconfigRecordDataset = new ParameterDatasetStruct();
                    iodeviceconfigRecordDataset.ParaDSNumber = (ushort)0x3082;
                    iodeviceconfigRecordDataset.AddParaBlock(ioConfigData);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(iodeviceconfigRecordDataset);
                }
            }

            // Everything from here to the end of this block is written only for a device that is
            // not a local iDevice.
            if (!isLocaliDevice)
            {
                var arCommunicationData = GetArCommunicationDataPlus(sdbStrategy, ioControllerInterface, interfaceSubmodule);

                if (null != arCommunicationData)
                {
                    var arTransmissionRecordDataset = new ParameterDatasetStruct();
                    arTransmissionRecordDataset.ParaDSNumber = (ushort)0x3100;
                    arTransmissionRecordDataset.AddParaBlock(arCommunicationData);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(arTransmissionRecordDataset);
                }

                var iocrdata = GetIOCRDataPlus(sdbStrategy, interfaceSubmodule);

                if (iocrdata != null)
                {
                    var iocrRecordDataset = new ParameterDatasetStruct();
                    iocrRecordDataset.ParaDSNumber = (ushort)0x3102;
                    iocrRecordDataset.AddParaBlock(iocrdata);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(iocrRecordDataset);
                }

                // The IO device is found through the IO system of the controller interface, so the
                // adaptation data belongs to this device and controller pairing.
                var localDataadaptation = GetLocalSCFAdaptionDataPlus(interfaceSubmodule, interfaceSubmodule.GetIODevice(ioControllerInterface.GetIOSystemFromIOContollerInterfaceSubmodule().CoreObject));

                if (localDataadaptation != null)
                {
                    var localscfRecordDataset = new ParameterDatasetStruct();
                    localscfRecordDataset.ParaDSNumber = (ushort)0x3104;
                    localscfRecordDataset.AddParaBlock(localDataadaptation);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(localscfRecordDataset);
                }

                var arRecordTable = GetARRecordTablePlus(sdbStrategy);

                if (arRecordTable != null)
                {
                    var arRecordTableDataset = new ParameterDatasetStruct();
                    arRecordTableDataset.ParaDSNumber = (ushort)0x3105;
                    arRecordTableDataset.AddParaBlock(arRecordTable);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(arRecordTableDataset);
                }

                // There is no null check on the IR info block: once the strategy asks for it, the
                // dataset is always added.
                if (sdbStrategy.IsIRInfoBlockRequired())
                {
                    var ofeBlock = SdbUtility.GetIrInfoBlockPlus(interfaceSubmodule, ioControllerInterface);
                    var ofeRecordDataset = new ParameterDatasetStruct();
                    ofeRecordDataset.ParaDSNumber = (ushort)0x3106;
                    ofeRecordDataset.AddParaBlock(ofeBlock);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(ofeRecordDataset);
                }

                // The alarm CR dataset depends on the controller interface's attribute, not the
                // device's.
                if (ioControllerInterface.AttributeAccess.GetAnyAttribute(Attributes.PnIoAsomAlarmCrDataSupported,new AttributeAccessCode(),false))
                {
                    var alarmcrdata = GetAlarmCRData(sdbStrategy);
                    if (alarmcrdata != null)
                    {
                        var alarmcrRecordDataset = new ParameterDatasetStruct();
                        alarmcrRecordDataset.ParaDSNumber = (ushort)0x3107;
                        alarmcrRecordDataset.AddParaBlock(alarmcrdata);
                        ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(alarmcrRecordDataset);
                    }
                }

                // This relies on the enum order of RedundancyLevel: only levels that compare
                // greater than S2 get the system-redundancy info. If the submodule has no
                // system-redundancy ACF, the null-conditional chain gives null and nothing is
                // added.
                if (RedundancyLevelHelper.GetRedundancyLevel(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade) > RedundancyLevel.S2)
                {
                    var isdbStrategyAdvanced = ((interfaceSubmodule.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy)?.GetSRInfoData<ParameterDatasetStruct>(stationNumber));

                    if (isdbStrategyAdvanced != null)
                    {
                        // GetSRInfoData already returns a complete dataset, so it is appended as
                        // it stands and not wrapped in a new ParameterDatasetStruct.
                        ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(isdbStrategyAdvanced);
                    }
                }

                if (sdbStrategy.IsSubmodulePropertiesRequired())
                {
                    SubmodulePropertiesStruct submodulePropertiesStruct = GetSubmodulePropertiesPlus(sdbStrategy, modules);
                    if (submodulePropertiesStruct != null)
                    {
                        var submodulePropertiesRecordDataset = new ParameterDatasetStruct();
                        submodulePropertiesRecordDataset.ParaDSNumber = (ushort)0x3110;
                        submodulePropertiesRecordDataset.AddParaBlock(submodulePropertiesStruct.ToByteArray);
                        ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(submodulePropertiesRecordDataset);
                    }
                }

                // The RS info dataset needs both the reporting system setting on the device and
                // SoE support across device and controller. It is built from a freshly constructed
                // RsInfoData with no values set here.
                var isDiagnosticsSettingsOn = NetworkDebugSettings.IsReportingSystemEnabled(interfaceSubmodule.CoreObject);

                if (isDiagnosticsSettingsOn && IsSoeSupportedBySystem(interfaceSubmodule, ioControllerInterface))
                {
                    var rsInfoData = new RsInfoData();
                    var rsInfoRecordDataset = new ParameterDatasetStruct();
                    rsInfoRecordDataset.ParaDSNumber = (ushort)0x310A;
                    rsInfoRecordDataset.AddParaBlock(rsInfoData.ToByteArray);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(rsInfoRecordDataset);
                }

                // The TSN stream block comes from a named method call that runs through
                // BaseActions. The argument keys are the property names of
                // TsnStreamDataBlockStruct, so renaming those properties changes the keys that are
                // sent.
                var deviceTsnStreamData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
                deviceTsnStreamData.Name = "GetTsnStreamDataBlock";
                deviceTsnStreamData.Arguments.Add(nameof(TsnStreamDataBlockStruct.DeviceInterfaceSubmodule), interfaceSubmodule);
                deviceTsnStreamData.Arguments.Add(nameof(TsnStreamDataBlockStruct.IoControllerInterfaceSubmodule), ioControllerInterface);
                // The dataset is added only when the call reports success and returns a value, and
                // that value is cast directly to byte[].
                if (interfaceSubmodule.BaseActions.CallMethod(deviceTsnStreamData) && deviceTsnStreamData.ReturnValue != null)
                {
                    var streamDatablocBytes = (byte[])deviceTsnStreamData.ReturnValue;
                    var streamDataRecordDataset = new ParameterDatasetStruct();
                    streamDataRecordDataset.ParaDSNumber = (ushort)0x310B;
                    streamDataRecordDataset.AddParaBlock(streamDatablocBytes);
                    ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(streamDataRecordDataset);
                }

                // The algorithm info is written only when the security-class feature is on and its
                // engineering feature is off. If both are on, this dataset is skipped.
                if (!FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3-Engineering") && FeatureSet.Current.IsEnabled("Hwcn-PnFunctions-SecurityClass2-SecurityClass3"))
                {
                    // The algorithm info is read from the object that the interface submodule
                    // links as its container, and nothing is added when there is no such link.
                    var ioSystemInterface = interfaceSubmodule.ConfigObject.GetLinkedObject(DeviceItemData.Container);
                    if (ioSystemInterface != null)
                    {
                        var arAlgorithmInfoData = PnSecurityClassUtility.GetARAlgorithmInfoData(ioSystemInterface);
                        if (arAlgorithmInfoData != null)
                        {
                            var AlgorithmInfoRecordDataset = new ParameterDatasetStruct();
                            AlgorithmInfoRecordDataset.ParaDSNumber = (ushort)0x310C;
                            AlgorithmInfoRecordDataset.AddParaBlock(arAlgorithmInfoData);
                            ioDeviceRecordDatasetBlockStruct.AddParamDSBlock(AlgorithmInfoRecordDataset);
                        }
                    }
                }

            }

            // The result can hold no datasets at all when every block came back null.
            return ioDeviceRecordDatasetBlockStruct;
        }

        /// <summary>
        /// Returns the position number of the object that contains the interface submodule. It
        /// returns 0 when the submodule or its container is null, so 0 cannot be told apart from a
        /// real position 0.
        /// </summary>
        internal static int GetSlotNumber(IConfigBase ifsubmodule)
        {
            int slotnumber = 0;
            if (ifsubmodule != null)
            {
                IConfigBase device = ifsubmodule.GetContainer();
                if (device != null)
                {
                    slotnumber = device.ConfigObject.CoreObject.GetPositionNumber();
                }
            }
            return slotnumber;
        }

        /// <summary>
        /// Fills an IoDevicePropertiesStruct from the strategy and from attributes of the device
        /// and controller, then returns its serialized bytes. Redundancy, CiR support and
        /// startup-mode flags are picked by the branches below.
        /// </summary>
        internal static byte[] GetDeviceDataBlockPlus(IPnDeviceSdbStrategy sdbStrategy, IConfigBase interfaceSubmodule, IConfigBase controllerInterface)
        {
            var deviceData = new IoDevicePropertiesStruct()
            {
                VendorID = sdbStrategy.GetVendorId(),
                DeviceIdentNumber = sdbStrategy.GetDeviceId(),
                InstanceId = sdbStrategy.GetDeviceInstance(),
                MaxRecordSize = (ushort)(sdbStrategy.GetAttributeValue(Attributes.PnIoMaxRecordSupported, 4068)),
                MultipleWriteSupported = sdbStrategy.IsMultipleWriteSupported()
            };

            var ioDevice = interfaceSubmodule.CoreObject.GetParent();
            bool isControllerSupportCir = IsControllerSupportCiR(controllerInterface);
            // The level is None when there is no ACF manager or no system-redundancy ACF, and that
            // case drops into the final else branch.
            var redundancyLevel = (interfaceSubmodule.AcfManager?.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy)?.RedundancyLevel() ?? RedundancyLevel.None;
            var isDeviceSupportCir = false;

            if (ioDevice != null)
            {
                isDeviceSupportCir = ioDevice.GetConfigObject().AttributeAccess.GetAnyAttribute(Attributes.PnIoCIR_Supported, new AttributeAccessCode(), false);
            }
            // S2 takes CiR from the device, turns off SR alarm behaviour and sets SRP. Levels
            // above S2 behave the same, except that SR alarm behaviour follows the PrmBegin/PrmEnd
            // attribute. R1 with a CiR-capable controller is handled separately. For example, R1
            // with a controller that lacks CiR takes the second branch.
            if (redundancyLevel == RedundancyLevel.S2)
            {
                deviceData.SupportCiR = isDeviceSupportCir;
                deviceData.SRAlarmBehavior = false;
                deviceData.SupportSRP = SDB.SupportSRP;
            }
            else if (redundancyLevel > RedundancyLevel.S2 && !(redundancyLevel == RedundancyLevel.R1 && isControllerSupportCir))
            {
                deviceData.SupportCiR = isDeviceSupportCir;
                deviceData.SRAlarmBehavior = interfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.PnIoPrmBeginPrmEndSequenceSupported, new AttributeAccessCode(), false);
                deviceData.SupportSRP = SDB.SupportSRP;
            }
            else if (redundancyLevel == RedundancyLevel.R1 && isControllerSupportCir)
            {
                deviceData.SupportSRP = SDB.SupportSRP;
                // With R1 and a CiR-capable controller, the device CiR flag and the SR alarm
                // attribute are copied only when the AR type is 0x20. For any other AR type both
                // flags are false, while SRP is still set.
                if (sdbStrategy.GetArType() == 0x20)
                {
                    deviceData.SupportCiR = isDeviceSupportCir;
                    deviceData.SRAlarmBehavior = interfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.PnIoPrmBeginPrmEndSequenceSupported, new AttributeAccessCode(), false);
                }
                else
                {
                    deviceData.SupportCiR = false;
                    deviceData.SRAlarmBehavior = false;
                }
            }
            else
            {
                // Below S2, including None, SRP is set to UNSPECIFIED_SR_PROTOCOL and both flags
                // are cleared.
                deviceData.SupportCiR = false;
                deviceData.SupportSRP = UNSPECIFIED_SR_PROTOCOL;
                deviceData.SRAlarmBehavior = false;
            }

            deviceData.UseStartupProtocol = IsRsiProtocolEnabled(controllerInterface, interfaceSubmodule);

            deviceData.AssetManagementDataSupported = sdbStrategy.IsAssetManagementDataSupported();

            deviceData.CheckDeviceID = sdbStrategy.GetCheckDeviceId();

            // The overwrite flag is assigned only when the strategy reports the setting, and
            // otherwise it keeps the struct's default.
            if (sdbStrategy.IsAllowNameOfStationOverwriteSupported(out var value))
            {
                deviceData.AllowNameOfStationOverwrite = value;
            }

            deviceData.UseIndividualDefaultRouter = sdbStrategy.IsDeviceDefaultRouterIndividual();

            // An extended startup mode, when present, supplies all three startup fields directly.
            // Only when it is null is the plain startup mode mapped by the branches below.
            var startupModeEx = sdbStrategy.GetStartupModeEx();
            if (startupModeEx == null)
            {
                // Normal takes the scan cycle from SDB with both procedures off. Accelerated uses
                // 0x32 with only the accelerated procedure on. FastStartup uses 0x32 with both on.
                // Any other value leaves the three fields at the struct's defaults.
                var startupMode = (AttributeValues.PnStartupMode)sdbStrategy.GetStartupMode();
                if (startupMode == AttributeValues.PnStartupMode.Normal)
                {
                    deviceData.HighPrioScanCycleIn10ms = SDB.HighPrioScanCycleIn10ms;
                    deviceData.FastStartupProcedure = false;
                    deviceData.AcceleratedStartupProcedure = false;
                }
                else if (startupMode == AttributeValues.PnStartupMode.Accelerated)
                {
                    deviceData.HighPrioScanCycleIn10ms = 0x32;
                    deviceData.FastStartupProcedure = false;
                    deviceData.AcceleratedStartupProcedure = true;
                }
                else if (startupMode == AttributeValues.PnStartupMode.FastStartup)
                {
                    deviceData.HighPrioScanCycleIn10ms = 0x32;
                    deviceData.FastStartupProcedure = true;
                    deviceData.AcceleratedStartupProcedure = true;
                }
            }
            else
            {
                deviceData.HighPrioScanCycleIn10ms = startupModeEx.HighPrioScanCycleIn10ms;
                deviceData.FastStartupProcedure = startupModeEx.FastStartupProcedure;
                deviceData.AcceleratedStartupProcedure = startupModeEx.AcceleratedStartupProcedure;
            }

            return deviceData.ToByteArray;
        }

        /// <summary>
        /// Reads the CIR attribute from the parent of the controller interface. Returns false when
        /// the interface or its parent is null.
        /// </summary>
        private static bool IsControllerSupportCiR(IConfigBase controllerInterface)
        {
            bool retVal = false;
            if (controllerInterface != null)
            {
                var controller = controllerInterface.CoreObject.GetParent();
                if (controller != null)
                {
                    retVal = controller.GetConfigObject().AttributeAccess.GetAnyAttribute(Attributes.PnIoCIR_Supported, new AttributeAccessCode(), false);
                }
            }
            return retVal;
        }

        /// <summary>
        /// Builds the communication block. The legacy ArCommunicationDataStruct layout is used
        /// unless the controller offers an Advanced startup mode, in which case the V1_1 layout
        /// with its extra fields is used. The AR UUID from the strategy is rewritten for redundant
        /// devices and for shared I-Device/IO-Device devices.
        /// </summary>
        internal static byte[] GetArCommunicationDataPlus(IPnDeviceSdbStrategy sdbStrategy, IConfigBase ioControllerInterface, IConfigBase interfaceSubmodule)
        {
            // The typed PN interface model object is disposed when the using block ends, so its
            // startup modes are read inside it.
            using (ITypedModelObjectPNInterface pnInterface = TypedModelObjectUtility.GetTypedModelObject<ITypedModelObjectPNInterface>(ioControllerInterface.CoreObject, ioControllerInterface.HwcnBasicsFacade))
            {
                var arStartupMode = pnInterface.StartupModes;
                var irtArStartupModes = GetSupportedIrtArStartupModes(ioControllerInterface);
                // Advanced mode counts when either the standard list or the IRT list of the
                // controller contains it.
                var isAdvancedStartupMode = arStartupMode.Contains(AttributeValues.PnIoArStartupMode.Advanced) || irtArStartupModes.Contains(AttributeValues.PnIrtArStartupMode.Advanced);
                var isSrp = false;

                // isSrp is set only when the device supports the PrmBegin/PrmEnd sequence and has
                // a redundancy level other than None. Reaching that point also triggers
                // SetArUuidForInterfaceOnSameStation whenever an IO device and a subnet are found.
                if (interfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.PnIoPrmBeginPrmEndSequenceSupported, new AttributeAccessCode(), false))
                {
                    var systemRedundancy = interfaceSubmodule.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
                    if (systemRedundancy != null && systemRedundancy.RedundancyLevel() != RedundancyLevel.None)
                    {
                        isSrp = true;
                        var ioDevice = interfaceSubmodule.GetIODevice();
                        if (ioDevice != null)
                        {
                            var subnet = interfaceSubmodule.GetNode(3).GetSubnet();
                            if (subnet != null)
                            {
                                SetArUuidForInterfaceOnSameStation(interfaceSubmodule, ioDevice, subnet);
                            }
                        }
                    }
                }

                var uuid = sdbStrategy.GetArUuid();
                if (isSrp)
                {
                    // Format "N" gives 32 hex digits. Inserting "0010" at index 28 and keeping the
                    // first 32 characters replaces the last four digits, so a UUID ending in
                    // "…1234ffff" becomes one ending in "…12340010", which means its last two
                    // bytes become 0x00 and 0x10.
                    string strUuid = uuid.ToString("N");
                    strUuid = strUuid.Insert(28, "0010");
                    uuid = new Guid(strUuid.Substring(0, 32));
                }

                //A device shared by an I-Device and IO-Device needs to have different ARs.
                if (!isSrp && IntegratedSharedIAndIoDeviceService.IsIntegratedShareableDevice(interfaceSubmodule?.CoreObject))
                {
                    // The device UUID is XORed byte by byte with the controller's GUID, so the
                    // same device paired with different controllers gets different AR UUIDs. This
                    // step is skipped for system-redundant devices.
                    var controllerGuid = ioControllerInterface?.CoreObject?.Guid ?? Guid.Empty;
                    var controllerUuidBytes = controllerGuid.ToByteArray();

                    var deviceUuidBytes = uuid.ToByteArray();
                    // Both arrays come from Guid.ToByteArray and so hold 16 bytes each, which
                    // keeps the indexes in range.
                    for (var i = 0; i < controllerUuidBytes.Length; i++)
                    {
                        deviceUuidBytes[i] ^= controllerUuidBytes[i];
                    }

                    uuid = new Guid(deviceUuidBytes);
                }

                // Without Advanced startup, the legacy struct is returned and the time-aware, DCP
                // and CMI fields are not written.
                if (!isAdvancedStartupMode)
                {
                    return new ArCommunicationDataStruct
                    {
                        ARBlockVersion = (ushort)0x0100,
                        ARType = sdbStrategy.GetArType(),
                        ARUuid = uuid.ToByteArray(),
                        PullModuleAlarmAllowed = sdbStrategy.IsPullModuleAlarmAllowed(),
                        StartUpMode = sdbStrategy.StartUpMode(),
                        AcknowledgeCompanionAR = sdbStrategy.AcknowledgeCompanionAR(),
                        CompanionAR = sdbStrategy.CompanionAR(),
                        DeviceAccess = sdbStrategy.DeviceAccess(),
                        ParameterizationServer = sdbStrategy.ParameterizationServer(),
                        SupervisorTakeoverAllowed = sdbStrategy.SupervisorTakeoverAllowed(),
                        ARInitState = sdbStrategy.InitState()
                    }.ToByteArray;
                }

                // For a time-aware system the AR type is forced to 1 instead of the strategy's
                // value.
                var isTimeAwareSystem = IsTimeAwareSystem(interfaceSubmodule);
                return new ArCommunicationDataStructV1_1
                {
                    ARBlockVersion = (ushort)0x0100,
                    ARType = !isTimeAwareSystem ? sdbStrategy.GetArType() : 1,
                    ARUuid = uuid.ToByteArray(),
                    PullModuleAlarmAllowed = sdbStrategy.IsPullModuleAlarmAllowed(),
                    StartUpMode = sdbStrategy.StartUpMode(),
                    AcknowledgeCompanionAR = sdbStrategy.AcknowledgeCompanionAR(),
                    CompanionAR = sdbStrategy.CompanionAR(),
                    DeviceAccess = sdbStrategy.DeviceAccess(),
                    ParameterizationServer = sdbStrategy.ParameterizationServer(),
                    SupervisorTakeoverAllowed = sdbStrategy.SupervisorTakeoverAllowed(),
                    ARInitState = sdbStrategy.InitState(),
                    TimeAwareSystem = isTimeAwareSystem,
                    RejectDCPsetRequests = sdbStrategy.IsDcpReadOnlyEnabled(),
                    CMIActivityTimeout = sdbStrategy.GetCmiActivityTimeout()
                }.ToByteArray;
            }
        }

        /// <summary>
        /// Asks for the time-aware flag through the named method call "GetTimeAwareSystem". The
        /// result is false when the submodule is null, when the call fails or when it returns null;
        /// otherwise the returned value goes through Convert.ToBoolean.
        /// </summary>
        private static bool IsTimeAwareSystem(IConfigBase interfaceSubmodule)
        {
            var retVal = false;
            if (interfaceSubmodule is null)
            {
                return retVal;
            }

            var methodData = interfaceSubmodule.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetTimeAwareSystem";
            methodData.Arguments["InterfaceSubmodule"] = interfaceSubmodule;
            if (interfaceSubmodule.BaseActions.CallMethod(methodData) && methodData.ReturnValue != null)
            {
                retVal = Convert.ToBoolean(methodData.ReturnValue);
            }

            return retVal;
        }

        /// <summary>
        /// The block version picks the layout. 0x0100 writes slots directly, and 0x0102 groups the
        /// slots by API. Any other version adds no sub-blocks. The block is padded to a multiple of
        /// 16 bytes. It is returned only when it holds APIs (0x0102) or slots (0x0100).
        /// </summary>
        internal static ExpectedSubmoduleDataStruct GetArConfigurationDataPlus(IPnDeviceSdbStrategyBase sdbStrategy, IList<object> modules)
        {
            var expectedSubmodule = new ExpectedSubmoduleDataStruct();
            // The expected-submodule data reads block version index 1, while the IOCR data reads
            // index 0.
            var ArVersion = sdbStrategy.GetBlockVersion(1);
            var slotCount = 0;
            switch (ArVersion)
            {
                case 0x0100:
                    foreach (var module in modules)
                    {
                        // In the 0x0100 layout every module becomes a slot sub-block with API 0,
                        // even when it has no submodules, unlike the 0x0102 layout.
                        var arDeviceConfigSlotStruct = GetConfigurationSlotData(module, 0, sdbStrategy);
                        expectedSubmodule.AddSubBlock(arDeviceConfigSlotStruct.ToByteArray);
                        // Only this layout adds to BlockLength, one slot block length at a time.
                        // The 0x0102 layout sets APICount instead.
                        expectedSubmodule.BlockLength += arDeviceConfigSlotStruct.SlotBlockLength;
                        slotCount++;
                    }
                    break;
                case 0x0102:
                    var apis = sdbStrategy.GetAPIs();
                    var totApis = 0;
                    foreach (var api in apis)
                    {
                        var arDevConfigApiStruct = GetConfigurationAPIData(api, sdbStrategy, modules);
                        // The API number is set on the struct after it is built, since
                        // GetConfigurationAPIData does not set it.
                        arDevConfigApiStruct.API = api;
                        expectedSubmodule.AddSubBlock(arDevConfigApiStruct.ToByteArray);
                        totApis++;
                    }
                    expectedSubmodule.APICount = totApis;
                    break;
            }

            // The padding is worked out from the length serialized at this point. For example, 37
            // bytes would get 11 zero bytes and end at 48.
            var alignment = BufferManager.Alignment(expectedSubmodule.ToByteArray.Length, 16);
            if (alignment != 0)
            {
                expectedSubmodule.AddAlignment(new byte[alignment]);
            }
            return expectedSubmodule.APICount > 0 || slotCount > 0 ? expectedSubmodule : null;
        }

        /// <summary>
        /// Collects one slot sub-block for each module under the given API, and returns the struct
        /// even when no slot qualifies.
        /// </summary>
        internal static ARConfigAPIStruct GetConfigurationAPIData(long api, IPnDeviceSdbStrategyBase sdbStrategy, IList<object> modules)
        {
            var apiDevConfig = new ARConfigAPIStruct();
            foreach (var module in modules)
            {
                var arDevSlotConfigStruct = GetConfigurationSlotData(module, api, sdbStrategy);
                //Submodule count here is at slot level, any configured submods shows at least one submodule count
                //Don't add slots where no submodules have been configured at all
                if (arDevSlotConfigStruct.SubmoduleCount > 0)
                {
                    apiDevConfig.AddSubblock(arDevSlotConfigStruct.ToByteArray);
                }
            }
            return apiDevConfig;
        }

        /// <summary>
        /// Builds one slot with a fixed submodule data block version of 0x0100. Each submodule's
        /// subslot bytes come from the strategy, and MaxSubmoduleNr keeps the highest subslot
        /// number seen, so subslots 1, 0x8000 and 2 leave 0x8000.
        /// </summary>
        internal static ARConfigSlotStruct GetConfigurationSlotData(object module, long api, IPnDeviceSdbStrategyBase sdbStrategy)
        {
            var arDevConfigSlotStruct = new ARConfigSlotStruct();
            arDevConfigSlotStruct.SetSubmoduleDataBlockVersion(0x0100);
            arDevConfigSlotStruct.SlotNumber = sdbStrategy.GetSlotNumber(module);
            arDevConfigSlotStruct.ModuleIdentNr = sdbStrategy.GetIdentNumber(module);
            foreach (var submod in sdbStrategy.GetSubmodules(module))
            {
                int subslotNr;
                var arDevConfigArray = sdbStrategy.GetConfigurationSubslotData(module, submod, api, out subslotNr);
                arDevConfigSlotStruct.AddSubmodule(arDevConfigArray);
                if (subslotNr > arDevConfigSlotStruct.MaxSubmoduleNr)
                    arDevConfigSlotStruct.MaxSubmoduleNr = subslotNr;
            }
            return arDevConfigSlotStruct;
        }

        /// <summary>
        /// Input CR entries are added before output entries, and IOCRCount is their total: for
        /// example, two inputs and one output give 3. A block version other than 0x0100 or 0x0102
        /// adds nothing, so the count stays 0 and null is returned, even though padding was already
        /// added.
        /// </summary>
        internal static byte[] GetIOCRDataPlus(IPnDeviceSdbStrategy sdbStrategy, IConfigBase interfaceSubmoduleCoreObject)
        {
            var ioCr = new IOCRDataStruct();
            var ioCrVersion = ((IPnDeviceSdbStrategyBase)sdbStrategy).GetBlockVersion(0);
            switch (ioCrVersion)
            {
                case 0x0100:
                    GetIOCRDataV100(out var inputCREntries, out var outputCREntries, sdbStrategy, interfaceSubmoduleCoreObject);
                    var ioCREntryCount = 0;
                    if (inputCREntries != null && inputCREntries.Count > 0)
                    {
                        foreach (var iocrblock in inputCREntries)
                        {
                            ioCr.AddSubBlock(iocrblock);
                            ioCREntryCount++;
                        }
                    }
                    if (outputCREntries != null && outputCREntries.Count > 0)
                    {
                        foreach (var iocrblock in outputCREntries)
                        {
                            ioCr.AddSubBlock(iocrblock);
                            ioCREntryCount++;
                        }
                    }
                    ioCr.IOCRCount = ioCREntryCount;
                    break;
                case 0x0102:
                    // The out variables declared in the 0x0100 case belong to the whole switch
                    // block, so they are assigned again here.
                    GetIOCRDataV102(out inputCREntries, out outputCREntries, sdbStrategy, interfaceSubmoduleCoreObject);
                    ioCREntryCount = 0;
                    if (inputCREntries != null && inputCREntries.Count > 0)
                    {
                        foreach (var iocrBlock in inputCREntries)
                        {
                            ioCr.AddSubBlock(iocrBlock);
                            ioCREntryCount++;
                        }
                    }
                    if (outputCREntries != null && outputCREntries.Count > 0)
                    {
                        foreach (var iocrBlock in outputCREntries)
                        {
                            ioCr.AddSubBlock(iocrBlock);
                            ioCREntryCount++;
                        }
                    }
                    ioCr.IOCRCount = ioCREntryCount;
                    break;
            }

            var alignment = BufferManager.Alignment(ioCr.ToByteArray.Length, 16);
            if (alignment != 0)
            {
                ioCr.AddAlignment(new byte[alignment]);
            }
            return ioCr.IOCRCount > 0 ? ioCr.ToByteArray : null;
        }

        /// <summary>
        /// Uses GetCREntries when multiple IOCRs are generated for the interface and GetCREntry
        /// otherwise, and passes true as the last argument. GetIOCRDataV100 differs only in passing
        /// false.
        /// </summary>
        internal static void GetIOCRDataV102(out List<byte[]> inputCREntries, out List<byte[]> outputCREntries, IPnDeviceSdbStrategy sdbStrategy, IConfigBase interfaceSubmodule)
        {
            var multipleIocrGenerated = SubmoduleGranularUtility.IsMultipleIOCRsGenerated(interfaceSubmodule);

            if (multipleIocrGenerated)
            {
                sdbStrategy.GetCREntries(out inputCREntries, out outputCREntries, true);
            }
            else
            {
                sdbStrategy.GetCREntry(out inputCREntries, out outputCREntries, true);
            }

            return;
        }

        /// <summary>
        /// Same selection as GetIOCRDataV102, with false as the last argument to the strategy.
        /// </summary>
        internal static void GetIOCRDataV100(out List<byte[]> inputCREntries, out List<byte[]> outputCREntries, IPnDeviceSdbStrategy sdbStrategy, IConfigBase interfaceSubmodule)
        {
            var multipleIocrGenerated = SubmoduleGranularUtility.IsMultipleIOCRsGenerated(interfaceSubmodule);

            if (multipleIocrGenerated)
            {
                sdbStrategy.GetCREntries(out inputCREntries, out outputCREntries, false);
            }
            else
            {
                sdbStrategy.GetCREntry(out inputCREntries, out outputCREntries, false);
            }

            return;
        }

        /// <summary>
        /// Handler for a method-data call. ReturnValue is false and nothing is written when
        /// "PnFrameData" is null. Otherwise it is true, "IOCREntry" receives the serialized entry,
        /// and "IOCREntry2" is written only when "PnFrameData2" is present.
        /// </summary>
        internal static void GetIOCREntry(IMethodData methodData)
        {
            var pnFrameDataInput = (IPnFrameData)methodData.Arguments["PnFrameData"];
            if (pnFrameDataInput == null)
            {
                methodData.ReturnValue = false;
                return;
            }
            else
            {
                methodData.ReturnValue = true;
            }

            List<ICytatoOutputFrame> InputCytatos = null;
            var configObject = methodData.ConfigObject;
            // The same InputCytatos list is passed by ref to both calls. What the first call
            // stores in it is what the second call sees.
            methodData.Arguments["IOCREntry"] = CreatesdbARIOCREntryStruct(configObject, pnFrameDataInput, ref InputCytatos).ToByteArray;
            // The second frame data is optional, and when it is absent "IOCREntry2" is left
            // unchanged.
            pnFrameDataInput = (IPnFrameData)methodData.Arguments["PnFrameData2"];
            if (pnFrameDataInput != null)
            {
                methodData.Arguments["IOCREntry2"] = CreatesdbARIOCREntryStruct(configObject, pnFrameDataInput, ref InputCytatos).ToByteArray;
            }
        }
    }
}

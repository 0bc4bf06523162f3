using Attributes = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.Attributes;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    using Siemens.Welrator.HwConfiguration.Basics.Acf;
    using Siemens.Welrator.HwConfiguration.Basics.Basics;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.FrameData;
    using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.PortData;
    using System;
    using System.Collections.Generic;
    using System.Linq;

    /// <summary>
    /// Acf class of AcfPnDeviceSdbStrategy
    ///
    /// This class is internal (not public), because overrides may
    /// change the behavior.
    /// </summary>
    internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension, IPnDeviceSdbStrategy
    {
        #region Implementation of IPnDeviceSdbStrategyBase

        /// <summary>
        /// Determines the StartUp mode.
        /// </summary>
        /// <returns>
        /// The <see cref="int"/>.
        /// </returns>
        public int StartUpMode()
        {
            // Each call builds a new ArPropertyProvider from a DTO and an IRT service over the
            // same device interface; GetArProperties and GetCmiActivityTimeout build the same
            // pair.
            var arPropertyDto = new ArPropertyDto(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
            var arPropertyIrtService = new ArPropertyIrtService(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
            var arProp = new ArPropertyProvider(arPropertyDto, arPropertyIrtService);
            return arProp.GetStartUpMode();
        }

        /// <summary>
        /// Determines whether asset management data is supported.
        /// </summary>
        /// <returns>
        /// True, if asset management data is supported, otherwise false.
        /// </returns>
        public bool IsAssetManagementDataSupported()
        {
            // Always false here, whatever the configuration.
            return false;
        }

        /// <summary>
        /// Determines whether alarm data is supported.
        /// </summary>
        /// <returns>
        /// True, if alarm data is supported, otherwise false.
        /// </returns>
        public bool IsAATSupported()
        {
            // Only a PDEV device or one with a module or submodule using more APIs can qualify;
            // every other device returns false before any controller attribute is read.
            if (!interfaceSubmodule.IsPDEVDevice() && !interfaceSubmodule.HasDeviceModuleOrSubmoduleWithMoreAPIs())
            {
                return false;
            }
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            bool irtAlarmAttribValue = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.Module.PnIsObFilterActivated, attrAccessCode, false);
            // For projects with a compatibility major version below 12, the stored filter flag has
            // the opposite meaning and is inverted; for example, false read from a version 11
            // project counts as true.
            if (controllerInterfaceSubmodule.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 12)
            {
                irtAlarmAttribValue = !irtAlarmAttribValue;
            }
            // The access code is reset so that the next read reports only its own success or
            // failure.
            attrAccessCode.Reset();

            // The value read here is discarded, and only the access result is used: if the
            // controller has no readable alarm filter attribute, the method returns true whatever
            // the filter flag says.
            controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.Module.PnAlarmFilter, attrAccessCode, 0u);
            bool result = !attrAccessCode.IsOkay || irtAlarmAttribValue;
            return result;
        }

        /// <summary>
        /// Gets the Alarmfilter of the submodule.
        /// </summary>
        /// <returns>The Filter as uint.</returns>
        public uint GetAlarmFilter()
        {
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // When the controller has no alarm filter attribute, the fixed default 0x60610 is
            // returned.
            return controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.Module.PnAlarmFilter, attrAccessCode, 0x60610u);
        }

        /// <summary>
        /// Determines whether the controller includes the APDU.
        /// </summary>
        /// <returns>
        /// True, if the controller includes the APDU.
        /// </returns>
        public bool IsAPDUController()
        {
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            return controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.Module.PnIncludeAPDU, attrAccessCode, false);
        }

        /// <summary>
        /// Determines whether AR record is supported.
        /// </summary>
        /// <param name="active">
        /// If true, the active Flag is set.
        /// </param>
        /// <returns>
        /// True, if AR record is supported, otherwise false.
        /// </returns>
        public virtual bool IsARRecordSupported(out bool active)
        {
            // active is cleared first, so every early return leaves it false.
            active = false;
            if (!interfaceSubmodule.IsPDEVDevice() && !interfaceSubmodule.HasDeviceModuleOrSubmoduleWithMoreAPIs())
            {
                return false;
            }
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            var isParamSpeedupSupported = interfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.Module.PnIoParameterizationSpeedupSupported, attrAccessCode, false);
            attrAccessCode.Reset();
            // Unlike the speedup flag, this attribute defaults to true, so a controller without it
            // counts as supporting AR records.
            var isArRecordSupported = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.Module.PnIoArRecordSupported, attrAccessCode, true);
            // Support comes from the controller alone; active is set only when the device also
            // supports parameterization speedup. Speedup without AR record support returns false.
            if (isParamSpeedupSupported && isArRecordSupported)
            {
                active = true;
                return true;
            }
            else if (isArRecordSupported)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        /// Determines whether param speedup is supported.
        /// </summary>
        /// <returns>
        /// True, if param speedup is supported, otherwise false.
        /// </returns>
        public bool IsParamSpeedupSupported()
        {
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            return interfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.Module.PnIoParameterizationSpeedupSupported, attrAccessCode, false);
        }

        /// <summary>
        /// Gets the consistency data.
        /// </summary>
        /// <returns>
        /// The List of consistency data.
        /// </returns>
        public virtual IList<byte[]> GetConsistencyData()
        {
            // Each record's bytes are added in the order of m_ConsistencyRecords; with no records
            // the result is an empty list, not null.
            IList<byte[]> consistencyData = new List<byte[]>();
            if (m_ConsistencyRecords.Count > 0)
            {
                foreach (var record in m_ConsistencyRecords)
                {
                    consistencyData.Add(record.ToByteArray);
                }
            }
            return consistencyData;
        }

        /// <summary>
        /// Not supported by SDB 2002
        /// </summary>
        /// <returns></returns>
        public IStartupModeParams GetStartupModeEx()
        {
            return null;//NOT SUPPORTED
        }

        /// <summary>
        /// Determines the StartUp mode.
        /// </summary>
        /// <returns>
        /// The <see cref="UInt16"/>.
        /// </returns>
        public UInt16 GetStartupMode()
        {
            // ConfigurationTime is the result when FSU is not supported, and also for any unknown
            // controller mode.
            var result = PnStartupMode.ConfigurationTime;
            var attributeAccessCode = new AttributeAccessCode();
            // When no controller has been set yet, it is looked up from the device and stored in
            // the field, so later members see it too.
            if (controllerInterfaceSubmodule == null)
            {
                controllerInterfaceSubmodule = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            }
            // Without a controller, Basic is assumed; the result then depends on the device's
            // hello support and operating mode.
            var controllerStartupModeAttrib = PnSuppControllerStartupMode.Basic;
            if (controllerInterfaceSubmodule != null)
            {
                controllerStartupModeAttrib = (PnSuppControllerStartupMode)controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute(
                    Attributes.Module.PnIoSuppStartupModes, attributeAccessCode, 0);
            }
            var isHelloSupported = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(Attributes.Module.PnIoDCPHelloSupported, attributeAccessCode.GetNew());
            var isFsuSupported = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>(Attributes.Module.PnIoDeviceFSUPriority, attributeAccessCode.GetNew());
            // This check runs before the controller mode is looked at, so a device without FSU
            // priority always gets ConfigurationTime.
            if (isFsuSupported == false)
            {
                return (UInt16)result;
            }

            switch (controllerStartupModeAttrib)
            {
                case PnSuppControllerStartupMode.Legacy:
                    result = PnStartupMode.Legacy;
                    break;
                // Basic controller: a hello-capable device gets Legacy; otherwise IO and
                // IOSupervisor operating modes get Advanced and all other modes get Legacy.
                case PnSuppControllerStartupMode.Basic:
                    if (isHelloSupported)
                    {
                        result = PnStartupMode.Legacy;
                    }
                    else
                    {
                        var operatingMode = interfaceSubmodule.GetOperatingMode();
                        if (operatingMode == PnIoOperatingMode.IO || operatingMode == PnIoOperatingMode.IOSupervisor)
                        {
                            result = PnStartupMode.Advanced;
                        }
                        else
                        {
                            result = PnStartupMode.Legacy;
                        }
                    }
                    break;
                case PnSuppControllerStartupMode.Advanced:
                    result = PnStartupMode.Advanced;
                    break;
                default:
                    result = PnStartupMode.ConfigurationTime;
                    break;
            }
            return (UInt16)result;
        }

        public UInt16 GetIrtMode()
        {
            // The RT class found in the frame data of the IO device's config object is returned as
            // a plain number.
            return (UInt16)IODevice.ConfigObject.CoreObject.GetRtClassfromFrameDataListOf();
        }

        /// <summary>
        /// Determines the IR information Block of the part of the <see cref="IConfigObject"/>.
        /// </summary>
        /// <returns>The IR information Block of the .</returns>
        public byte[] GetIRDataBlock()
        {
            // IsPDevReqiredForSdb2003 selects the V1.0 layout (0x100); otherwise the V1.1 layout
            // (0x101) is generated.
            switch (IsPDevReqiredForSdb2003 ? 0x100 : 0x101)
            {
                case 0x100:
                    return GenerateIRDataV100().ToByteArray;
                case 0x101:
                    return GenerateIRDataV101().ToByteArray;
                default:
                    return null;
            }
        }

        /// <summary>
        /// Gets the PD information Record.PDev information block
        /// </summary>
        /// <param name="slotNumber">The slot number. </param>
        /// <param name="subSlotNumber">The sub slot number.
        /// </param>
        /// <returns>The PD information.
        /// </returns>
        public byte[] GetPDIRData(int slotNumber, int subSlotNumber)
        {
            var pdIRData = new PDIRData() { SlotNumber = slotNumber, SubSlotNumber = subSlotNumber };

            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // Any nonzero forwarding mode counts as forwarding enabled.
            var irDatFwdAttribValue =
                interfaceSubmodule.AttributeAccess.GetAnyAttribute(
                    Attributes.Module.PnIrtForwardingMode,
                    attrAccessCode,
                    0u) != 0u;
            // Without a forwarding mode attribute, support for the V1 IRT AR startup mode also
            // turns on the higher record versions below.
            if (!irDatFwdAttribValue)
            {
                irDatFwdAttribValue = this.interfaceSubmodule.GetSupportedIrtArStartupModes().
                    Contains(PnIrtArStartupMode.PnIrtArStartupModeV1);
            }

            // The record versions move up together: with forwarding, global data uses 258 and
            // frame data 257; without it, 257 and 256.
            var pdIRGlobalRecord341 = irDatFwdAttribValue ? 258 : 257;
            var pdIRGlobalData = SdbUtility.GeneratePDIRGlobalData(this.interfaceSubmodule, pdIRGlobalRecord341);
            pdIRData.AddRecordData(pdIRGlobalData.ToByteArray);

            var pdIRFrameRecord341 = irDatFwdAttribValue ? 257 : 256;
            var pdIRFrameData = SdbUtility.GeneratePDIRFrameData(this.interfaceSubmodule, pdIRFrameRecord341);
            // Frame data may be null, and is then left out; global data and begin/end data are
            // always added, in the order global, frame, begin/end.
            if (pdIRFrameData != null)
            {
                pdIRData.AddRecordData(pdIRFrameData.ToByteArray);
            }
            var pdIRBeginEndData = SdbUtility.GeneratePDIRBeginEndData(this.interfaceSubmodule);
            pdIRData.AddRecordData(pdIRBeginEndData.ToByteArray);

            return pdIRData.ToByteArray;
        }

        public virtual void InterpretPnIODeviceDataBlock(byte[] data)
        {
            // A null block changes nothing.
            if (data != null)
            {
                var deviceData = new IODeviceDataStruct(data);
                var submodule = interfaceSubmodule.GetNode(3);

                if (submodule != null)
                {
                    // Both bits 0 and 2 of the address mode flags must be set (mask 5); one of
                    // them alone does not mark the IP suite as set via another path.
                    if ((deviceData.AddressModeFlags & 5u) == 5u)
                    {
                        submodule.ConfigObject.AttributeAccess.SetAnyAttribute(Attributes.Module.PnIoIpSuiteViaOtherPath, true);
                    }
                    // The IP address from the block is written to the node returned by GetNode(3),
                    // so nothing is written when that node is null.
                    IPAddressBase ipAddress = new IPAddress();
                    ipAddress.FromByteArray(deviceData.IpAddress);
                    ipAddress.WriteToNode(submodule);
                }

                string nameOfStation;
                // The name of station is decoded even without the node, but it is stored only when
                // the node exists.
                global::Siemens.Automation.DomainServices.PnNameOfStationConverter.DecodePnNameOfStation(deviceData.NameOfStation, out nameOfStation);
                if (submodule != null)
                {
                    submodule.ConfigObject.AttributeAccess.SetAnyAttribute(Attributes.Module.PnNameOfStation, nameOfStation);
                }

                // A port subslot number of 0 means the block names no tool changer port.
                if (deviceData.ToolChangerPortSubSlotNumber != 0)
                {
                    var port = GetPort(deviceData.ToolChangerStationNumber, deviceData.ToolChangerPortSubSlotNumber,
                                        deviceData.ToolChangerPortSlotNumber, interfaceSubmodule);
                    // The port is changed only when multiple connection is not already enabled;
                    // then it also becomes the leading port, and a port already enabled keeps its
                    // leading-port setting.
                    if (port != null &&
                        !port.AttributeAccess.GetAnyAttribute(Attributes.Module.PnIsMultipleConnectionEnabled, new AttributeAccessCode(), false))
                    {
                        port.AttributeAccess.SetAnyAttribute(Attributes.Module.PnIsMultipleConnectionEnabled, true);
                        port.AttributeAccess.SetAnyAttribute(Attributes.Module.PnIsLeadingPort, true);
                    }
                }

                // FSU priority is written for every non-null block, whether or not the node or
                // port was found.
                interfaceSubmodule.AttributeAccess.SetAnyAttribute(Attributes.Module.PnIoDeviceFSUPriority, deviceData.AcceleratedStartupProcedure);
            }
        }

        public virtual void SetIRDataBlock(byte[] data)
        {
            // Only the V1.1 layout is read back; when the flag selects 0x100 the data is ignored.
            var blockVersion = IsPDevReqiredForSdb2003 ? 0x100 : 0x101;
            switch (blockVersion)
            {
                case 0x101:
                    {
                        InterpretIRDataV101(data);
                        break;
                    }
            }
        }

        /// <summary>
        /// Interprets an IR data block of version 1.1 and uploads its data records.
        /// </summary>
        /// <param name="irData">The IR data block.</param>
        private void InterpretIRDataV101(byte[] irData)
        {
            if (irData != null)
            {
                var irDataV101 = new IRDataV101(new BlobCreator(irData));
                // The slot/subslot map of the device is built once and reused for every parameter
                // block.
                TwoKeyDictionary<int, int, IConfigObject> objectsInDevice = CollectObjectsInDevice();
                foreach (IRDataParameterBlock paramBlock in irDataV101.ListParamDataBlocks)
                {
                    if (paramBlock.ListDataRecords.Count > 0)
                    {
                        foreach (ParameterDatasetStruct dataRecord in paramBlock.ListDataRecords)
                        {
                            // The target module is looked up per record from the block's slot and
                            // subslot, so every record of one block goes to the same module, which
                            // may be null.
                            var currentObjectModule = GetCurrentObjectModule(objectsInDevice, paramBlock);
                            UploadOneDataSet(dataRecord, currentObjectModule);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Uploads one data record to the given module.
        /// </summary>
        /// <param name="paramDataRecords">The data record.</param>
        /// <param name="currentObjectModule">The module the record belongs to.</param>
        private void UploadOneDataSet(ParameterDatasetStruct paramDataRecords, IConfigObject currentObjectModule)
        {
            // Record 0x8090 is uploaded with the bytes of the whole record structure; every other
            // record passes only its first parameter block.
            if (paramDataRecords.ParaDSNumber == 0x8090)
            {
                Utility.UploadOneDataset(Convert.ToUInt16(paramDataRecords.ParaDSNumber), paramDataRecords.ToByteArray, interfaceSubmodule, currentObjectModule);
                return;
            }
            Utility.UploadOneDataset(Convert.ToUInt16(paramDataRecords.ParaDSNumber), paramDataRecords.GetParaBlock(0), interfaceSubmodule, currentObjectModule);
        }

        /// <summary>
        /// Finds the module addressed by the slot and subslot of the parameter block.
        /// </summary>
        /// <param name="dictObjects">The objects of the device by slot and subslot.</param>
        /// <param name="paramBlock">The parameter block.</param>
        /// <returns>The module, or null if none was found.</returns>
        private IConfigObject GetCurrentObjectModule(TwoKeyDictionary<int, int, IConfigObject> dictObjects, IRDataParameterBlock paramBlock)
        {
            IConfigObject currentObjectModule = null;
            int slotNumber = paramBlock.SlotNumber;
            int subslotNumber = paramBlock.SubslotNumber;
            // An exact slot and subslot match wins; otherwise the entry with subslot -1 for that
            // slot is used. For example, slot 2 subslot 5 with only (2, -1) present gives that
            // entry, and with neither present the result is null.
            if (dictObjects.ContainsKey(slotNumber, subslotNumber))
            {
                currentObjectModule = dictObjects.GetValue(slotNumber, subslotNumber);
            }
            else if (dictObjects.ContainsKey(slotNumber, -1))
            {
                currentObjectModule = dictObjects.GetValue(slotNumber, -1);
            }
            return currentObjectModule;
        }

        public void InitializeArData(IConfigBase controllerInterfaceSubmodule)
        {
            // A null controller or one without a config object keeps the controller and compile
            // target already set.
            if (controllerInterfaceSubmodule?.ConfigObject != null)
            {
                this.controllerInterfaceSubmodule = controllerInterfaceSubmodule.ConfigObject;
                SetCompileTarget(controllerInterfaceSubmodule.ConfigObject);
            }
           
            // The module list is set and the data record numbers are given fixed starting values
            // before the IO entries, config data, parameter data and submodule properties are
            // initialized in that order.
            this.Modules = this.GetModulesInternalCore();
            offsetDSNr = 8;
            InputDSNr = 2;
            OutputDSNr = 2;
            this.InitializeIOEntries();
            this.InitializeConfigData();
            this.InitializePrmData();
            this.InitializeSubmoduleProperties();
        }
        #endregion Implementation of IPnDeviceSdbStrategyBase

        #region Implementation of IPnDeviceUploadStrategyExtension
        public IDisposable CreateIoDeviceConnectionScope(global::Siemens.Automation.ObjectFrame.ICoreObject ioDeviceConnector)
        {
            // Anything that is not an IO device connector is rejected before any state changes.
            if (!IntegratedSharedIAndIoDeviceService.IsIODeviceConnector(ioDeviceConnector))
            {
                throw new ArgumentException("Is not an io device connector", "ioDeviceConnector");
            }
            // m_IODevice is cleared both when entering and when disposing the scope, so it never
            // carries a value from another scope.
            m_IODevice = null;
            // The previous scope is saved and restored on dispose, so nested scopes unwind
            // correctly only when disposed in reverse order of creation.
            var oldScope = m_IoDeviceConnectionScope;
            m_IoDeviceConnectionScope = ioDeviceConnector;
            return DisposeAction.Create(() =>
            {
                m_IoDeviceConnectionScope = oldScope;
                m_IODevice = null;
                return;
            });
        }
        #endregion

        #region Implementation of IPnDeviceSdb2002
        /// <summary>
        /// Gets arUuid from the Attribute
        /// </summary>
        /// <returns>The Guid.</returns>
        public Guid GetArUuid()
        {
            Guid arUuid;
            var emptyBytes = new byte[16];
            var bytes = new byte[16];
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            var attrVal = interfaceSubmodule.AttributeAccess.GetAnyAttribute(Attributes.SubModule.PnIoArUuid, attrAccessCode, (global::Siemens.Automation.ObjectFrame.CoreBlob)null);
            // If the attribute cannot be read, a Guid built from 16 zero bytes is returned.
            if (!attrAccessCode.IsOkay)
            {
                return new Guid(emptyBytes);
            }
            bytes = attrVal.ReadToArray();
            // A stored all-zero value gives a new random Guid on every call; this method does not
            // write it back, so repeated calls can differ.
            if (emptyBytes.SequenceEqual(bytes))
            {
                arUuid = Guid.NewGuid();
            }
            else
            {
                arUuid = new Guid(bytes);
            }
            return arUuid;
        }

        /// <summary>
        /// Getting Ar_type.
        /// </summary>
        /// <returns>
        /// The ar type as ushort.
        /// </returns>
        public virtual ushort GetArType()
        {
            // A redundancy extension decides first: RT_S1 and RT_S2 give type 1, R1 and R1S give
            // type 32, and any other level falls through to the checks below.
            var redundancy = this.interfaceSubmodule.ConfigObject.AcfManager.GetSingleAcfByInterface(typeof(IDecentralInterfaceSystemRedundancy)) as IDecentralInterfaceSystemRedundancy;
            if (redundancy != null)
            {
                switch (redundancy.RedundancyLevel())
                {
                    case RedundancyLevel.RT_S1:
                    case RedundancyLevel.RT_S2:
                        {
                            return 1;
                        }
                    case RedundancyLevel.R1:
                    case RedundancyLevel.R1S:
                        {
                            return 32;
                        }
                }
            }

            var configAccess = (IConfigBase)this.controllerInterfaceSubmodule;
            var interfaceController = configAccess.LinkAccess.GetLinkedObject((int)global::Siemens.Automation.DomainModel.BaseDeviceItemData.Container);
            var interfaceDevice = interfaceSubmodule.LinkAccess.GetLinkedObject((int)global::Siemens.Automation.DomainModel.BaseDeviceItemData.Container);
            // Each CIR flag is read from the container of its interface; a missing container
            // counts as not capable.
            var isControllerCapableOfCIRSR = interfaceController != null && interfaceController.AttributeAccess.GetAnyAttribute(
                Attributes.Module.PnIoCIR_Supported, new AttributeAccessCode(), false);

            var isDeviceCapableOfCIRSR = interfaceDevice != null && interfaceDevice.AttributeAccess.GetAnyAttribute(
                Attributes.Module.PnIoCIR_Supported, new AttributeAccessCode(), false);

            // Controller and device both capable gives 32; controller only gives 1; a device-only
            // CIR capability has no effect and falls through to the RT class check.
            if (isControllerCapableOfCIRSR && isDeviceCapableOfCIRSR)
            {
                return 32;
            }
            if (isControllerCapableOfCIRSR)
            {
                return 1;
            }

            // RT class 2 frame data gives type 16; everything else gives 1.
            if (this.IODevice.ConfigObject.CoreObject.GetRtClassfromFrameDataListOf() == PnRtClass.RT_CLASS_2)
            {
                return 16;
            }
            return 1;
        }

        /// <summary>
        /// Getting AR Properties
        /// </summary>
        /// <returns>The AR Properties.</returns> 
        public UInt32 GetArProperties()
        {
            var arPropertyDto = new ArPropertyDto(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
            var arPropertyIrtService = new ArPropertyIrtService(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
            var arProp = new ArPropertyProvider(arPropertyDto, arPropertyIrtService);
            return arProp.GetArProperties();
        }

        /// <summary>
        /// Get Timeout value.
        /// </summary>
        /// <returns>The timeout value</returns>
        public UInt16 GetCmiActivityTimeout()
        {
            var arPropertyDto = new ArPropertyDto(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
            var arPropertyIrtService = new ArPropertyIrtService(interfaceSubmodule.CoreObject, interfaceSubmodule.HwcnBasicsFacade);
            var arProp = new ArPropertyProvider(arPropertyDto, arPropertyIrtService);
            return arProp.GetCmiActivityTimeout();
        }

        /// <summary>
        /// Returns block version 0x0100 = V1.0, 0x0101 = V1.1  for e.g. Sdb2053 or others
        /// </summary>
        /// <param name="blocktyp"></param>
        /// <returns></returns>
        public ushort GetBlockVersion(int blocktyp = 0)
        {
            AttributeAccessCode attrAccessCode = new AttributeAccessCode();
            // blocktyp is not used; the version comes from the controller's Sdb2003BlockVersion
            // attribute, with default 256 (0x0100, V1.0), and the cast keeps only the low 16 bits.
            return (ushort)controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("Sdb2003BlockVersion", attrAccessCode, 256);

        }

        /// <summary>
        /// Gets the attribute, which was given.
        /// </summary>
        /// <param name="attributeName">
        /// The attribute name.
        /// </param>
        /// <param name="defalutValue">
        /// The defalut value.
        /// </param>
        /// <returns>
        /// The Attributevalue as ushort.
        /// </returns>
        public virtual ushort GetAttributeValue(string attributeName, int defalutValue)
        {
            // The attribute is read from the device interface; the ushort cast keeps only the low
            // 16 bits unless checked arithmetic is enabled, so for example 65537 becomes 1.
            return (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute(attributeName, new AttributeAccessCode(), defalutValue);
        }

        /// <summary>
        /// Is Called for the first Modules of an IsoDevice
        /// </summary>
        /// <returns>
        /// The API Numbers.
        /// </returns>
        public virtual uint[] GetAPIs()
        {
            // The APIs field is replaced on each call, and the HashSet removes duplicates, so two
            // submodules with API 0 give a single 0; a HashSet has no defined order, so the array
            // is not sorted.
            APIs = new HashSet<uint>();
            foreach (var module in Modules)
            {
                var interfaceModule = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(module);
                var availableSubmodules = GetSubmodulesInternalFromCache(interfaceModule);
                var attrCode = new AttributeAccessCode();
                foreach (var submodule in availableSubmodules)
                {
                    var attributeVal = submodule.AttributeAccess.GetAnyAttribute(Attributes.SubModule.PnAPI, attrCode, 0U);
                    APIs.Add(attributeVal);
                }
                // A module without submodules adds its own API attribute instead, defaulting to 0
                // when it has none.
                if (availableSubmodules.Count == 0)
                {
                    var attributeVal = interfaceModule.AttributeAccess.GetAnyAttribute(Attributes.SubModule.PnAPI, attrCode.GetNew(), 0U);
                    APIs.Add(attributeVal);
                }
            }
            return APIs.ToArray();
        }
        /// <summary>
        /// Gets a list of modules.
        /// </summary>
        /// <returns>
        /// an array list.
        /// </returns>
        public IList<object> GetModules()
        {
            // The configured modules are converted to a list of plain objects for the SDB
            // interface.
            return ModulesAsConfigObject(interfaceSubmodule.HwcnBasicsFacade).ConvertAll(DownCastConverter<IConfigBase, object>());
        }

        /// <summary>
        /// Gets a list of submodule.
        /// </summary>
        /// <param name="module">
        /// The module.
        /// </param>
        /// <returns>
        /// an array list.
        /// </returns>
        public IList<object> GetSubmodules(object module)
        {
            var submodules = new List<IConfigBase>(GetSubmodulesInternalFromCache((IConfigBase)module));
            // A module without submodules that is assigned to the PLC of the compile target is
            // returned as its own single submodule; otherwise the list stays empty.
            if (submodules.Count == 0 && IntegratedSharedIAndIoDeviceService.IsAssignedToPlc(((IConfigBase)module).CoreObject, CompileTarget))
            {
                submodules.Add((IConfigBase)module);
            }
            return submodules.ConvertAll(DownCastConverter<IConfigBase, object>());
        }

        /// <summary>
        /// Gets the slot number.
        /// </summary>
        /// <param name="module">
        /// The module.
        /// </param>
        /// <returns>
        /// The slot number as ushort.
        /// </returns>
        /// <exception cref="ArgumentNullException">Raised by if <paramref name="module"/> is null.</exception>
        public virtual ushort GetSlotNumber(object module)
        {
            if (module == null)
            {
                throw new System.ArgumentNullException("module");
            }
            var configObject = module as IConfigObject;
            var attrAccessCode = new AttributeAccessCode();
            // The runtime slot number is preferred; only if it cannot be read does the position
            // number take its place, and the result is cast to ushort.
            var slotNumber = configObject.AttributeAccess.GetAnyAttribute(Attributes.Module.CpuRtSlotNumber, attrAccessCode, 0);
            if (attrAccessCode.IsOkay == false)
            {
                slotNumber = configObject.AttributeAccess.GetAnyAttribute(Attributes.Module.PositionNumber, (AttributeAccessCode)null, 0);
            }
            return (ushort)slotNumber;
        }

        /// <summary>
        /// Gets the slot count and max slot number.
        /// </summary>
        /// <param name="slotCount">The slot count.</param>
        /// <param name="maxSlotNumber">The max slot number.</param>
        public virtual void GetSlotCountAndMaxSlotNumber(out ushort slotCount, out ushort maxSlotNumber)
        {
            // With no modules both outputs stay 0.
            slotCount = 0;
            maxSlotNumber = 0;
            // Every module from GetModules counts once, and the largest slot number is kept; for
            // example, slots 1, 3 and 2 give a count of 3 and a maximum of 3.
            foreach (var module in GetModules())
            {
                slotCount++;
                var slotNumber = GetSlotNumber(module);
                if (slotNumber > maxSlotNumber)
                {
                    maxSlotNumber = slotNumber;
                }
            }
        }
        #endregion Implementation of IPnDeviceSdb2002
    }
}

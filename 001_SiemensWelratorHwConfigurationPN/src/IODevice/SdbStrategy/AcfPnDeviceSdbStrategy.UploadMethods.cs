/*
 * Computes values the IO device strategy writes into its SDB and reads values uploaded from a
 * device back into the configuration objects. The generation side reads attributes, PnFrameData
 * lists and sync-domain settings to derive RTA retries, the RTA timeout factor, local SCF adaption
 * entries, the FS parameter record and the IR info block. The upload side parses byte arrays into
 * configuration, communication and address-table structures, then writes ident numbers, startup
 * mode, AR UUID, DCP/SNMP settings and I/O addresses onto the device's modules and submodules.
 * Both sides work through the shared IODevice, interfaceSubmodule and controllerInterfaceSubmodule
 * members. Several values come from named methods invoked with BaseActions.CallMethod, where
 * IMethodData.Arguments carries both inputs and outputs.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.ConfigData;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.DcpReadOnly;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy.SecurityClass1Upload;
using Siemens.Automation.ObjectFrame;
using AttributeValues = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    using Siemens.Automation.BaseServices;
    using Siemens.Automation.CommonServices;
    using Siemens.Automation.DomainServices.Interface;
    using Siemens.Automation.FrameApplication;
    using Siemens.Automation.ObjectFrame.Meta;
    using Siemens.Automation.OnlineHelp;
    using Siemens.Automation.Utilities;
    using Siemens.Welrator.HwConfiguration.Basics.Identifier;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Common;
    using Siemens.Welrator.HwConfiguration.BusinessLogic.Utilities;
    using Siemens.Welrator.HwConfiguration.Model.NetworkDebug.NetworkCommunication;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SniF;
    using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator.Frames;

    /// <summary>
    /// Strategy of SDB generating for IO device
    /// </summary>
    partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension, IPnDeviceSdbStrategy, IPnDeviceSdbStrategyBase, IPnDeviceSdbUploadStrategy, IPnDeviceUploadStrategyExtension, ISubslotDataCreatorHelper
    {
        #region PUBLIC METHODS

        /// <summary>Computes the identification number for the module.</summary>
        /// <param name="module">Module object for which the ID should be computed.</param>
        /// <returns>ID number computed for the module.</returns>
        public virtual uint GetIdentNumber(object module)
        {
            // The same access code is used for both reads, so Reset is needed before the fallback
            // read to clear the ValueNotSet state left by the first one.
            var code = new AttributeAccessCode();
            // The first read asks for the ident number as uint under the literal attribute name.
            // Only when that value is not set does the code read it again as int under the
            // Attributes constant and cast it to uint.
            uint result = ((IConfigObject) module).AttributeAccess.GetAnyAttribute<uint>("PnModuleIdentNumber", code);
            if (code.Code == AttributeAccessCode.AccessCode.ValueNotSet)
            {
                code.Reset();
                result = (uint) ((IConfigObject) module).AttributeAccess.GetAnyAttribute<int>(Attributes.PnModuleIdentNumber, code);
            }

            return result;
        }

        /// <summary>
        /// Gets the RTA retries.
        /// </summary>
        /// <returns>The rta retries.</returns>
        public ushort GetRTARetries()
        {
            // Block versions below 258 take the value from the watchdog factor. Versions from 258
            // on derive it from the sync domain's frame blocks.
            if (GetBlockVersion() < 258)
            {
                var code = new AttributeAccessCode();
                long value = this.IODevice.AttributeAccess.GetAnyAttribute<long>(Attributes.PnIoWatchdogFactor, code);
                if (!code.IsOkay)
                {
                    // Used only when the watchdog factor cannot be read. It returns the
                    // PnSdbAlarmRetries attribute of the interface submodule, or 3 if that
                    // attribute has no value.
                    return (ushort)interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnSdbAlarmRetries", code, 3);
                }
                else
                {
                    // The watchdog factor is capped at 15. For example, 7 returns 7 and 20 returns
                    // 15.
                    return (ushort) (value < 15 ? value : 15);
                }
            }

            // From here on every path that has no sync domain, no AcfSyncDomain or no preferred
            // frame blocks returns 3.
            var cfg = interfaceSubmodule.ConfigObject.GetSyncDomainOfInterface();

            if (cfg == null) // Not assigned
                return 3;

            var syncDomain = cfg.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;

            if (syncDomain == null)
                return 3;

            var preferedFrameBlocks = syncDomain.GetSDB2008FrameBlocks(this.interfaceSubmodule.ConfigObject);

            if (preferedFrameBlocks.Count == 0)
                return 3;

            // One block with a FrameID between 0x0700 and 0x0FFF inclusive is enough to return 6.
            // Otherwise the loop ends and the result is 3.
            foreach (var preferedFrameBlock in preferedFrameBlocks)
            {
                if (preferedFrameBlock.FrameID >= 0x0700 && preferedFrameBlock.FrameID <= 0x0FFF)
                {
                    return 6;
                }
            }

            return 3;
        }

        /// <summary>Gets the RTATimeoutFactor.</summary>
        /// <returns>the RTATimeoutFactor.</returns>
        public ushort GetRTATimeoutFactor()
        {
            // Older block versions skip the feature-specific call and the formula, and use only
            // the RTATimeoutFactor attribute value with 1 as the default argument.
            if (GetBlockVersion() < 258)
            {
                return GetAttributeValue(Attributes.RTATimeoutFactor, 1);
            }

            var methodData = this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetFeatureSpecificRTATimeoutFactor";

            // The called method signals through ReturnValue whether it has a feature-specific
            // factor. When it returns true, the factor is read from the "RTATimeoutfactor"
            // argument it filled.
            this.interfaceSubmodule.BaseActions.CallMethod(methodData);

            // A null ReturnValue or false falls through to the computed factor below.
            if (methodData.ReturnValue != null)
                if (((bool)methodData.ReturnValue))
                    return (ushort)methodData.Arguments["RTATimeoutfactor"];

            var code = new AttributeAccessCode();
            // RTA TimeoutFactor (via AS side)
            // trt = SCF x RR x WDT x 1/32
            // check limit
            // trt_limit = min(trt;1920ms)
            // TimeoutFactor = trt_limit / 100ms => rounded up
            // up -> to next value > 0

            var frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(this.IODevice, false);

            // With no frame data the send clock factor defaults to 32. The reduction ratio is then
            // 0, so the zero check below still sends such a device to the attribute fallback.
            long sendClockFactor;
            if ((frameDataList == null) || (frameDataList.Count == 0))
            {
                sendClockFactor = 32;
            }
            else
            {
                sendClockFactor = frameDataList[0].SendClockFactor;
            }

            // Reduction ratio 
            var rr = ((frameDataList == null) || (frameDataList.Count == 0)) ? 0 : frameDataList[0].DeviceLocalReductionRatio;

            // Watchdogfactor
            var wdFactor = this.IODevice.AttributeAccess.GetAnyAttribute<long>(Attributes.PnIoWatchdogFactor, code.GetNew(), 3);

            // Any zero factor makes the formula meaningless, so the attribute value is returned
            // instead of dividing into a zero timeout.
            if (sendClockFactor == 0 || rr == 0 || wdFactor == 0)
                return GetAttributeValue(Attributes.RTATimeoutFactor, 1);

            // Example: SCF 32, RR 128 and watchdog factor 10 give 32*128*10/32 = 1280. The limit
            // is not reached, and 1280/100 = 12.8 is rounded up to 13.
            double trt = (double)(sendClockFactor * rr * wdFactor) / 32;
            // The limit works out to 1.024*1000*1.875 = 1920, which matches the 1920 ms cap. For
            // example, SCF 32, RR 512 and watchdog 10 give 5120, which is capped to 1920 and
            // returns ceil(19.2) = 20.
            double trt_limit = Math.Min(trt, ((1024 / 1000.0) * 1000 * 1.875));

            return (ushort)Math.Ceiling((double)(trt_limit / (100)));
        }

        /// <summary>
        /// Gets the frame ressource from frame data.
        /// </summary>
        /// <returns>The frame ressource from frame data.</returns>
        public byte[] GetFrameRessource(bool input)
        {
            return new byte[0];
        }
        /// <summary>
        /// Gets the local SCF adaption entries.
        /// </summary>
        /// <returns>List with local SCF adaption blocks that are assigned to the interface submodule of the device.</returns>
        public IList<byte[]> GetLocalSCFAdaptionBlock()
        {
            // Returns one entry per frame whose adaption entry is non-empty, so the list can be
            // shorter than the frame list or empty.
            IList<byte[]> scfEntries = new List<byte[]>();

            var frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(this.IODevice, false);
            var methodData = this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            methodData.Name = "GetLocalSCFAdaptionEntry";
            // A null frame list is treated as a configuration error and throws. An empty list
            // simply returns an empty result.
            if (frameDataList == null)
            {
                throw new PNFunctionsException("Could not found any PnFrameData objects aggregated on the device interface submodule.");
            }

            foreach (var frameData in frameDataList)
            {
                // One IMethodData object is reused for every frame. The PnFrameData argument is
                // overwritten before each call, and the output argument is read before the next
                // iteration replaces it.
                methodData.Arguments[Attributes.PnFrameData] = frameData;

                this.interfaceSubmodule.BaseActions.CallMethod(methodData);

                // A false return from the called method aborts the whole collection with an
                // exception, and no partial list is returned.
                if (!((bool)methodData.ReturnValue))
                {
                    throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                }

                var scfEntry = methodData.Arguments["LocalSCFAdaptionEntry"] as byte[];
                if (((byte[])methodData.Arguments["LocalSCFAdaptionEntry"]).Length != 0)
                {
                    scfEntries.Add(scfEntry);
                }
            }

            return scfEntries;
        }

        /// <summary>
        /// Gets recordset 57424 data with NoSWFFSUpload TRUE.
        /// </summary>
        /// <returns>Recordset 57424 data with NoSWFFSUpload TRUE.</returns>
        public IList<byte[]> GetARRecordData()
        {
            // The record is built from the inside out. The FS parameter block is serialized into
            // the 0x0609 parameter block, which is serialized into dataset 57424. Each AddSubblock
            // or AddParaBlock gets a ToByteArray result, so every inner block must be complete
            // before it is added.
            List<byte[]> recordDataRecords = new List<byte[]>();
            var recordSet = new ParameterDatasetStruct();
            recordSet.ParaDSNumber = 57424;
            var paramDs = new ParameterDSStruct();
            paramDs.ParaBlockType = 0x0609;
            paramDs.ParaBlockVersion = 0x100;
            var fsBlock = new FSParameterBlockStruct();
            fsBlock.ParaBlockType = 0x0601;
            fsBlock.FSParameterMode = 1;
            fsBlock.FSParameterUUID = this.GetFSUParameterUUID();
            paramDs.AddSubblock(fsBlock.ToByteArray);
            recordSet.AddParaBlock(paramDs.ToByteArray);
            // The returned list always holds exactly this one record.
            recordDataRecords.Add(recordSet.ToByteArray);
            return recordDataRecords;
        }
        /// <summary>Gets the FSU parameter UUID.</summary>
        /// <returns>FSU parameter UUID.</returns>
        private byte[] GetFSUParameterUUID()
        {
            // The hash input is the PRM data block followed by the config data block. For RT class
            // 3 devices, the device's IR data ID is appended three times, so a change in any of
            // these parts changes the UUID.
            var md5List = new List<byte>();
            md5List.AddRange(this.GetPrmDataBlock());
            md5List.AddRange(this.GetConfigDataBlock());
            if (SdbUtility.GetRtClassfromFrameDataListOf(this.IODevice.ConfigObject.CoreObject) == AttributeValues.PnRtClass.RtClass3)
            {
                var irDataId = SdbUtility.GetIRDataIDOfDevice(interfaceSubmodule);
                md5List.AddRange(irDataId);
                md5List.AddRange(irDataId);
                md5List.AddRange(irDataId);
            }

            byte[] md5 = null;
            // The MD5 result is written to the out parameter and returned as the FS parameter
            // UUID.
            MD5Encryptor.Encrypt(md5List.ToArray(), out md5);
            return md5;
        }

        /// <summary>
        /// Is IR Info block required
        /// </summary>
        public bool IsIRInfoBlockRequired()
        {
            var frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(this.IODevice, false);
            // An IR info block is required only when the first frame of the device is frame class
            // 3 and its sync domain has advanced startup mode active. Every other case returns
            // false.
            if ((frameDataList != null) && (frameDataList.Count > 0) && (frameDataList[0].FrameClass == 3))
            {
                var cfg = interfaceSubmodule.ConfigObject.GetSyncDomainOfInterface();
                if (cfg == null) return false;

                var syncDomain = cfg.AcfManager.GetAcfByName("AcfSyncDomain") as IAcfSyncDomain;
                if (syncDomain == null)
                    return false;

                if (syncDomain.IsAdvancedStartupModeActive)
                    return true;
            }

            return false;
        }

        /// <summary>
        /// Get IR Info block content
        /// </summary>
        public byte[] GetIRInfoBlock()
        {
            var irinfoBlock = new IRInfoBlockStruct();
            // The body is filled first with the IR data ID and then with the DFP IOCR entries
            // between controller and device interface.
            irinfoBlock.irInfoStructBody.IRDataUUID = SdbUtility.GetIRDataIDOfDevice(this.interfaceSubmodule);

            SdbUtility.GetDFPIOCREntries(irinfoBlock.irInfoStructBody, this.controllerInterfaceSubmodule, this.interfaceSubmodule);

            // The block length must be updated after the body is filled and before serialization,
            // or the header would not match the content.
            irinfoBlock.UpdateBlockLength();
            return irinfoBlock.ToByteArray;
        }
        #endregion PUBLIC METHODS

        #region PRIVATE METHODS
        /// <summary>Gets the subframe offset for a specific subframe id.</summary>
        /// <param name="dfpFrame"> The dfp frame object.</param>
        /// <param name="subframeId">The submodule id.</param>
        /// <returns>Subframe offset.</returns>
        private ushort GetSubframeOffset(IPnDfpFrameData dfpFrame, int subframeId)
        {
            // The offset counts the subframes that come before subframeId in transmit order. For
            // direction 0 these are the lower indexes starting at 1. For direction 1 they are the
            // indexes above subframeId, counted down from the last key. Null entries are not
            // counted.
            var subFramesLength = 0;
            var numberOfSubframes = 0;

            switch (dfpFrame.FrameDirection)
            {
                case 0:
                    for (var index = 1; subframeId > index; index++)
                    {
                        if (dfpFrame.Subframes[index] is null)
                        {
                            continue;
                        }

                        numberOfSubframes++;
                        subFramesLength += dfpFrame.Subframes[index].SubframeLength;
                    }

                    break;

                case 1:
                    for (var index = dfpFrame.Subframes.Keys[dfpFrame.Subframes.Count - 1]; subframeId < index; index--)
                    {
                        if (dfpFrame.Subframes[index] is null)
                        {
                            continue;
                        }

                        numberOfSubframes++;
                        subFramesLength += dfpFrame.Subframes[index].SubframeLength;
                    }

                    break;
            }

            var numPaddingBytes = NetworkDebugSettings.GetDfpSfBeginNumPaddingBytes(this.interfaceSubmodule.CoreObject);

            // Each counted subframe, plus the requested one, adds 6 bytes on top of the counted
            // subframe lengths and the padding bytes. Example: direction 0, subframeId 3,
            // subframes 1 and 2 with lengths 10 and 20 give 3*6 + 30 + padding = 48 + padding.
            return (ushort)((numberOfSubframes + 1) * 6 + subFramesLength + numPaddingBytes);
        }

        /// <summary>
        /// Is DCP read only enabled
        /// </summary>
        public bool IsDcpReadOnlyEnabled()
        {
            return new DcpReadOnlyDto(interfaceSubmodule).DcpEnableReadOnly;
        }
        #endregion PRIVATE METHODS

        #region Upload methods

        /// <summary>
        /// Information if DcpEnableReadOnly parameter is supported by IO device.
        /// </summary>
        /// <param name="interfaceSubmodule">Interface submodule of IO device.</param>
        /// <returns>True if DcpEnableReadOnly is supported by IO device.</returns>
        private bool IsDcpReadOnlySupportedByIODevice(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject interfaceSubmodule)
        {
            var code = new AttributeAccessCode();
            // Support is judged only by whether the attribute can be read. The value read is
            // discarded.
            interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("DCPEnableReadOnly", code);
            return code.IsOkay;
        }

        /// <summary>
        /// Information if SNMP read only community name parameter is supported.
        /// </summary>
        /// <param name="headModule">Head module.</param>
        /// <returns>True if SNMP read only community name is supported.</returns>
        private bool IsSnmpCommunityNamesSupportedByIODevice(Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject headModule)
        {
            var code = new AttributeAccessCode();
            // As with DCP, only the success of the read matters, not the community name returned.
            headModule.AttributeAccess.GetAnyAttribute<string>("SNMPReadOnlyCommunityName", code, string.Empty);
            return code.IsOkay;
        }

        #region upload

        /// <summary>
        /// Interpret IOCR(xml) information of IO Device.
        /// </summary>
        /// <param name="data">Byte array of IOCR xml information</param>
        public virtual void InterpretIOCRData(byte[] data)
        {
            // Forwards to the overload that takes the device's core object.
            this.InterpretIOCRData(this.IODevice.ConfigObject.CoreObject, data);
        }

        /// <summary>
        /// Interpret configuration data of IO Device (submodule name, subslot numbers).
        /// </summary>
        /// <param name="data">Byte array of IO device configuration data (data inside Config block, see IEC-61158)</param>
        public virtual void InterpretConfigurationData(byte[] data)
        {
            var hwcnBasicsFacade = this.interfaceSubmodule.HwcnBasicsFacade;

            // collect subslot infos of all modules with a quality attribute
            Dictionary<int, Siemens.Welrator.HwConfiguration.Basics.Basics.IConfigObject> qualityModules = new Dictionary<int, IConfigObject>();

            // Only the first module found at a given slot position is checked. Modules without a
            // readable QualityInformation attribute are left out of the map.
            foreach (var moduleObject in this.Modules)
            {
                int moduleSlot = AttributeUtilities.GetPositionNumber(moduleObject);
                if (!qualityModules.ContainsKey(moduleSlot))
                {
                    var configModule = hwcnBasicsFacade.GetConfigObject(moduleObject);
                    AttributeAccessCode attributeAccessCode = new AttributeAccessCode();
                    configModule.AttributeAccess.GetAnyAttribute<int>(Attributes.QualityInformation, attributeAccessCode, -1);
                    if (attributeAccessCode.IsOkay)
                    {
                        qualityModules.Add(moduleSlot, configModule);
                    }
                }
            }

            // Returning here when no module carries quality information avoids loading the parser
            // and parsing the data at all.
            if (qualityModules.Count == 0)
            {
                return;
            }

            // The whole byte array is parsed as configuration data. Slot blocks whose slot number
            // has no quality module are skipped below.
            var configurationSdb = ((IDeviceSdbParser)hwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb.DeviceSdbDlc", false))
                .InitConfiguration(data, 0, data.Length);
            foreach (ISlotBlock slotBlock in configurationSdb.SlotBlocks)
            {
                if (!qualityModules.TryGetValue(slotBlock.Slot_Nr, out var configObject))
                {
                    continue;
                }

                IMethodData methodData = hwcnBasicsFacade.CreateMethodData();
                // Each matching module receives its own complete slot block through the named
                // method, with index 12545 and PROFINET as the communication type.
                methodData.Name = "DecompileIODevParamconfig";
                methodData.Arguments[Attributes.Index] = 12545;
                methodData.Arguments["CommunicationType"] = "PROFINET";
                methodData.Arguments["SubBlock"] = slotBlock.GetCompleteDataBlock();
                configObject.BaseActions.CallMethod(methodData);
            }
        }

        /// <summary>
        /// Sets the ident numbers of the modules, the interface submodule and the port submodules from uploaded configuration data.
        /// </summary>
        /// <param name="methodData">Contains ConfigObject and Arguments.</param>
        private void GenericMethodSetUploadProxyConfigurationData(IMethodData methodData)
        {
            if (methodData == null)
            {
                return;
            }

            // The uploaded bytes come from the "DataRecords" argument. The ConfigObject carried by
            // methodData is used as the head module, both for its port modules and its subslot
            // number.
            var data = methodData.Arguments["DataRecords"] as byte[];
            var configObject = methodData.ConfigObject;
            var deviceConfigurationDataRoot = ((IDeviceSdbParser)configObject.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb.DeviceSdbDlc", false)).InitConfiguration(data, 0, data.Length);

            // A module's ident number is overwritten only when a slot block with the module's
            // position number exists. Modules without a matching block keep their current value.
            foreach (var module in this.Modules)
            {
                int modulePos = AttributeUtilities.GetPositionNumber(module);
                var slotBlock = deviceConfigurationDataRoot.SlotBlocks.FirstOrDefault(x => x.Slot_Nr == modulePos);
                if (slotBlock != null)
                {
                    this.interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(module).AttributeAccess.SetAnyAttribute(Attributes.PnModuleIdentNumber, slotBlock.ModuleIdentNumber);
                }
            }

            var modules = configObject.GetPortModules();
            var subslotNumberDictionary = new Dictionary<int, IConfigObject>();
            foreach (IConfigObject module in modules)
            {
                var code = new AttributeAccessCode();
                int subSlotNumber = module.AttributeAccess.GetAnyAttribute<int>(Attributes.PnSubslotNumber, code, -1);
                // Dictionary.Add throws when two port modules report the same subslot number. This
                // includes two modules that both lack the attribute and both get the default -1.
                subslotNumberDictionary.Add(subSlotNumber, module);
            }

            var headModuleSubslotNumber = configObject.AttributeAccess.GetAnyAttribute<uint>(Attributes.PnSubslotNumber);
            foreach (var slotBlockElement in deviceConfigurationDataRoot.SlotBlocks)
            {
                foreach (var subModuleDescription in slotBlockElement.SubmoduleDescriptions)
                {
                    // The mask keeps the high nibble and the low byte, so 0x8000, 0x8100 and so on
                    // up to 0x8F00 match here. A value such as 0x8001 fails this test but passes
                    // the 0xF000 test below, because 0x8001 & 0xF000 = 0x8000.
                    if ((subModuleDescription.Sub_Slot_Nr & 0xF0FF) == 0x8000)
                    {
                        this.interfaceSubmodule.AttributeAccess.SetAnyAttribute(Attributes.PnSubmoduleIdentNumber, subModuleDescription.Submodule_Identnumber);

                        // PROFINET device short documentation, chapter 3.3.4
                        if ((subModuleDescription.Sub_Slot_Nr == headModuleSubslotNumber) && (subModuleDescription.DiscardIOXS == 1))
                        {
                            // IOXS is marked as not required only when the matching subslot is the
                            // head module's own subslot and the device reports DiscardIOXS as 1.
                            interfaceSubmodule.AttributeAccess.SetAnyAttribute("PnIoIOXSRequired", false);
                        }
                    }
                    else if ((subModuleDescription.Sub_Slot_Nr & 0xF000) == 0x8000)
                    {
                        // Other subslots in the 0x8000 to 0x8FFF range update the port module with
                        // the same subslot number. Subslots with no matching port module are
                        // ignored.
                        if (subslotNumberDictionary.TryGetValue((int)subModuleDescription.Sub_Slot_Nr, out var portModule))
                        {
                            portModule.AttributeAccess.SetAnyAttribute(Attributes.PnSubmoduleIdentNumber, subModuleDescription.Submodule_Identnumber);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Information has been uploaded from alarm CR blocks.
        /// </summary>
        public virtual void InterpretAlarmCRData(byte[] data)
        {
        }

        /// <summary>
        /// Interpret communication data.
        /// </summary>
        /// <param name="data">Byte array of Communication data (Data record 0xBF04, engineering backpack)</param>
        /// <seealso cref="CommunicationStruct"/>
        public virtual void InterpretCommunicationData(byte[] data)
        {
            if (data == null)
            {
                return;
            }

            // The startup mode is written only if the interface submodule has the startup-mode
            // enum attribute. Even then, only values 0 and 1 change it, and any other value leaves
            // the current setting.
            CommunicationStruct communicationStruct = new CommunicationStruct(data);

            var accessCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
            this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<Siemens.Welrator.HwConfiguration.Basics.Basics.ICompositeAttribute>(
                Attributes.PnIoArStartupModeEnumText,
                accessCode,
                null);

            if (accessCode.IsOkay)
            {
                if (communicationStruct.StartupMode == 0)
                {
                    // Mode 0 maps to the Legacy text and the stored mode value 2, while mode 1
                    // below maps to Advanced and the value 1. The text and the byte are always set
                    // together so they stay consistent.
                    this.interfaceSubmodule.AttributeAccess.SetAnyAttribute(
                        Attributes.PnIoArStartupModeEnumText,
                        "$2#Legacy%");

                    this.interfaceSubmodule.AttributeAccess.SetAnyAttribute(
                        Attributes.PnIoArStartupMode,
                        (byte)2);
                }
                else if (communicationStruct.StartupMode == 1)
                {
                    this.interfaceSubmodule.AttributeAccess.SetAnyAttribute(
                        Attributes.PnIoArStartupModeEnumText,
                        "$1#Advanced%");

                    this.interfaceSubmodule.AttributeAccess.SetAnyAttribute(
                        Attributes.PnIoArStartupMode,
                        (byte)1);
                }
            }

            // The AR UUID is written in every call with non-null data, whatever the startup mode
            // result.
            CoreBlob blob = new CoreBlob(communicationStruct.ARUuid);
            this.interfaceSubmodule.AttributeAccess.SetAnyAttribute(Attributes.PnIoArUuid, blob);

            // The enabled container of the interface submodule is used both for the SNMP support
            // check and as the target of the community name attributes.
            var portModule = this.interfaceSubmodule.CoreObject.GetLinkedObject(DeviceItemData.Container, GetLinkedObjectsFlags.CheckIsEnabled);

            // Security values are taken from the upload only when the device supports both DCP
            // read-only and SNMP community names. If either is missing, nothing is changed.
            if (this.IsDcpReadOnlySupportedByIODevice(this.interfaceSubmodule))
            {
                if (this.IsSnmpCommunityNamesSupportedByIODevice(portModule.GetConfigObject()))
                {
                    IDcpEnableReadOnlyProvider dcpEnableReadOnlyProvider = new DcpEnableReadOnlyProvider();
                    ISnmpCommunityNameProvider snmpCommunityNameProvider = new SnmpCommunityNameProvider();
                    ISecurityClass1UploadDto dto = new SecurityClass1UploadDto(portModule, communicationStruct, dcpEnableReadOnlyProvider, snmpCommunityNameProvider);

                    this.interfaceSubmodule.AttributeAccess.SetAnyAttribute(
                        "DCPEnableReadOnly",
                        dto.DcpEnableReadOnlyValue);

                    IAttributeAccess snmpAccess = portModule.GetConfigObject().AttributeAccess;
                    string readOnlyValue = dto.SnmpReadOnlyCommunityNameBackPackValue;
                    string writeValue = dto.SnmpReadWriteCommunityNameBackPackValue;

                    // Empty or null community names from the upload are not written, so the
                    // configured names stay in place. The DCP read-only value above is written
                    // unconditionally.
                    if (!string.IsNullOrEmpty(readOnlyValue))
                    {
                        snmpAccess.SetAnyAttribute(Attributes.SNMPReadOnlyCommunityName, readOnlyValue);
                    }

                    if (!string.IsNullOrEmpty(writeValue))
                    {
                        snmpAccess.SetAnyAttribute(Attributes.SNMPReadWriteCommunityName, writeValue);
                    }
                }
            }
        }

        /// <summary>
        /// Interpret the address table of the IO device.
        /// </summary>
        /// <param name="data">Byte array of the address table data</param>
        /// <seealso cref="AddressTable"/>
        public virtual void InterpretAddressTable(byte[] data)
        {
            if (data == null)
            {
                return;
            }

            // The descriptor needs every module and addressed submodule registered before any
            // address entry is added, because the entries are matched to them by slot and subslot.
            var descriptor = new UploadSlaveDescriptor();
            // The compile target is set to the controller interface before addresses are resolved
            // against it.
            this.SetCompileTarget(this.controllerInterfaceSubmodule);

            foreach (IConfigBase module in this.GetModulesInternal())
            {
                int modulePosition = AttributeUtilities.GetPositionNumber(module);

                descriptor.AddConfigObject(module, modulePosition);

                foreach (IConfigBase submodule in this.GetSubmodulesInternal(module))
                {
                    var currentCode = new AttributeAccessCode();
                    var subModulePostion = submodule.AttributeAccess.GetAnyAttribute<int>(Attributes.PnSubslotNumber, currentCode, -1);

                    // Submodules without a readable subslot number are not registered. Addresses
                    // for them can only attach to their module through the -1 fallback below.
                    if (currentCode.IsOkay)
                    {
                        descriptor.AddConfigObject(submodule, modulePosition, subModulePostion);
                    }
                }
            }

            var addressTableStruct = new AddressTable(data);

            foreach (AddressTableEntryStruct addressTable in addressTableStruct.AddressTableBlocks)
            {
                // Entries with subslot 0xFFFF or 0 are skipped entirely.
                if (addressTable.SubslotNumber != 0xFFFF && addressTable.SubslotNumber != 0)
                {
                    // A zero virtual address length always means a virtual address, whatever the
                    // IO identifier. An IO identifier other than 0 or 1 leaves the enum's default
                    // value.
                    var ioType = default(AttributeValues.IoType);

                    if (addressTable.VirtualAddressLength == 0)
                    {
                        ioType = AttributeValues.IoType.VirtualAddress;
                    }
                    else if (addressTable.IOIdentifier == 0)
                    {
                        ioType = AttributeValues.IoType.Inputs;
                    }
                    else if (addressTable.IOIdentifier == 1)
                    {
                        ioType = AttributeValues.IoType.Outputs;
                    }

                    if (!descriptor.AddAddressDescriptor(
                        addressTable.LogicalAddress,
                        addressTable.VirtualAddressLength,
                        addressTable.AlarmOBNr,
                        0,
                        ioType,
                        addressTable.TPANr,
                        addressTable.SlotNumber,
                        addressTable.SubslotNumber))
                    {
                        // Special case:
                        // if no submodule is declared in data library module SDB e.g. DI 32/DQ32xDC24V/0.5A HF, 6ES7 523-1BL00-0AA0, V2.0.0, and we
                        // receive addresses referring to this non-existing submodule,
                        // we want to add them to the associated module
                        descriptor.AddAddressDescriptor(
                        addressTable.LogicalAddress,
                        addressTable.VirtualAddressLength,
                        addressTable.AlarmOBNr,
                        0,
                        ioType,
                        addressTable.TPANr,
                        addressTable.SlotNumber,
                        -1);
                    }
                }
            }

            // Addresses are packed for the owner of the interface before the classic module
            // address format is created from the packed result.
            var headModule = NavigationUtilities.GetOwnerOfInterface(this.interfaceSubmodule);
            descriptor.PackAddresses(headModule);

            descriptor.CreateModuleAddressesClassicFormat();
        }

        #endregion upload

        #endregion Upload methods
    }
}

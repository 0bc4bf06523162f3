/*
 * Builds parts of a PN IO device's system data from the hardware configuration: IR data parameter
 * blocks for interface submodules and ports, per-subslot configuration records, and input/output
 * communication-relation entries derived from the device's frame data objects. The configuration
 * records live in the configData dictionary, keyed by module object id. InitializeConfigData has
 * to fill that dictionary before GetConfigurationSubslotData or GetConfigDataBlock read it.
 * GetCREntry walks the same module/submodule structure as the configuration records, but filters
 * it by API. It also relies on the lazily resolved CompileTarget to pick which connected IO device
 * receives the computed update time.
 */
using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.LinkNavigator;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.ApduSubslotDataCreator;
using Siemens.Welrator.HwConfiguration.PNFunctions.Tailor.ASOM_SDB;
using System;
using System.Collections.Generic;
using System.Linq;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
using static Siemens.Welrator.HwConfiguration.PNFunctions.Common.PnNavigationUtility;
using AttributeNames = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeNames;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension, IPnDeviceSdbStrategy, IPnDeviceSdbStrategyBase, IPnDeviceSdbUploadStrategy, IPnDeviceUploadStrategyExtension, Common.SdbStrategies.SubslotDataCreator.ISubslotDataCreatorHelper
    {
        // allows to get access to the port that corresponds to the given stationNumber and subslotNumber
        private static IConfigBase GetPort(int stationNumber, int subslotNumber, int slotNumber, IConfigObject pnInterface)
        {
            // Resolves the device's controller, then scans every IO device of that controller and
            // uses the first one whose first PN station number equals stationNumber. It looks the
            // port up under that device's parent by slot and subslot. Returns null if there is no
            // IO device, no controller, or no station match.
            IConfigBase ioDevice = Siemens.Welrator.HwConfiguration.Basics.Utilities.NavigationUtilities.GetIODevice(pnInterface, null);
            if (ioDevice != null)
            {
                IConfigBase ioController = NavigationUtilities.GetIOControllerFromIODevice(ioDevice);
                if (ioController == null)
                    return null;
                IConfigObjectCollection ios = NavigationUtilities.GetIoDevicesOfIoController(ioController);
                if (ios != null && ios.Count > 0)
                {
                    foreach (IConfigBase ioDev in ios)
                    {
                        int devStation = AttributeUtilities.GetFirstPnStationNumber(ioDev);
                        if (devStation == stationNumber)
                        {
                            return GetPortBySubslotNumber(NavigationUtilities.GetParent(ioDev), slotNumber, subslotNumber);
                        }
                    }
                }
            }
            return null;
        }

        /// <summary>
        /// Rearranges a parameter blob into two regions: the 4-byte station header followed by each
        /// sub-block's header bytes and zero padding, then every sub-block's parameter bytes
        /// concatenated at the end. Example: subBlocklength 20 and paramLength 8 puts 6 header
        /// bytes plus 4 zero bytes in the first part and 8 bytes in the second, and the next
        /// sub-block starts 20 bytes later.
        /// </summary>
        private static byte[] GetData(ref BlobCreator bcParamData, int moduleCount)
        {
            List<byte> firstPart = new List<byte>(bcParamData.CurrentBufferSize);
            List<byte> secondPart = new List<byte>(bcParamData.CurrentBufferSize);
            firstPart.AddRange(bcParamData.DeSerializeByteArrayOfKnownSize(4)); //station header

            for (int i = 0; i < moduleCount; i++)
            {
                // Remember the sub-block start so the two length fields can be peeked and then
                // read again as part of the header.
                int index = bcParamData.Index;
                ushort subBlocklength = (ushort)bcParamData.DeSerializeShort();
                ushort paramLength = (ushort)bcParamData.DeSerializeShort();
                // Rewind so the length fields just peeked are also copied into the first part.
                bcParamData.Index = index;

                firstPart.AddRange(bcParamData.DeSerializeByteArrayOfKnownSize(6));
                // Header bytes 6 and 7 are skipped and never copied, which is why the padding
                // formula subtracts the full 8-byte header.
                bcParamData.Index += 2;
                secondPart.AddRange(bcParamData.DeSerializeByteArrayOfKnownSize(paramLength));

                //padding
                int padding = subBlocklength - 8 - paramLength;
                // A declared length smaller than 8 + paramLength gives a negative padding, so this
                // loop adds nothing.
                for (int j = 0; j < padding; j++)
                {
                    firstPart.Add((byte)0);
                }

                // Advance by the declared sub-block length rather than by the bytes consumed, so
                // any trailing bytes in the source sub-block are skipped.
                bcParamData.Index = index + subBlocklength;
            }

            firstPart.AddRange(secondPart);
            return firstPart.ToArray();
        }

        #region IRData

        /// <summary>
        /// Collects every interface submodule and port among the modules and their submodules, then
        /// builds one parameter block per object that has PD data blocks. The slot number comes
        /// from the interface's owner module and stays 0 when there is no owner.
        /// </summary>
        private IRDataV101 GenerateIRDataV101()
        {
            int slotNumber = 0;
            IConfigBase module = NavigationUtilities.GetOwnerOfInterface(interfaceSubmodule);
            AttributeAccessCode accessCodeDummy = new AttributeAccessCode();
            if (module != null)
            {
                slotNumber = ((IConfigObject)module.AcfManager).AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, accessCodeDummy);
            }

            IRDataV101 iRData = new IRDataV101();
            List<IConfigBase> configObjects = new List<IConfigBase>();
            // Each module is checked itself and then each of its submodules, so a module and its
            // submodules can both contribute objects.
            foreach (var module2 in this.Modules)
            {
                if (module2 != null)
                {
                    IConfigBase configBase = this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(module2);
                    if (configBase != null)
                    {
                        DeviceItemType deviceItemType = DeviceItemType.Get(configBase);
                        if (deviceItemType.InterfaceSubmodule || deviceItemType.Port)
                        {
                            configObjects.Add(configBase);
                        }
                        foreach (var submod in GetSubmodulesInternal(configBase))
                        {
                            DeviceItemType submodDeviceItemType = DeviceItemType.Get(submod);
                            if (submodDeviceItemType.InterfaceSubmodule || submodDeviceItemType.Port)
                            {
                                configObjects.Add(submod);
                            }
                        }
                    }
                }
            }

            // The explicit element type makes foreach cast each IConfigBase to IConfigObject, so
            // an element that does not implement it throws InvalidCastException.
            foreach (IConfigObject configObject in configObjects)
            {
                IRDataParameterBlock prmBlock = new IRDataParameterBlock();
                uint api = configObject.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnAPI, accessCodeDummy.GetNew(), 0);
                prmBlock.API = api;
                // Every block uses the slot of the interface's owner module, not a slot read from
                // the object itself.
                prmBlock.SlotNumber = (ushort)slotNumber;
                int subslot = configObject.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnSubslotNumber, accessCodeDummy.GetNew());
                prmBlock.SubslotNumber = (ushort)subslot;

                ParameterDataBlockStruct pdDataset = GetParam_GetPDDataBlocks(configObject);
                // An object without PD data blocks gets no parameter block at all, even if it
                // could have produced an IR data record.
                if (pdDataset != null && pdDataset.ParamBlockCount != 0)
                {
                    ParameterDatasetStruct pdIrParamDs = GetPDIRData(configObject, slotNumber, subslot);

                    for (int i = 0; i < pdDataset.ParamBlockCount; i++)
                    {
                        ParameterDatasetStruct paramDs = pdDataset.GetParamDataset(i);
                        prmBlock.AddDataRecord(paramDs.ToByteArray);
                    }

                    // GetPDIRData leaves the dataset without sub-blocks unless its interface and
                    // IRT-mode checks pass, so this count decides whether the IR record is
                    // appended.
                    if (pdIrParamDs.ParamSubBlockCount > 0)
                    {
                        //write to the end of all param datarecords
                        prmBlock.AddDataRecord(pdIrParamDs.ToByteArray);
                    }

                    // Blocks with no data records are not added to the result.
                    if (prmBlock.NumberOfDataRecords > 0)
                    {
                        iRData.AddSubmoduleParameterBlock(prmBlock.ToByteArray);
                    }
                }
            }
            return iRData;
        }

        /// <summary>
        /// Produces a single IR data record for the device interface submodule only. The slot is
        /// resolved from the module list and the subslot from the submodule's PN subslot attribute.
        /// </summary>
        private IRData GenerateIRDataV100()
        {

            // Get modules
            IList<object> modules = this.GetModules();

            // Determine PN No. of the device interface submodule's slot
            int slotNumber = Common.Utility.GetSlotNumber(this.interfaceSubmodule, modules);

            AttributeAccessCode accessCodeDummy = new AttributeAccessCode();
            int subslotNumber = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PnSubslotNumber, accessCodeDummy.GetNew());

            IRData iRData = new IRData
            {
                SlotNumber = slotNumber,
                SubSlotNumber = subslotNumber,
                DSNumber = (int)Common.DSNumbers.IRData
            };

            // Create the IR data record for the device interface submodule
            byte[] irDataRecord = GetPDIRData(slotNumber, subslotNumber);
            // The record bytes come from the two-argument GetPDIRData overload, with no interface
            // or IRT-mode check here, unlike the dataset overload below.
            iRData.AddRecordData(irDataRecord);

            return iRData;
        }

        /// <summary>
        /// Returns an empty dataset unless the submodule is an active PN interface submodule and
        /// GetIrtMode returns 2. Callers detect the empty case through ParamSubBlockCount.
        /// </summary>
        private ParameterDatasetStruct GetPDIRData(IConfigObject submodule, int slotNumber, int subSlotNumber)
        {
            ParameterDatasetStruct parameterDataset = new ParameterDatasetStruct();

            // Create the IR data record for the device interface submodule
            if (AttributeUtilities.IsActiveProfinetInterfaceSubmodule(submodule)
                && this.GetIrtMode() == 2)
            {
                parameterDataset.ParaDSNumber = (int)DSNumbers.IRData;
                byte[] irDataRecord = this.GetPDIRData(slotNumber, subSlotNumber);
                parameterDataset.AddParaBlock(irDataRecord);
            }

            return parameterDataset;
        }
       

        /// <summary>
        /// When no controller interface submodule is passed, it is looked up from the device. If
        /// none is found, nothing is produced.
        /// </summary>
        private void AddPdMasterTailorData(IConfigObject controllerInterfaceSubmodule, IConfigBase interfaceSubmodule, Action<ParameterDatasetStruct> addDataSetCallback)
        {
            if ( controllerInterfaceSubmodule == null)
            {
                controllerInterfaceSubmodule = NavigationUtilities.GetControllerOfDevice(interfaceSubmodule);
            }
            if (controllerInterfaceSubmodule != null)
            {
                TailorSdbLogicDecentral logic = new TailorSdbLogicDecentral(controllerInterfaceSubmodule, interfaceSubmodule);
                ParameterDatasetStruct paramDataSet = logic.GetPDMasterTailorDataDatasetStruct();
                // The callback runs only when both the dataset and the callback are non-null, so a
                // null callback silently discards the dataset.
                if ((paramDataSet != null) && (addDataSetCallback != null))
                {
                    addDataSetCallback(paramDataSet);
                }
            }

        }
        #endregion

        #region compiletarget

        /// <summary>
        /// Resolved lazily from controllerInterfaceSubmodule on first read, but only while no
        /// target is cached and a connection scope exists. Otherwise the cached value, possibly
        /// null, is returned.
        /// </summary>
        protected ICoreObject CompileTarget
        {
            get
            {
                // Once a target is cached it is kept until ResetCompileTarget clears it, even if
                // the scope changes.
                if (((this.m_CompileTarget == null) && (m_IoDeviceConnectionScope != null)))
                {
                    SetCompileTarget(controllerInterfaceSubmodule);
                }
                return m_CompileTarget;
            }
            private set
            {
                m_CompileTarget = value;
            }
        }

        private void SetCompileTarget(IConfigObject module)
        {
            // Only the first target returned by the link navigator is used. A null module or an
            // empty result leaves CompileTarget null.
            var targets = module?.LinkAccess.GetObjects("LinkNavigator", LinkNavigatorConstants.GetTargetsExt);
            CompileTarget = ((targets != null && targets.Count >= 1) ? targets[0]?.CoreObject : null);
        }

        private void ResetCompileTarget()
        {
            CompileTarget = null;
        }
        #endregion


        #region ConfigData
        /// <summary>
        /// Maps each module's core object id to its list of subslot configuration structs. The
        /// property is virtual, so derived strategies can supply their own storage.
        /// </summary>
        protected virtual IDictionary<ObjectId, List<ARConfigSubslotStruct>> configData
        {
            get
            {
                return this.m_ConfigData;
            }
            set
            {
                this.m_ConfigData = value;
            }
        }

        /// <summary>
        ///  initialize configuration data with default value
        /// </summary>
        private void InitializeConfigData()
        {
            // An existing dictionary is cleared and reused instead of replaced, so anything still
            // holding it sees the new contents.
            if (configData == null)
            {
                configData = new Dictionary<ObjectId, List<ARConfigSubslotStruct>>();
            }
            else
            {
                configData.Clear();
            }
            // The APDU controller check is made once and passed to every subslot record created
            // below.
            bool apduMode = IsAPDUController();
            foreach (ICoreObject submoduleObj in Modules)
            {
                IConfigBase module = this.interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(submoduleObj);
                List<ARConfigSubslotStruct> subslotConfigList = new List<ARConfigSubslotStruct>();
                //if there is DiagAddress
                bool bHasModuleInOutAddress = module.HasModuleInOutOrDiagAddress();
                // A module gets its own record only when it has an in/out or diagnostic address
                // and is not virtual.
                if (bHasModuleInOutAddress && !module.IsVirtual())
                {
                    //add module result to 
                    ARConfigSubslotStruct configData = CreateSubslotData(module, false, apduMode);
                    if (configData != null)
                    {
                        subslotConfigList.Add(configData);
                    }
                }
                //submodule
                IList<IConfigBase> submodules = GetSubmodulesInternalFromCache(module);
                // A module with neither submodules nor an address gets one dummy record. A module
                // with an address but no submodules gets only the record added above, because this
                // loop is empty.
                if (submodules.Count == 0 && !bHasModuleInOutAddress)
                {
                    ARConfigSubslotStruct configData = CreateSubslotData(module, true, apduMode);
                    if (configData != null)
                    {
                        subslotConfigList.Add(configData);
                    }
                }
                else
                {
                    foreach (IConfigBase submodule in submodules)
                    {
                        ARConfigSubslotStruct configData = CreateSubslotData(submodule, false, apduMode);
                        if (configData != null)
                        {
                            subslotConfigList.Add(configData);
                        }
                    }
                }
                // Every module gets a dictionary entry, even with an empty list. Dictionary.Add
                // throws ArgumentException if two modules share the same object id.
                configData.Add(module.CoreObject.Id, subslotConfigList);
            }
        }

        /// <summary>
        /// get the configure data of the submodule
        /// </summary>
        /// <param name="module"></param>
        /// <param name="submodule"></param>
        /// <param name="api"></param>
        /// <param name="subslotNumber"> the PN Subslot No. of the submodule </param>
        /// <returns></returns>
        public virtual byte[] GetConfigurationSubslotData(object module, object submodule, long api, out int subslotNumber)
        {
            //default subslotNumber
            subslotNumber = GetSubmodulesPnSubslotNumberFromCache((IConfigBase)submodule);
            // The out value starts as the submodule's cached PN subslot number and is used to find
            // the matching record.
            List<ARConfigSubslotStruct> subslotConfigList;
            // Requires InitializeConfigData to have run. The first record in the module's list
            // that matches both subslot number and API is returned.
            if (configData.TryGetValue(((IConfigBase)module).CoreObject.Id, out subslotConfigList))
            {
                foreach (ARConfigSubslotStruct dataItem in subslotConfigList)
                {
                    if (dataItem.SubslotNumber == subslotNumber
                        && dataItem.api == api)
                    {
                        return dataItem.ToByteArray;

                    }
                }
            }
            //default subslotNumber
            subslotNumber = (int)Common.DSNumbers.DummySubslotNumber;
            // With no match, the out value is replaced by the dummy subslot number and an empty
            // array is returned, so callers must check the length.
            return new byte[0];
        }

        /// <summary>
        /// Concatenates the serialized records of every module in the order the dictionary
        /// enumerates its values. An empty dictionary gives an empty array.
        /// </summary>
        private byte[] GetConfigDataBlock()
        {
            ICollection<List<ARConfigSubslotStruct>> configDataItems = this.configData.Values;
            List<byte> configByteArray = new List<byte>();
            foreach (List<ARConfigSubslotStruct> configDataItem in configDataItems)
            {
                foreach (ARConfigSubslotStruct dataItem in configDataItem)
                {
                    configByteArray.AddRange(dataItem.ToByteArray);
                }
            }

            return configByteArray.ToArray();
        }

        /// <summary>
        /// Get Submodule IdentNumber
        /// </summary>
        /// <param name="submodule"></param>
        /// <returns></returns>
        public virtual uint GetPnSubmoduleIdentNumber(IConfigBase submodule)
        {
            // Reads the PN submodule ident number attribute with a fresh access code. The access
            // result is not checked.
            return submodule.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnSubmoduleIdentNumber, new AttributeAccessCode());
        }

        /// <summary>
        /// create ARConfigSubslotStruct to write configure data
        /// </summary>
        /// <param name="submodule"></param>
        /// <param name="dummySubmodule"></param>
        /// <param name="bAPDUController"> only for S7-1500, the controller is an apdu controller</param>
        /// <returns></returns>
        protected virtual ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule, bool dummySubmodule, bool bAPDUController)
        {
            // A new creator is built on each call with this strategy as its helper, and it also
            // receives the device interface submodule.
            ISubslotDataCreator subslotDataCreator = new PnDeviceSubslotDataCreator(this);
            return subslotDataCreator.CreateSubslotData(submodule, dummySubmodule, bAPDUController, interfaceSubmodule);
        }
        #endregion

        #region IO CR Entry
      
       
        /// <summary>
        /// indicate the offset of the IOCR Struct in byte[]
        /// </summary>
        private int OffsetIOCR
        {
            get;
            set;
        }

        /// <summary>
        /// indicate the offset of the data struct in byte[]
        /// </summary>
        private int OffsetIOData
        {
            get;
            set;
        }

        private void InitializeIOEntries()
        {
            // Both offsets restart at zero. GetCREntry resets them again for each frame pair.
            OffsetIOCR = 0;
            OffsetIOData = 0;
        }

        /// <summary>
        /// Get the input or output CR entry.
        /// </summary>
        public void GetCREntry(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi)
        {
            // Requires exactly two frame data objects on the IO device and throws otherwise.
            // Frames are split by direction, and the i-th input frame is paired with the i-th
            // output frame.
            inputCREntry = new List<byte[]>();
            outputCREntry = new List<byte[]>();

            List<IPnFrameData> frameDataList = NavigationUtilities.GetPnFrameDataListOfIODevice(this.IODevice, false);
            if (frameDataList == null || frameDataList.Count != 2)
            {
                throw new PNFunctionsException("Could not find any PnFrameData objects aggregated on the device interface submodule.");
            }

            List<IPnFrameData> inputPnFrameDatas = new List<IPnFrameData>(), outputPnFrameDatas = new List<IPnFrameData>();
            foreach (IPnFrameData frameData in frameDataList)
            {
                if (frameData.FrameDirection == (uint)PnFrameDataDirection.Input)
                {
                    inputPnFrameDatas.Add(frameData);
                }
                else if (frameData.FrameDirection == (uint)PnFrameDataDirection.Output)
                {
                    outputPnFrameDatas.Add(frameData);
                }
            }
            if ((inputPnFrameDatas == null) || (outputPnFrameDatas == null))
            {
                throw new PNFunctionsException("Could not find the PnFrameData object with input or output frame direction.");
            }

            //The count is the same, reference #193069[PN+IRT] data range overlap
            for (int i = 0; i < inputPnFrameDatas.Count; i++)
            {
                IOCRStruct inputStruct = new IOCRStruct();
                IOCRStruct outputStruct = new IOCRStruct();

                OffsetIOCR = 0;
                OffsetIOData = 0;

                //reference to
                //WBS ET200SP Integration: PN-Schnittstelle / IO-Device (ID 2281,WBS 1.8.4.1)
                //§4.3.4: BF0190 - Ausnahme S7-1500 Dezentraler Controller (APDU-Controller, andere Projektierung)

                //CR, entry size is 44
                IMethodData methodData = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                // The named method is invoked through the interface submodule's base actions. Its
                // results come back as a bool return value plus the IOCREntry and IOCREntry2
                // arguments.
                methodData.Name = "GetIOCREntry";
                methodData.Arguments.Add("PnFrameData", inputPnFrameDatas[i]);
                methodData.Arguments.Add("PnFrameData2", outputPnFrameDatas[i]);//if there is any output data  output of IOCRStruct will be the same size as the input

                interfaceSubmodule.BaseActions.CallMethod(methodData);

                // A false result throws, so no partial entries are returned.
                if (!((bool)(methodData.ReturnValue)))
                {
                    throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                }

                bool apduMode = this.IsAPDUController();

                //Combine SdbUpdateTime-250000us
                //SdbUpdateTime = PnFrameData.DeviceLocalReductionRatio * PnFrameData.SendClockFactor*31.25us
                //reference to ECM 266660
                long SdbUpdateTime = inputPnFrameDatas[i].DeviceLocalReductionRatio * inputPnFrameDatas[i].SendClockFactor;
                // The stored value is the raw product without the 31.25 µs base. For example,
                // reduction ratio 4 and send clock factor 32 store 128, which corresponds to 4000
                // µs.
                IHwcnCoreObjectCollection ioDevices = (IHwcnCoreObjectCollection)interfaceSubmodule.HwcnBasicsFacade.LinkNavigator.GetObjects(interfaceSubmodule.CoreObject, LinkNavigator.LinkNavigatorNamespace, IODeviceProperties.GetIODeviceConnector);
                if (ioDevices != null && ioDevices.Count > 0)
                {
                    // When several IO devices are linked, the one connected to the compile target
                    // is chosen.
                    var ioDevice = GetScopedIODevice(ioDevices, CompileTarget.GetConfigObject());
                    ioDevice.AttributeAccess.SetAnyAttribute(PnFunctionsConsts.PnIoSdbUpdateTime, SdbUpdateTime);
                }

                // The as cast passes null to SetIOCREntry if the returned argument is not a byte
                // array.
                inputStruct.SetIOCREntry(methodData.Arguments[PnFunctionsConsts.IOCREntry] as byte[]);
                outputStruct.SetIOCREntry(methodData.Arguments[PnFunctionsConsts.IOCREntry2] as byte[]);
                // Version and references are fixed values for every frame pair: reference 1 for
                // input and 2 for output, whatever the loop index.
                inputStruct.Version = outputStruct.Version = 256;
                //reset io cr reference to 1 or 2
                inputStruct.IOCRReference = 1;
                outputStruct.IOCRReference = 2;

                inputStruct.Ethertype = outputStruct.Ethertype = (ushort)PnFunctionsConsts.c_Ethertype;

                //Reference to
                //PROFINET IO-Device -Systemhandbuch siehe Kapitel 3.6.2.1.3
                //Abhängigkeiten: Kennbyte 1 (nur für Input/Output-IOCR) :[A06559] [1245527]
                inputStruct.SetIOCRUserPriority(6);
                // Both directions get user priority 6.
                outputStruct.SetIOCRUserPriority(6);

                byte[] inputRelatedObjects = null;
                byte[] outputRelatedObjects = null;

                if (withApi)//MPI V210
                {
                    //The new api keyword is added.
                    //RelatedCrEntryStruct ==> IOCRSubblockStruct
                    IOCRSubblockStruct inputRelatedObjs = new IOCRSubblockStruct();
                    IOCRSubblockStruct outputRelatedObjs = new IOCRSubblockStruct();
                    // The API count equals the number of entries in APIs, and one API sub-block is
                    // added per API in the same order.
                    inputRelatedObjs.APICount = outputRelatedObjs.APICount = this.APIs.Count;

                    foreach (uint api in this.APIs)
                    {
                        // The out arrays are overwritten on each pass and consumed immediately by
                        // AddAPI, so nothing carries over between APIs.
                        CreateRelatedIOEntries(inputPnFrameDatas[i], outputPnFrameDatas[i], out inputRelatedObjects, out outputRelatedObjects, api, apduMode);
                        inputRelatedObjs.AddAPI(inputRelatedObjects);
                        outputRelatedObjs.AddAPI(outputRelatedObjects);
                    }

                    inputStruct.AddSubblock(inputRelatedObjs.ToByteArray);
                    outputStruct.AddSubblock(outputRelatedObjs.ToByteArray);
                }
                else
                {
                    //FIX: S71500 One class C CPU doesn't have PN component to receive the IO CR entry with APIs number in sub-blocks.
                    CreateRelatedIOEntriesNoApi(inputPnFrameDatas[i], outputPnFrameDatas[i], out inputRelatedObjects, out outputRelatedObjects, apduMode);
                    // Without APIs, the related-object bytes become the IOCR sub-block directly,
                    // with no API wrapper.
                    inputStruct.AddSubblock(inputRelatedObjects);
                    outputStruct.AddSubblock(outputRelatedObjects);
                }

                if (inputCREntry != null)
                {
                    inputCREntry.Add(inputStruct.ToByteArray);
                }
                if (outputCREntry != null)
                {
                    outputCREntry.Add(outputStruct.ToByteArray);
                }
            }
        }

        /// <summary>
        /// Prefers the first device connected to the compile scope's core object when there is more
        /// than one device and a scope is given. Otherwise it falls back to the first element. The
        /// caller checks that the collection is not empty.
        /// </summary>
        private static IConfigObject GetScopedIODevice(IBaseHwcnCoreObjectCollection ioDevices, IConfigObject compileScope)
        {
            if (ioDevices.Count > 1 && compileScope != null)
            {
                var ioDevice = ioDevices.Cast<ICoreObject>().FirstOrDefault(a => a.IsConnectedTo(compileScope.ConfigObject.CoreObject));
                if (ioDevice != null)
                {
                    return ioDevice.GetConfigObject();
                }
            }
            return ioDevices[0].GetConfigObject();
        }
        /// <summary>
        /// Create related IO data and IO objects entries of API type.
        /// </summary>
        /// <param name="inputPnFrameData">The inputPnFrameData.</param>
        /// <param name="outputPnFrameData">The outputPnFrameData.</param>
        /// <param name="inputRelatedObjects">The inputRelatedObjects.</param>
        /// <param name="outputRelatedObjects">The outputRelatedObjects.</param>
        /// <param name="api">the api.</param>
        protected virtual void CreateRelatedIOEntries(IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, out byte[] inputRelatedObjects, out byte[] outputRelatedObjects, uint api, bool isAPDU)
        {
            // create the related entries such as iocs, iodataobject, objectusenumber structs
            IOCRAPISubblockStruct inputRelatedObjs = new IOCRAPISubblockStruct();
            // Follows the same module/submodule selection as InitializeConfigData, keeping only
            // objects whose PN API equals api. Module-level entries use the dummy subslot number,
            // and submodule entries use their cached subslot numbers.
            IOCRAPISubblockStruct outputRelatedObjs = new IOCRAPISubblockStruct();
            // Both directions carry the same API value.
            inputRelatedObjs.API = outputRelatedObjs.API = api;

            foreach (ICoreObject submoduleObj in Modules)
            {
                IConfigBase module = this.interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(submoduleObj);
                AttributeAccessCode attributeCode = new AttributeAccessCode();
                // All entries of a module share one slot number, taken from the runtime slot
                // attribute or the position number.
                int slotNumber = GetSlotNumberForRelatedIOEntries(module.ConfigObject);
                //MODUL
                bool bHasModuleInOutAddress = module.HasModuleInOutOrDiagAddress();
                if (bHasModuleInOutAddress && !module.IsVirtual())
                {
                    if (module.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnAPI, attributeCode.GetNew(), 0) == api)
                    {
                        // Only the module's own entry depends on its API; its submodules are
                        // checked one by one below.
                        CreateRelatedEntries(module, slotNumber, (int)Common.DSNumbers.DummySubslotNumber, inputPnFrameData, outputPnFrameData, inputRelatedObjs, outputRelatedObjs, isAPDU);
                    }
                }
                //SUBMODULE
                IList<IConfigBase> submodules = GetSubmodulesInternalFromCache(module);

                // Mirrors the dummy-record case of InitializeConfigData: a module with no
                // submodules and no address is still emitted, under the dummy subslot number.
                if (submodules.Count == 0 && !bHasModuleInOutAddress)
                {
                    //without submodule, module IO addres maybe not null
                    if (module.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnAPI, attributeCode.GetNew(), 0) == api)
                    {
                        CreateRelatedEntries(module, slotNumber, (int)Common.DSNumbers.DummySubslotNumber, inputPnFrameData, outputPnFrameData, inputRelatedObjs, outputRelatedObjs, isAPDU);
                    }
                }
                else
                {
                    foreach (IConfigBase submodule in submodules)
                    {
                        int subslotNumber = GetSubmodulesPnSubslotNumberFromCache(submodule);
                        // Each submodule is filtered by its own API, independently of the module's
                        // API.
                        if (submodule.ConfigObject.AttributeAccess.GetAnyAttribute<uint>(AttributeNames.PnAPI, attributeCode.GetNew(), 0) == api)
                        {
                            CreateRelatedEntries(submodule, slotNumber, subslotNumber, inputPnFrameData, outputPnFrameData, inputRelatedObjs, outputRelatedObjs, isAPDU);
                        }
                    }
                }
            }
            // Serialization happens only after all modules are processed. If nothing matched the
            // API, the sub-blocks carry only the API.
            inputRelatedObjects = inputRelatedObjs.ToByteArray;
            outputRelatedObjects = outputRelatedObjs.ToByteArray;
        }

        /// <summary>
        /// Get slot number for IOCS etc.
        /// </summary>
        /// <param name="module">Module</param>
        /// <returns>PN Slot No. that is used for IOCS etc.</returns>
        protected virtual int GetSlotNumberForRelatedIOEntries(IConfigObject module)
        {
            // A null module throws ArgumentNullException before any attribute access.
            if (module == null)
            {
                throw new ArgumentNullException("module");
            }

            AttributeAccessCode attributeCode = new AttributeAccessCode();

            // CpuRtSlotNumber is preferred. If the access code reports failure, the position
            // number is used instead; a module without the runtime slot attribute but at position
            // 3 yields 3.
            int result = module.AttributeAccess.GetAnyAttribute<int>(AttributeNames.CpuRtSlotNumber, attributeCode);

            if (!attributeCode.IsOkay)
            {
                result = module.AttributeAccess.GetAnyAttribute<int>(AttributeNames.PositionNumber, null);
            }

            return result;
        }
        #endregion


    }
}

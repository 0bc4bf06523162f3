/*
 * Builds two kinds of device configuration data from the modules and submodules of one interface:
 * related-IO entries that place each submodule's data and status bytes in the input and output
 * frames, and a table of parameter data blocks keyed by config object. For the related-IO entries,
 * CreateRelatedIOEntriesNoApi walks the modules and passes each module or submodule to
 * CreateRelatedEntries or CreateRelatedEntriesNoApi. Those pass each entry to
 * CreateRelatedIOEntry, which hands out frame offsets from the shared counters OffsetIOData and
 * OffsetIOCR and moves them on by each entry's length. InitializePrmData empties or creates the
 * Parameters table and refills it from slot blocks, PD blocks, isochronous blocks and RS adjust
 * observer data. GetParamData, GetPrmDataBlock and ParamDataLength then read that table, so they
 * need InitializePrmData to have run first, because Parameters stays null until then.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.DomainModel;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.HwcnBasicsStructs;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.PNFunctions;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension, IPnDeviceSdbStrategy,
        IPnDeviceSdbStrategyBase, IPnDeviceSdbUploadStrategy, IPnDeviceUploadStrategyExtension,
        Common.SdbStrategies.SubslotDataCreator.ISubslotDataCreatorHelper
    {
        /// <summary>
        /// Collects related-IO entries for every module into one input and one output subblock and
        /// returns both serialized. A module with an IO address that is not virtual gets its own
        /// entry at subslot 1. A module with no submodules and no IO address is also sent at
        /// subslot 1, but it only yields entries when the controller is ASOM based. Otherwise each
        /// submodule is sent with its own subslot. Example: a module with an IO address and no
        /// submodules takes the first branch once, then the else branch loops over zero submodules,
        /// so it gets one entry.
        /// </summary>
        protected virtual void CreateRelatedIOEntriesNoApi(IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, out byte[] inputRelatedObjects,
            out byte[] outputRelatedObjects, bool isAPDU)
        {
            // These two subblocks gather every entry for the whole device; they are only
            // serialized after the loop ends.
            IOCRRelatedSubblockStructV1_0 inputIocrApi = new IOCRRelatedSubblockStructV1_0();
            IOCRRelatedSubblockStructV1_0 outputIocrApi = new IOCRRelatedSubblockStructV1_0();

            foreach (ICoreObject coreObject in Modules)
            {
                IConfigBase module = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(coreObject);
                var code = new AttributeAccessCode();
                // A missing PositionNumber gives slot 0; the same access code is reused below
                // through GetNew for each submodule read.
                int slotNumber = module.AttributeAccess.GetAnyAttribute("PositionNumber", code, 0);
                bool hasIOAddress = SdbUtility.HasModuleInOutOrDiagAddress(module);
                IList<IConfigBase> submodules = GetSubmodulesInternal(module);

                if (hasIOAddress && !DeviceItemType.IsVirtual(module))
                {
                    CreateRelatedEntriesNoApi(module, slotNumber, 1,
                        inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
                }

                if (submodules.Count == 0 && !hasIOAddress)
                {
                    CreateRelatedEntriesNoApi(module, slotNumber, 1,
                        inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
                }
                else
                {
                    foreach (IConfigBase submodule in submodules)
                    {
                        // A submodule without PnSubslotNumber falls back to subslot 1.
                        int subslotNumber =
                            submodule.AttributeAccess.GetAnyAttribute("PnSubslotNumber", code.GetNew(), 1);
                        CreateRelatedEntriesNoApi(submodule, slotNumber, subslotNumber,
                            inputPnFrameData, outputPnFrameData, inputIocrApi, outputIocrApi, isAPDU);
                    }
                }
            }

            inputRelatedObjects = inputIocrApi.ToByteArray;
            outputRelatedObjects = outputIocrApi.ToByteArray;
        }

        /// <summary>
        /// Adds one input-frame entry and one output-frame entry for every address object of the
        /// module. An input or CsiPqi address takes its data plus status bytes in the input frame
        /// and only the status bytes in the output frame; an output address does the reverse.
        /// Example: a 4-byte input address with a 1-byte status length puts 5 bytes in the input
        /// frame and 1 byte in the output frame. An address with none of the three flags gets no
        /// entry.
        /// </summary>
        public virtual void CreateRelatedEntries(IConfigBase module, int slotNumber, int subslotNumber,
            IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, IOCRAPISubblockStruct inputIocrApi,
            IOCRAPISubblockStruct outputIocrApi, bool bAPDUController)
        {
            // An APDU controller gets the addresses in ascending offset order, any other
            // controller in descending order; this order decides the frame offsets that
            // CreateRelatedIOEntry hands out.
            SortOrder sortOrder = bAPDUController ? SortOrder.ByOffsetAscending : SortOrder.ByOffsetDescending;
            AttributeAccessCode code = new AttributeAccessCode();
            // Only the value 1 counts as decentral; a missing attribute reads as 0.
            bool decentral =
                interfaceSubmodule.AttributeAccess.GetAnyAttribute<UInt32>("PnPdevParametrizationDecentral",
                    code, 0) == 1;
            List<IPropertyContainer> addressData =
                SdbUtility.GetAddressObjectsSorted(module, sortOrder, decentral && !IsControllerAsomBased);
            foreach (IPropertyContainer property in addressData)
            {
                IoType ioType = property.GetIoType(null);
                int length = property.GetLengthInByte(0);
                // The status length comes from the interface and this address's IO type.
                int xsLength = Utility.GetIOXSLength(interfaceSubmodule, ioType, 1);

                // CsiPqi and Input are checked before Output, so an address flagged as both input
                // and output is laid out as an input here.
                if (ioType.HasFlag(IoType.CsiPqi) || ioType.HasFlag(IoType.Input))
                    CreateRelatedIOEntry(slotNumber, subslotNumber, length + xsLength, inputIocrApi, ioType,
                        inputPnFrameData);
                else if (ioType.HasFlag(IoType.Output))
                    CreateRelatedIOEntry(slotNumber, subslotNumber, xsLength, inputIocrApi, ioType,
                        inputPnFrameData);

                // entry for submodules adjust for output
                if (ioType.HasFlag(IoType.CsiPqi) || ioType.HasFlag(IoType.Input))
                    CreateRelatedIOEntry(slotNumber, subslotNumber, xsLength, outputIocrApi, ioType,
                        outputPnFrameData);
                else if (ioType.HasFlag(IoType.Output))
                    CreateRelatedIOEntry(slotNumber, subslotNumber, xsLength + length, outputIocrApi, ioType,
                        outputPnFrameData);
            }

            // if no address is assigned, and the device is controller based, we assume an io address is required for the mandatory io_x byte.
            if (addressData.Count == 0 && IsControllerAsomBased)
            {
                // assume not Master.
                if (Subtype.Get(module).SystemASiInterfaceMaster)
                {
                    // For an ASi interface master without addresses, no placeholder entry is
                    // written to either frame.
                    return;
                }

                // The module's IoType, defaulting to 0, only picks the status length; both entries
                // below are still registered as Input.
                IoType ioType = (IoType)module.AttributeAccess.GetAnyAttribute("IoType", new AttributeAccessCode(), 0);

                int xsLength = Utility.GetIOXSLength(interfaceSubmodule, ioType, 1);
                CreateRelatedIOEntry(slotNumber, subslotNumber, xsLength,
                    inputIocrApi, IoType.Input, inputPnFrameData);
                CreateRelatedIOEntry(slotNumber, subslotNumber, xsLength,
                    outputIocrApi, IoType.Input, outputPnFrameData);
            }
        }

        /// <summary>
        /// Works like CreateRelatedEntries, with a fixed status length of 1 byte and addresses
        /// always read without the decentral filter. Unlike CreateRelatedEntries, the Output flag
        /// decides the lengths here even when Input or CsiPqi is also set. Example: a 2-byte input
        /// address gets 3 bytes in the input frame and 1 in the output frame; a 2-byte output
        /// address gets 1 and 3.
        /// </summary>
        public virtual void CreateRelatedEntriesNoApi(IConfigBase module, int slotNumber, int subslotNumber,
            IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData, IOCRRelatedSubblockStructV1_0 inputIocrApi,
            IOCRRelatedSubblockStructV1_0 outputIocrApi, bool bAPDUController)
        {
            SortOrder sortOrder = bAPDUController ? SortOrder.ByOffsetAscending : SortOrder.ByOffsetDescending;
            var addressData = SdbUtility.GetAddressObjectsSorted(module, sortOrder, false);
            foreach (IPropertyContainer property in addressData)
            {
                IoType ioType = property.GetIoType(null);
                int length = property.GetLengthInByte(0);

                if (ioType.HasFlag(IoType.CsiPqi) || ioType.HasFlag(IoType.Input) || ioType.HasFlag(IoType.Output))
                {
                    // 1 is the status byte; for inputs the data bytes are added to it.
                    int originalLength = ioType.HasFlag(IoType.Output) ? 1 :  length + 1;
                    CreateRelatedIOEntry(slotNumber, subslotNumber, originalLength, inputIocrApi, ioType,
                        inputPnFrameData);
                }

                // entry for submodules adjust for output
                if (ioType.HasFlag(IoType.CsiPqi) || ioType.HasFlag(IoType.Input) || ioType.HasFlag(IoType.Output))
                {
                    int length1 = ioType.HasFlag(IoType.Output) ? 1 + length  : 1;
                    CreateRelatedIOEntry(slotNumber, subslotNumber, length1, outputIocrApi, ioType,
                        outputPnFrameData);
                }
            }

            // if no address is assigned, and the device is controller based, we assume an io address and an io_x address required.
            if (addressData.Count == 0 && IsControllerAsomBased)
            {
                // With no addresses on an ASOM based controller, each frame gets a 1-byte entry;
                // unlike CreateRelatedEntries, there is no ASi master check here.
                CreateRelatedIOEntry(slotNumber, subslotNumber, 1,
                    inputIocrApi, IoType.Input, inputPnFrameData);
                CreateRelatedIOEntry(slotNumber, subslotNumber, 1,
                    outputIocrApi, IoType.Input, outputPnFrameData);
            }
        }

        /// <summary>
        /// PNIO_Modul_1 S1.36
        /// </summary>
        protected void CreateRelatedIOEntry(int slotNumber, int subslotNumber, int length,
            IOCRRelatedSubblockStruct api, IoType ioType, IPnFrameData pnFrameData)
        {
            // Places one entry of the given length at the current offset of its frame direction
            // and moves that counter on by the length. Example: with OffsetIOData at 0, input
            // entries of 5 and then 1 byte land at offsets 0 and 5, and the counter ends at 6. A
            // direction that is neither input nor output adds no entry and leaves both counters
            // unchanged.
            var relatedIo = new RelatedIOBlockStruct();
            relatedIo.SetSlotNumber(slotNumber);
            relatedIo.SetSubslotNumber(subslotNumber);

            PnSlcFrameDirection direction = (PnSlcFrameDirection)pnFrameData.FrameDirection;

            // For a DFP frame, the counter of that direction starts at this interface's subframe
            // offset. This is checked only while the counter is still 0, so once it has moved, the
            // subframe offset is not added again.
            if (pnFrameData is IPnDfpFrameData dfpFrameData &&
                (OffsetIOCR == 0 || OffsetIOData == 0))
            {
                IPnSubframeData subframeData =
                    Utility.GetSubframeOfInterface(interfaceSubmodule, dfpFrameData);
                int subframeOffset = 0;

                // Without a subframe for this interface, the offset stays 0 and the counter starts
                // at the frame start.
                if (subframeData != null)
                {
                    subframeOffset = GetSubframeOffset(dfpFrameData, subframeData.SubframeId);
                }

                if (dfpFrameData.FrameDirection == (int)PnSlcFrameDirection.PnInput && OffsetIOData == 0)
                {
                    OffsetIOData += subframeOffset;
                }
                else if (dfpFrameData.FrameDirection == (int)PnSlcFrameDirection.PnOutput && OffsetIOCR == 0)
                {
                    OffsetIOCR += subframeOffset;
                }
            }

            // In the input frame, an entry whose type is exactly Output is a consumer status, and
            // any other type is data.
            if (direction == PnSlcFrameDirection.PnInput)
            {
                relatedIo.SetFrameOffset(OffsetIOData);
                OffsetIOData += length;
                if (ioType == IoType.Output)
                    api.SetRelatedIOCS(relatedIo);
                else
                    api.SetRelatedIOData(relatedIo);
            }
            else if (direction == PnSlcFrameDirection.PnOutput)
            {
                // In the output frame the roles swap: an exact Output type carries data and the
                // other types carry the consumer status. The checks use ==, so combined flags go
                // to the else branch.
                relatedIo.SetFrameOffset(OffsetIOCR);
                OffsetIOCR += length;
                if (ioType == IoType.Output)
                    api.SetRelatedIOData(relatedIo);
                else
                    api.SetRelatedIOCS(relatedIo);
            }
        }

        /// <summary>
        /// Maps each module, submodule, interface or port to its parameter data block; it stays
        /// null until InitializePrmData creates it.
        /// </summary>
        protected virtual IDictionary<IConfigObject, ParameterDataBlockStruct> Parameters
        {
            get
            {
                return m_Parameters;
            }
            set
            {
                m_Parameters = value;
            }
        }

        /// <summary>
        /// Serialization is done by the table helper, over the blocks in the dictionary's
        /// enumeration order.
        /// </summary>
        public virtual IList<Byte[]> GetParamData()
        {
            ISdbStrategyParameterTableHelper helper = new SdbStrategyParameterTableHelper();
            return helper.GetParamData(Parameters.Values);
        }

        /// <summary>
        /// Rebuilds the parameter table from scratch. Each module gets its slot block, and then
        /// either the module itself or each of its submodules gets an isochronous block. With
        /// submodules, each submodule also gets its own slot block and, where the system supports
        /// SoE, RS adjust observer data. This must run before the other table readers in this
        /// class.
        /// </summary>
        public virtual void InitializePrmData()
        {
            AttributeAccessCode code = new AttributeAccessCode();
            if (Parameters == null)
            {
                Parameters = new Dictionary<IConfigObject, ParameterDataBlockStruct>();
            }
            else
            {
                Parameters.Clear();
            }

            // The isochronous data model is only read when the interface is isochronous; the
            // default of 1 applies when the attribute is missing.
            bool isIsochron = interfaceSubmodule.AttributeAccess.GetAnyAttribute<bool>("PnIsochron", code.GetNew(), false);
            PnIsoDataModel dataModel = PnIsoDataModel.Sidl;
            if (isIsochron)
            {
                dataModel = (PnIsoDataModel)interfaceSubmodule.AttributeAccess.GetAnyAttribute<UInt32>("PnIsoDataModel", code.GetNew(), 1);
            }

            // These hold the first isochronous dataset fetched for IM items and for the other
            // items. Later items reuse a copy of it instead of asking the interface again. With
            // the Sidl model, every item shares the IM slot.
            ParameterDatasetStruct firstIsoIMData = null;
            ParameterDatasetStruct firstIsoPeriData = null;

            foreach (ICoreObject coreObject in Modules)
            {
                if (coreObject == null)
                    continue;
                IConfigBase module = interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreObject);
                IList<IConfigBase> submodules = GetSubmodulesInternalFromCache(module);

                // The module's own block is added before its submodules' blocks, so it comes first
                // in the dictionary's order.
                GetParamSlotBlock(module);
                if (submodules.Count == 0)
                {
                    if (isIsochron)
                    {
                        if (dataModel == PnIsoDataModel.Sidl || Subtype.Get(coreObject).IM)
                        {
                            BuildIsoParamSlotBlock(dataModel, module, ref firstIsoIMData);
                        }
                        else
                        {
                            BuildIsoParamSlotBlock(dataModel, module, ref firstIsoPeriData);
                        }
                    }
                }
                else
                {
                    foreach (IConfigBase submodule in submodules)
                    {
                        // A submodule equal to the module already has its block. Adding it again
                        // would merge the same datasets twice, or, for interfaces and ports, make
                        // Parameters.Add throw on the duplicate key.
                        if (!submodule.Equals(module))
                            GetParamSlotBlock(submodule);

                        if (isIsochron)
                        {
                            this.BuildIsoParamSlotBlockForSubmodule(
                                dataModel,
                                ref firstIsoIMData,
                                ref firstIsoPeriData,
                                submodule
                            );
                        }

                        // RS adjust observer data is only built for modules that have submodules;
                        // the module-only branch above skips it.
                        if (Utility.IsSoeSupportedBySystem(interfaceSubmodule, controllerInterfaceSubmodule))
                        {
                            BuildRsAdjustObserverData(submodule);
                        }
                    }
                }
            }
        }

        /// <summary>
        /// Asks the submodule through the generic method GetRsAdjustObserverData for its observer
        /// dataset. A null or false return adds nothing. Otherwise the dataset is appended to the
        /// submodule's block, which is created if missing, and the block's PrmID is recomputed as a
        /// CRC64 over its netto bytes.
        /// </summary>
        private void BuildRsAdjustObserverData(IConfigBase submodule)
        {
            IMethodData method = submodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "GetRsAdjustObserverData";
            submodule.BaseActions.CallMethod(method);

            if (method.ReturnValue == null || !(bool)method.ReturnValue)
            {
                return;
            }

            ParameterDatasetStruct rsAdjustObserverData = method.Arguments["RSAdjustObserverData"] as ParameterDatasetStruct;
            ParameterDataBlockStruct pdpData;

            if (!Parameters.TryGetValue((IConfigObject)submodule, out pdpData))
            {
                pdpData = new ParameterDataBlockStruct();
                Parameters[(IConfigObject)submodule] = pdpData;
            }
            pdpData.AddParamDSBlock(rsAdjustObserverData);
            Crc64 crc64 = new Crc64();
            pdpData.PrmID = crc64.ComputeHash(pdpData.ToByteArrayNetto);
        }

        /// <summary>
        /// Picks which first-dataset slot the submodule shares: IM items, or every item under the
        /// Sidl model, use the IM slot, and the rest use the peripheral slot.
        /// </summary>
        protected void BuildIsoParamSlotBlockForSubmodule(
            PnIsoDataModel isoDataModel,
            ref ParameterDatasetStruct firstIsoIMData,
            ref ParameterDatasetStruct firstIsoPeriData,
            IConfigBase submodule)
        {
            if (isoDataModel == PnIsoDataModel.Sidl || Subtype.Get(submodule).IM)
            {
                BuildIsoParamSlotBlock(isoDataModel, submodule, ref firstIsoIMData);
            }
            else
            {
                BuildIsoParamSlotBlock(isoDataModel, submodule, ref firstIsoPeriData);
            }
        }

        /// <summary>
        /// Adds an isochronous dataset for the item unless it is an interface submodule or port,
        /// has ClockSyncMode off, or has the record marked as not supported. The first qualifying
        /// item in a group fetches the dataset from the interface. Each later item gets a copy of
        /// it with its own slot and subslot. If the fetch returns null, the slot stays null and the
        /// next item fetches again.
        /// </summary>
        private void BuildIsoParamSlotBlock(PnIsoDataModel isoDataModel, IConfigBase submodule,
            ref ParameterDatasetStruct firstIsoData)
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(submodule);
            if (deviceItemType.InterfaceSubmodule || deviceItemType.Port)
            {
                return;
            }

            AttributeAccessCode code = new AttributeAccessCode();
            bool clockSyncMode = submodule.AttributeAccess.GetAnyAttribute<bool>("ClockSyncMode", code.GetNew(), false);
            if (!clockSyncMode)
            {
                return;
            }

            if (submodule.AttributeAccess.GetAnyAttribute<bool>("PnIsoRecordNotSupported", code.GetNew(), false))
            {
                return;
            }

            if (firstIsoData == null)
            {
                firstIsoData = GetIsochronBlock(submodule, isoDataModel);
                if (firstIsoData != null)
                {
                    SetIsochronBlockFirst(submodule, firstIsoData);
                }
            }
            else
            {
                var newIsoData = CreateUpdatedIsochronBlock(submodule, firstIsoData);
                SetIsochronBlockFirst(submodule, newIsoData);
            }
        }

        /// <summary>
        /// Copies the first isochronous dataset for another item. The copy keeps the dataset number
        /// and identifier, and its single parameter block is the template's first block with slot
        /// and subslot overwritten. A module gives its PositionNumber and subslot 1. A submodule
        /// gives its PnSubslotNumber and its container's PositionNumber. Any other item type, or a
        /// submodule without a container, keeps slot 0.
        /// </summary>
        private ParameterDatasetStruct CreateUpdatedIsochronBlock(IConfigBase configObject,
            ParameterDatasetStruct isoData)
        {
            int slotNumber = 0;
            int subSlotNumber = 1;
            AttributeAccessCode code = new AttributeAccessCode();
            DeviceItemType deviceItemType = DeviceItemType.Get(configObject);
            if (deviceItemType.Module)
            {
                slotNumber = configObject.AttributeAccess.GetAnyAttribute<Int32>("PositionNumber", code.GetNew(), 0);
            }
            else if (deviceItemType.Submodule)
            {
                subSlotNumber = configObject.AttributeAccess.GetAnyAttribute<Int32>("PnSubslotNumber", code.GetNew(), 1);
                IConfigBase module = configObject.LinkAccess.GetLinkedObject((int)BaseDeviceItemData.Container);
                if (module != null)
                {
                    slotNumber = module.AttributeAccess.GetAnyAttribute<Int32>("PositionNumber", code.GetNew(), 0);
                }
            }

            IsochronModeDataBlockStruct isochronModeDataBlock =
                new IsochronModeDataBlockStruct(isoData.GetParaBlock(0));
            isochronModeDataBlock.SlotNumber = slotNumber;
            isochronModeDataBlock.SubSlotNumber = subSlotNumber;

            ParameterDatasetStruct newIsoData = new ParameterDatasetStruct(true);
            newIsoData.ParaDSNumber = isoData.ParaDSNumber;
            newIsoData.ParaDSIdentifier = isoData.ParaDSIdentifier;
            newIsoData.AddParaBlock(isochronModeDataBlock.ToByteArray());

            return newIsoData;
        }

        /// <summary>
        /// Returns the stored block length of the item, or 0 when it has no parameter block;
        /// Parameters must already exist.
        /// </summary>
        public int ParamDataLength(IConfigBase module)
        {
            ParameterDataBlockStruct pdpdata;
            if (Parameters.TryGetValue((IConfigObject)module, out pdpdata))
            {
                return pdpdata.BlockLength;
            }

            return 0;
        }

        /// <summary>
        /// Concatenates every parameter block in dictionary order. A block whose serialized length
        /// is not a multiple of 4 is written at its BlockLength, which pads it with zero bytes.
        /// Example: 22 serialized bytes with BlockLength 24, as set by SetIsochronBlockFirst, gives
        /// 2 zero bytes of padding. This relies on BlockLength being at least the serialized
        /// length, since Array.Copy throws otherwise.
        /// </summary>
        public virtual byte[] GetPrmDataBlock()
        {
            ICollection<ParameterDataBlockStruct> paramDataCollection = Parameters.Values;
            List<byte> arrayByte = new List<Byte>();
            foreach (ParameterDataBlockStruct paramBlock in paramDataCollection)
            {
                int length = paramBlock.ToByteArray.Length;
                //Alignment
                if (length % 4 != 0)
                {
                    byte[] arr = new byte[paramBlock.BlockLength];
                    System.Array.Copy(paramBlock.ToByteArray, arr, length);
                    arrayByte.AddRange(arr);
                }
                else
                {
                    arrayByte.AddRange(paramBlock.ToByteArray);
                }
            }

            return arrayByte.ToArray();
        }

        #region Private Methods

        /// <summary>
        /// Calls the generic method GetIsochronousModeData on the interface submodule, not on the
        /// module, passing the module and the data model. A false return throws
        /// PNFunctionsException, and a null return fails when it is unboxed to bool. The result is
        /// null when the output argument is missing or of another type.
        /// </summary>
        private ParameterDatasetStruct GetIsochronBlock(IConfigBase module,
                PnIsoDataModel isoDataModel)
        {
            IMethodData method = this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "GetIsochronousModeData";
            method.Arguments.Add("Module", module);
            method.Arguments.Add("PnIsoDataModel", isoDataModel);
            this.interfaceSubmodule.BaseActions.CallMethod(method);

            if (!(bool)method.ReturnValue)
            {
                throw new PNFunctionsException(
                    "GenericMethod: GetIsochronousModeData failed.");
            }

            return method.Arguments["IsochronousModeDataBlockEntry"] as ParameterDatasetStruct;
        }

        /// <summary>
        /// Puts the isochronous dataset in front of the item's other datasets, creating the item's
        /// block when needed. It then rounds BlockLength up to the next multiple of 4 of the
        /// serialized length. Example: 22 bytes gives an alignment of 2, so BlockLength grows by 2.
        /// </summary>
        private void SetIsochronBlockFirst(IConfigBase submodule, ParameterDatasetStruct isoData)
        {
            if (isoData == null)
                return;
            ParameterDataBlockStruct pdpData = null;

            if (!Parameters.TryGetValue((IConfigObject)submodule, out pdpData))
            {
                pdpData = new ParameterDataBlockStruct();
                Parameters[(IConfigObject)submodule] = pdpData;
            }
            pdpData.AddFirstParamDSBlock(isoData);

            //Alignment
            int align = pdpData.ToByteArray.Length % 4;
            if (align != 0)
            {
                pdpData.BlockLength += 4 - align;
            }
        }

        /// <summary>
        /// Interfaces and ports get nothing at all, not even a slot block, unless the PDEV is
        /// required for SDB 2003. When it is required, their PD blocks are stored first, but only
        /// if there is at least one. The slot block is then merged into that entry.
        /// </summary>
        protected virtual void GetParamSlotBlock(IConfigBase module)
        {
            DeviceItemType deviceItemType = DeviceItemType.Get(module);

            if (deviceItemType.InterfaceSubmodule || deviceItemType.Port)
            {
                if (!IsPDevReqiredForSdb2003)
                {
                    return;
                }
                ParameterDataBlockStruct paramBlock = GetParam_GetPDDataBlocks(module);
                if (paramBlock.ParamBlockCount != 0)
                {
                    Parameters.Add((IConfigObject)module, paramBlock);
                }
            }

            GetParam_GetSlotBlock(module);
        }

        /// <summary>
        /// Gets the item's slot parameter block from the utility; null adds nothing. An existing
        /// entry gets every dataset of the new block appended and its PrmID recomputed as a CRC64
        /// of the netto bytes. Otherwise the block is stored as returned.
        /// </summary>
        protected void GetParam_GetSlotBlock(IConfigBase module)
        {
            ParameterDataBlockStruct paramBlock = Utility.GetParamDataBlock(module,
                controllerInterfaceSubmodule);

            if (paramBlock == null)
            {
                return;
            }

            ParameterDataBlockStruct newPrmBlock;
            if (Parameters.TryGetValue((IConfigObject)module, out newPrmBlock))
            {
                for (int i = 0; i < paramBlock.ParamBlockCount; i++)
                {
                    newPrmBlock.AddParamDSBlock(paramBlock.GetParamDataset(i));
                }
                Crc64 crc64 = new Crc64();
                newPrmBlock.PrmID = crc64.ComputeHash(newPrmBlock.ToByteArrayNetto);
            }
            else
            {
                Parameters.Add((IConfigObject)module, paramBlock);
            }
        }

        /// <summary>
        /// Builds the PD datasets for a decentral PDEV interface or for a port. Any other item, or
        /// a decentral PDEV interface that is not a PDEV device, gets an empty block, which
        /// GetParamSlotBlock then does not store. The filter flag comes from the controller and
        /// defaults to false without a controller. It is passed to the block, and only when it is
        /// set is the PrmID computed for a block that is not empty.
        /// </summary>
        private ParameterDataBlockStruct GetParam_GetPDDataBlocks(IConfigBase submodule)
        {
            AttributeAccessCode code = new AttributeAccessCode();

            bool filter = controllerInterfaceSubmodule != null &&
                          controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute("PnIoGenerateSDB2003BlocksV1_1", code, false);

            ParameterDataBlockStruct parBlock = new ParameterDataBlockStruct(filter);
            if (DeviceItemType.IsInterfaceSubmodule(submodule) && AttributeUtilities.IsDecentralPDEV(submodule))
            {
                if (!Siemens.Welrator.HwConfiguration.Basics.Utilities.GeneralUtilities.IsPDEVDevice(submodule))
                {
                    return parBlock;
                }

                // Sync data is added first and only for RT sync; the MRP, IR subframe, optional
                // FSU, CIM SNMP, interface adjust and master tailor datasets follow in this order.
                if (IsRTSync())
                    AddPDSyncData(ref parBlock);

                AddPDInterfaceMrpDataAdjust(ref parBlock);
                AddPDInterfaceMrpDataCheck(ref parBlock);
                AddPDIRSubframeData(ref parBlock);

                if (Utility.IsFastStartupActivated(this.interfaceSubmodule, CompileTarget))
                {
                    AddPDFSUDataAdjust(ref parBlock);
                }

                AddCIMSNMPAdjust(ref parBlock);

                AddPDInterfaceAdjust(ref parBlock);
                this.AddPdMasterTailorData(this.controllerInterfaceSubmodule, submodule, parBlock.AddParamDSBlock);

                // Time sync data is appended last, and only when time sync over PTCP is activated
                // on the interface.
                if (Siemens.Welrator.HwConfiguration.PNFunctions.Common.Utility.IsTimeSyncOverPtcpActivated(this.interfaceSubmodule))
                    this.AddPDSyncTime(ref parBlock);
            }
            else if (DeviceItemType.IsPort(submodule))
            {
                GetParam_GetPDDataBlocksForPort(submodule, ref parBlock);
            }

            if (filter && parBlock.ParamBlockCount != 0)
            {
                Crc64 c = new Crc64();
                parBlock.PrmID = c.ComputeHash(parBlock.ToByteArrayNetto);
            }

            return parBlock;
        }

        #endregion Private Methods
    }
}

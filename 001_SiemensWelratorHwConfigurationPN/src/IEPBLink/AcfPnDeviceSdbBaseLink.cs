/*
 * Reads uploaded SDB2003 blocks for a link device and writes what they hold (station number, IP
 * address, name of station, AR UUID, IOCR timing and submodule addresses) into the configuration,
 * and builds device SDB strategies for download. When the block's vendor and device IDs match the
 * object's own, the link itself is configured. Otherwise the block's slot addresses and parameter
 * datasets are collected into two dictionaries kept in the upload request's data cache under keys
 * tied to the link's Id. When upload finalizes, a step registered through the FinalizeInit event
 * reads those dictionaries back. It then rebuilds an SDB122 parameter table and per-slave SDB22
 * address tables and hands them to the DP slave's head modules.
 */
using System;
using System.Collections.Generic;

using Siemens.Automation.ObjectFrame;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Networks;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice;
using Siemens.Automation.DomainServices;
using Siemens.Welrator.HwConfiguration.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.SystemData;
using IoType = Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues.IoType;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEPBLink
{    
    #region AcfPnDeviceSdbBaseLink
    [AcfAttribute("AcfPnDeviceSdbBaseLink", 1, 0, 0, 0)]
    public class AcfPnDeviceSdbBaseLink : AcfPnDeviceSdbBase
    {
        /// <summary>
        /// Prefix of the cache key for the address-to-parameter-dataset dictionary. The link's Id
        /// is appended so that each link gets its own entry in the request's shared cache.
        /// </summary>
        private const string c_DataCacheKeyAddrToDatasetMap = "IePbLinkUploadAddrToDatasetMap";
        /// <summary>
        /// Prefix of the cache key for the address-to-packed-TPA dictionary, made unique per link
        /// in the same way.
        /// </summary>
        private const string c_DataCacheKeyAddrToTpaMap = "IePbLinkUploadAddrToTpaMap";

        /// <summary>
        /// Points at the dictionary stored in the request cache, not a private copy, so entries
        /// added here stay visible to FinalizeMain. A key with bit 0x8000 set marks a slot whose
        /// IOIdentifier is nonzero.
        /// </summary>
        private Dictionary<int, ParameterDataBlockStruct> m_AddrToDatasetMap;
        /// <summary>
        /// Also shares the request-cache dictionary. Each value packs the TPA number, slot, alarm
        /// OB, instance ID and virtual address length into one ulong, one byte per field.
        /// </summary>
        private Dictionary<int, ulong> m_AddrToTpaMap;
        /// <summary>
        /// Initializes a new AcfPnDeviceSdbBaseLink instance with the specified <see cref="IAcfInfo"/>.
        /// </summary>
        /// <param name="acfInfo">
        /// Represents the meta information of an ACF file.
        /// </param>
        public AcfPnDeviceSdbBaseLink(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }        

        /// <summary>
        /// Inits the actions for this acf.
        /// </summary>
        /// <param name="actions"> The actions. </param>
        protected override void InitActions(IBaseActions actions)
        {
            // A null actions object is ignored without calling the base, so no handlers are
            // attached for it.
            if (actions == null)
            {
                return;
            }

            base.InitActions(actions);
            // Subscribed here and unsubscribed in CloseActions. Keeping the two paired stops the
            // finalize step from being registered twice for the same actions object.
            actions.FinalizeInit += OnFinalizeInit;
        }

        /// <summary>
        /// Closes the actions.
        /// </summary>
        /// <param name="actions"> The actions. </param>
        protected override void CloseActions(IBaseActions actions)
        {
            if (actions == null)
            {
                return;
            }

            // The handler is removed before the base closes the actions, which is the reverse of
            // the order used in InitActions.
            actions.FinalizeInit -= OnFinalizeInit;
            base.CloseActions(actions);
        }

        /// <summary>
        /// Called when [finalize init].
        /// </summary>
        /// <param name="sender"> The sender. </param>
        /// <param name="e"> The <see cref="ActionInitEventArgs"/> instance containing the event data. </param>
        private static void OnFinalizeInit(object sender, ActionInitEventArgs e)
        {
            // Only finalize data in upload mode takes part. Other action data, or finalize data
            // without the Upload flag, registers nothing.
            IFinalizeActionData data = e.ActionData as IFinalizeActionData;
            if (data != null && (data.ActionMode & ActionModes.Upload) != ActionModes.NoAction)
            {
                // In a check-only run the step is not registered, so nothing is written to the
                // head modules.
                if (!e.ActionManager.IsCheckOnly)
                {
                    // Step 5000 runs FinalizeMain once the upload's SDBs have been interpreted and
                    // the cached dictionaries are filled.
                    e.ActionManager.RegisterForStep(5000, FinalizeMain);
                }
            }
        }

        /// <summary>
        /// Builds the dataset-map key from the prefix and the object's Id. Writer and reader must
        /// pass the same core object, or the lookup misses.
        /// </summary>
        private static string GetDataCacheKeyAddrToDatasetMap(ICoreObject link)
        {
            return c_DataCacheKeyAddrToDatasetMap + link.Id.ToString();
        }

        /// <summary>
        /// Builds the TPA-map key the same way as the dataset-map key.
        /// </summary>
        private static string GetDataCacheKeyAddrToTpaMap(ICoreObject link)
        {
            return c_DataCacheKeyAddrToTpaMap + link.Id.ToString();
        }

        /// <summary>
        /// Acts only for objects in the MasterInterface role that carry a SystemDataRequest
        /// argument. It fetches both cached dictionaries for this object and distributes them if at
        /// least one exists. If nothing was interpreted for this object's key, nothing happens.
        /// </summary>
        private static void FinalizeMain(int step, IActionData data)
        {
            IFinalizeActionData actionData = (IFinalizeActionData)data;
            IConfigBase configObject = actionData.CurrentObject;

            ICoreObject coreObject = configObject.CoreObject;

            // The role test is a bit mask, so other roles may be set as well. The request argument
            // is checked for null before the cast is tried.
            if ((actionData.GetRoles(configObject) & IoFuncHelper.ActionRoles.MasterInterface) == IoFuncHelper.ActionRoles.MasterInterface
                && (actionData.CustomArguments["SystemDataRequest"] != null))
            {
                ISystemDataRequest request = actionData.CustomArguments["SystemDataRequest"] as ISystemDataRequest;
                if (request != null)
                {
                    Dictionary<int, ParameterDataBlockStruct> addrToDatasetMap = request.DataCache[GetDataCacheKeyAddrToDatasetMap(coreObject)] as Dictionary<int, ParameterDataBlockStruct>;
                    Dictionary<int, ulong> addrToTpaMap = request.DataCache[GetDataCacheKeyAddrToTpaMap(coreObject)] as Dictionary<int, ulong>;
                    // One missing dictionary is allowed; the distribution step copes with either
                    // argument being null.
                    if (addrToDatasetMap != null || addrToTpaMap != null)
                    {
                        DistributeSlaveParamsDuringUpload(configObject, addrToDatasetMap, addrToTpaMap);
                    }
                }
            }
        }

        /// <summary>
        /// Interprets the SDB2003.
        /// </summary>
        /// <param name="methodData"> The method data. </param>
        protected override void GenericMethod_InterpretSdb2003(IMethodData methodData)
        {
            // A null methodData returns at once and leaves ReturnValue untouched.
            if (methodData == null)
            {
                return;
            }

            // Any exception below, including casts and index errors while parsing, is rethrown
            // wrapped in PNFunctionsException with the method name.
            try
            {
                ICoreObject coreObject = methodData.ConfigObject.CoreObject;
                // The SDB bytes come in as "SdbBlock". A missing or non-byte-array argument gives
                // null, which skips all interpretation.
                byte[] sdb = methodData.Arguments["SdbBlock"] as byte[];

                ISystemDataRequest request = methodData.Arguments["Request"] as ISystemDataRequest;

                if (request != null)
                {
                    // Reuses dictionaries already cached for this link, so SDBs in one request add
                    // to the same maps. Otherwise it creates empty ones and stores them. Without a
                    // request, the fields keep whatever they last held.
                    if (request.DataCache.Contains(GetDataCacheKeyAddrToDatasetMap(coreObject)))
                    {
                        m_AddrToDatasetMap = request.DataCache[GetDataCacheKeyAddrToDatasetMap(coreObject)] as Dictionary<int, ParameterDataBlockStruct>;
                    }
                    else
                    {
                        m_AddrToDatasetMap = new Dictionary<int, ParameterDataBlockStruct>();
                        request.DataCache[GetDataCacheKeyAddrToDatasetMap(coreObject)] = m_AddrToDatasetMap;
                    }

                    if (request.DataCache.Contains(GetDataCacheKeyAddrToTpaMap(coreObject)))
                    {
                        m_AddrToTpaMap = request.DataCache[GetDataCacheKeyAddrToTpaMap(coreObject)] as Dictionary<int, ulong>;
                    }
                    else
                    {
                        m_AddrToTpaMap = new Dictionary<int, ulong>();
                        request.DataCache[GetDataCacheKeyAddrToTpaMap(coreObject)] = m_AddrToTpaMap;
                    }
                }

                // When the SDB is null, ReturnValue stays as the caller set it.
                if (sdb != null)
                {
                    SdbInterpreterRaw ipret = new SdbInterpreterRaw(sdb);
                    ipret.Interpret();

                    // The fallback values are used when the attributes are absent. They only
                    // matter as the comparison target for the block's IDs.
                    int devId = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<int>(ObjectAttributes.PnDeviceId, new AttributeAccessCode(), 769);
                    int venderId = methodData.ConfigObject.AttributeAccess.GetAnyAttribute<int>(ObjectAttributes.PnVendorId, new AttributeAccessCode(), 42);

                    // Attention: If Vendor Id and Device Id is equal, then we think that this object is connected to this master.
                    if ((ipret.IODeviceData.VendorID == venderId) && (ipret.IODeviceData.DeviceID == devId))
                    {
                        // The matching IDs route the block to the link's own configuration.
                        methodData.ReturnValue = InterpretSdb2003Link(methodData.ConfigObject, ipret);
                    }
                    else
                    {
                        // Any other block is taken as a DP slave behind the link and only
                        // collected into the cached maps.
                        methodData.ReturnValue = InterpretSdb2003DpSlave(methodData.ConfigObject, ipret);
                    }

                    // ReturnValue is set to true after either path, whatever the branch methods
                    // returned.
                    methodData.ReturnValue = true;
                }
            }
            catch (Exception e)
            {
                // The original exception is kept as the inner exception.
                throw new PNFunctionsException("GenericMethod_InterpretSdb2003", e);
            }
        }

        /// <summary>
        /// Creates an input-type address object on the module with the given start address, zero
        /// for the other two numeric arguments, and the given alarm OB. Its process image part is
        /// then set to 0. It is used when a module has no address object yet, and returns true on
        /// every path that gets to the end.
        /// </summary>
        private bool CreateDiagAddressObject(IConfigObject cfgObject, int startAddress, int alarmOBNr)
        {
            IConfigObject diagAddr = AddressUtility.CreateAddress(cfgObject.ConfigObject.CoreObject, IoType.Input, startAddress, 0, 0, alarmOBNr);
            AddressDataExtension.SetProcessImagePartNumberS7Plus(diagAddr, 0);
            return true;
        }

        /// <summary>
        /// Interprets the SDB2003 of the link itself.
        /// </summary>
        /// <param name="configObject">
        /// The config object.
        /// </param>
        /// <param name="ipret">
        /// The ipret.
        /// </param>
        /// <returns>
        /// True if successfull, else false.
        /// </returns>
        protected virtual bool InterpretSdb2003Link(IConfigObject configObject, SdbInterpreterRaw ipret)
        {
            // Both arguments are required. The method only returns true; failures show up as
            // exceptions.
            if (configObject == null)
            {
                throw new ArgumentNullException("configObject");
            }

            if (ipret == null)
            {
                throw new ArgumentNullException("ipret");
            }

            // The parent of the link object. It is used for the slot-0 PDEV case below.
            IConfigObject iocontroller = configObject.LinkAccess.ParentObject;

            int stationNr = ipret.MainContentsDictionary.StationNr;
            configObject.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnStationNumber, stationNr);

            byte[] ip = ipret.IODeviceData.IpAddress;

            // The four IP bytes are combined big-endian, ip[0] being the most significant. For
            // example, bytes 10,0,0,1 give 10·16777216 + 1 = 167772161. The block must carry at
            // least four bytes.
            IPAddress ipaddr = new IPAddress((ip[3]) + (ip[2] * 256) + (ip[1] * 65536) + (ip[0] * 16777216L));
            // The node found from the link object is the Ethernet interface that gets the IP
            // address and the name of station.
            IConfigObject ethernetInterface = NavigationUtilities.GetNode(configObject.ConfigObject, 3);
            ipaddr.WriteToNode(ethernetInterface);

            string pnNameOfStation = ipret.IODeviceData.NameOfStation;

            string nameOfStationToSet = string.Empty;
            // The name in the SDB is in encoded form and is decoded before it is stored.
            PnNameOfStationConverter.DecodePnNameOfStation(pnNameOfStation, out nameOfStationToSet);
            ethernetInterface.AttributeAccess.SetAnyAttribute<string>(ObjectAttributes.PnNameOfStation, nameOfStationToSet);

            // Without an AR the method stops after the station, IP and name settings. The AR UUID,
            // IOCR timing and address table are only read from the first entry of each list.
            if (ipret.ArCount > 0)
            {
                //Set PnARUuid
                CoreBlob guid = new CoreBlob(ipret.CommunicationData[0].ARUuid);
                configObject.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnIoArUuid, guid);

                //Set IOCR Data
                IConfigObject iodevice = NavigationUtilities.GetIODevice(configObject);
                if (iodevice != null)
                {
                    // The first IOCR block is read big-endian at fixed byte offsets.
                    BlobCreator iocrblob = new BlobCreator(ipret.IOCRDataBlock[0]);
                    iocrblob.BigEndian = true;
                    iocrblob.Index = 23;
                    // Only the low two bits of byte 23 are kept as the frame class; a byte of 0x07
                    // gives 3.
                    long frameClass = (iocrblob.DeSerializeByte() &(byte)3);
                    iodevice.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnIoFrameClass, frameClass);

                    iocrblob.Index = 28; //SendClockFactor
                    // Two consecutive shorts, at bytes 28 and 30, are read as the send clock
                    // factor and then the reduction ratio.
                    long clockfactor = iocrblob.DeSerializeShort();
                    long reductionRatio = iocrblob.DeSerializeShort();
                    iodevice.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnIoDeviceLocalReductionRatio, reductionRatio);
                    // The update time is stored as their product. A clock factor of 4 with a
                    // reduction ratio of 32 gives 128.
                    iodevice.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnIoUserAdjustedUpdTime, reductionRatio * clockfactor);

                    iocrblob.Index = 40; //Watchdogfactor
                    long watchdogFactor = iocrblob.DeSerializeShort();
                    iodevice.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnIoWatchdogFactor, watchdogFactor);
                }

                // Each address-table entry is routed by subslot. Subslot 1 covers slot 0 (the DP
                // slave) and slot 1 (the PDEV interface), 0x8000 covers the interface itself, and
                // 0x8001 or 0x8002 covers a port. Any other subslot is ignored.
                foreach (AddressTableEntryStruct slotInfo in ipret.AddressTableData[0].AddressTableBlocks)
                {
                    int logAddr = slotInfo.LogicalAddress;

                    if (slotInfo.SubslotNumber == 1)
                    {
                        // Each target below follows the same pattern: an existing address object
                        // gets its start address updated, and otherwise a diagnostic address with
                        // the entry's alarm OB is created.
                        if (slotInfo.SlotNumber == 0)
                        {
                            //get dp slave parent
                            IConfigObject dpSlave = configObject;
                            // When the PDEV model attribute is above zero, the DP slave is taken
                            // as the parent's element at position 0 instead of the link object.
                            if (AttributeUtilities.GetPnPdevSupportedModel(configObject) > 0)
                            {
                                dpSlave = NavigationUtilities.GetElementByPositionNumber(iocontroller, 0); //dp slave is at 1st position
                            }
                            bool found;
                            IPropertyContainer addresses, modules;
                            AddressUtility.GetAddressObjectsOfModule(dpSlave.ConfigObject.CoreObject, out addresses, out modules, out found);
                            if (found && addresses != null)
                            {
                                AddressDataExtension.SetStartAddress(addresses, logAddr);
                            }
                            else
                            {
                                CreateDiagAddressObject(dpSlave, slotInfo.LogicalAddress, slotInfo.AlarmOBNr);
                            }
                        }
                        else if (slotInfo.SlotNumber == 1) //PDEV interface
                        {
                            // The PDEV interface is the DP master submodule under the link's
                            // parent.
                            IConfigObject pdevItf = NavigationUtilities.GetDpMasterSubmodule(NavigationUtilities.GetParent(configObject));
                            bool found;
                            IPropertyContainer addresses, modules;
                            AddressUtility.GetAddressObjectsOfModule(pdevItf.ConfigObject.CoreObject, out addresses, out modules, out found);
                            if (found && addresses != null)
                            {
                                AddressDataExtension.SetStartAddress(addresses, logAddr);
                            }
                            else
                            {
                                CreateDiagAddressObject(pdevItf, slotInfo.LogicalAddress, slotInfo.AlarmOBNr);
                            }
                        }
                    }
                    else if (slotInfo.SubslotNumber == 0x8000)
                    {
                        bool found;
                        IPropertyContainer addresses, modules;
                        // The interface's own address object is used here.
                        AddressUtility.GetAddressObjectsOfModule(configObject.ConfigObject.CoreObject, out addresses, out modules, out found);
                        if (found && addresses != null)
                        {
                            AddressDataExtension.SetStartAddress(addresses, logAddr);
                        }
                        else
                        {
                            CreateDiagAddressObject(configObject, slotInfo.LogicalAddress, slotInfo.AlarmOBNr);
                        }

                        // A ParameterDS of 0 means the interface has no parameter datasets to
                        // upload.
                        if (slotInfo.ParameterDS > 0)
                        {
                            InterpretInterfaceDs(configObject, ipret.ParameterTableBlock, slotInfo.ParameterDS);
                        }
                    }
                    else if ((slotInfo.SubslotNumber == 0x8001)
                              || (slotInfo.SubslotNumber == 0x8002))
                    {
                        // The port number is the subslot minus 0x8000, so 0x8001 selects port 1
                        // and 0x8002 port 2. If the port cannot be found, the whole entry is
                        // skipped, parameters included.
                        IConfigObject port = NavigationUtilities.GetPortModule(
                          configObject,
                          slotInfo.SubslotNumber - 0x8000);
                        if (port != null)
                        {
                            bool found;
                            IPropertyContainer addresses, modules;
                            AddressUtility.GetAddressObjectsOfModule(port.ConfigObject.CoreObject, out addresses, out modules, out found);
                            if (found && addresses != null)
                            {
                                AddressDataExtension.SetStartAddress(addresses, logAddr);
                            }
                            else
                            {
                                CreateDiagAddressObject(port, slotInfo.LogicalAddress, slotInfo.AlarmOBNr);
                            }

                            if (slotInfo.ParameterDS > 0)
                            {
                                // The port datasets are uploaded against the link's config object
                                // with the port as target.
                                InterpretPortDs(configObject, port, ipret.ParameterTableBlock, slotInfo.ParameterDS);
                            }
                        }
                    }
                }
            }

            return true;
        }

        /// <summary>
        /// Extracts the dataset table that starts at paramOffset in the first parameter block and
        /// uploads the first sub-block of each dataset to the interface.
        /// </summary>
        private void InterpretInterfaceDs(IConfigObject itf, IList<byte[]> parameters, int paramOffset)
        {
            // The written-bytes count comes from bytes 2 and 3 of the first parameter block, read
            // big-endian. Bytes 0x01 and 0x20 give 288.
            int paramWritten = (parameters[0][2] << 8) + parameters[0][3];
            BlobCreator blob = new BlobCreator(parameters[0]);

            blob.BigEndian = true;
            blob.Index = paramOffset;
            int paramlength = (ushort)blob.DeSerializeShort();
            // The read position goes back two bytes, so the copied array starts with its own
            // length word. That means the stored length counts those two bytes as well.
            blob.Index -= 2;

            ParameterDataBlockStruct paramDs = new ParameterDataBlockStruct(blob.DeSerializeByteArrayOfKnownSize(paramlength), paramWritten);
            int blockCount = paramDs.ParamBlockCount;
            for (int i = 0; i < blockCount; i++)
            {
                ParameterDatasetStruct ds = paramDs.GetParamDataset(i);
                // Datasets without sub-blocks are skipped; only sub-block 0 of the others is
                // uploaded.
                if (ds.ParamSubBlockCount > 0)
                {
                    Utility.UploadOneDataset((uint)ds.ParaDSNumber, ds.GetParaBlock(0), itf.ConfigObject, itf);
                }
            }
        }

        /// <summary>
        /// Works like InterpretInterfaceDs but takes the port as the upload target. It also passes
        /// the fixed value 0x100 instead of a written-bytes count taken from the block.
        /// </summary>
        private void InterpretPortDs(IConfigObject itf, IConfigObject port, IList<byte[]> parameters, int paramOffset)
        {
            BlobCreator blob = new BlobCreator(parameters[0]);

            blob.BigEndian = true;
            blob.Index = paramOffset;
            int paramlength = (ushort)blob.DeSerializeShort();
            blob.Index -= 2;

            ParameterDataBlockStruct paramDs = new ParameterDataBlockStruct(blob.DeSerializeByteArrayOfKnownSize(paramlength), 0x100);
            int blockCount = paramDs.ParamBlockCount;
            for (int i = 0; i < blockCount; i++)
            {
                ParameterDatasetStruct ds = paramDs.GetParamDataset(i);
                if (ds.ParamSubBlockCount > 0)
                {
                    Utility.UploadOneDataset((uint)ds.ParaDSNumber, ds.GetParaBlock(0), itf.ConfigObject, port);
                }
            }
        }

        /// <summary>
        /// Recognises one fixed placeholder pattern: identifier 0, length 1, dataset number 0xFA
        /// and a first byte of 2. Such a dataset alone is not worth storing.
        /// </summary>
        private static bool IsDummyDataSet(ParameterDatasetStruct ds)
        {
            return
                (ds.ParaDSIdentifier == 0) &&
                (ds.ParaDSLength == 1) &&
                (ds.ParaDSNumber == 0xFA) &&
                (ds.GetParaBlock(0)[0] == 2);
        }

        /// <summary>
        /// Interpret SDB2003 to DP slave (old DP slave which has no IO controller).
        /// </summary>
        /// <param name="configObject">config object of head module</param>
        /// <param name="ipret">SDB2003 parser</param>
        /// <returns>ture in success, false otherwise</returns>
        protected virtual bool InterpretSdb2003DpSlave(IConfigObject configObject, SdbInterpreterRaw ipret)
        {
            // Returns true without collecting anything when there is no parser or no AR.
            if (ipret == null || ipret.ArCount <= 0)
            {
                return true;
            }

            // The timing values go into the link-specific attributes, not the ones used in
            // InterpretSdb2003Link. The IOCR layout is read the same way.
            IConfigObject iodevice = NavigationUtilities.GetIODevice(configObject);
            if (iodevice != null)
            {
                BlobCreator iocrblob = new BlobCreator(ipret.IOCRDataBlock[0]);
                iocrblob.BigEndian = true;
                iocrblob.Index = 28;    //SendClockFactor
                long clockfactor = iocrblob.DeSerializeShort();
                long reductionRatio = iocrblob.DeSerializeShort();

                iodevice.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnDeviceLocalReductionRatioIePbLink, reductionRatio);
                iodevice.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnIoUserAdjustedUpdTimeIePbLink, reductionRatio * clockfactor);

                iocrblob.Index = 40; //Watchdogfactor
                long watchdogFactor = iocrblob.DeSerializeShort();
                iodevice.AttributeAccess.SetAnyAttribute(ObjectAttributes.PnWatchdogFactorIePbLink, watchdogFactor);
            }

            // Only the first address table and the first parameter block are used for every entry.
            AddressTable addressTable = ipret.AddressTableData[0];
            byte[] recordDataSet = ipret.ParameterTableBlock[0];
            BlobCreator paramBlob = new BlobCreator(recordDataSet);
            paramBlob.BigEndian = true;
            // The big-endian word at bytes 2 and 3 is passed to every dataset parsed from this
            // table.
            ushort bytesWrittenInDataSetTable = (ushort)((recordDataSet[2] << 8) + recordDataSet[3]);

            foreach (AddressTableEntryStruct slotInfo in addressTable.AddressTableBlocks)
            {
                // Entries with TPANr 0 are left out of the TPA map, but their parameter datasets
                // are still checked below.
                if (slotInfo.TPANr != 0) //If it is STEP7 device, empty slots are included
                {
                    int logAddr = slotInfo.LogicalAddress;
                    // A nonzero IOIdentifier sets bit 0x8000 in the key. BuildSdb122 later uses
                    // that bit to put the entry in the submodule list.
                    if (slotInfo.IOIdentifier != 0)
                    {
                        logAddr = (logAddr | 0x8000);
                    }

                    if (m_AddrToTpaMap != null)
                    {
                        if (m_AddrToTpaMap.ContainsKey(logAddr))
                        {
                            // Each field takes one byte of the packed value and is expected to fit
                            // in it. TPA 3, slot 2, alarm OB 5, instance 7 and length 4 give 3 +
                            // 512 + 327680 + 117440512 + 17179869184 = 17297637891. A repeated
                            // address overwrites the earlier entry.
                            m_AddrToTpaMap[logAddr] = ((ulong)slotInfo.TPANr) +
                                ((ulong)slotInfo.SlotNumber << 8) +
                                ((ulong)slotInfo.AlarmOBNr << 16) +
                                ((ulong)ipret.IODeviceData.InstanceID << 24) +
                                ((ulong)slotInfo.VirtualAddressLength << 32);
                        }
                        else
                        {
                            m_AddrToTpaMap.Add(logAddr, ((ulong)slotInfo.TPANr) +
                                ((ulong)slotInfo.SlotNumber << 8) +
                                ((ulong)slotInfo.AlarmOBNr << 16) +
                                ((ulong)ipret.IODeviceData.InstanceID << 24) +
                                ((ulong)slotInfo.VirtualAddressLength << 32));
                        }
                    }
                }

                if (slotInfo.ParameterDS != 0) //If it is STEP7 device, empty slots are included
                {
                    // ParameterDS is an offset into the parameter block where this slot's dataset
                    // table begins.
                    paramBlob.Index = slotInfo.ParameterDS;
                    ushort lengthOfParameterDataset = (ushort)paramBlob.DeSerializeShort();
                    // The read position goes back so the copied dataset keeps its length word, as
                    // in InterpretInterfaceDs.
                    paramBlob.Index -= 2;

                    ParameterDataBlockStruct paramDs = new ParameterDataBlockStruct(paramBlob.DeSerializeByteArrayOfKnownSize(lengthOfParameterDataset), bytesWrittenInDataSetTable);
                    // The table is stored when it holds more than one dataset, or exactly one that
                    // is not the placeholder. Empty tables and lone placeholders are dropped.
                    if ((paramDs.ParamBlockCount > 1) || ((paramDs.ParamBlockCount == 1) && (!IsDummyDataSet(paramDs.GetParamDataset(0)))))
                    {
                        if (m_AddrToDatasetMap != null)
                        {
                            // The key is formed the same way as for the TPA map, so both maps use
                            // matching keys for the same slot.
                            int addr = slotInfo.LogicalAddress;
                            if (slotInfo.IOIdentifier != 0)
                            {
                                addr = (addr | 0x8000);
                            }
                            if (m_AddrToDatasetMap.ContainsKey(addr))
                            {
                                m_AddrToDatasetMap[addr] = paramDs;
                            }
                            else
                            {
                                m_AddrToDatasetMap.Add(addr, paramDs);
                            }
                        }
                    }
                }
            }
            // Only returns true; anything malformed has already thrown and been wrapped by the
            // caller.
            return true;
        }

        /// <summary>
        /// Builds a table of a 6-byte header and one 6-byte entry per dataset, followed by each
        /// dataset's first sub-block.
        /// </summary>
        private static byte[] ConvertPnDataSetToDpDatasetFormat(ParameterDataBlockStruct data)
        {
            int cntDs = data.ParamBlockCount;
            BlobCreator blob = new BlobCreator();

            // The first data starts after the header and all entries. With two datasets it begins
            // at 6 + 12 = 18.
            int offsetToDSData = 6 + 6 * cntDs;
            blob.BigEndian = true;

            blob.SerializeUShort(2);               //Dataset version
            blob.SerializeUShort((ushort)cntDs);       //Number of datasets of all this datasets
            blob.SerializeUShort(0);               //Reserved

            for (int i = 0; i < cntDs; i++)
            {
                ParameterDatasetStruct ds = data.GetParamDataset(i);
                // Bit 0x8000 is added to each offset. For two datasets of lengths 4 and 3, the
                // entries hold 0x8012 and 0x8016.
                blob.SerializeUShort((ushort)(offsetToDSData + 0x8000));     //Offset to the first dataset located at the end of this table
                blob.SerializeByte((byte)ds.ParaDSNumber);                   //DS number
                blob.SerializeByte((byte)ds.ParaDSLength);                   //Legnth of of the 1 dataset
                blob.SerializeUShort((ushort)ds.ParaDSIdentifier);           //Dataset flag 16 bits.
                // The next dataset's offset moves on by this dataset's declared length. That
                // length has to match the size of its first sub-block, or the offsets go out of
                // step.
                offsetToDSData += ds.ParaDSLength;
            }

            for (int i = 0; i < cntDs; i++)
            {
                ParameterDatasetStruct ds = data.GetParamDataset(i);
                blob.SerializeByteArray(ds.GetParaBlock(0));      //currently we only interpret 1st block, there should be only 1 block.
            }

            return blob.ToByteArray();
        }

        /// <summary>
        /// Builds an SDB122 from the address-to-dataset map. It writes a fixed header, a module
        /// list and a submodule list of 4-byte placeholders, and then each converted dataset. The
        /// placeholders are filled in with the key and an offset once each dataset's position is
        /// known. A null map gives a table with both counts at zero.
        /// </summary>
        private static byte[] BuildSdb122(IDictionary<int, ParameterDataBlockStruct> addr2DatasetMap)
        {
            BlobCreator creator = new BlobCreator();
            creator.BigEndian = true;

            // Create counter-part address to dataset map for IO module and submodule
            Dictionary<int, ParameterDataBlockStruct> moduleDeviceParams = new Dictionary<int, ParameterDataBlockStruct>();
            Dictionary<int, ParameterDataBlockStruct> pmoduleParams = new Dictionary<int, ParameterDataBlockStruct>();
            // Keys with bit 0x8000 set, meaning a nonzero IOIdentifier at collection time, go to
            // the submodule list. All others go to the module list.
            if (addr2DatasetMap != null)
            {
                foreach (KeyValuePair<int, ParameterDataBlockStruct> pair in addr2DatasetMap)
                {
                    int addr = pair.Key;
                    ParameterDataBlockStruct ds = pair.Value;
                    if (addr >= 0x8000)
                    {
                        pmoduleParams.Add(addr, ds);
                    }
                    else
                    {
                        moduleDeviceParams.Add(addr, ds);
                    }
                }
            }

            //Start Write Parameter Transfer Data Set Table
            creator.SerializeUShort(0x700);       //Function Number
            creator.SerializeUShort(0xB00);       //User Area Length in Bytes
            creator.SerializeUShort(0x7A00);      //Version
            creator.SerializeUShort(0x203);       // Type of Station + Version Block (IM-Version)
            // The 8 header bytes plus these 70 reserved bytes put the module count at offset 78.
            for (int i = 70; i > 0; i--)
            {
                creator.SerializeByte(0x00); //Reserved - Must be 00H
            }

            // Dataset offsets are measured from this position, that of the module count.
            int memberCountOffset = creator.Index;
            creator.SerializeUShort((ushort)moduleDeviceParams.Count);     //Number of datasets configured for the modules of the  station
            // Each module gets a 4-byte slot here, holding a 2-byte address and a 2-byte offset
            // that are filled in later.
            int offsetRecordDataset = creator.Index;
            for (int i = moduleDeviceParams.Count; i > 0; i--)
            {
                creator.SerializeInt(0);  //The parameter dataset addresses for the modules of the station
            }
            // The submodule count comes straight after the module slots, followed by the submodule
            // slots.
            creator.SerializeUShort((ushort)pmoduleParams.Count);        //Number of datasets configured for the submodules of the station. 
            int offsetRecordDatasetSM = creator.Index;
            for (int i = pmoduleParams.Count; i > 0; i--)
            {
                creator.SerializeInt(0);  //The parameter dataset addresses for the submodules of the station.
            }

            // Both loops walk the dictionaries in the same order used when the slot counts were
            // written, so the n-th slot matches the n-th dataset.
            int counter = 0;
            foreach (KeyValuePair<int, ParameterDataBlockStruct> pair in moduleDeviceParams)
            {
                // The overload with a position writes into a placeholder slot; the offset is that
                // position.
                creator.SerializeUShort((ushort)pair.Key, offsetRecordDataset + 4 * counter);
                // The offset is taken from the current end of the blob, relative to the module
                // count. With one module and no submodules, data starts at 86, so 86 − 78 = 8 is
                // written.
                creator.SerializeUShort((ushort)(creator.Index - memberCountOffset), offsetRecordDataset + 4 * counter + 2);
                creator.SerializeByteArray(ConvertDataSet(pair.Value));
                counter++;
            }

            counter = 0;
            foreach (KeyValuePair<int, ParameterDataBlockStruct> pair in pmoduleParams)
            {
                // The flag bit is removed again, so a key of 0x8010 is stored as address 0x10.
                creator.SerializeUShort((ushort)(pair.Key & 0x7FFF), offsetRecordDatasetSM + 4 * counter);
                creator.SerializeUShort((ushort)(creator.Index - memberCountOffset), offsetRecordDatasetSM + 4 * counter + 2);
                creator.SerializeByteArray(ConvertDataSet(pair.Value));
                counter++;
            }

            return creator.ToByteArray();
        }

        /// <summary>
        /// Converts one dataset table into a block of an 8-byte header, one 6-byte directory entry
        /// per dataset, and the first sub-block of each dataset. The entry offsets and the leading
        /// length word are written as zeros and filled in once the positions are known.
        /// </summary>
        private static byte[] ConvertDataSet(ParameterDataBlockStruct input)
        {
            BlobCreator creator = new BlobCreator();
            creator.BigEndian = true;

            // This zero is a placeholder. It is overwritten at the end with the block's total byte
            // count.
            creator.SerializeUShort(0x00); //Length of Header and Directory Block (whole SDB122 minus all parameter datasets)
            creator.SerializeUShort(0x2); //Format Identifier (fixed)
            creator.SerializeByte(0x00); //Reserved
            creator.SerializeByte((byte)input.ParamBlockCount); //Number of Parameter Datasets of all the Dataset Directories (not the whole table)
            creator.SerializeUShort(0x340); //Length of common Parameter Dataset Directory in Bytes

            // Directory entry i starts at this position plus 6·i, and its first two bytes get the
            // offset.
            int offsetOfOffsetsInDataSetDirectory = creator.Index;
            for (int i = 0; i < input.ParamBlockCount; i++)
            {
                ParameterDatasetStruct ds = input.GetParamDataset(i);
                creator.SerializeUShort(0x00); //Offset Parameter Dataset from Beginning of Table in Bytes
                creator.SerializeByte((byte)(ds.ParaDSNumber & 0xFF));   //DS number
                creator.SerializeByte((byte)(ds.ParaDSLength & 0xFF));   //Legnth of of the 1 dataset
                creator.SerializeUShort(0x00);         // reserved
            }

            for (int i = 0; i < input.ParamBlockCount; i++)
            {
                ParameterDatasetStruct ds = input.GetParamDataset(i);
                // The stored offset is the data position minus 2, with bit 0x8000 set. For one
                // dataset, data starts at 14, so 0x800C is written.
                creator.SerializeUShort((ushort)(creator.Index - 2 + 0x8000), offsetOfOffsetsInDataSetDirectory + 6 * i);
                creator.SerializeByteArray(ds.GetParaBlock(0));      //currently we only interpret 1st block, there should be only 1 block.
            }
            // The leading word gets the total size: for one 3-byte dataset, 8 + 6 + 3 = 17.
            creator.SerializeUShort((ushort)creator.Index, 0x00);
            return creator.ToByteArray();
        }

        /// <summary>
        /// Builds one 14-byte address-table entry from the unpacked TPA fields, with the remaining
        /// fields zero and the configured flag set.
        /// </summary>
        private static byte[] CreateSdb22Block(int logAddr, byte tpaNr, byte slotNr, byte alarmOBNr, byte dpAddress, byte logAddrLen)
        {
            BlobCreator creator = new BlobCreator();
            creator.BigEndian = true;

            creator.SerializeUShort((ushort)logAddr);   //Logical basic address of the slot
            creator.SerializeByte(alarmOBNr);           //Diagnostic and alarm interrupt number of the slot 
            creator.SerializeByte(dpAddress);           //Assigned PROFIBUS address of the P interface (-1: not assigned)
            creator.SerializeUShort(0x00);              //Mapped logical base address (bits  3...15)  of the slot to the address translation module.  0 for no address mapping.  Only significant for subslot 8.  
                                                        //Other subslots should be 0.
            creator.SerializeByte(logAddrLen);          //IO virtual address length
            // The TPA number is shifted left by three bits and bit 1 is set: TPA 5 gives 42. The
            // value only fits the byte for TPA numbers up to 31.
            creator.SerializeByte((byte)((tpaNr * 8) + 2));    //Index number in the STEP 7 TPA which describes the module inserted in the slot.    
            //  Shifted 3 digits.
            //Also shifted 1 more digit, which is always 1 for TPA index numbers. This ensures that TPA index number 0 ( denotes no module inserted) is marked
            //as occupied (convention).
            creator.SerializeUShort(0x00);              //Parameter data record set address (same as 0 for modules which do not use data records)
            creator.SerializeUShort(0x00);              //Mapped logical base address (bits 3 to 15) of the slot to the address translation module.  0 for no address mapping.  
                                                        //Or not significance for subslot 0.  Other subslots must be 0.
            creator.SerializeByte(slotNr);              //Physical slot number (0 denotes no associated physical slot)
            creator.SerializeByte(0x80); //Additional slot information:  `10000000' B  The module has been successfully configured.
                                       //<Other bits>   Reserved - must be `00' Bin.

            return creator.ToByteArray();
        }

        /// <summary>
        /// Runs in the finalize step. It builds one SDB122 from all collected datasets and sends it
        /// to every head module of the DP slave under the link's parent. It then groups
        /// address-table entries by the byte stored in the TPA map's instance-ID field. Each head
        /// module receives only the group whose byte equals its slave address.
        /// </summary>
        private static void DistributeSlaveParamsDuringUpload(IConfigBase iePbLinkPnHead, IDictionary<int, ParameterDataBlockStruct> addr2DatasetMap, IDictionary<int, ulong> addr2TpaMap)
        {
            // The DP slave is the DP master submodule of the link head's parent.
            IConfigObject dpSlave = NavigationUtilities.GetDpMasterSubmodule(iePbLinkPnHead.LinkAccess.ParentObject);

            byte[] sdb122 = BuildSdb122(addr2DatasetMap);
            IConfigObjectCollection headModules = NavigationUtilities.GetHeadModules(dpSlave);
            // Without head modules the method stops, and no address tables are built.
            if (headModules == null)
            {
                return;
            }

            // One IMethodData is reused for every head module; only ConfigObject changes, so all
            // of them get the same content and version 0.
            IMethodData data = dpSlave.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            data.Name = "SetSdb122ParameterBlocks";
            data.Arguments["Content"] = sdb122;
            data.Arguments["SdbVersion"] = 0;
            foreach (IConfigObject obj in headModules)
            {
                data.ConfigObject = obj.ConfigObject;
                obj.BaseActions.CallMethod(data);
            }

            // A sorted dictionary keeps the groups in ascending byte order. Within a group,
            // entries keep the order in which the TPA map enumerates them.
            SortedDictionary<int, List<byte[]>> slotToBlockMap = new SortedDictionary<int, List<byte[]>>();
            if (addr2TpaMap != null)
            {
                foreach (KeyValuePair<int, ulong> pair in addr2TpaMap)
                {
                    int addr = pair.Key;
                    ulong tpa = pair.Value;
                    // The fields are unpacked in the same byte order they were packed in
                    // InterpretSdb2003DpSlave.
                    byte tpaNr = (byte)((tpa) & 0xFF);
                    byte slotNr = (byte)((tpa >> 8) & 0xFF);
                    byte alarmObNr = (byte)((tpa >> 16) & 0xFF);
                    byte addr6Bit = (byte)((tpa >> 24) & 0xFF);
                    byte tDPAddrLen = (byte)((tpa >> 32) & 0xFF);
                    // A new list is made for a byte value the first time it appears.
                    if (!slotToBlockMap.ContainsKey(addr6Bit))
                    {
                        slotToBlockMap.Add(addr6Bit, new List<byte[]>());
                    }
                    slotToBlockMap[addr6Bit].Add(
                      CreateSdb22Block(addr, tpaNr, slotNr, alarmObNr, addr6Bit, tDPAddrLen));
                }
            }

            // A second method-data object carries the address tables, separate from the SDB122
            // call.
            IMethodData tableData = dpSlave.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            tableData.Name = "SetSdb22AddressTable";
            foreach (IConfigObject obj in headModules)
            {
                int addr6Bit = AttributeUtilities.GetSlaveAddress(obj);

                List<byte[]> tblBlock;
                // Head modules whose slave address has no group get no SetSdb22AddressTable call.
                if (slotToBlockMap.TryGetValue(addr6Bit, out tblBlock))
                {
                    tableData.Arguments["Content"] = tblBlock;
                    tableData.ConfigObject = obj;
                    obj.BaseActions.CallMethod(tableData);
                }
            }
        }

        /// <summary>
        /// Prepares to remove.
        /// </summary>
        /// <param name="mgr">
        /// The manager instance.
        /// </param>
        public override void PrepareRemove(IAcfManager mgr)
        {
            // The manager argument is ignored, and only the base's parameterless PrepareRemove
            // runs.
            base.PrepareRemove();
        }

        /// <summary>
        /// Gets the device SDB update strategy.
        /// </summary>
        /// <param name="methodData">
        /// The method data.
        /// </param>
        /// <returns>
        /// The device SDB update strategy corresponding to the method data.
        /// </returns>
        /// <exception cref="ArgumentNullException">
        /// If the argument methodData is null.
        /// </exception>
        protected override IPnDeviceSdbStrategy GetDeviceSdbStrategy(IMethodData methodData)
        {
            // Picks the controller interface and passes it, with the "StationNr" argument, to
            // GetPnDeviceSdbStrategy.
            if (methodData == null)
            {
                throw new ArgumentNullException("methodData");
            }

            IConfigObject controllerITF = null;
            // Only a boxed true selects the shared-IO-system path; a missing or non-bool value
            // falls back to the given controller interface.
            if (methodData.Arguments["IsProcessingCommonIoSystem"] is bool
              && (bool)methodData.Arguments["IsProcessingCommonIoSystem"])
            {
                // When several IO systems share the interface, the controller of the one with the
                // lowest position number is used. This may be null if no IO system is found.
                controllerITF = FindControllerOfIoSystemWithLowerIoSystemNumber(methodData.ConfigObject);
            }
            else
            {
                controllerITF = (IConfigObject)methodData.Arguments["ControllerInterfaceSubmodule"];
            }

            // The "StationNr" argument must hold a boxed int, or the unboxing throws.
            return GetPnDeviceSdbStrategy(methodData.ConfigObject, (int)methodData.Arguments["StationNr"], controllerITF);
        }

        /// <summary>
        /// Method to find the IO controller of the IO system that has the lowest IO system number.<br/>
        /// This method is used when more than one IO systems use the same Ethernet interfaces.
        /// </summary>
        /// <param name="linkInterface">
        /// The PNIEPBLink interface
        /// </param>
        /// <returns>
        /// IO controller of IO system that has the lowest IO system number, null if not found.
        /// </returns>
        private static IConfigObject FindControllerOfIoSystemWithLowerIoSystemNumber(IConfigBase linkInterface)
        {
            // When there is no IO system, the result is null instead of a failed navigation.
            IConfigObject lowestIoSystem = FindIoSystemWithLowerIoSystemNumber(linkInterface);
            if (lowestIoSystem == null)
            {
                return null;
            }

            // The controller is the parent of the IO system's master.
            return NavigationUtilities.GetMasterOfMasterSystem(lowestIoSystem).LinkAccess.ParentObject;
        }

        /// <summary>
        /// Fins the IO system that has the lower IO system number
        /// </summary>
        /// <param name="linkInterface">
        /// The PnIoLink interface
        /// </param>
        /// <returns>
        /// The IO system with lower ID
        /// </returns>
        private static IConfigObject FindIoSystemWithLowerIoSystemNumber(IConfigBase linkInterface)
        {
            // Null or empty lists give null, a single entry is returned directly, and otherwise
            // the entry with the smallest position number is picked.
            List<IConfigObject> allConnectedIoSystems = NavigationUtilities.GetIOSystemsFromIODeviceInterfaceSubmodule(linkInterface);
            if (allConnectedIoSystems == null)
            {
                return null;
            }

            if (allConnectedIoSystems.Count == 0)
            {
                return null;
            }

            if (allConnectedIoSystems.Count == 1)
            {
                // If there is only one IO system, return it.
                return allConnectedIoSystems[0];
            }

            // The search starts from entry 0 and checks the others from the last one down.
            IConfigObject lowestIoSystem = allConnectedIoSystems[0];
            int lowestIoSystemId = AttributeUtilities.GetPositionNumber(lowestIoSystem);

            // Only a strictly lower number replaces the current choice. For numbers [3,1,1], index
            // 2 is chosen, because index 1 only equals it.
            for (int i = allConnectedIoSystems.Count - 1; i > 0; --i)
            {
                IConfigObject currentIoSystem = allConnectedIoSystems[i];
                int currentIoSystemId = AttributeUtilities.GetPositionNumber(currentIoSystem);

                if (currentIoSystemId < lowestIoSystemId)
                {
                    lowestIoSystemId = currentIoSystemId;
                    lowestIoSystem = currentIoSystem;
                }
            }

            return lowestIoSystem;
        }

        /// <summary>
        /// Returns the PDEV variant when the interface is non-null, has an owner and is a PDEV
        /// device, and the plain link-master strategy otherwise.
        /// </summary>
        internal static PnDeviceSdbStrategyLinkMaster CreateLinkStrategyMaster(IConfigBase ieInterface, IConfigObject itfController)
        {
            if (ieInterface != null
              && NavigationUtilities.GetOwnerOfInterface(ieInterface as IConfigBase) != null
              && GeneralUtilities.IsPDEVDevice(ieInterface))
            {
                return new PnDeviceSdbStrategyLinkMasterWithPdev((IConfigObject)ieInterface, itfController);
            }

            // A null interface also ends up here.
            return new PnDeviceSdbStrategyLinkMaster(ieInterface, itfController);
        }

        /// <summary>
        /// Gets the PnDeviceSdbStrategy according to the specified config object and station nr.<br/>
        /// It is designed for ie/pb link.
        /// </summary>
        /// <param name="configObject">
        /// The config object.
        /// </param>
        /// <param name="pnStationNumber">
        /// The station number.
        /// </param>
        /// <param name="itfController">
        /// The io controller interface submodule.
        /// </param>
        /// <returns>
        /// The PnDeviceSdbStrategy.
        /// </returns>
        private static IPnDeviceSdbStrategy GetPnDeviceSdbStrategy(IConfigBase configObject, int pnStationNumber, IConfigObject itfController)
        {
            // The result is null when the IO device has no station number under key 0.
            IPnDeviceSdbStrategy strategy = null;
            // The IO system comes from the controller interface, so the controller passed in
            // decides which IO device's station numbers are read.
            IConfigObject ioSystem = NavigationUtilities.GetIOSystemFromIOContollerInterfaceSubmodule(itfController);
            Dictionary<int, int> devStationNrs = AttributeUtilities.GetPnStationNumbers(NavigationUtilities.GetIODevice(configObject, ioSystem.ConfigObject.CoreObject));

            int myDevStationNr;
            // Only the entry under key 0 is compared with the requested station number.
            if (devStationNrs.TryGetValue(0, out myDevStationNr))
            {
                // A match means the SDB is for the link itself, so the master strategy is used.
                // Convert.ToUInt16 throws for numbers outside 0–65535.
                if (pnStationNumber == myDevStationNr)
                {
                    strategy = CreateLinkStrategyMaster(configObject, itfController);
                    ((PnDeviceSdbStrategyLinkMaster)strategy).SetStationNr(Convert.ToUInt16(pnStationNumber));
                }
                else
                {
                    // Any other station number is treated as a slave behind the link, and its
                    // strategy gets the requested station number.
                    strategy = new PnDeviceSdbStrategyLinkPbSlave(configObject, itfController);
                    ((PnDeviceSdbStrategyLinkPbSlave)strategy).SetStationNr(Convert.ToUInt16(pnStationNumber));
                }
            }

            return strategy;
        }
    }
    #endregion
}

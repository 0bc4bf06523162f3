/*
 * Builds the cyclic connection (IOCR) entries that describe a PROFINET IO device's data, and reads
 * such entries back from a controller response. GetCREntries asks the interface submodule for each
 * frame's base entry, numbers the frames and appends one related-IO subblock, either with one part
 * per API or in the older layout without APIs. The CreateRelated… methods walk modules and
 * submodules down to their address objects and add one entry per address, whose length depends on
 * the frame's direction. InterpretIOCRData splits a response record into CR blocks and copies
 * their timing values onto the IO device connector. Submodule properties data is built per module
 * and is later looked up by module and subslot.
 */
using System;
using System.Linq;
using System.Windows.Forms;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.FrameApplication;
using Siemens.Automation.FrameApplication.Shell;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Basics.Actions;
using StrategyTypeTe = System.Collections.Generic.IDictionary<
        Siemens.Automation.ObjectFrame.ObjectId,
        System.Collections.Generic.List<Siemens.Welrator.HwConfiguration.PNFunctions.Common.SubmodulePropertiesSubslotStruct>>;
using System.Collections.Generic;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Automation.UI.Controls.Grid.Converter;
using Siemens.Automation.UI.Controls.Grid.Data;
using Siemens.Automation.UI.Controls.Grid.Scheme;
using Siemens.Automation.UI.Controls;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.PNFunctions.Properties;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy {
    [Acf("AcfPnDeviceSdbStrategy", 10, 5, 0, 0)]
    internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension, IPnDeviceSdbStrategy, Common.SdbStrategies.SubslotDataCreator.ISubslotDataCreatorHelper {

        #region Fields

        /// <summary>
        /// Keyed by the core object id of each module; filled by InitializeSubmoduleProperties with
        /// one list per module, even when that list is empty.
        /// </summary>
        private StrategyTypeTe m_SubmodulePropertiesData;
        /// <summary>
        /// Becomes true only when at least one submodule got a non-zero combined-object group
        /// number; IsSubmodulePropertiesRequired also requires start-up mode 1.
        /// </summary>
        private bool m_IsSubmodulePropertiesRequired = false;
        /// <summary>
        /// Reset to 0 together with m_OffsetnIOData before each frame is processed in GetCREntries.
        /// </summary>
        private int m_OffsetnIOCR;
        private int m_OffsetnIOData;

        private IConfigBase m_itfController;
        private IConfigObject m_IODevice;
        private ICoreObject m_IoDeviceConnectionScope;
        private IList<ICoreObject> m_Modules;
        private ISet<uint> m_APIs;

        private Common.ToolChangerConnection m_tcc;

        /// <summary>
        /// Null means not yet computed; IsPDevReqiredForSdb2003 fills it on first read.
        /// </summary>
        private bool? m_isPDevRequiredForSdb2003;

        private IDictionary<int, IList<IConfigBase>> m_Submodules;
        private IDictionary<int, int> m_PnSubslotNumberSubmodules;
        private ICoreObject m_CompileTarget;
        private IDictionary<ObjectId, List<Common.ARConfigSubslotStruct>> m_ConfigData;
        private IDictionary<IConfigObject, Common.ParameterDataBlockStruct> m_Parameters;
        private int m_offsetVGAInput;
        private int m_offsetVGAOutput;
        private IList<AddressTableEntryStruct> m_listAddresses;
        private int m_offsetDSNr;
        private int m_InputDSNr;
        private int m_OutputDSNr;
        /// <summary>The IOCR entries read from an uploaded SDB, whatever their type.</summary>
        private readonly IList<IOCREntryStruct> m_ParsedIOCREntries = new List<IOCREntryStruct>();

        private const int NoDSMapping = 255;
        private const int ExtendedConsistency = 254;
        /// <summary>
        /// One byte of consumer status, matching the fixed extra byte that the no-API entries add.
        /// </summary>
        public const int lengthIOCS = 1;
        public const int lengthIOPS = 1;

        #endregion

        /// <summary>
        /// Whether the PDEV blocks of the device interface are required in the 2003 SDB (as the SDB utility decides it);
        /// kept until the caches are released.
        /// </summary>
        private bool IsPDevReqiredForSdb2003
        {
            get
            {
                // Asks the SDB utility only once; later reads return the stored value without
                // calling it again.
                if (!m_isPDevRequiredForSdb2003.HasValue)
                {
                    m_isPDevRequiredForSdb2003 = SdbUtility.IsPdevRequiredForSDB2003(this.interfaceSubmodule);
                }
                return m_isPDevRequiredForSdb2003.Value;
            }
        }

        public AcfPnDeviceSdbStrategy()
        {
        }

        public AcfPnDeviceSdbStrategy(Siemens.Welrator.HwConfiguration.Basics.Meta.IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        #region IOCRData interpretation
        /// <summary>
        /// Interpret data the controller has sent in an IOC-State response block
        /// </summary>
        /// <param name="ioDeviceConnector"></param>
        /// <param name="record"></param>
        public virtual void InterpretIOCRData(ICoreObject ioDeviceConnector, byte[] record) {

            // A missing record is ignored, but a missing connector is an error, because every CR
            // block is written onto that connector.
            if (record == null) {
                return;
            }

            if (ioDeviceConnector == null) {
                throw new ArgumentNullException("ioDeviceConnector");
            }

            // The record is read as big-endian, starting at byte offset 6, where the 16-bit count
            // of CR blocks is stored.
            BlobCreator creator = new BlobCreator(record);
            creator.BigEndian = true;
            creator.Index = 0x06;

            ushort relationsCount = (ushort)creator.DeSerializeShort();

            for (int index = 0; index < relationsCount; index++) {

                // Reads the block length and then steps back two bytes, so the copied block starts
                // with its own length field; a length of 32 covers those 2 bytes plus 30 more.
                ushort length = (ushort)creator.DeSerializeShort();
                creator.Index -= 2;
                byte[] crBlock = creator.DeSerializeByteArrayOfKnownSize(length);

                // Each block is read from the current index, so the blocks must follow one another
                // with no gaps between them.
                InterpretCRBlock(ioDeviceConnector.GetConfigObject(), this.interfaceSubmodule, crBlock);
            }
        }

        /// <summary>
        /// Interprets the CR Block
        /// </summary>
        /// <param name="ioDeviceConnector"></param>
        /// <param name="ioDeviceInterfaceSubmodule"></param>
        /// <param name="data"></param>
        protected virtual void InterpretCRBlock(IConfigObject ioDeviceConnector, IConfigBase ioDeviceInterfaceSubmodule, byte[] data) {

            if (data == null) {
                return;
            }

            IOCREntryStruct parsedIOCREntry = new IOCREntryStruct(data);

            // Every parsed entry is stored, whatever its type, before the type check below decides
            // whether attributes are written.
            m_ParsedIOCREntries.Add(parsedIOCREntry);

            // Only entries of IOCR type 1 change the connector's attributes; all other types are
            // only kept in the list.
            if (parsedIOCREntry.IOCRType != 1) {
                return;
            }
            ioDeviceConnector.AttributeAccess.SetAnyAttribute<long>("PnIoFrameClass", parsedIOCREntry.RTClass);

            // An RT class of 3 also sets the sync role to 2, on top of storing the frame class.
            if (parsedIOCREntry.RTClass == 3) {
                ioDeviceConnector.AttributeAccess.SetAnyAttribute<byte>("PnIrtSyncRole", 2);
            }

            ioDeviceConnector.AttributeAccess.SetAnyAttribute<long>("PnIoWatchdogFactor", parsedIOCREntry.WatchDogFactor);

            // Update-time values are copied only when the connector's update-time mode is
            // non-zero; a missing attribute reads as 0 and leaves them untouched.
            if (ioDeviceConnector.AttributeAccess.GetAnyAttribute<byte>("PnUpdateTimeMode", new AttributeAccessCode(), (byte)0) != (byte)0) {

                ioDeviceConnector.AttributeAccess.SetAnyAttribute<long>("PnIoDeviceLocalReductionRatio",
                    parsedIOCREntry.ReductionRatio);
                // The user update time is the send clock factor times the reduction ratio, for
                // example 32 × 4 = 128.
                ioDeviceConnector.AttributeAccess.SetAnyAttribute<long>("PnIoUserAdjustedUpdTime",
                    parsedIOCREntry.SendClockFactor * parsedIOCREntry.ReductionRatio);
            }

            // Caches are released only when the interface submodule serves more than one IO
            // device.
            if (ioDeviceInterfaceSubmodule.GetIODevices().Count > 1) {
                ReleaseCaches();
            }
        }
        #endregion
        #region SubmodulePropertiesData
        /// <summary>
        /// All subslots and their assigned SpeciallConfiguration data
        /// </summary>
        protected virtual IDictionary<ObjectId, List<Common.SubmodulePropertiesSubslotStruct>>
            SubmodulePropertiesData {
            get { return m_SubmodulePropertiesData; }
            set { this.m_SubmodulePropertiesData = value; }
        }

        public virtual byte[] GetSubmodulePropertiesSubslotData(object module, object submodule, long api) {
            // Both arguments are cast, so passing anything that is not an IConfigBase throws an
            // invalid cast exception.
            IConfigBase confMod = (IConfigBase)module;

            int subslotNumber = GetSubmodulesPnSubslotNumberFromCache((IConfigBase)submodule);
            if (this.configData.ContainsKey(confMod.CoreObject.Id)) {
                // Returns the serialized struct of the first entry that matches both subslot
                // number and API; when nothing matches, the empty array at the end is returned.
                foreach (Common.SubmodulePropertiesSubslotStruct subslotData in this.SubmodulePropertiesData[confMod.CoreObject.Id]) {
                    if (subslotData.SubslotNumber == subslotNumber && subslotData.api == api) {
                        return subslotData.ToByteArray;
                    }
                }
            }

            return new byte[] { };
        }

        public bool IsSubmodulePropertiesRequired() {
            return (this.m_IsSubmodulePropertiesRequired && (this.StartUpMode() == 1));
        }

        /// <summary>
        /// Initializes the speciallConfigurationData
        /// </summary>
        private void InitializeSubmoduleProperties() {

            // The same dictionary is reused and cleared when it already exists, so every call
            // rebuilds the whole content from the current modules.
            if (this.SubmodulePropertiesData == null) {
                this.SubmodulePropertiesData = new Dictionary<ObjectId, List<Common.SubmodulePropertiesSubslotStruct>>();
            } else {
                this.SubmodulePropertiesData.Clear();
            }
            this.m_IsSubmodulePropertiesRequired = false;

            // Each module gets exactly one dictionary entry; Add throws if two modules have the
            // same core object id.
            foreach (ICoreObject module in this.Modules) {

                IConfigBase confModule = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(module);

                List<Common.SubmodulePropertiesSubslotStruct> submodulePropertiesList = new List<Common.SubmodulePropertiesSubslotStruct>();
                foreach (IConfigBase submodule in GetSubmodulesInternalFromCache(confModule)) {

                    Common.SubmodulePropertiesSubslotStruct submodulePropertiesStruct = CreateSPSubslotStruct(submodule);

                    // Structs with group number 0 are dropped, which leaves out every submodule
                    // that is neither an interface nor a port, or that lacks combined-object
                    // support.
                    if (submodulePropertiesStruct != null && submodulePropertiesStruct.CombinedObjectContainerGroupNumber != 0) {
                        submodulePropertiesList.Add(submodulePropertiesStruct);
                        this.m_IsSubmodulePropertiesRequired = true;
                    }
                }
                this.SubmodulePropertiesData.Add(confModule.CoreObject.Id, submodulePropertiesList);

            }
        }

        /// <summary>
        /// Creates a SubmodulePropertiesSubslotStruct
        /// </summary>
        /// <param name="submodule"></param>
        /// <returns></returns>
        protected virtual Common.SubmodulePropertiesSubslotStruct CreateSPSubslotStruct(IConfigBase submodule) {

            Common.SubmodulePropertiesSubslotStruct subslotStruct = new Common.SubmodulePropertiesSubslotStruct();
            Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode attrCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();

            int subslotNumber = GetSubmodulesPnSubslotNumberFromCache(submodule.ConfigObject);
            subslotStruct.SubslotNumber = subslotNumber;
            subslotStruct.api = submodule.AttributeAccess.GetAnyAttribute<uint>("PnAPI", attrCode, 0);

            // Both 0x9000 bits must be set for group 2: subslot 0x9001 gives 0x9000 and group 2,
            // while 0x8001 gives 0x8000 and group 1.
            int groupNumber = (subslotNumber & 0x9000) == 0x9000 ? 2 : 1;

            ICoreObject moduleMemberCore = submodule.ConfigObject.CoreObject;
            // Support is checked on the submodule itself when it is an interface submodule, and
            // otherwise on this strategy's interface submodule.
            if (PnAttributeUtility.IsCombinedObjectSupportedForIOD(moduleMemberCore.IsInterfaceSubmodule() ? submodule.ConfigObject : this.interfaceSubmodule)) {
                if (moduleMemberCore.IsInterfaceSubmodule()) {
                    subslotStruct.CombinedObjectContainerGroupNumber = groupNumber;
                    subslotStruct.IsAccessPoint = 1;
                } else if (moduleMemberCore.IsPort()) {
                    subslotStruct.CombinedObjectContainerGroupNumber = groupNumber;
                    // Ports get the same group number as the interface, but they are marked as not
                    // being the access point.
                    subslotStruct.IsAccessPoint = 0;
                }
            }

            return subslotStruct;
        }
        #endregion
        #region IOCREntry
        /// <summary>
        /// Both output lists are always created, even when an exception is thrown later; input
        /// frames are processed before output frames.
        /// </summary>
        public void GetCREntries(out List<byte[]> inputCREntry, out List<byte[]> outputCREntry, bool withApi) {
            inputCREntry = new List<byte[]>();
            outputCREntry = new List<byte[]>();

            ICoreObject ioDevice = this.interfaceSubmodule.ConfigObject.CoreObject.GetIODevice();
            List<IPnFrameData> pnFrameDataList = null;

            if (ioDevice != null) {
                pnFrameDataList = ioDevice.GetConfigObject().GetPnFrameDataListOfIODevice();
            }

            // At least two frame data objects are required, so a device with no frames or with
            // only one throws here.
            if (pnFrameDataList == null || pnFrameDataList.Count < 2) {
                throw new PNFunctionsException("Could not find any PnFrameData objects aggregated on the device interface submodule.");
            }

            //Separate PnFrameData into input./ output lists so that the correct IOCR reference number can be set
            List<IPnFrameData> inputList = new List<IPnFrameData>();
            List<IPnFrameData> outputList = new List<IPnFrameData>();

            // The reference counter is shared by both loops, so inputs are numbered 1 to n and
            // outputs continue from n+1; one input and one output get 1 and 2.
            int iocrRef = 1;
            foreach (IPnFrameData pnFrameData in pnFrameDataList) {

                // Frames with a direction other than 0 or 1 are not placed in either list and get
                // no entry.
                if (pnFrameData.FrameDirection == 0) {
                    inputList.Add(pnFrameData);
                } else if (pnFrameData.FrameDirection == 1) {
                    outputList.Add(pnFrameData);
                }
            }

            foreach (IPnFrameData inputFrameData in inputList) {

                IOCRStruct componentEntry = new IOCRStruct();

                m_OffsetnIOCR = 0;
                m_OffsetnIOData = 0;

                // The base entry comes from the interface submodule's GetIOCREntry method, which
                // returns its bytes in the IOCREntry argument; a false return value aborts the
                // whole call.
                IMethodData method = this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                method.Name = "GetIOCREntry";
                method.Arguments.Add("PnFrameData", inputFrameData);
                this.interfaceSubmodule.BaseActions.CallMethod(method);
                if (!(bool)method.ReturnValue) {
                    throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                }

                bool controllerHasApduFeature = this.IsAPDUController();

                // Need device local ratio * senclock for SDB5 update time (IMK = deviceLocalRatio * senclock).
                long SDBUpdateTime = inputFrameData.DeviceLocalReductionRatio * inputFrameData.SendClockFactor;
                // retrieve the device's network interface submodule for the attribute update and update the attribute, if there is one
                IHwcnCoreObjectCollection ioDevices =
                        (IHwcnCoreObjectCollection)this.interfaceSubmodule.HwcnBasicsFacade.LinkNavigator.GetObjects(this.interfaceSubmodule.CoreObject, Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetIODeviceConnector");
                // The update time is written only when a connector is found; GetScopedIODevice
                // chooses the one that belongs to the compile target.
                if (ioDevices != null && ((System.Collections.ICollection)ioDevices).Count > 0) {
                    IConfigObject networkIfSubmodule = GetScopedIODevice(ioDevices, this.CompileTarget.GetConfigObject());
                    networkIfSubmodule.AttributeAccess.SetAnyAttribute<long>("PnIoSdbUpdateTime", SDBUpdateTime);
                }

                componentEntry.SetIOCREntry(method.Arguments["IOCREntry"] as byte[]);
                componentEntry.Version = 256;

                componentEntry.IOCRReference = iocrRef++;
                // The number is written back onto the frame data, so the frame and its entry keep
                // the same reference.
                inputFrameData.IOCRReferenceNo = componentEntry.IOCRReference;

                componentEntry.Ethertype = 34962;
                componentEntry.SetIOCRUserPriority(6);


                byte[] relatedIoObjects;
                // With APIs, one API part is created for each entry in APIs, in the set's order,
                // and the count is written ahead of the parts.
                if (withApi) {

                    Common.IOCRSubblockStruct iocrSubblock = new Common.IOCRSubblockStruct {
                        APICount = this.APIs.Count
                    };
                    foreach (uint api in this.APIs) {
                        this.CreateRelatedIOEntriesForNIOCR(inputFrameData, out relatedIoObjects, api, controllerHasApduFeature);
                        iocrSubblock.AddAPI(relatedIoObjects);
                    }
                    componentEntry.AddSubblock(iocrSubblock.ToByteArray);
                } else {
                    this.CreateRelatedIOEntriesForNIOCRNoApi(inputFrameData, out relatedIoObjects, controllerHasApduFeature);
                    componentEntry.AddSubblock(relatedIoObjects);
                }


                if (inputCREntry != null) {
                    inputCREntry.Add(componentEntry.ToByteArray);
                }

            }

            // Output frames go through the same steps as input frames; only the frame passed in
            // and the target list are different.
            foreach (IPnFrameData outputFrameData in outputList) {

                IOCRStruct componentEntry = new IOCRStruct();

                m_OffsetnIOCR = 0;
                m_OffsetnIOData = 0;

                IMethodData method = this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.CreateMethodData();
                method.Name = "GetIOCREntry";
                method.Arguments.Add("PnFrameData", outputFrameData);
                this.interfaceSubmodule.BaseActions.CallMethod(method);
                if (!(bool)method.ReturnValue) {
                    throw new PNFunctionsException("Could not get attribute values from PnFrameData object.");
                }

                bool controllerHasApduFeature = this.IsAPDUController();

                // Need device local ratio * senclock for SDB5 update time (IMK = deviceLocalRatio * senclock).
                long sDBUpdateTime = outputFrameData.DeviceLocalReductionRatio * outputFrameData.SendClockFactor;
                // retrieve the device's network interface submodule for the attribute update and update the attribute, if there is one
                IHwcnCoreObjectCollection ioDevices =
                        (IHwcnCoreObjectCollection)this.interfaceSubmodule.HwcnBasicsFacade.LinkNavigator.GetObjects(this.interfaceSubmodule.CoreObject, Siemens.Welrator.HwConfiguration.Basics.LinkNavigator.LinkNavigator.LinkNavigatorNamespace, "GetIODeviceConnector");
                if (ioDevices != null && ((System.Collections.ICollection)ioDevices).Count > 0) {
                    IConfigObject networkIfSubmodule = GetScopedIODevice(ioDevices, this.CompileTarget.GetConfigObject());
                    networkIfSubmodule.AttributeAccess.SetAnyAttribute<long>("PnIoSdbUpdateTime", sDBUpdateTime);
                }
                componentEntry.SetIOCREntry(method.Arguments["IOCREntry"] as byte[]);
                componentEntry.Version = 256;

                // Continues the counter left by the input loop, so output references never clash
                // with input references.
                componentEntry.IOCRReference = iocrRef++;
                outputFrameData.IOCRReferenceNo = componentEntry.IOCRReference;

                componentEntry.Ethertype = 34962;
                componentEntry.SetIOCRUserPriority(6);


                byte[] relatedIoObjects;
                if (withApi) {

                    Common.IOCRSubblockStruct iocrSubblock = new Common.IOCRSubblockStruct {
                        APICount = this.APIs.Count
                    };
                    foreach (uint api in this.APIs) {
                        this.CreateRelatedIOEntriesForNIOCR(outputFrameData, out relatedIoObjects, api, controllerHasApduFeature);
                        iocrSubblock.AddAPI(relatedIoObjects);
                    }
                    componentEntry.AddSubblock(iocrSubblock.ToByteArray);
                } else {
                    this.CreateRelatedIOEntriesForNIOCRNoApi(outputFrameData, out relatedIoObjects, controllerHasApduFeature);
                    componentEntry.AddSubblock(relatedIoObjects);
                }

                if (outputCREntry != null) {
                    outputCREntry.Add(componentEntry.ToByteArray);
                }

            }
        }

        /// <summary>
        /// Creates the NIOCR related IO entries (including API) for a specific frame
        /// </summary>
        /// <param name="pnFrameData"></param>
        /// <param name="ioRelatedObjects"></param>
        /// <param name="api"></param>
        protected virtual void CreateRelatedIOEntriesForNIOCR(IPnFrameData pnFrameData, out byte[] ioRelatedObjects, uint api, bool isAPDU) {
            // All entries built for this call go into one subblock for the given API; modules and
            // submodules of any other API are skipped.
            Common.IOCRAPISubblockStruct iocrApi = new Common.IOCRAPISubblockStruct {
                API = api
            };

            // The frame's modules are taken in the sorted order of its core ids, drawn from the
            // submodules assigned to the interface submodule.
            IList<ICoreObject> assignedSubModules = SubmoduleGranularUtility.AssignedSubmodules(this.interfaceSubmodule.CoreObject, this.interfaceSubmodule.HwcnBasicsFacade);
            foreach (IConfigBase submodule in SubmoduleGranularUtility.GetFrameModulesSortedFromCoreIds(pnFrameData.CoreIds, assignedSubModules, this.interfaceSubmodule)) {
                if (!this.InterfaceSubmoduleShouldBeSkipped(submodule)) {

                    Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode attrCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
                    int slotNumber = SubmoduleGranularUtility.GetSlotNumberForNIOCRRelatedIOEntries(submodule.ConfigObject);

                    bool? hasDirectOrRecordDataAddress = SdbUtility.HasModuleInOutOrDiagAddress(submodule);
                    // A module that has its own address, is not virtual and is a module gets its
                    // own entry as subslot 1, but only if its API matches.
                    if (hasDirectOrRecordDataAddress.Value && (!submodule.IsVirtual()) && (submodule.IsModule())) {
                        // Only the module's own entry depends on its API; its submodules are
                        // checked one by one below.
                        if (submodule.AttributeAccess.GetAnyAttribute<uint>("PnAPI", attrCode.GetNew(), 0) == api) {
                            this.CreateRelatedEntriesForNIOCR(submodule, slotNumber, 1, pnFrameData, iocrApi, isAPDU);
                        }
                    }

                    bool skipSubsub = false;
                    IList<IConfigBase> submodules = this.GetSubmodulesInternalFromCacheNIOCR(submodule, assignedSubModules, out skipSubsub);
                    // A module that has no submodules and no address gets a single entry as
                    // subslot 1, unless the cache lookup asked for its submodules to be skipped.
                    if ((submodules.Count == 0) && (!hasDirectOrRecordDataAddress.Value) && !skipSubsub) {
                        if (submodule.AttributeAccess.GetAnyAttribute<uint>("PnAPI", attrCode.GetNew(), 0) != api) {
                            continue;
                        }
                        this.CreateRelatedEntriesForNIOCR(submodule, slotNumber, 1, pnFrameData, iocrApi, isAPDU);
                    } else {
                        foreach (IConfigBase containerMember in submodules) {
                            // Each remaining member is checked against the transfer-area rule and
                            // its API, and is added under the module's slot with its cached
                            // subslot number.
                            if (!TransferAreaShouldBeSkipped(submodule, containerMember)) {
                                int containerMemberSubslotNumber = this.GetSubmodulesPnSubslotNumberFromCache(containerMember);

                                if (containerMember.AttributeAccess.GetAnyAttribute<uint>("PnAPI", attrCode.GetNew(), 0) != api) {
                                    continue;
                                }
                                this.CreateRelatedEntriesForNIOCR(containerMember, slotNumber, containerMemberSubslotNumber, pnFrameData, iocrApi, isAPDU);
                            }
                        }
                    }
                }
            }

            ioRelatedObjects = iocrApi.ToByteArray;
        }

        /// <summary>
        /// Creates the NIOCR related IO entries for a specific frame
        /// </summary>
        /// <param name="pnFrameData"></param>
        /// <param name="ioRelatedObjects"></param>
        protected virtual void CreateRelatedIOEntriesForNIOCRNoApi(IPnFrameData pnFrameData, out byte[] ioRelatedObjects, bool isAPDU) {
            Common.IOCRRelatedSubblockStructV1_0 iocrV1 = new Common.IOCRRelatedSubblockStructV1_0();

            IEnumerable<ICoreObject> iocrModules;
            // When no frame modules are found for the core ids, every module of the device is used
            // instead.
            iocrModules = SubmoduleGranularUtility.GetFrameModulesFromCoreIds(pnFrameData.CoreIds, this.Modules);
            if (iocrModules == null) {
                iocrModules = this.Modules;
            }

            foreach (ICoreObject module in iocrModules) {
                // We need to get the correlating config object, because the sdb
                // modules are created for each device item on the hw config on opns
                IConfigBase device = this.interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(module);

                Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode attrCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();

                // The slot comes from PositionNumber, which defaults to 0; member subslots come
                // from PnSubslotNumber, which defaults to 1, and no API filter is applied.
                int slotNumber = device.AttributeAccess.GetAnyAttribute<int>("PositionNumber", attrCode, 0);

                bool? hasDirectOrRecordDataAddress = SdbUtility.HasModuleInOutOrDiagAddress(device);
                if (hasDirectOrRecordDataAddress.Value && (!device.IsVirtual())) {
                    CreateRelatedEntriesForNIOCRNoApi(device, slotNumber, 1, pnFrameData, iocrV1, isAPDU);
                }

                var submodules = this.GetSubmodulesInternal(device);

                if ((submodules.Count == 0) && (!hasDirectOrRecordDataAddress.Value)) {
                    CreateRelatedEntriesForNIOCRNoApi(device, slotNumber, 1, pnFrameData, iocrV1, isAPDU);
                } else {

                    foreach (IConfigBase containerMember in submodules) {
                        int containerMemberSubslotNumber = containerMember.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", attrCode.GetNew(), 1);
                        CreateRelatedEntriesForNIOCRNoApi(containerMember, slotNumber, containerMemberSubslotNumber, pnFrameData, iocrV1, isAPDU);
                    }
                }
            }

            ioRelatedObjects = iocrV1.ToByteArray;
        }

        /// <summary>
        /// Creates the NIOCR related IO entry
        /// </summary>
        /// <param name="module"></param>
        /// <param name="slotNumber"></param>
        /// <param name="subslotNumber"></param>
        /// <param name="pnFrameData"></param>
        /// <param name="iocrApi"></param>
        public virtual void CreateRelatedEntriesForNIOCR(IConfigBase module, int slotNumber, int subslotNumber, IPnFrameData pnFrameData, Common.IOCRAPISubblockStruct iocrApi, bool bAPDUController) {
            // APDU controllers get the address objects in forward order and all other controllers
            // in reverse order, which sets the order of the entries.
            Common.SortOrder sortOrder = bAPDUController ? Common.SortOrder.forward : Common.SortOrder.reverse;

            Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode attrCode = new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode();
            // The flag handed to the sorter is set only when decentral PDEV parametrization equals
            // 1 and the controller is not ASOM-based.
            bool IsAsomActive = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", attrCode, 0) == 1;

            var addressObjects = Common.SdbUtility.GetAddressObjectsSorted(module, sortOrder, IsAsomActive && !this.IsControllerAsomBased);

            IoType iOType;
            int lengthOfDataIocs;
            foreach (IPropertyContainer addrCore in addressObjects) {

                iOType = addrCore.GetIoType();
                int lengthInByte = addrCore.GetLengthInByte(0);

                // The status length comes from the utility for this interface and IO type, not
                // from the constants of this class.
                lengthOfDataIocs = Common.Utility.GetIOXSLength(this.interfaceSubmodule, iOType, 1);
                // In an input frame, input and arbitrary addresses add data plus status length,
                // and output addresses add only the status; with a 4-byte input and a status
                // length of 1, that gives 5 in the input frame and 1 in the output frame.
                if (pnFrameData.FrameDirection == 0) {
                    if (iOType.HasFlag(IoType.Arbitrary) || iOType.HasFlag(IoType.Input)) {
                        CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, lengthInByte + lengthOfDataIocs, iocrApi, iOType, pnFrameData);
                    } else if (iOType.HasFlag(IoType.Output)) {
                        CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, lengthOfDataIocs, iocrApi, iOType, pnFrameData);
                    }
                }
                // The output frame uses the opposite rule, so an output address counts its data
                // there and an input address counts only its status.
                if (pnFrameData.FrameDirection == 1) {
                    if (iOType.HasFlag(IoType.Arbitrary) || iOType.HasFlag(IoType.Input)) {
                        CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, lengthOfDataIocs, iocrApi, iOType, pnFrameData);
                    } else if (iOType.HasFlag(IoType.Output)) {
                        CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, lengthInByte + lengthOfDataIocs, iocrApi, iOType, pnFrameData);
                    }
                }
            }
            // A module with no address objects still gets one status-only entry on an ASOM-based
            // controller, unless its subtype marks it as an AS-i interface master.
            if ((addressObjects.Count == 0) && (this.IsControllerAsomBased)) {
                if (Subtype.Get(module).SystemASiInterfaceMaster) {
                    return;
                }
                iOType = (IoType)module.AttributeAccess.GetAnyAttribute<int>("IoType", new Siemens.Welrator.HwConfiguration.Basics.Basics.AttributeAccessCode(), 0);
                lengthOfDataIocs = Common.Utility.GetIOXSLength(this.interfaceSubmodule, iOType, 1);
                CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, lengthOfDataIocs, iocrApi, IoType.Input, pnFrameData);
            }
        }

        /// <summary>
        /// Creates the NIOCR related IO entry
        /// </summary>
        /// <param name="module"></param>
        /// <param name="slotNumber"></param>
        /// <param name="subslotNumber"></param>
        /// <param name="pnFrameData"></param>
        /// <param name="iocrApi"></param>
        public virtual void CreateRelatedEntriesForNIOCRNoApi(IConfigBase module, int slotNumber, int subslotNumber, IPnFrameData pnFrameData, Common.IOCRRelatedSubblockStructV1_0 iocrApi, bool bAPDUController) {
            Common.SortOrder sortOrder = bAPDUController ? Common.SortOrder.forward : Common.SortOrder.reverse;

            // The sorter's flag is always false here, and the status length is fixed at 1 byte
            // instead of being taken from the utility.
            var addressObjects = Common.SdbUtility.GetAddressObjectsSorted(module, sortOrder, false);

            foreach (IPropertyContainer addrCore in addressObjects) {
                IoType ioType = addrCore.GetIoType();
                int lengthInByte = addrCore.GetLengthInByte(0);

                if (pnFrameData.FrameDirection == 0) {
                    // For inputs add to the current slot number one byte for the "consumer status"
                    // and the lengthOfDataIns for the process data
                    if (ioType.HasFlag(IoType.Arbitrary) || ioType.HasFlag(IoType.Input) || ioType.HasFlag(IoType.Output)) {
                        // In the input frame, an output address counts 1 byte and every other
                        // address counts its length plus 1; a 2-byte input gives 3.
                        int lengthOfDataInputOutputs = ioType.HasFlag(IoType.Output) ? 1 : lengthInByte + 1;

                        CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, lengthOfDataInputOutputs, iocrApi, ioType, pnFrameData);
                    }
                }
                if (pnFrameData.FrameDirection == 1) {
                    // For outputs add to the current slot number the lengthOfDataOuts for the process
                    // data and one byte for the "provider status"
                    if (ioType.HasFlag(IoType.Arbitrary) || ioType.HasFlag(IoType.Input) || ioType.HasFlag(IoType.Output)) {
                        // In the output frame, an output address counts its length plus 1 and the
                        // others 1; a 2-byte output gives 3.
                        int lengthOfDataInputOutputs = ioType.HasFlag(IoType.Output) ? 1 + lengthInByte : 1;

                        CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, lengthOfDataInputOutputs, iocrApi, ioType, pnFrameData);
                    }
                }
            }

            // An ASOM-based controller also gets a 1-byte input entry for a module with no address
            // objects, with no subtype check here.
            if ((addressObjects.Count == 0) && (this.IsControllerAsomBased)) {
                CreateRelatedIOEntryForNIOCR(slotNumber, subslotNumber, 1, iocrApi, IoType.Input, pnFrameData);
            }
        }
        #endregion
    }
}

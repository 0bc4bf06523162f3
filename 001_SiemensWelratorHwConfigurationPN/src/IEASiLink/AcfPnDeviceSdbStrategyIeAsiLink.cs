using System;
using System.Collections.Generic;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.Basics.DataBinding;
using Common = Siemens.Welrator.HwConfiguration.PNFunctions.Common;

using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Meta;
using Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy;
using Siemens.Welrator.ProgrammingModel.BasicsM;
using Siemens.Welrator.HwConfiguration.Model;
using Siemens.Welrator.LinkTopModel;
using Siemens.Welrator.Hwcn.ActionsFw.Action;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
using System.Collections;
using System.Linq;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb;
using Siemens.Welrator.HwConfiguration.Basics.Structs;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using _CommonModel = Siemens.Welrator.HwConfiguration.Model;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IEASiLink
{
    /// <summary>
    /// Device SDB strategy that overrides module and submodule discovery, slot numbering,
    /// address-entry generation, ident numbers, related IO entries and the upload of address and
    /// parameter tables for the link device. It keeps per-run state that must be seeded or reset
    /// before each module: the inherited VGA and data-set offsets, the Is2ndMaster flag and the
    /// consistency record list.
    /// </summary>
    [Acf("AcfPnDeviceSdbStrategyIeAsiLink", 10, 5, 0, 0)]
    class AcfPnDeviceSdbStrategyIeAsiLink : AcfPnDeviceSdbStrategy
    {
        /// <summary>
        /// Offset of the IOCR block.
        /// </summary>
        int OffsetIOCR { get; set; }

        /// <summary>
        /// Offset of the IOData block.
        /// </summary>
        int OffsetIOData { get; set; }
     
        /// <summary>
        /// Index in subslot for first address.
        /// </summary>
        private int m_SlotNumber;

        /// <summary>
        /// Index in subslot for first address.
        /// </summary>
        public int SlotNumber
        {
            get { return m_SlotNumber; }
            set { m_SlotNumber = value; }
        }
        public IList<ICoreObject> AsiSlaves
        {
            get { return m_AsiSlaves; }
            set { m_AsiSlaves = value; }
        }
        /// <summary>
        /// Slaves connected to the first master, filled by GetModulesInternalCore with the result
        /// of ASiUtility.GetConnectedSlaves for master index 1; it keeps its previous value when no
        /// first master is found.
        /// </summary>
        public IList<ICoreObject> AsiSlavesM1
        {
            get { return m_AsiSlavesM1; }
            set { m_AsiSlavesM1 = value; }
        }
        /// <summary>
        /// Slaves connected to the second master, filled by GetModulesInternalCore for master index
        /// 2 only when a module is plugged at position 100.
        /// </summary>
        public IList<ICoreObject> AsiSlavesM2
        {
            get { return m_AsiSlavesM2; }
            set { m_AsiSlavesM2 = value; }
        }

        private IList<ICoreObject> m_AsiSlaves;

        private IList<ICoreObject> m_AsiSlavesM1;

        private IList<ICoreObject> m_AsiSlavesM2;

        /// <summary>
        /// Selects the slot base for slaves: GetSlotNumber, CreateModuleSubmoduleAddressEntries and
        /// CreateRelatedIOEntries set it to true when they meet the master at slot 100 and to false
        /// for any other master, and add 100 to a slave's AS-i address while it is true. Its value
        /// therefore depends on which master was visited last. Example: master at 100 visited, then
        /// a slave with address 7 gets slot 107.
        /// </summary>
        public bool Is2ndMaster
        {
            get { return m_Is2ndMaster; }
            set { m_Is2ndMaster = value; }

        }

        private bool m_Is2ndMaster;

        /// <summary>
        /// Subtype that marks a master module in GetSlotNumber; only modules with exactly this
        /// subtype update Is2ndMaster there, and every other module is numbered as a slave.
        /// </summary>
        private const string LinkModule = "Link.IeAsi.IM";

        /// <summary>
        /// Compared for exact equality with the Subtype attribute in most methods, while
        /// GetSubmodulesInternal tests it as a prefix, so a subtype that only begins with this text
        /// counts as a slave there but not in the other methods.
        /// </summary>
        public const string SubTypeASiSlave = "ASi.Slave";

        /// <summary>
        /// to provide the new parameter for consistency record in FRZJ the consistency records will be collected
        /// </summary>
        /// <remarks>list is cleared by the start of each create address block method call</remarks>
        IList<ConsistencyTableBlockStruct> m_ConsistencyRecords = new List<ConsistencyTableBlockStruct>();

        /// <summary>
        /// Passes the ACF info to the base strategy; no state of this class is set here, the lists
        /// and Is2ndMaster are filled later during module discovery and generation.
        /// </summary>
        public AcfPnDeviceSdbStrategyIeAsiLink(IAcfInfo acfInfo)
            : base(acfInfo)
        {
        }

        ///<summary>
        /// Iterates the direct submodules of the interface submodule and collect list of SubmoduleItems.
        ///</summary>
        protected override IList<ICoreObject> GetModulesInternalCore()
        {
            // Keys give the returned order: first master at 0, its slaves by AS-i address, second
            // master at 100, its slaves by address plus 100; SortedDictionary keeps them
            // ascending.
            SortedDictionary<int, ICoreObject> sortedModules = new SortedDictionary<int, ICoreObject>();

            // The head module of the device that holds the interface submodule is taken as the
            // first master; the element at position 100 of that master's rack is taken as the
            // second master, and each part below runs only when its master is non-null.
            IConfigObject m1 = NavigationUtilities.GetHeadmodule(this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(this.interfaceSubmodule.CoreObject).ConfigObject);
            IConfigObject m2 = NavigationUtilities.GetElementByPositionNumber(
                                    NavigationUtilities.GetRack(m1), 100);
            int asiAddress = 0;

            if (m1 != null)
            {
                sortedModules.Add(0, m1.ConfigObject.CoreObject);

                this.AsiSlavesM1 = ASiUtility.GetConnectedSlaves(m1, this.interfaceSubmodule, 1);
                foreach (var coreSlave in AsiSlavesM1)
                {
                    // A slave whose address key is already taken is skipped, so the first one
                    // found wins. Example: two slaves both at address 5 on the first master leave
                    // only the first under key 5.
                    asiAddress = ASiUtility.getSlaveAsiAddress(coreSlave, m1);
                    if (!sortedModules.ContainsKey(asiAddress))
                        sortedModules.Add(asiAddress, coreSlave);
                }
            }

            if (m2 != null)
            {
                sortedModules.Add(100, m2.ConfigObject.CoreObject);

                this.AsiSlavesM2 = ASiUtility.GetConnectedSlaves(m2, this.interfaceSubmodule, 2);
                foreach (var coreSlave in AsiSlavesM2)
                {
                    // Keys are shifted by 100 so second-master slaves sort after that master;
                    // address 3 becomes key 103, and a repeated key is skipped as for the first
                    // master.
                    asiAddress = ASiUtility.getSlaveAsiAddress(coreSlave, m2);
                    if (!sortedModules.ContainsKey(asiAddress + 100))
                        sortedModules.Add((asiAddress) + 100, coreSlave);
                }
            }

            // Only the objects are returned; the keys are dropped, so later code recomputes slots
            // through GetSlotNumber and the Is2ndMaster flag.
            return sortedModules.Values.ToList();
        }

        /// <summary>
        /// Iterates through all direct submodules of a module and collects a list of submodule objects.
        /// </summary>
        protected override IList<IConfigBase> GetSubmodulesInternal(IConfigBase module)
        {
            // Head modules whose subtype does not start with the slave subtype (the masters) use
            // the normal sorted head submodules; slaves and all non-head modules go through
            // GetUsedAsiHeadSubmodulesSorted, which renumbers their PnSubslotNumber before
            // returning them.
            if ((DeviceItemType.IsHeadmodule(module))
                  && (!((IConfigObject)module).AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "").StartsWith(SubTypeASiSlave)))
            {
                return PnNavigationUtility.GetHeadSubmodulesSorted(module);
            }
            else
            {
                return GetUsedAsiHeadSubmodulesSorted(module).ToList<IConfigBase>();
            }
        }

        /// <summary>
        /// Builds a lookup from slot and subslot to object for the parameter upload. A module with
        /// no submodules, or with module-level addresses, is also stored under subslot -1, which
        /// InterpretParameterTable uses when no exact subslot matches. Ports of interface
        /// submodules are stored under their own subslot numbers next to their interface.
        /// </summary>
        private TwoKeyDictionary<int, int, IConfigObject> CollectObjectsInDevice()
        {
            List<IConfigBase> modules = new List<IConfigBase>();
            foreach (var coreModule in this.Modules)
            {
                modules.Add(this.AcfManager.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreModule));
            }

            TwoKeyDictionary<int, int, IConfigObject> dict = new TwoKeyDictionary<int, int, IConfigObject>();
            AttributeAccessCode ctx = new AttributeAccessCode();

            foreach (IConfigObject mod in modules)
            {
                // GetSlotNumber updates Is2ndMaster as a side effect, so slaves get the +100 slot
                // only when they come after the second master in Modules.
                int slotNumber = this.GetSlotNumber(mod);
                IList<IConfigBase> submodules = this.GetSubmodulesInternal((IConfigBase)mod);

                if ((submodules == null) || (submodules.Count == 0))
                {
                    dict.SetValue(slotNumber, -1, mod);
                    continue;
                }

                //--- some controlls are read without subslotnumber in controllerinterfacesubmodule, 
                //--- so a default entry has to be created
                if (SdbUtility.HasModuleAddresses(mod.ConfigObject.CoreObject))
                {
                    dict.SetValue(slotNumber, -1, mod);
                }

                foreach (IConfigObject submodule in submodules)
                {
                    // A missing subslot attribute reads as 0; for slaves the value was just
                    // rewritten by GetUsedAsiHeadSubmodulesSorted inside GetSubmodulesInternal.
                    int subslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", ctx.GetNew(), 0);
                    dict.SetValue(slotNumber, subslotNumber, submodule);

                    if (DeviceItemType.IsInterfaceSubmodule(submodule))
                    {
                        foreach (IConfigObject port in submodule.LinkAccess.GetObjectCollection((int)DeviceItemData.Elements))
                        {
                            subslotNumber = port.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", ctx.GetNew(), 0);
                            dict.SetValue(slotNumber, subslotNumber, port);
                        }
                    }
                }
            }
            return dict;
        }

        /// <summary>
        /// Returns the used head submodules of a module: interface submodules of PDEV devices that
        /// are also submodules, address submodules with a nonzero IoType, and analog address
        /// submodules when the module has analog addresses. Each accepted address submodule gets a
        /// fresh PnSubslotNumber counting from 1 in discovery order, before the list is sorted by
        /// position number; ports of PDEV interfaces are sorted separately and appended last. A
        /// null module or a null submodule list gives an empty list. Example: digital then analog
        /// address submodule found gives subslots 1 and 2.
        /// </summary>
        internal static IList<IConfigBase> GetUsedAsiHeadSubmodulesSorted(IConfigBase module)
        {
            int maxPnSubslotNumber = 1;
            List<IConfigBase> headSubmodulesSorted = new List<IConfigBase>();
            IConfigBase submodule = null;

            if (module == null)
                return headSubmodulesSorted;

            List<ICoreObject> subModules = NavigationUtilities.GetSubModulesSorted(module.CoreObject);
            if (subModules == null)
                return headSubmodulesSorted;

            //--- Analog and Digital/Transparent Input/Output submodule has the same module ident number being zero
            bool hasAnalog = module.AttributeAccess.GetAnyAttribute<bool>("HasAnalogAddresses", new AttributeAccessCode(), false);

            List<IConfigBase> portObjects = new List<IConfigBase>();
            foreach (ICoreObject coreModule in subModules)
            {
                submodule = module.HwcnBasicsFacade.GetConfigObject(coreModule);
                // Objects without a config object type, and those for which DeviceItemType.Get
                // returns null, are left out entirely and take no subslot number.
                if (submodule.ConfigObject.ConfigObjectType != null)
                {
                    DeviceItemType type = DeviceItemType.Get(submodule);
                    if (type != null)
                    {
                        if (type.InterfaceSubmodule)
                        {
                            if (GeneralUtilities.IsPDEVDevice(submodule))
                            {
                                if (type.Submodule)
                                {
                                    headSubmodulesSorted.Add(submodule);
                                }
                                // Ports come from the interface's Elements links and are kept
                                // apart so they end up after all submodules whatever their
                                // position numbers; objects that are not ports are ignored.
                                IConfigObjectCollection ports = submodule.AcfManager.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements, null);
                                if (ports != null)
                                {
                                    foreach (IConfigBase port in ports)
                                    {
                                        if ((port.ConfigObject.ConfigObjectType != null) &&
                                            DeviceItemType.IsPort(port))
                                        {
                                            portObjects.Add(port);
                                        }
                                    }
                                }
                            }
                        }
                        else if (type.Submodule)
                        {
                            // Only address submodules with an IoType take a subslot; one with
                            // IoType 0 is left out unless the analog rule below accepts it.
                            if (submodule.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0) != 0)
                            {
                                headSubmodulesSorted.Add(submodule);

                                //--- Remove PnSubslotNumber and set new after sorting
                                submodule.AttributeAccess.RemoveAttribute("PnSubslotNumber");
                                // Removing and re-adding with the counter value replaces any
                                // earlier number, so each call numbers the accepted submodules
                                // from 1 again.
                                submodule.AttributeAccess.AddAnyAttribute<int>("PnSubslotNumber", "PnSubslotNumber",
                                                                                maxPnSubslotNumber,
                                                                                true, true);
                                maxPnSubslotNumber++;
                            }
                            //--- WA for CPU Data Type Input/Output. Input and output is not separated here - add assymetric module.
                            else if ((hasAnalog) &&
                                    (submodule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "")
                                            == "ASi.Address.Analog"))
                            {
                                // Same renumbering as above, for analog address submodules whose
                                // IoType is 0 on a module that has analog addresses.
                                headSubmodulesSorted.Add(submodule);

                                //--- Remove PnSubslotNumber and set new after sorting
                                submodule.AttributeAccess.RemoveAttribute("PnSubslotNumber");
                                submodule.AttributeAccess.AddAnyAttribute<int>("PnSubslotNumber", "PnSubslotNumber",
                                                                                maxPnSubslotNumber,
                                                                                true, true);
                                maxPnSubslotNumber++;
                            }
                        }
                    }
                }
            }

            // Sorting runs after numbering, so subslot numbers follow the discovery order of
            // GetSubModulesSorted while the returned order follows position number.
            headSubmodulesSorted.Sort(ModuleComparer);
            portObjects.Sort(ModuleComparer);
            headSubmodulesSorted.AddRange(portObjects);
            return headSubmodulesSorted;
        }

        /// <summary>
        /// Comparison for List.Sort: the same reference gives 0, a null sorts before any object,
        /// otherwise position numbers decide. Example: positions 3 and 1 give a positive result, so
        /// the second object sorts first.
        /// </summary>
        private static int ModuleComparer(IConfigBase aModule, IConfigBase bModule)
        {
            if (aModule == bModule)
                return 0;
            if (aModule == null)
                return -1;
            if (bModule == null)
                return 1;

            int aPositionNumber = AttributeUtilities.GetPositionNumber(aModule);
            int bPositionNumber = AttributeUtilities.GetPositionNumber(bModule);
            return aPositionNumber.CompareTo(bPositionNumber);
        }

        /// <summary>
        /// This method returns the offset of a subframe.
        /// </summary>
        /// <param name="dfpFrame">The DFP frame used for configuring the submodule.</param>
        /// <param name="subframeId">ID of the subframe we would like to calculate offset for.</param>
        /// <returns>Calculated subframe offset.</returns>
        private ushort GetSubframeOffset(IPnDfpFrameData dfpFrame, int subframeId)
        {
            // Counts the subframes placed ahead of the requested one in transmission direction and
            // sums their lengths; each counted subframe and the requested one add 6 bytes, and the
            // configured start padding is added. Example: output frame with subframes 1 (10 bytes)
            // and 2 (20 bytes), subframeId 3, padding 0 gives (2+1)*6+30 = 48.
            int totalSubFramesLength = 0;
            int totalSubFramesCnt = 0;
            int startPadding;
            switch (dfpFrame.FrameDirection)
            {
                // Output frames are walked upward from subframe 1, input frames downward from the
                // highest key, skipping empty indices; a direction matching neither case leaves
                // count and length at 0, so the result is 6 plus padding.
                case (byte)DataType.Output:
                    {
                        //--- Parse frame from left to right till the subframeId is reached
                        for (int iterSubframeId = 1; iterSubframeId < subframeId; iterSubframeId++)
                        {
                            //--- For sparse submodules some subframe indices might be empty
                            if (dfpFrame.Subframes[iterSubframeId] == null)
                                continue;

                            totalSubFramesCnt++;
                            totalSubFramesLength += dfpFrame.Subframes[iterSubframeId].SubframeLength;
                        }
                        break;
                    }
                case (byte)DataType.Input:
                    {
                        //--- Parse frame from right to left till the subframeId is reached
                        for (int iterSubframeId = dfpFrame.Subframes.Keys[dfpFrame.Subframes.Count - 1]; iterSubframeId > subframeId; iterSubframeId--)
                        {
                            //--- For sparse submodules some subframe indices might be empty
                            if (dfpFrame.Subframes[iterSubframeId] == null)
                                continue;

                            totalSubFramesCnt++;
                            totalSubFramesLength += dfpFrame.Subframes[iterSubframeId].SubframeLength;
                        }
                        break;
                    }
            }
            startPadding = NetworkDebugSettings.GetDfpSfBeginNumPaddingBytes(this.interfaceSubmodule.CoreObject);
            // The sum is cast to ushort, so a value above 65535 wraps in the default unchecked
            // context.
            return (ushort)((((totalSubFramesCnt) + 1) * 6) + totalSubFramesLength + startPadding);
        }

        /// <summary>
        /// Creates the address-table entries of one subslot, or of the module when submodule is
        /// null, and appends them to Addresses. A slave digital submodule flagged as the master's
        /// digital address handler produces nothing. Entries are built from the address objects in
        /// APDU order; with exactly two objects under an APDU controller they are held and emitted
        /// as a pair with the input entry first, otherwise each is appended as built. A controller
        /// with no address objects gets one dummy entry. Slots come from the AS-i address for
        /// slaves and from the module for masters, which also sets Is2ndMaster.
        /// </summary>
        public override void CreateModuleSubmoduleAddressEntries(IConfigObject module,
            IConfigBase submodule, 
            bool vgaGenerationForIOXSDisabled,
            bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            // Passed to CreateAddressEntry as MasterPos, where 100 or more selects the
            // second-master branch; 0 when the attribute is missing.
            int positionNumber = (module.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), 0));

            // Cleared per call so CreateEntryFinalize only sees consistency records gathered for
            // this subslot.
            m_ConsistencyRecords.Clear();

            AttributeAccessCode ctx = new AttributeAccessCode();
            // Only decides whether the two-entry pairing below applies; the address objects
            // themselves are always fetched in APDU order.
            SortOrder sortOrder = this.IsAPDUController() ? SortOrder.APDU : SortOrder.GSDML;

            //---- Decentral DS3 APDU configuration
            bool enableDecentralParameterization = this.interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", ctx.GetNew(), 0) != 0;
            ctx.Reset();

            // The API feeds inputAddressAsFirst below, which is true only for API 0, a submodule
            // whose IoType is Input combined with Output, and the caller's precondition flag.
            uint api = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), (uint)0);
            ctx.Reset();

            //--- Get input/output type     
            IoType ioType = (submodule == null)
                                ? IoType.NoData
                                : (IoType)submodule.AttributeAccess.GetAnyAttribute<int>("IoType", ctx, (int)IoType.NoData);

            //--- We need to insert an not occupied subslot, which specifies the first input address (for controller)
            bool inputAddressAsFirst = ((preConditionForInputAddressIsTheFirstInAddressTable) &&
                                        (api == 0) && (ioType == (IoType.Input | IoType.Output)));

            // GetModulesInternal deliveres the subslots of the slaves
            // therefore the check of the subtype is necessary to find the correct slot number
            bool GeneralModuleIdentNumber = false;
            // Subtype.Get is reached only for a non-null submodule, and the handler flag is read
            // only for slave digital address submodules; all other subslots continue.
            if (submodule != null && Subtype.Get(submodule).SystemASiSlaveDigital)
            {
                GeneralModuleIdentNumber = submodule.AttributeAccess.GetAnyAttribute<bool>("IsAsiMasterDigitalAddressHandler", new AttributeAccessCode(), false);
            }
            if (GeneralModuleIdentNumber)
            {
                // this subslot belongs to the master and is not needed for the SDB
                return;
            }


            // The ASiSlave uses SortOrder = GSDML so order is IN/OUT
            // It is Need to make sorting as APDU: OUT/IN - the first address record is created for OUT, the second one is for IN address.
            // When IOBase for IN is 0 and IOBase for OUT is 1 then these both entries are swapped too
            // because INPUT and OUTPUT belongs to one subslot
            var submoduleData = SdbUtility.GetAddressObjectsSorted(submodule ?? module, SortOrder.APDU, enableDecentralParameterization);

            // Holds the first entry of a two-entry pair until the second one is built.
            AddressTableEntryStruct currentInputEntry = null;
            // Counts entries appended so far, starting at 1; it is not advanced while the first of
            // a pair is held, so both entries of a pair are built with index 1 and both get
            // AddressFlags 1.
            int tmpAddrIndex = 1;
            foreach (IPropertyContainer addressObj in submoduleData)
            {
                // CreateAddressEntry returns null for a null object or an IoType other than Input,
                // Output or NoRTData; such objects are skipped without advancing the index.
                AddressTableEntryStruct currentAddressBlock = CreateAddressEntry(submodule ?? module, addressObj,
                 vgaGenerationForIOXSDisabled,
                 inputAddressAsFirst, true, positionNumber);

                if (currentAddressBlock == null)
                    continue;

                if (tmpAddrIndex <= 1)
                    currentAddressBlock.AddressFlags = 1;  // ASi master or Slave IM57x
                else
                    currentAddressBlock.AddressFlags = 0x00;    //--- identifies the second (or more) addressentry for a subslot - otherwise the same as above

                //--- AsiSlave isn´t defined in GSD (=special 0x7F9B0002)
                //--- The Slave address is the subslotnumber for the PNIO API
                //--- //--- and the IeAsiLink.Gateway 100 + subslotnumber for the PNIO API
                if (SubTypeASiSlave == module.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
                {
                    // For a slave module the slot is its AS-i address, plus 100 when the last
                    // master seen was the one at slot 100.
                    int iasiAddress = ASiUtility.getSlaveAsiAddress(module);
                    if (this.Is2ndMaster)
                    {
                        currentAddressBlock.SlotNumber = (ushort)(iasiAddress + 100);
                    }
                    else
                    {
                        currentAddressBlock.SlotNumber = (ushort)iasiAddress;
                    }
                }
                else // for real modules is needed the current module to get the slotnumber
                {
                    // For masters the slot comes from the module, and that slot decides
                    // Is2ndMaster for the slave modules processed after this one.
                    currentAddressBlock.SlotNumber = GetSlotNumberForAddressEntries(module);
                    // depending on which module we are in, the 2nd master is selected
                    if (100 == currentAddressBlock.SlotNumber)
                    {
                        this.Is2ndMaster = true;
                    }
                    else
                    {
                        this.Is2ndMaster = false;
                    }
                }

                // No submodule, or a missing subslot attribute, gives subslot 1.
                currentAddressBlock.SubslotNumber = (submodule != null)
                                        ? submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", ctx.GetNew(), 1)
                                        : 1;

                // Fills the API fields of the entry from the submodule, or from the module when
                // there is none.
                GetPnAPIForAddressBlock(submodule ?? module, currentAddressBlock);

                // Pairing runs only with exactly two address objects under an APDU controller.
                // Trace: first object Output, second Input, so the output entry is held and, when
                // the input entry arrives, the input is added first and the held output second.
                // With first Input and second Output the held input is added first. Either way the
                // input entry leads.
                if ((submoduleData.Count == 2) && (sortOrder == SortOrder.APDU))
                {
                    //--- WA SEAP output AMC modules must contain IOP offset for input
                    if ((addressObj.GetIoType(null) == IoType.Output) && (inputAddressAsFirst))
                    {
                        // With inputAddressAsFirst only the output entry has LogicalBaseAddress
                        // cleared; otherwise the second-built entry of the pair is cleared below
                        // instead.
                        currentAddressBlock.LogicalBaseAddress = 0;
                    }

                    if (currentInputEntry == null)
                    {
                        currentInputEntry = currentAddressBlock;
                        continue;
                    }
                    else
                    {
                        if (!inputAddressAsFirst)
                        {
                            currentAddressBlock.LogicalBaseAddress = 0;
                        }

                        //--- Current block is read
                        {
                            if (addressObj.GetIoType(null) == IoType.Input)
                            {
                                Addresses.Add(currentAddressBlock);
                                tmpAddrIndex++;
                                Addresses.Add(currentInputEntry);
                                tmpAddrIndex++;
                            }
                            else
                            {
                                Addresses.Add(currentInputEntry);
                                tmpAddrIndex++;
                                Addresses.Add(currentAddressBlock);
                                tmpAddrIndex++;
                            }
                            // Reset so any further pair starts empty; with two objects the loop
                            // ends after this pair anyway.
                            currentInputEntry = null;
                        }
                        continue;
                    }
                }
                else
                {
                    // Without pairing, entries go in as built and the index advances, so only the
                    // first entry of the subslot gets AddressFlags 1.
                    Addresses.Add(currentAddressBlock);
                    tmpAddrIndex++;
                }
            }

            //--- create "empty" entry for IO Controllers with just 1 occupied address (input or output). The Io-base is 65535.
            if ((submoduleData.Count == 0) && (IsControllerAsomBased))
            {
                // Dummy entry when IsControllerAsomBased is true and the subslot has no address
                // objects; its slot is the raw PositionNumber, not the AS-i mapping used above,
                // and its subslot defaults to 1.
                AddressTableEntryStruct currentAddressBlock = CreateDummyAddressEntry(submodule ?? module, null, vgaGenerationForIOXSDisabled);
                currentAddressBlock.SlotNumber = module.AttributeAccess.GetAnyAttribute<int>("PositionNumber", ctx.GetNew(), 0);
                currentAddressBlock.SubslotNumber = (submodule != null)
                                        ? submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", ctx.GetNew(), 1)
                                        : 1;
                GetPnAPIForAddressBlock(submodule ?? module, currentAddressBlock);
                Addresses.Add(currentAddressBlock);
            }

            return; // do not call base of generator pattern is implemented here now
        }

        /// <summary>
        /// Builds one address-table entry from an address object: virtual address and length, IOPS
        /// and IOCS positions, alarm OB, process-image part, data-set number and, when the object
        /// is the submodule's first address, the parameter data-set offset. It advances the
        /// inherited offsetVGAInput, offsetVGAOutput and offsetDSNr counters, so calls must follow
        /// emission order. Returns null when the submodule or address object is null or the IoType
        /// is not Input, Output or NoRTData.
        /// </summary>
        private AddressTableEntryStruct CreateAddressEntry(
            IConfigBase submodule,
            IPropertyContainer addressObj,
            bool vgaGenerationForIOXSDisabled,
            bool inputAddressIsTheFirstInAddressTable,
            bool addOffset,
            int MasterPos)
        {
            if ((submodule == null) || (addressObj == null))
                return null;
            //--- Virtual addresses

            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();
            addressBlock.LogicalAddress = addressObj.GetStartAddress(null);

            // 255 stays unless the entry has a nonzero virtual length, in which case
            // CalculateDSNumber sets it; CreateEntryFinalize resets it to 255 when a consistency
            // unit is set.
            addressBlock.DSNr = 255;
            IoType ioType = addressObj.GetIoType(null);
            // For an IoType with the Input or Output bit both status lengths are 1; for other
            // types they are 0 unless GetIOXSRequired reports true for the interface, which keeps
            // them at 1.
            bool isIopsAndIocsEnabled = (((ioType & IoType.Output) != IoType.Output) &&
                    ((ioType & IoType.Input) != IoType.Input) && !Utility.GetIOXSRequired(this.interfaceSubmodule));

            int iopsLength = !isIopsAndIocsEnabled ? 1 : 0;
            int iocsLength = !isIopsAndIocsEnabled ? 1 : 0;

            // Default setter used by Input and NoRTData: IOPS sits in the input area right after
            // the data (input offset plus length), IOCS at the current output offset, and each
            // counter moves by its status length. Example: input offset 10, 4 data bytes gives
            // data at 10, IOPS at 14 and IOCS at the output offset; the input counter reaches 15
            // once the data length is added below.
            AddressSetter currentAddressSetter = (ref AddressTableEntryStruct currentAddressBlock, int length) =>
            {
                currentAddressBlock.VirtualAddressIOPS = this.offsetVGAInput + length;
                currentAddressBlock.VirtualAddressIOPSLength = iopsLength;
                this.offsetVGAInput += iopsLength;

                currentAddressBlock.VirtualAddressIOCS = this.offsetVGAOutput;
                currentAddressBlock.VirtualAddressIOCSLength = iocsLength;
                this.offsetVGAOutput += iocsLength;
            };
            switch (ioType)
            {
                //--- Output area
                case IoType.Output:
                    {
                        // Output entries read the alarm OB from the submodule attribute, 0 when
                        // absent.
                        addressBlock.AlarmOBNr = (int)submodule.AttributeAccess.GetAnyAttribute<long>("AlarmObNumber", new AttributeAccessCode(), (long)0);
                        addressBlock.IOIdentifier = (int)IoIdentifier.Output;
                        var outputLength = addressObj.GetLengthInByte(0);

                        //--- For some reason the input/output addresses will be swapped with DS for CPU module
                        currentAddressSetter = (ref AddressTableEntryStruct currentAddressBlock, int length) =>
                        {
                            // For output, IOPS follows the data in the output area and IOCS goes
                            // to the input area, mirroring the input placement. Example: output
                            // offset 20 and 2 bytes give IOPS at 22 and IOCS at the current input
                            // offset.
                            currentAddressBlock.VirtualAddressIOPS = this.offsetVGAOutput + length;
                            currentAddressBlock.VirtualAddressIOPSLength = iocsLength;
                            this.offsetVGAOutput += iocsLength;

                            addressBlock.VirtualAddressIOCS = this.offsetVGAInput;
                            addressBlock.VirtualAddressIOCSLength = iopsLength;
                            this.offsetVGAInput += iopsLength;
                        };

                        // The data starts at the current output offset; the setter already moves
                        // the counter by the status byte, then the data length is added. Example:
                        // offset 20, 2 bytes gives 21 after the setter and 23 after the addition.
                        SetAddressBlockParameters(
                            ref addressBlock,
                            currentAddressSetter,
                            offsetVGAOutput,
                            outputLength,
                            vgaGenerationForIOXSDisabled,
                            CrReference.Output);

                        offsetVGAOutput += outputLength;
                        break;
                    }
                //--- Input area
                case IoType.Input:
                    {
                        addressBlock.AlarmOBNr = (int)submodule.AttributeAccess.GetAnyAttribute<long>("AlarmObNumber", new AttributeAccessCode(), (long)0);
                        addressBlock.IOIdentifier = (int)IoIdentifier.Input;
                        var inputLength = addressObj.GetLengthInByte(0);

                        SetAddressBlockParameters(
                            ref addressBlock,
                            currentAddressSetter,
                            offsetVGAInput,
                            inputLength,
                            vgaGenerationForIOXSDisabled,
                            CrReference.Input);

                        // A zero-length input gets virtual address 65535 after the parameters are
                        // set, and the input counter does not move for data.
                        if (inputLength == 0)
                        {
                            addressBlock.VirtualAddress = 65535;
                        }

                        offsetVGAInput += inputLength;
                        break;
                    }
                //--- Diagnosis area
                case IoType.NoRTData:
                    {
                        // Diagnosis entries take the alarm OB from the address object with 40 as
                        // default and carry virtual address 65535 with length 0, so no data-set
                        // number or consistency unit is computed for them; status bytes may still
                        // be placed by the setter.
                        addressBlock.AlarmOBNr = (int)addressObj.GetAlarmObNumber(40);

                        //--- Thats a dummy address (Io identifier = 0)region and it cannot be input or output
                        SetAddressBlockParameters(
                            ref addressBlock,
                        currentAddressSetter,
                        65535, 0,
                        vgaGenerationForIOXSDisabled,
                        CrReference.Input);

                        break;
                    }
                //--- Unknown area
                default:
                    return null;
            }

            // Process-image part number, 0 when absent.
            addressBlock.TPANr = (int)addressObj.GetProcessImagePartNumber(0);
            if (addressBlock.VirtualAddressLength > 0)
            {
                addressBlock.DSNr = CalculateDSNumber(addressBlock.VirtualAddressLength, ioType);
            }

            //--- Calculate offset for logical address
            IPropertyContainer firstAddress;
            IPropertyContainer lastAddress;
            bool isAddressable;
            // Finds the submodule's first address object; when it is missing or the submodule is
            // not addressable, GetAddressCoreObjectPC supplies the reference object instead, and
            // the parameter offset part below runs only when the current object matches it.
            Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses.AddressUtility.GetAddressObjectsOfModule(submodule.ConfigObject.CoreObject, out firstAddress, out lastAddress, out isAddressable);
            IPropertyContainer propertyContainer;
            if (firstAddress != null && (isAddressable != false))
            {
                propertyContainer = firstAddress;
            }
            else
            {
                propertyContainer = this.GetAddressCoreObjectPC(submodule, addressObj, ioType, inputAddressIsTheFirstInAddressTable);
            }

            if (addressObj.CompareTo(propertyContainer))
            {
                //--- First occupied address is in the parameter data area - in this case there is no
                //--- virtual address availible and the system uses offset
                addressBlock.LogicalBaseAddress = 1;

                // Depending on setting, summary lenght of parameter sets will be added as offset
                // last parameter set was not accounted previously
                bool hasAddDSNr = false;
                // The parameter offset is handled when addOffset is set or the project
                // compatibility major version is below 13; the caller in this class passes true.
                if (addOffset || submodule.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 13)
                {
                    // A submodule with its own parameter data claims the next data-set offset and
                    // moves offsetDSNr by its length. Example: offsetDSNr 40 and 12 bytes give
                    // ParameterDS 40 and offsetDSNr 52.
                    int paramDataLength = ParamDataLength(submodule);
                    if (paramDataLength > 0)
                    {
                        //--- First occupied address is in the parameter data area - in this case there
                        //--- is no virtual address availible and the system uses offset
                        addressBlock.LogicalBaseAddress = 1;
                        addressBlock.ParameterDS = this.offsetDSNr;
                        this.offsetDSNr += paramDataLength;
                    }
                    else
                    {
                        // Without own parameter data, analog and transparent slave address
                        // submodules look up their master to learn whether it handles the digital
                        // addresses; for other subtypes asiMaster stays null and the flag stays
                        // false.
                        bool isAsiMasterDigitalAddressHandler = false;
                        IConfigObject asiMaster = null;

                        if (Subtype.Get(submodule).SystemASiSlaveAnalog
                            || Subtype.Get(submodule).SystemASiSlaveTransparent)
                        {
                            asiMaster = NavigationUtilities.GetMaster(submodule.LinkAccess.ParentObject);
                        }
                        if (asiMaster != null)
                            isAsiMasterDigitalAddressHandler = asiMaster.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<bool>("IsAsiMasterDigitalAddressHandler", new AttributeAccessCode(), false);

                        //--- can eventually combined with 1peron addressing no. 71 of the ASi master
                        int SlaveASIAddress = ASiUtility.getSlaveAsiAddress(NavigationUtilities.GetParent(submodule));

                        // MasterPos 100 or more selects the second-master branch. AS-i addresses
                        // above 31 are lowered by one first, so 33 becomes 32 and 34 becomes 33.
                        if (100 <= MasterPos)
                        {
                            //--- The ASi and ASi address are different, see RS Chapter 5.7.1.1
                            if (SlaveASIAddress > 31)
                                SlaveASIAddress--;

                            // The parent slave's parameter data is used; it is booked only when
                            // the slave does not combine digital with analog or transparent
                            // addresses, or when this is the digital address submodule, so a
                            // combined slave books it through its digital part.
                            paramDataLength = ParamDataLength(NavigationUtilities.GetParent(submodule));
                            //--- First occupied address is in the parameter data area - in this case there
                            //--- is no virtual address availible and the system uses offset
                            if (paramDataLength > 0)
                            {                                
                                if (!check4AsiSlaveWith2Submodules(submodule) || submodule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "") == "ASi.Address.Digital")
                                {
                                    addressBlock.ParameterDS = this.offsetDSNr;
                                    this.offsetDSNr += paramDataLength;
                                    hasAddDSNr = true;
                                }
                            }

                            // After the adjustment, an address above 32 (original 34 or more) with
                            // no booking here and no digital-handling master points at the current
                            // offset without advancing it.
                            if (SlaveASIAddress > 32)
                            {
                                if (!check4AsiSlaveWith2Submodules(submodule) && (!hasAddDSNr) && (!isAsiMasterDigitalAddressHandler))
                                    addressBlock.ParameterDS = this.offsetDSNr;
                            }
                        }
                        else
                        {
                            //--- The ASi and ASi address are different, see RS Chapter 5.7.1.1
                            if (SlaveASIAddress > 31)
                                SlaveASIAddress--;
                            // Same rules as the second-master branch: adjust the address, book the
                            // slave's parameter data, then point high addresses at the current
                            // offset.
                            paramDataLength = ParamDataLength(NavigationUtilities.GetParent(submodule));
                            //--- First occupied address is in the parameter data area - in this case there
                            //--- is no virtual address availible and the system uses offset
                            if (paramDataLength > 0)
                            {
                                if (!check4AsiSlaveWith2Submodules(submodule) || submodule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), "") == "ASi.Address.Digital")
                                {
                                    addressBlock.ParameterDS = this.offsetDSNr;
                                    this.offsetDSNr += paramDataLength;
                                    hasAddDSNr = true;
                                }
                            }

                            if (SlaveASIAddress > 32)
                            {
                                if (!check4AsiSlaveWith2Submodules(submodule) && (!hasAddDSNr) && (!isAsiMasterDigitalAddressHandler))
                                    addressBlock.ParameterDS = this.offsetDSNr;
                            }
                        }
                    }
                }
            }

            //--- Add entry for consistency
            if (addressBlock.VirtualAddressLength > 1)
            {
                // Entries longer than one byte get a consistency unit; CreateEntryFinalize then
                // adjusts DSNr and sets the consistency reference.
                addressBlock.ConsistencyUnit = GetConsistencyUnit(submodule, ioType);
                CreateEntryFinalize(ref addressBlock);
            }

            return addressBlock;
        }
        /// <summary>
        /// True when the parent slave has digital addresses together with analog or transparent
        /// ones, the same combination CalculateModuleIdentNumber checks first; each attribute
        /// defaults to false when missing.
        /// </summary>
        private bool check4AsiSlaveWith2Submodules(IConfigBase SubMod)
        {
            bool hasTransparentHandler = false, hasAnalogHandler = false, hasDigitalHandler = false;
            IConfigBase asiSlave = NavigationUtilities.GetParent(SubMod);

            hasAnalogHandler = asiSlave.AttributeAccess.GetAnyAttribute<bool>("HasAnalogAddresses", new AttributeAccessCode(), false);
            hasDigitalHandler = asiSlave.AttributeAccess.GetAnyAttribute<bool>("HasDigitalAddresses", new AttributeAccessCode(), false);
            hasTransparentHandler = asiSlave.AttributeAccess.GetAnyAttribute<bool>("HasTransparentAddresses", new AttributeAccessCode(), false);

            if (hasDigitalHandler && (hasAnalogHandler || hasTransparentHandler))
                return true;
            else
                return false;
        }

        /// <summary>
        /// Change the headentry address to the appropriated values.
        /// </summary>
        private void CreateEntryFinalize(ref AddressTableEntryStruct addressBlock)
        {
            // A nonzero consistency unit resets DSNr to 255. When consistency records have been
            // collected, the reference is 8 plus the block lengths of every record except the
            // last. Example: lengths 12, 20 and 16 give 8+12+20 = 40; a single record leaves 8.
            if (addressBlock.ConsistencyUnit > 0)
            {
                addressBlock.DSNr = 255;
            }

            if (m_ConsistencyRecords.Count > 0)
            {
                int pofReference = 8;

                if (m_ConsistencyRecords.Count > 1)
                {
                    for (int consistencyRecordIndex = 0;
                        consistencyRecordIndex < m_ConsistencyRecords.Count - 1;
                        consistencyRecordIndex++)
                    {
                        pofReference += m_ConsistencyRecords[consistencyRecordIndex].BlockLength;
                    }
                }

                addressBlock.ConsistencyReference = pofReference;
            }
        }

        /// <summary>
        /// Callback that places IOPS and IOCS for an entry given its data length;
        /// CreateAddressEntry supplies one placement for output and another for input and
        /// diagnosis.
        /// </summary>
        private delegate void AddressSetter(ref AddressTableEntryStruct currentAddress, int lenght);

        /// <summary>
        /// Writes the data address and length, sets both status addresses to 65535 and lets the
        /// setter overwrite them unless VGA generation for IOXS is disabled, in which case the
        /// counters do not move for status bytes. IODataReference takes the given direction and the
        /// IOCS reference the opposite one. Example: Input (1) gives IODataReference 1 and IOCS
        /// reference Output (2).
        /// </summary>
        private void SetAddressBlockParameters(
                        ref AddressTableEntryStruct addressBlock,
                        AddressSetter currentAddressSetter,
                        int virtualAddress,
                        int length,
                        bool vgaGenerationForIOXSDisabled,
                        CrReference dataReference)
        {
            addressBlock.VirtualAddress = virtualAddress;
            addressBlock.VirtualAddressLength = length;
            addressBlock.VirtualAddressIOPS = 65535;
            addressBlock.VirtualAddressIOCS = 65535;

            if (!vgaGenerationForIOXSDisabled)
            {
                currentAddressSetter(ref addressBlock, length);
            }

            addressBlock.IODataReference = (int)dataReference;
            dataReference = (dataReference == CrReference.Input) ? CrReference.Output : CrReference.Input;

            //--- Set reference in IOCS
            //--- Station configuration version 100 the reference in IOCS is ARID
            //--- and 102 IODataReference
            if (this.GetBlockVersion(0) == 0x100)
            {
                addressBlock.SetIOCSReferenceV100((int)dataReference);
            }
            else
            {
                addressBlock.SetIOCSReferenceV102((int)dataReference);
            }
        }

        /// <summary>
        /// Maps a module to the entry at its AS-i address in the interface's sorted module list;
        /// address 0, or an address not below the list length, returns the module itself. Example:
        /// address 4 with six modules returns the element at index 4.
        /// </summary>
        private IConfigObject getSlaveModule(IConfigObject mod)
        {
            IConfigObject module;
            int asiAddress = ASiUtility.getSlaveAsiAddress(mod);

            if (asiAddress == 0)
            {
                return mod;
            }

            IList<ICoreObject> allModules = PnNavigationUtility.GetModulesSortedCore(this.interfaceSubmodule.CoreObject);
            if (allModules.Count() > asiAddress)
            {
                module = this.interfaceSubmodule.ConfigObject.HwcnBasicsFacade.GetConfigObject(allModules[asiAddress]);
            }
            else
            {
                module = mod;
            }
            return module;
        }
      
        /// <summary>
        /// True only when a controller is linked to the controller interface submodule and its
        /// PnInputAddressAsDiagAddress attribute is read successfully and is nonzero.
        /// </summary>
        private bool IsInputAddressPreferredAsDiagAddress()
        {
            IConfigObject iomController = this.controllerInterfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemBaseData.Controller);

            if (iomController == null)
            {
                return false;
            }
            else
            {
                AttributeAccessCode ctx = new AttributeAccessCode();
                uint result  = iomController.AttributeAccess.GetAnyAttribute<uint>("PnInputAddressAsDiagAddress", ctx, 0);
                return (ctx.IsOkay && (result != 0));
            }
        }

        /// <summary>
        /// Mixed means some submodule has IoType exactly Input and some has exactly Output; a
        /// submodule whose IoType combines both bits counts for neither.
        /// </summary>
        private bool IsMixedModule(IList<IConfigBase> submodules)
        {
            return (this.IsContainsIoType(submodules, IoType.Input) && 
                    this.IsContainsIoType(submodules, IoType.Output));
        }

        private bool IsContainsIoType(
            IEnumerable<IConfigBase> objects,
            IoType id)
        {
            return objects.Any(obj => (int)id == obj.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0));
        }

        /// <summary>
        /// For IeAsiLink diagnostis entry, it is needed is preferredAsDiagAddress setting, 
        /// which is read only from general SDB.
        /// In case of GSDML mixed module, we want to preffer input diagnostics, so we override slot
        /// of submodule. SAE has to do the opposite (output diagnostics). Controller writes 00-00 in response.
        /// </summary>
        /// <param name="module">SubModule.</param>
        protected void CreateStationProxyAddressEntryForAsiSlave(IConfigObject module)
        {
            //--- Use first entry (IO-CR) to take the VGA info in case of single input output entries.
            AddressTableEntryStruct stationAddressTableEntry = Addresses[1];


            // The default above needs at least two entries in Addresses. When the controller
            // prefers input addresses for diagnosis and the module is mixed, the first entry with
            // the Input identifier is used instead.
            if (this.IsInputAddressPreferredAsDiagAddress())
            {
                var assignedSubmodules = PnNavigationUtility.GetSubmodules(module, true);
                if ((assignedSubmodules != null) && (assignedSubmodules.Count > 0) && IsMixedModule(assignedSubmodules))
                {
                    foreach (AddressTableEntryStruct item in this.Addresses)
                    {
                        if (item.IOIdentifier == (byte)IoIdentifier.Input)
                        {
                            //---Take IO-CR with input diagnosis entry
                            stationAddressTableEntry = item;
                            break;
                        }
                    }
                }
            }
            

            // Builds a station entry with subslot 0xFFFF, no virtual data or status bytes, DSNr
            // 255 and LogicalBaseAddress 1, then inserts it at the front; InterpretAddressTable
            // skips entries with this subslot on upload.
            AddressTableEntryStruct newStationAddressTableEntry = new AddressTableEntryStruct();
            stationAddressTableEntry.CopyData(newStationAddressTableEntry.ToByteArray);
            newStationAddressTableEntry.SlotNumber = GetSlotNumberForStationProxyAddressEntry(module);
            newStationAddressTableEntry.SubslotNumber = 0xffff;
            newStationAddressTableEntry.VirtualAddress = 0xFFFF;
            newStationAddressTableEntry.VirtualAddressLength = 0;
            newStationAddressTableEntry.DSNr = 255;
            newStationAddressTableEntry.VirtualAddressIOPS = 0xFFFF;
            newStationAddressTableEntry.VirtualAddressIOPSLength = 0;
            newStationAddressTableEntry.VirtualAddressIOCS = 0xFFFF;
            newStationAddressTableEntry.VirtualAddressIOCSLength = 0;
            newStationAddressTableEntry.ParameterDS = 0;        //--- of the firstsubmodule;
            newStationAddressTableEntry.LogicalBaseAddress = 1;
            newStationAddressTableEntry.ConsistencyUnit = 0;        //--- the IO-CS consistency works!

            Addresses.Insert(0, newStationAddressTableEntry);
        }

        /// <summary>
        /// Returns false when no entries were built, which makes GetLogicalAddressBlocks emit
        /// nothing for the module; otherwise adds the MAP entry and, for a station proxy carrier,
        /// the station entry at index 0.
        /// </summary>
        protected override bool CreateLogicalAddressBlocks(object module, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            if (Addresses.Count == 0)
            {
                return false;
            }

            IConfigObject currentModule = (IConfigObject)module;

            CreateMAPAddressEntry(currentModule, preConditionForInputAddressIsTheFirstInAddressTable);

            if (Common.Utility.IsStationProxyAddressCarrier(currentModule))
            {
                CreateStationProxyAddressEntryForAsiSlave(currentModule);
            }

            return true;
        }
  

        ///<summary> 
        /// Emission of logical address blocks.
        ///</summary>
        public override IList<byte[]> GetLogicalAddressBlocks(
            object module, 
            ref int offsetVGAIn,
            ref int offsetVGAOut,
            ref int inputDSNr,
            ref int outputDSNr,
            bool vgaGenerationForIOXSDisabled,
            bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            // Seeds the inherited counters from the caller, rebuilds Addresses for this module and
            // returns each entry as bytes; the advanced counters are written back so the next
            // module continues from them. Example: offsetVGAIn 10 and one 4-byte input entry with
            // status bytes return offsetVGAIn as 15.
            IList<byte[]> GetLogicalAddressBlocks = new List<byte[]>();
            this.offsetVGAInput = offsetVGAIn;
            this.offsetVGAOutput = offsetVGAOut;
            this.InputDSNr = inputDSNr;
            this.OutputDSNr = outputDSNr;

            this.Addresses.Clear();

            CreateAddressEntries((IConfigObject)module, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);

            IConfigObject mod = (IConfigObject)module;
            // Slaves use this class's CreateLogicalAddressBlocks, other modules the base version;
            // a false result returns the empty list.
            if (SubTypeASiSlave == mod.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
            {
                if (!(CreateLogicalAddressBlocks(module,
                        preConditionForInputAddressIsTheFirstInAddressTable)))
                {
                    return GetLogicalAddressBlocks;
                }
            }
            else
            {   //--- original processing
                if (!(base.CreateLogicalAddressBlocks(module,
                        preConditionForInputAddressIsTheFirstInAddressTable)))
                {
                    return GetLogicalAddressBlocks;
                }
            }
           
            //--- ASiSlave Addresses are the "real" subslots, so don´t collect the first one without real addresses
            if (SubTypeASiSlave == mod.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
            {
                // Slaves skip the entry at index 0 unless AsiIsDouble is true; with three entries
                // only indices 1 and 2 are emitted.
                if (mod.AttributeAccess.GetAnyAttribute<bool>("AsiIsDouble", new AttributeAccessCode(), false))
                {
                    for (int i = 0; i < this.Addresses.Count; i++)
                    {
                        GetLogicalAddressBlocks.Add(this.Addresses[i].ToByteArray);
                    }
                }
                else
                {
                    for (int i = 1; i < this.Addresses.Count; i++)
                    {
                        GetLogicalAddressBlocks.Add(this.Addresses[i].ToByteArray);
                    }
                }
            }
            else
            {  //--- original processing
                foreach (var entry in this.Addresses)
                {
                    GetLogicalAddressBlocks.Add(entry.ToByteArray);
                }
            }

            // synchronize modified parameters
            offsetVGAIn = offsetVGAInput;
            offsetVGAOut = offsetVGAOutput;
            inputDSNr = InputDSNr;
            outputDSNr = OutputDSNr;
            return GetLogicalAddressBlocks;
        }
       
        /// <summary>
        /// Slaves get a computed ident number; other modules return PnModuleIdentNumber, 0 when
        /// absent.
        /// </summary>
        public override UInt32 GetIdentNumber(object module)
        {
            IConfigObject currentModule = (IConfigObject)module;
            if (SubTypeASiSlave == currentModule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
            {
                return (CalculateModuleIdentNumber(currentModule));
            }
            else
            {
                //--- original processing
                return (((IConfigBase)module).AttributeAccess.GetAnyAttribute<UInt32>("PnModuleIdentNumber", new AttributeAccessCode(), (UInt32)0));
            }
        }

        /// <summary>
        /// Subslot data is produced by an IeAsiLinkPnDeviceSubslotDataCreator bound to this
        /// strategy and to its interface submodule.
        /// </summary>
        protected override ARConfigSubslotStruct CreateSubslotData(IConfigBase submodule, bool dummySubmodule, bool bAPDUController)
        {
            return new IeAsiLinkPnDeviceSubslotDataCreator(this).CreateSubslotData(submodule, dummySubmodule, bAPDUController, this.interfaceSubmodule);
        }

        /// <summary>
        /// Chooses the ident number by the slave's address kinds in fixed precedence: digital with
        /// analog or transparent, then digital alone, then analog, then transparent; 0 when none
        /// applies or the slave is null. The numbers come from IeAsiLinkModuleIdentNumberFinder
        /// using the IoType and profile attributes, each defaulting to 0.
        /// </summary>
        private uint CalculateModuleIdentNumber(IConfigObject slave)
        {
            if (slave == null)
            {
                return 0;
            }

            uint IdentNumberModule = 0;
            bool hasAnalog = slave.AttributeAccess.GetAnyAttribute<bool>("HasAnalogAddresses", new AttributeAccessCode(), false);
            bool hasDigital = slave.AttributeAccess.GetAnyAttribute<bool>("HasDigitalAddresses", new AttributeAccessCode(), false);
            bool hasTransparent = slave.AttributeAccess.GetAnyAttribute<bool>("HasTransparentAddresses", new AttributeAccessCode(), false);

            int DigitalAddrIoType = slave.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);
            int ProfileAI = slave.AttributeAccess.GetAnyAttribute<int>("AsiProfileAI", new AttributeAccessCode(), 0);
            int ProfileAO = slave.AttributeAccess.GetAnyAttribute<int>("AsiProfileAO", new AttributeAccessCode(), 0);
            int ProfileTI = slave.AttributeAccess.GetAnyAttribute<int>("AsiProfileTI", new AttributeAccessCode(), 0);
            int ProfileTO = slave.AttributeAccess.GetAnyAttribute<int>("AsiProfileTO", new AttributeAccessCode(), 0);

            IeAsiLinkModuleIdentNumberFinder moduleIdentNumberFinder = new IeAsiLinkModuleIdentNumberFinder();

            if (hasDigital && (hasAnalog || hasTransparent))
            {
                moduleIdentNumberFinder.FindModuleIdentNumberForDigitalWithAnalogOrTransparent(DigitalAddrIoType, ProfileTI, ProfileAI, ref IdentNumberModule);
                return IdentNumberModule;
            }

            if (hasDigital)
            {
                // A digital slave whose own IoType is NoRTData gets a fixed number; otherwise the
                // number depends on the IoType of its digital address submodule.
                if (DigitalAddrIoType == (int)IoType.NoRTData)
                {
                    IdentNumberModule = 0x02400001;
                }
                else
                {
                    // getAddressSubmodule runs GetUsedAsiHeadSubmodulesSorted, which renumbers the
                    // slave's subslots as a side effect.
                    IConfigObject addressSubmodule = this.getAddressSubmodule(slave, "ASi.Address.Digital");
                    int ioType = addressSubmodule.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), (int)IoType.NoData);
                    moduleIdentNumberFinder.FindModuleIdentNumberForDigitalAddressSubmodule(
                        ioType,
                        ref IdentNumberModule);
                }
                return IdentNumberModule;
            }

            if (hasAnalog)
            {
                int ioType = moduleIdentNumberFinder.GetIoTypeOfSlave(ProfileAI, ProfileAO);
                moduleIdentNumberFinder.FindModuleIdentNumberForAnalog(ioType, ProfileAI, ProfileAO, ref IdentNumberModule);
                return IdentNumberModule;
            }

            // The transparent address submodule is looked up twice here, and each lookup renumbers
            // the slave's subslots again.
            if (hasTransparent &&
                (this.getAddressSubmodule(slave, "ASi.Address.Transparent") != null))
            {
                int ioType = getAddressSubmodule(slave, "ASi.Address.Transparent").AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), (int)IoType.NoData);

                moduleIdentNumberFinder.FindModuleIdentNumberForTransparentAddressSubmodule(
                   ioType,
                   ProfileTI,
                   ProfileTO,
                   ref IdentNumberModule);
                return IdentNumberModule;
            }

            return 0;
        }

        /// <summary>
        /// Finds the address submodule with the given subtype, first among the used head submodules
        /// and then among all linked elements; returns null when neither holds one.
        /// </summary>
        private IConfigObject getAddressSubmodule(IConfigObject m_Slave, string AddressType)
        {
            //--- find the ioType for the fix address
            //--- the values are checked with constant fields of the XML, see IEASiLink_PlcTypeVisu.xml and FixAddress_structural.xml
            foreach (var prop in GetUsedAsiHeadSubmodulesSorted(m_Slave.ConfigObject).Cast<IConfigObject>())
            {
                if (AddressType == prop.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
                {
                    return prop;
                }
            }
            foreach (IConfigObject prop in m_Slave.AcfManager.LinkAccess.GetLinkedObjects((int)DeviceItemData.Elements, null))
            {
                if (AddressType == prop.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
                {
                    return prop;
                }
            }

            return null;
        }

        /// <summary>
        /// Masters (subtype LinkModule) return their position number and set Is2ndMaster to whether
        /// that position is 100; every other module is numbered as a slave by its AS-i address,
        /// plus 100 while Is2ndMaster is true. Example: after the master at 100, a slave at address
        /// 12 gets slot 112.
        /// </summary>
        public override UInt16 GetSlotNumber(object module)
        {
            IConfigObject currentModule = module as IConfigObject;
            if (LinkModule == currentModule.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
            {
                // GetModulesInternal deliveres the module IM57x for SdbAddress
                // It is check of slot number is 100 - because IM57x is last entry in module list. 
                // 100 is defined in function AcfPnDeviceSdbStrategyIeAsiLink.GetModulesInternalCore() where second asi master is added.
                if (100 == currentModule.AttributeAccess.GetAnyAttribute<int>("PositionNumber", new AttributeAccessCode(), (int)0))
                {
                    Is2ndMaster = true;
                }
                else
                {
                    Is2ndMaster = false;
                }

                return ((UInt16)AttributeUtilities.GetPositionNumber((IConfigBase)module));
            }
            else // rewrite for ASi module ( both are in the list )
            {
                int iasiAddress = ASiUtility.getSlaveAsiAddress(currentModule);

                //--- For the second ASi master all AsiAddress is added with +100 for the Slot number
                if (this.Is2ndMaster)
                    return (UInt16)(iasiAddress + 100);
                else
                    return (UInt16)iasiAddress;
            }
        }

        /// <summary>
        /// Builds a converter that casts with as, yielding null for any value that is not a U.
        /// </summary>
        private static Converter<T, U> DownCastConverter<T, U>() where T : class where U : class
        {
            return value => value as U;
        }

        /// <summary>
        /// Creates the related ioentries.
        /// </summary>
        /// <param name="inputPnFrameData">The input pn frames data.</param>
        /// <param name="outputPnFrameData">The output pn frames data.</param>
        /// <param name="inputRelatedObjects">The input related objects.</param>
        /// <param name="outputRelatedObjects">The output related objects.</param>
        /// <param name="api">The api.</param>
        /// <param name="isAPDU">Specifies if APDU is used.</param>
        protected override void CreateRelatedIOEntries(IPnFrameData inputPnFrameData, IPnFrameData outputPnFrameData,
                                                       out byte[] inputRelatedObjects, out byte[] outputRelatedObjects,
                                                       uint api, bool isAPDU)
        {
            // One API subblock per direction collects the related objects of every matching module
            // and subslot; both carry the requested API.
            IOCRAPISubblockStruct inputApiBlock = new IOCRAPISubblockStruct();
            IOCRAPISubblockStruct outputApiBlock = new IOCRAPISubblockStruct();

            inputApiBlock.API = outputApiBlock.API = api;

            //--- Take all slots at the back plane bus
            foreach (ICoreObject coreModule in this.Modules)
            {
                int slotNumber = 0;

                IConfigBase module = interfaceSubmodule.HwcnBasicsFacade.GetConfigObject(coreModule);
                AttributeAccessCode getContext = new AttributeAccessCode();
                if (SubTypeASiSlave == module.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
                {
                    // Slots follow the same rule as GetSlotNumber; masters refresh Is2ndMaster
                    // here through GetSlotNumberForRelatedIOEntries, so the order of Modules
                    // decides the +100 offset for their slaves.
                    slotNumber = ASiUtility.getSlaveAsiAddress(module);
                    if (this.Is2ndMaster)
                        slotNumber += 100;
                }
                else
                {
                    slotNumber = GetSlotNumberForRelatedIOEntries(module.ConfigObject);
                    if (100 == slotNumber)
                    {
                        this.Is2ndMaster = true;
                    }
                    else
                    {
                        this.Is2ndMaster = false;
                    }
                }


                // A module gets its own subslot-1 entry when it has IO or diagnosis addresses or a
                // NoRTData IoType, is not virtual and carries the requested API.
                bool hasIoAddresses = SdbUtility.HasModuleInOutOrDiagAddress(module);
                IoType moduleIoType = (IoType)module.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0);

                if (hasIoAddresses || (IoType.NoRTData == moduleIoType))
                {
                    //--- CPU's NoRTData-Configuration contains virtual submodule in HW catalog. We should not
                    //--- Generate IO-Block for this submodule (both, IOCR and AR block).
                    if (!DeviceItemType.IsVirtual(module))
                    {
                        // Only the module's own entry depends on its API; its submodules are
                        // checked one by one below.
                        if (module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", getContext.GetNew(), 0) == api)
                        {
                            this.CreateRelatedEntries(module, slotNumber, 1, inputPnFrameData, outputPnFrameData,
                                                     inputApiBlock,
                                                     outputApiBlock, isAPDU);
                        }
                    }
                }

                //--- Add subslots
                IList<IConfigBase> submodules = null;
                if (SubTypeASiSlave == module.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
                {
                    // Slaves list their subslots through GetUsedAsiHeadSubmodulesSorted,
                    // renumbering them; other modules use the cached submodule list.
                    submodules = GetUsedAsiHeadSubmodulesSorted(module);
                }
                else
                {
                    submodules = this.GetSubmodulesInternalFromCache(module);
                }

                // A module with no submodules and no addresses still gets a subslot-1 entry when
                // its API matches, then the loop moves on to the next module.
                if ((submodules.Count() == 0) && !(hasIoAddresses))
                {
                    if (module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", getContext.GetNew(), (uint)0) ==
                       api)
                    {
                        this.CreateRelatedEntries(module, slotNumber, 1, inputPnFrameData, outputPnFrameData,
                                                 inputApiBlock,
                                                 outputApiBlock, isAPDU);
                    }
                    continue;
                }

                foreach (var submodule in submodules)
                {
                    bool bAsiMasterDigitalAddressHandler = false;
                    if (Subtype.Get(submodule).SystemASiSlaveDigital)
                        bAsiMasterDigitalAddressHandler = submodule.AttributeAccess.GetAnyAttribute<bool>("IsAsiMasterDigitalAddressHandler", new AttributeAccessCode(), false);

                    // The subslot number is read from the cache, not from the attribute just
                    // rewritten for slaves.
                    int subslotNumber = GetSubmodulesPnSubslotNumberFromCache(submodule);

                    moduleIoType = (IoType)submodule.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), (int)IoType.NoData);

                    // Submodules are added only for the requested API, with an IoType other than
                    // NoData, and not when they are the master's digital address handler.
                    if ((submodule.AttributeAccess.GetAnyAttribute<uint>("PnAPI", getContext.GetNew(), 0) == api) &&
                        (!bAsiMasterDigitalAddressHandler) && (IoType.NoData != moduleIoType))
                    {
                        this.CreateRelatedEntries(submodule, slotNumber, subslotNumber, inputPnFrameData,
                                                 outputPnFrameData, inputApiBlock, outputApiBlock, isAPDU);
                    }
                }
            }
            // Both byte arrays are produced even when no entry was added.
            inputRelatedObjects = inputApiBlock.ToByteArray;
            outputRelatedObjects = outputApiBlock.ToByteArray;
        }

        /// <summary>
        /// Creates the related ioentries for Non-Observing Input CR.
        /// </summary>
        /// <param name="pnFrameData">The pn frames data.</param>
        /// <param name="ioRelatedObjects">N-IOCR's Related Objects - IO Section.</param>
        /// <param name="api">The API.</param>
        /// <param name="isAPDU">Specifices is APDU(IoControllerDevice) offset shoul be included in the N-IOCR generation.</param>
        protected override void CreateRelatedIOEntriesForNIOCR(IPnFrameData pnFrameData,out byte[] ioRelatedObjects,uint api, bool isAPDU)
        {
            // N-IOCR generation is rejected for this device with an exception on every call.
            throw new PNFunctionsException("N-IOCR is not supported for IEASiLink.");
        }

        public override void InterpretAddressTable(byte[] data)
        {
            // Reads an uploaded address table back into module addresses: every module is
            // registered under its slot and each submodule under its subslot, then one address
            // descriptor is added per table entry, and finally addresses are packed and module
            // addresses created in classic format. A null table changes nothing.
            if (data == null)
            {
                return;
            }

            UploadSlaveDescriptor slaveDescriptor = new UploadSlaveDescriptor();

            //--- Add station modules
            IList<IConfigBase> modules = new List<IConfigBase>();
            foreach (var coreModule in this.Modules)
            {
                modules.Add(this.AcfManager.ConfigObject.HwcnBasicsFacade.GetConfigObject(coreModule));
            }

            foreach (IConfigObject mod in modules)
            {
                // GetSlotNumber updates Is2ndMaster here too, so slaves are numbered correctly
                // only when visited after their master.
                int slotNumber = GetSlotNumber(mod);

                slaveDescriptor.AddConfigObject(mod, slotNumber);

                //--- Add submodules
                foreach (var submodule in GetSubmodulesInternal((IConfigBase)mod))
                {
                    AttributeAccessCode getContext = new AttributeAccessCode();
                    // A submodule whose subslot number cannot be read is not registered.
                    int subslotNumber = submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", getContext, -1);
                    IoType moduleIoType = IoType.NoData;
                    // The table is parsed again for every submodule, and only slave modules use
                    // it.
                    AddressTable dummyitable = new AddressTable(data);
                    if (getContext.IsOkay)
                    {
                        if (SubTypeASiSlave == mod.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
                        {
                            foreach (AddressTableEntryStruct myitable in dummyitable.AddressTableBlocks)
                            {
                                // For a slave, the first table entry at this slot and subslot
                                // decides: zero virtual length registers the slave module itself
                                // at the subslot, while a nonzero length or no matching entry
                                // registers the submodule.
                                if (slotNumber == myitable.SlotNumber && subslotNumber == myitable.SubslotNumber)
                                {
                                    if (myitable.VirtualAddressLength != 0)
                                    {
                                        break;
                                    }
                                    moduleIoType = IoType.NoRTData;
                                    break;
                                }
                            }
                        }
                        if (IoType.NoRTData == moduleIoType)
                        {  // add the mod as submodule
                            slaveDescriptor.AddConfigObject(mod, slotNumber, subslotNumber);
                        }
                        else
                        {
                            slaveDescriptor.AddConfigObject(submodule, slotNumber, subslotNumber);
                        }
                    }
                }
            }

            AddressTable castAddressTable = new AddressTable(data);

            //--- Add addresses
            foreach (AddressTableEntryStruct item in castAddressTable.AddressTableBlocks)
            {
                // Subslot 0xFFFF, used by station entries, and subslot 0 are not mapped to
                // addresses.
                if ((item.SubslotNumber == 0xffff) ||
                    (item.SubslotNumber == 0))
                    continue;   //--- Skip unassigned subslots

                IoType ioType = IoType.NoData;

                // Zero length means diagnosis (NoRTData); otherwise the IO identifier picks Input
                // or Output, and any other identifier leaves NoData.
                if (item.VirtualAddressLength == 0)
                {
                    ioType = IoType.NoRTData;
                }
                else if (item.IOIdentifier == (uint)IoIdentifier.Input)
                {
                    ioType = IoType.Input;
                }
                else if (item.IOIdentifier == (uint)IoIdentifier.Output)
                {
                    ioType = IoType.Output;
                }

                // Arguments are the logical start address, length, alarm OB, a fixed 0, type,
                // process-image part, slot and subslot; a failed exact match is retried below with
                // subslot -1.
                if (!(slaveDescriptor.AddAddressDescriptor(
                        item.LogicalAddress,
                        item.VirtualAddressLength,
                        item.AlarmOBNr,
                        0,
                        ioType,
                        item.TPANr,
                        item.SlotNumber,
                        item.SubslotNumber)))
                {
                    //--- Because module may have address submodules (like special submodules) try read it again
                    //--- without a reference to subslot
                    slaveDescriptor.AddAddressDescriptor(
                        item.LogicalAddress,
                        item.VirtualAddressLength,
                        item.AlarmOBNr,
                        0,
                        ioType,
                        item.TPANr,
                        item.SlotNumber,
                        -1);
                }
            }
            //--- After all packed (see the PackAddresses documentation for detailed information)
            //--- create module addresses
            IConfigObject acfMgr = interfaceSubmodule.LinkAccess.GetLinkedObject((int)DeviceItemData.Container);
            // Packing has to run before module addresses are created from the descriptors.
            slaveDescriptor.PackAddresses(acfMgr);
            slaveDescriptor.CreateModuleAddressesClassicFormat();
        }




        /// <summary>
        /// Parse Parameter Table and AddressTable and provide information
        /// about assignment of parameter data set to submodule.
        /// </summary>
        /// <param name="parameterTable">Parameter Table.</param>
        /// <param name="addressTable">Address Table.</param>
        public override void InterpretParameterTable(byte[] parameterTable, byte[] addressTable)
        {
            // Both tables are required; a null one raises ArgumentNullException before anything is
            // read.
            if (parameterTable == null)
            {
                throw new ArgumentNullException("parameterTable");
            }

            if (addressTable == null)
            {
                throw new ArgumentNullException("addressTable");
            }

            // Built before parsing; holds the -1 module entries used as the fallback below.
            TwoKeyDictionary<int, int, IConfigObject> allObjectsInDevice = CollectObjectsInDevice();


            // parse adrtable and paratable
            var manager = this.AcfManager.ConfigObject.HwcnBasicsFacade.WorkingContext.DlcManager.Load("Siemens.Simatic.HwConfiguration.BusinessLogic.Sdb.Parser.DeviceSdb.DeviceSdbDlc", false) as IDeviceSdbParser;
            // The parser is loaded through the DLC manager and cast with as; both tables are
            // parsed over their full length.
            IAdrTab adrTable = manager.InitAdrTab(addressTable, 0, addressTable.Length);
            IParameterDaten parameterData = manager.InitParameterDaten(parameterTable, 0, parameterTable.Length);

            // Blocks are indexed by the offset that address entries refer to; Dictionary.Add
            // throws ArgumentException on a repeated offset.
            var paramBlocks = new Dictionary<int, IParameterDatenblock>();
            foreach (var block in parameterData.ParameterDatenBlocks)
            {
                paramBlocks.Add(block.BlockOffset, block);
            }


            // lets check each address record for a parameterblock
            foreach (var addressObj in adrTable.AdrBlocks)
            {
                // if we have dataset offset in parameter block
                if (addressObj.ParaDS_Offset != 0)
                {
                    // we need the slot and subslot
                    int slot = addressObj.Slot;
                    int subslot = addressObj.Subslot;
                    IConfigObject submodule = null;

                    // if we have a matching subslot, we take it
                    if (allObjectsInDevice.ContainsKey(slot, subslot))
                        submodule = allObjectsInDevice.GetValue(slot, subslot);
                    // if we don´t have a matching subslot, we take the first matching slot
                    else if (allObjectsInDevice.ContainsKey(slot, -1))
                        submodule = allObjectsInDevice.GetValue(slot, -1);
                    // Entries whose slot has neither the exact subslot nor a -1 entry are skipped,
                    // as are offsets with no matching block.
                    if (submodule == null)
                        continue;

                    // go on with the parameterblock offset
                    IParameterDatenblock parameterDatenblock;

                    // if the data exists
                    if (paramBlocks.TryGetValue((int)addressObj.ParaDS_Offset, out parameterDatenblock))
                    {
                        // all data sets except the isochron data set
                        IEnumerable<IDataset> datasets = parameterDatenblock.Datasets.Where(ds => ds.ParaDS_Nr != 0x8030);

                        // Depending on UploadDatasetByDataset, the data sets go one at a time
                        // through Common.Utility.UploadOneDataset or together as one parameter
                        // block.
                        if (UploadDatasetByDataset(submodule))
                        {
                            foreach (IDataset dataset in datasets)
                            {
                                Common.Utility.UploadOneDataset(dataset.ParaDS_Nr, dataset.GetCompleteDataBlock(), interfaceSubmodule, submodule);
                            }
                        }
                        else
                        {
                            Upload_SetParameterToModule(datasets, submodule);
                        }

                        // the isochron data set is handled separately
                        IDataset isochronDataset = parameterDatenblock.Datasets.FirstOrDefault(ds => ds.ParaDS_Nr == 0x8030);
                        // Runs even when no isochron data set exists; the callee returns at once
                        // on null.
                        Upload_IsochronBlock0x8030(isochronDataset, submodule);
                    }
                }
            }
        }

        /// <summary>
        /// Send the parameter set directly to the module,action is needed for it.
        /// </summary>
        private void Upload_SetParameterToModule(IEnumerable<IDataset> datasets, IConfigObject configObject)
        {
            // Assembles a parameter block: a 6-byte block header holding the data-set count, one
            // 6-byte header per data set, then the data back to back, and passes it to the
            // object's SetParameterBlock method with SdbVersion 0. Example: data sets of 4 and 10
            // bytes give a buffer of 6+10+16 = 32, headers at 6 and 12, data at 18 and 22.
            int offsetDSHeader = 6;

            // calculate buffersize
            byte[] blockparameter = new byte[6 + (datasets.Sum(ds => ds.ParaDS_Len + offsetDSHeader))];

            int modulecount = datasets.Count();
            WriteModuleBlockHeader(blockparameter, 0, modulecount);

            int offsetData = 6 + (offsetDSHeader * modulecount);

            foreach (var dataset in datasets)
            {
                WriteDatasetHeader(blockparameter, offsetDSHeader, offsetData, dataset.ParaDS_Nr, dataset.ParaDS_Len);
                WriteDataset(blockparameter, offsetData, dataset.GetDatasetNetto());

                offsetDSHeader += 6;
                offsetData += dataset.ParaDS_Len;
            }

            // action for transfering the full set
            // don´t have to swap the direction of data because 
            // the datasets are direct from database
            // direct assignment while reading from db 
            // conversion to bytes is before needed
            if (SubTypeASiSlave == configObject.LinkAccess.ParentObject.AttributeAccess.GetAnyAttribute<string>("Subtype", new AttributeAccessCode(), ""))
                configObject = configObject.LinkAccess.ParentObject;
            // When the object's parent is an AS-i slave, the method is called on the slave rather
            // than on its submodule.
            var method = configObject.ConfigObject.HwcnBasicsFacade.CreateMethodData();
            method.Name = "SetParameterBlock";
            method.Arguments["SdbVersion"] = 0;
            method.Arguments["ParameterBlock"] = blockparameter;
            configObject.ConfigObject.BaseActions.CallMethod(method);

        }

        /// <summary>
        /// Transfers the isochron mode data set to the object and the interface submodule.
        /// </summary>
        private void Upload_IsochronBlock0x8030(IDataset isochronDS, IConfigObject currentObject)
        {
            // Null means no isochron data set was uploaded, and nothing is changed.
            if (isochronDS == null)
                return;

            // ClockSyncMode is set on the object, or on its parent when setting it on the object
            // is not accepted.
            if (!currentObject.AttributeAccess.SetAnyAttribute<bool>("ClockSyncMode", true).IsOkay)
            {
                currentObject.LinkAccess.ParentObject.AttributeAccess.SetAnyAttribute<bool>("ClockSyncMode", true);
            }

            IsochronModeDataBlockStruct isochron0x8030Block = new IsochronModeDataBlockStruct(isochronDS.GetDatasetNetto());

            uint tI = isochron0x8030Block.TI;
            uint tO = isochron0x8030Block.TO;

            // TI and TO from the block go to the interface submodule, together with PnIsochron set
            // to true.
            IConfigBase targetModule = this.interfaceSubmodule;
            targetModule.AttributeAccess.SetAnyAttribute<bool>("PnIsochron", true);
            targetModule.AttributeAccess.SetAnyAttribute<uint>("PnIsoTi", tI);
            targetModule.AttributeAccess.SetAnyAttribute<uint>("PnIsoTo", tO);
        }

        /// <summary>
        /// Write module block header to a existing buffer.
        /// </summary>
        private void WriteModuleBlockHeader(byte[] data, int blockoffset, int ds_anz)
        {
            // Only byte 3 of the header is written with the count; the other bytes keep the values
            // of the freshly allocated array.
            Transformator.Write8(data, blockoffset + 3, ds_anz);
        }

        /// <summary>
        /// Write Dataset Header to a existing buffer.
        /// </summary>
        private void WriteDatasetHeader(byte[] data, int blockoffset, int ds_offset, uint ds_nr, int ds_len)
        {
            // Header layout at blockoffset: 16-bit data offset, data-set number byte at +2, length
            // byte at +3; bytes +4 and +5 are not written.
            Transformator.Write16(data, blockoffset, (ushort)ds_offset);
            Transformator.Write8(data, blockoffset + 2, (int)ds_nr);
            Transformator.Write8(data, blockoffset + 3, ds_len);
        }

        /// <summary>
        /// Write dataset to a existing buffer.
        /// </summary>
        private void WriteDataset(byte[] data, int blockoffset, byte[] dataset)
        {
            // Copies the whole net data; Array.Copy throws ArgumentException when it does not fit
            // behind blockoffset.
            Array.Copy(dataset, 0, data, blockoffset, dataset.Length);
        }

        #region help classes

        /// <summary>
        /// Frame directions matched against FrameDirection in GetSubframeOffset.
        /// </summary>
        private enum DataType
        {
            Input = 1,
            Output = 0
        }

        private enum SubmoduleType
        {
            NoData = 0,
            InputData = 1,
            OutputData = 2,
            InputOutputData = 3
        }

        /// <summary>
        /// Values written into IODataReference and the IOCS reference by SetAddressBlockParameters.
        /// </summary>
        enum CrReference
        {
            Input = 1,
            Output = 2
        }

        /// <summary>
        /// Gross and net frame lengths per direction, plus int-keyed size and count dictionaries
        /// per direction.
        /// </summary>
        internal class FrameLength
        {
            public long InputGrossFrameLength { get; set; }
            public long OutputGrossFrameLength { get; set; }

            public long InputNetFrameLength { get; set; }
            public long OutputNetFrameLength { get; set; }

            public Dictionary<int, long> sizePIPInput { get; set; }
            public Dictionary<int, long> sizePIPOutput { get; set; }

            public Dictionary<int, int> countPIPInput { get; set; }
            public Dictionary<int, int> countPIPOutput { get; set; }
        }

        /// <summary>
        /// Identifier values written into entries by CreateAddressEntry and compared when reading
        /// entries in InterpretAddressTable and CreateStationProxyAddressEntryForAsiSlave.
        /// </summary>
        enum IoIdentifier
        {
            Input = 0,
            Output = 1
        }

        #endregion
    }
}

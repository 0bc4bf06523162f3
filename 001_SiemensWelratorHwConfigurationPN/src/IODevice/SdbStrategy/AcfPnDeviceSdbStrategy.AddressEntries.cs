/*
 * Builds the address table entries of a device data record by turning each module's and
 * submodule's address objects into AddressTableEntryStruct records and appending them to
 * Addresses. Each record gets virtual addresses, status byte positions, data set numbers,
 * parameter offsets and consistency data. CreateAddressEntries drives
 * CreateModuleSubmoduleAddressEntries, which calls CreateAddressEntry, or CreateDummyAddressEntry
 * when there are no address objects, for each address object. CreateLogicalAddressBlocks then
 * prepends a reserved entry through CreateMAPAddressEntry, so it has to run after the entries
 * exist. The running fields offsetVGAInput, offsetVGAOutput, offsetDSNr, InputDSNr and OutputDSNr
 * move forward as entries are built, so the order of calls decides the numbers each entry
 * receives. Block version 0x100 selects the V100 setters for the API and the alternative CR
 * reference, and any other version selects the V102 setters.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Linq;
using System.Windows.Forms;

using Siemens.Automation.Basics.CommonServices.Globalization;
using Siemens.Automation.Basics.DataBinding;
using Siemens.Automation.Basics.FeatureExtension;
using Siemens.Automation.Basics.FrameApplication;
using Siemens.Automation.Basics.Opns.ObjectModel;
using Siemens.Automation.Basics.ProjectManager;
using Siemens.Automation.ObjectFrame;
using Siemens.Automation.ObjectFrame.Meta;
using Siemens.Welrator.HwConfiguration.Basics.Acf;
using Siemens.Welrator.HwConfiguration.Basics.Basics;
using Siemens.Welrator.HwConfiguration.Basics.Constants;
using Siemens.Welrator.HwConfiguration.Basics.ObjectAddressing;
using Siemens.Welrator.HwConfiguration.Basics.Services;
using Siemens.Welrator.HwConfiguration.Basics.Services.SmartConfigAccess;
using Siemens.Welrator.HwConfiguration.Basics.Utilities;
using Siemens.Welrator.HwConfiguration.Basics.Utilities.Addresses;
using Siemens.Welrator.HwConfiguration.BusinessLogic.Constants.AttributeValues;
using Siemens.Welrator.HwConfiguration.IntItf;
using Siemens.Welrator.HwConfiguration.IntItf.Interpreter;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common;
using SortOrder = Siemens.Welrator.HwConfiguration.PNFunctions.Common.SortOrder;
using Siemens.Welrator.HwConfiguration.PNFunctions.Common.SdbStrategies.SubslotDataCreator;
using Siemens.Welrator.HwConfiguration.PNFunctions.IOController;

namespace Siemens.Welrator.HwConfiguration.PNFunctions.IODevice.SdbStrategy
{
    internal partial class AcfPnDeviceSdbStrategy : AcfBase, IPnDeviceUploadStrategyScopeExtension, IPnDeviceSdbStrategy, IPnDeviceSdbStrategyBase, IPnDeviceSdbUploadStrategy, IPnDeviceUploadStrategyExtension, ISubslotDataCreatorHelper
    {
        /// <summary>
        /// Prepends a reserved entry to Addresses. It starts from an existing entry chosen by
        /// FindLowestSubslotAddressEntry and is set to subslot 0, no data or status areas (address
        /// 0xffff, length 0), no data set mapping and logical base address 1. It needs at least one
        /// entry in Addresses, which CreateLogicalAddressBlocks checks before calling.
        /// </summary>
        protected void CreateMAPAddressEntry(IConfigObject module, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            var submodules = PnNavigationUtility.GetSubmodulesSorted(module);
            // The module's IoType is used unless it is 0 and the module has exactly one submodule,
            // in which case that submodule's IoType is taken instead.
            var ioType = module.AttributeAccess.GetAnyAttribute("IoType", new AttributeAccessCode(), 0);
            if (submodules.Count == 1 && ioType == 0)
            {
                ioType = submodules[0].AttributeAccess.GetAnyAttribute("IoType", new AttributeAccessCode(), 0);
            }

            var pNAPI = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0);
            // The flag is set only when the caller's precondition holds, the module's API is 0 and
            // IoType is 3. The API fallback to the submodule further down comes later and so never
            // affects this flag.
            var inputAddressIsTheFirstInAddressTable = preConditionForInputAddressIsTheFirstInAddressTable && pNAPI == 0 && ioType == 3;
            // There is no memory area for the input data so you may use any address. In order to get a sorted table later substitute this with the subslot entry address
            AddressTableEntryStruct astsNoChilden = FindLowestSubslotAddressEntry(Addresses, IsAPDUController(), ioType, inputAddressIsTheFirstInAddressTable);

            AddressTableEntryStruct astReserved = new AddressTableEntryStruct();
            // The chosen entry's data is the starting point, so fields not set below, such as the
            // slot number, come from that entry.
            astsNoChilden.CopyData(astReserved.ToByteArray);
            astReserved.SubslotNumber = 0;
            astReserved.VirtualAddress = 0xffff;
            astReserved.VirtualAddressLength = 0;
            astReserved.DSNr = NoDSMapping;
            astReserved.VirtualAddressIOPS = 0xffff;
            astReserved.VirtualAddressIOPSLength = 0;
            astReserved.VirtualAddressIOCS = 0xffff;
            astReserved.VirtualAddressIOCSLength = 0;
            astReserved.ParameterDS = 0;
            astReserved.ConsistencyUnit = 0;
            astReserved.ConsistencyReference = 0;
            astReserved.LogicalBaseAddress = 1;

            // With the input entry first, the alarm OB and process image part are set explicitly
            // to 40 and 0 rather than left from the chosen entry.
            if (inputAddressIsTheFirstInAddressTable)
            {
                astReserved.AlarmOBNr = 40;
                astReserved.TPANr = 0;
            }

            // A module whose own API is 0 and that has a single submodule takes the submodule's
            // API for the reserved entry.
            if (submodules.Count == 1 && pNAPI == 0)
            {
                pNAPI = submodules[0].AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0);
            }

            if (GetBlockVersion(0) == 0x100)
            {
                astReserved.SetAPIV100(pNAPI);
            }

            // Version V2.1 and later of SDB records
            else
            {
                astReserved.SetAPIV102(pNAPI);
            }

            // Index 0 places the reserved entry ahead of all module and submodule entries already
            // in the table.
            Addresses.Insert(0, astReserved);
        }

        /// <summary>
        /// Without APDU sorting, or with the input entry first, the first entry is returned.
        /// Otherwise the entry with the smallest subslot number is returned, and the earliest one
        /// wins ties. One exception applies when IoType has both low bits set, there are exactly
        /// two entries and the first has the higher logical address. Then the second is returned;
        /// for example, logical addresses 100 and 50 give the entry at 50. The list needs at least
        /// one entry.
        /// </summary>
        protected virtual AddressTableEntryStruct FindLowestSubslotAddressEntry(IList<AddressTableEntryStruct> addresses, bool bAPDU, int ioType, bool inputAddressIsTheFirstInAddressTable)
        {
            if (!bAPDU)
            {
                return addresses[0];
            }

            // There is no memory area for the input data so you may use any address. In order to get a sorted table later substitute this with the subslot entry addres
            if (inputAddressIsTheFirstInAddressTable)
            {
                return addresses[0];
            }

            var lowestSubslottAddr = addresses[0];
            foreach (AddressTableEntryStruct addr in addresses)
            {
                if (addr.SubslotNumber < lowestSubslottAddr.SubslotNumber)
                {
                    lowestSubslottAddr = addr;
                }
            }

            if ((ioType & 3) == 3 && addresses.Count == 2 && addresses[0].LogicalAddress > addresses[1].LogicalAddress)
            {
                return addresses[1];
            }

            return lowestSubslottAddr;
        }

        /// <summary>
        /// Creates the entries for one module. Module-level entries are created only when the
        /// module has an input, output or diagnosis address and is not virtual, and one pass
        /// follows for each submodule.
        /// </summary>
        protected virtual void CreateAddressEntries(IConfigObject module, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            bool hasModuleAddresses = SdbUtility.HasModuleInOutOrDiagAddress(module);

            if (hasModuleAddresses && !DeviceItemType.IsVirtual(module))
            {
                CreateModuleSubmoduleAddressEntries(module, null, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }

            var subModules = GetSubmodulesInternal(module);
            foreach (var subModule in subModules)
            {
                CreateModuleSubmoduleAddressEntries(module, subModule, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }

            // When the module yields nothing at all and has no shared submodule, a pass with a
            // null submodule still runs. That pass can only produce the dummy entry, and only for
            // an ASOM-based controller.
            if (subModules.Count == 0 && !hasModuleAddresses && !IsSharedSubmoduleExist(module.ConfigObject.CoreObject))  // there should have a dummy address to be created )
            {
                CreateModuleSubmoduleAddressEntries(module, null, vgaGenerationForIOXSDisabled, preConditionForInputAddressIsTheFirstInAddressTable);
            }
        }

        /// <summary>
        /// Creates the entries for a submodule, or for the module when submodule is null, and
        /// appends them to Addresses. Only this call's consistency records count towards
        /// ConsistencyReference, because the list is cleared on entry.
        /// </summary>
        public virtual void CreateModuleSubmoduleAddressEntries(IConfigObject module, IConfigBase submodule, bool vgaGenerationForIOXSDisabled, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            m_ConsistencyRecords.Clear();

            var attrAccess = new AttributeAccessCode();

            // The sort order changes only the pairing of two objects below. The objects themselves
            // are always fetched in APDU order.
            SortOrder sort = IsAPDUController() ? SortOrder.APDU : SortOrder.DiagnosisPriority;

            var isStandardparametrization = interfaceSubmodule.AttributeAccess.GetAnyAttribute<uint>("PnPdevParametrizationDecentral", attrAccess.GetNew(), 0) != 0;
            
            attrAccess.Reset();
            var pNAPI = module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", new AttributeAccessCode(), 0);
            attrAccess.Reset();
            
            // Without a submodule the IoType is the default value, so
            // inputAddressIsTheFirstInAddressTable is always false for module-level entries.
            var ioType = submodule == null ? default(IoType) : (IoType)submodule.AttributeAccess.GetAnyAttribute("IoType", attrAccess, 0);
            
            var inputAddressIsTheFirstInAddressTable = preConditionForInputAddressIsTheFirstInAddressTable && pNAPI == 0 && ioType == (IoType.Input | IoType.Output);
            
            var objectsToParse = SdbUtility.GetAddressObjectsSorted(submodule ?? module, SortOrder.APDU, isStandardparametrization);
            var stackedEntry = (AddressTableEntryStruct)null;
            // While count is still 1, AddressFlags is set to 1. A block held back in the
            // two-object path does not advance count, so both entries of that pair get flag 1, and
            // later entries get 0.
            var count = 1;
            
            foreach (var addressObj in objectsToParse)
            {
                AddressTableEntryStruct addressBlock = CreateAddressEntry(submodule ?? module, addressObj, vgaGenerationForIOXSDisabled, inputAddressIsTheFirstInAddressTable, true);

                // Unsupported IO types and null inputs come back as null and produce no entry.
                if (addressBlock is null) continue;

                addressBlock.AddressFlags = (uint)(count <= 1 ? 1 : 0);
                addressBlock.SlotNumber = GetSlotNumberForAddressEntries(module);
                addressBlock.SubslotNumber = submodule != null ? submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", attrAccess.GetNew(), 1) :1;
                GetPnAPIForAddressBlock(submodule ?? module, addressBlock);

                // With exactly two objects under APDU sorting, the first block is held back and
                // both are appended when the second arrives. The second goes first only when it is
                // an input; otherwise the original order is kept.
                if (objectsToParse.Count == 2 && sort == SortOrder.APDU)
                {
                    // we want to reverse the outputs and the inputs because the table should be sorted diagnostic alarm first,
                    // but module entries are created earlier than the submodule entries, so we need to invert the logical sorted addresses
                    if (addressObj.GetIoType() == IoType.Output && inputAddressIsTheFirstInAddressTable)
                        addressBlock.LogicalBaseAddress = 0;

                    // The first block of the pair is held here until its partner is built.
                    if (stackedEntry is null)
                    {
                        stackedEntry = addressBlock;
                        continue;
                        
                    }

                    // Without the input-first rule the second block of the pair loses its logical
                    // base address flag, and the first block keeps it. With the rule, the output
                    // block loses it.
                    if (!inputAddressIsTheFirstInAddressTable)
                        addressBlock.LogicalBaseAddress = 0;

                    if (addressObj.GetIoType() == IoType.Input)
                    {
                        Addresses.Add(addressBlock);
                        count++;
                        Addresses.Add(stackedEntry);
                    }
                    else // Output
                    {
                        Addresses.Add(stackedEntry);
                        count++;
                        Addresses.Add(addressBlock);
                    }
                    count++;

                    stackedEntry = null;
                }
                else
                {
                    Addresses.Add(addressBlock);
                    count++;
                }
            }

            // If one block of the pair returned null, the held-back block has not been appended
            // yet and is added at the end.
            if (stackedEntry is not null)
            {
                Addresses.Add(stackedEntry);
            }

            // if there is no IO address (but entries in the address space), a dummy one is inserted (marked with 32767)
            if (objectsToParse.Count == 0 && IsControllerAsomBased)
            {
                // The null address object makes the dummy entry reserve one IOPS byte and one IOCS
                // byte unless status generation is disabled. Its slot comes from PositionNumber
                // rather than GetSlotNumberForAddressEntries.
                var createDummyAddressEntry = CreateDummyAddressEntry(submodule ?? module, null, vgaGenerationForIOXSDisabled);
                createDummyAddressEntry.SlotNumber = module.AttributeAccess.GetAnyAttribute<int>("PositionNumber", attrAccess.GetNew(), 0);
                createDummyAddressEntry.SubslotNumber = submodule != null ? submodule.AttributeAccess.GetAnyAttribute<int>("PnSubslotNumber", attrAccess.GetNew(), 1) : 1;
                GetPnAPIForAddressBlock(submodule ?? module, createDummyAddressEntry);
                Addresses.Add(createDummyAddressEntry);
            }
        }

        /// <summary>
        /// Override point for the slot number of regular entries; by default it uses GetSlotNumber.
        /// </summary>
        protected virtual int GetSlotNumberForAddressEntries(IConfigObject module)
        {
            return GetSlotNumber(module);
        }

        /// <summary>
        /// Reads PnAPI from the given object, defaulting to 0, and stores it with the setter that
        /// matches the block version.
        /// </summary>
        protected void GetPnAPIForAddressBlock(IConfigBase module, AddressTableEntryStruct addressBlock)
        {
            var attrAccess = new AttributeAccessCode();

            if (GetBlockVersion(0) == 0x100)
            {
                addressBlock.SetAPIV100(module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", attrAccess.GetNew(), 0));
                return;
            }

            // Version V2.1 and later of SDB records
            addressBlock.SetAPIV102(module.AttributeAccess.GetAnyAttribute<uint>("PnAPI", attrAccess.GetNew(), 0));
        }

        /// <summary>
        /// Builds a placeholder entry with logical address 0x7fff and no data area. When status
        /// generation is enabled, it reserves status bytes at the current input and output offsets
        /// and advances them. For example, an input offset of 10 gives IOPS at 10 with length 1 and
        /// moves the offset to 11. A nonzero parameter length takes the next parameter offset.
        /// </summary>
        protected AddressTableEntryStruct CreateDummyAddressEntry(IConfigBase submodule, IPropertyContainer addressObj, bool vgaGenerationForIOXSDisabled)
        {
            var addressBlock = new AddressTableEntryStruct();
            addressBlock.LogicalAddress = 0x7fff;
            addressBlock.DSNr = NoDSMapping;
            addressBlock.VirtualAddress = 0xffff;
            addressBlock.VirtualAddressLength = 0;
            var b = false;
            if (addressObj is not null)
            {
                var ioType = addressObj.GetIoType();
                // The status lengths drop to 0 only for an object with neither input nor output
                // bit set on an interface that needs no IOXS. A null object always keeps length 1.
                b = (ioType & IoType.Input) != IoType.Input && (ioType & IoType.Output) != IoType.Output && !Utility.GetIOXSRequired(interfaceSubmodule);
            }
            var iopsLength = !b ? 1 : 0;
            var iocsLength = !b ? 1 : 0;
            addressBlock.VirtualAddressIOPS = vgaGenerationForIOXSDisabled ? 0xffff : offsetVGAInput;
            addressBlock.VirtualAddressIOPSLength = vgaGenerationForIOXSDisabled ? 0 : iopsLength;
            offsetVGAInput = offsetVGAInput + (vgaGenerationForIOXSDisabled ? 0 : iopsLength);
            addressBlock.VirtualAddressIOCS = vgaGenerationForIOXSDisabled ? 0xffff : offsetVGAOutput;
            addressBlock.VirtualAddressIOCSLength = vgaGenerationForIOXSDisabled ? 0 : iocsLength;
            offsetVGAOutput = offsetVGAOutput + (vgaGenerationForIOXSDisabled ? 0 : iocsLength);
            // Data goes to the input CR and the alternative reference to the output CR.
            addressBlock.IODataReference = (int)CrReference.Input; // cr input
            
            if (GetBlockVersion(0) == 0x100)
            {
                addressBlock.SetIOCSReferenceV100((int)CrReference.Output); // cr output
            }
            else
            {
                addressBlock.SetIOCSReferenceV102((int)CrReference.Output); // cr output
            }
            addressBlock.AlarmOBNr = 40;
            addressBlock.TPANr = 0;

            if (addressBlock.VirtualAddressLength > 0)
            {
                addressBlock.DSNr = CalculateDSNumber(addressBlock.VirtualAddressLength, IoType.Input);
            }
            addressBlock.LogicalBaseAddress = 1;

            // ParameterDS receives the current offsetDSNr, which then moves on by the parameter
            // length, so later entries get higher offsets.
            var paramLength = ParamDataLength(submodule);
            if (paramLength > 0)
            {
                addressBlock.ParameterDS = offsetDSNr;
                offsetDSNr += paramLength;
            }
            return addressBlock;
        }


        /// <summary>
        /// Builds one entry from an address object and returns null for null inputs or IO types
        /// other than Output, Input and Diagnosis. The data area starts at the running input or
        /// output offset, which then moves on by the data length after the setter has reserved the
        /// status bytes. Take an output at offset 20 with length 4 and lengthIOPS 1: the data sits
        /// at 20 to 23, IOPS at 24, and the output offset ends at 25.
        /// </summary>
        protected virtual AddressTableEntryStruct CreateAddressEntry(IConfigBase submodule, IPropertyContainer addressObj, bool vgaGenerationForIOXSDisabled, bool inputAddressIsTheFirstInAddressTable, bool addOffset)
        {
             if (submodule is null || addressObj is null)
            {
                return null;
            }

            AddressTableEntryStruct addressBlock = new AddressTableEntryStruct();
            addressBlock.LogicalAddress = addressObj.GetStartAddress();
            addressBlock.DSNr = NoDSMapping;

            var ioType = addressObj.GetIoType();
            bool isSyncIoObject = (ioType & IoType.Input) != IoType.Input && (ioType & IoType.Output) != IoType.Output && !Utility.GetIOXSRequired(interfaceSubmodule);
            var iopslength = !isSyncIoObject ? 1 : 0;
            var iocslength = !isSyncIoObject ? 1 : 0;

            // Inputs and diagnosis entries use the input-area setter, and only the output case
            // replaces it.
            var currentAddressSetter = new AddressSetter(FindAndSetVirtualAddressIOPS);

            switch (ioType)
            {
                case IoType.Output:
                    addressBlock.IOIdentifier = 1;
                    var outputLength = addressObj.GetLengthInByte(0);
                    currentAddressSetter = new AddressSetter(FindAndSetVirtualAddressIOCS);
                    SetAddressBlockParameters(ref addressBlock, currentAddressSetter, offsetVGAOutput, outputLength, vgaGenerationForIOXSDisabled, CrReference.Output);
                    offsetVGAOutput = offsetVGAOutput + outputLength;
                    break;
                case IoType.Input:
                    addressBlock.IOIdentifier = 0;
                    var inputLength = addressObj.GetLengthInByte(0);
                    SetAddressBlockParameters(ref addressBlock, currentAddressSetter, offsetVGAInput, inputLength, vgaGenerationForIOXSDisabled, CrReference.Input);
                    // A zero-length input has no data address, but it still gets its status bytes
                    // reserved by the setter.
                    if (inputLength == 0)
                        addressBlock.VirtualAddress = 0xffff;
                    offsetVGAInput = offsetVGAInput + inputLength;
                    break;
                case IoType.Diagnosis:
                    // A diagnosis entry has no data area: its address is 0xffff with length 0. Its
                    // IOPS still sits at the current input offset when status generation is
                    // enabled.
                    SetAddressBlockParameters(ref addressBlock, currentAddressSetter, 0xffff, 0, vgaGenerationForIOXSDisabled, CrReference.Input);
                    break;
                default:
                    // not supported io types in the address table will be skipped, e.g. iocs
                    return null; 
            }

            // An alarm OB of 40 and a process image part of 0 apply when the address object gives
            // none.
            addressBlock.AlarmOBNr = (int)addressObj.GetAlarmObNumber(40);
            addressBlock.TPANr = addressObj.GetProcessImagePartNumber(0);

            // Only entries with data get a data set number; all others keep NoDSMapping.
            if (addressBlock.VirtualAddressLength > 0)
            {
                addressBlock.DSNr = CalculateDSNumber(addressBlock.VirtualAddressLength, ioType);
            }

            // The parameter length shall be exported only for the locical base addredd in an address table
            var objectcoreObjPC = GetAddressCoreObjectPC(submodule, addressObj, ioType, inputAddressIsTheFirstInAddressTable);
            // Only the object chosen as the logical base address is marked. Parameter data is
            // counted only on that entry, and only when addOffset is set or the project
            // compatibility major version is below 13.
            if (addressObj.CompareTo(objectcoreObjPC))
            {
                addressBlock.LogicalBaseAddress = 1;
                if (addOffset || submodule.ConfigObject.HwcnBasicsFacade.ReleaseManagementService.ProjectCompatibilityVersion.Major < 13)
                {
                    var paramLength = ParamDataLength(submodule);
                    if (paramLength > 0)
                    {
                        addressBlock.ParameterDS = offsetDSNr;
                        offsetDSNr += paramLength;
                    }
                }
            }

            // Entries of one byte or less get no consistency unit or consistency reference here.
            if (addressBlock.VirtualAddressLength > 1)
            {
                var consistencyTableNeeded = false;
                addressBlock.ConsistencyUnit = GetConsistencyUnit(submodule, ioType, out consistencyTableNeeded);
                CreateEntryFinalize(ref addressBlock, consistencyTableNeeded);
            }
            return addressBlock;
        }

        /// <summary>
        /// Override point that picks which address object counts as the logical base address; by
        /// default it uses GetBaseAddressPC with the interface submodule.
        /// </summary>
        protected virtual IPropertyContainer GetAddressCoreObjectPC(IConfigBase submodule, IPropertyContainer addressObj, IoType io, bool inputAddressIsTheFirstInAddressTable)
        {
            return GetBaseAddressPC(submodule, interfaceSubmodule, io, inputAddressIsTheFirstInAddressTable);
        }

        /// <summary>
        /// Sets the DSNr = 0xff if needed and sets the ConsistencyReference
        /// </summary>
        private void CreateEntryFinalize(ref AddressTableEntryStruct addressBlock, bool consistencyTableNeeded)
        {
            if (addressBlock.ConsistencyUnit > 0)
            {
                addressBlock.DSNr = NoDSMapping;
            }

            // The reference is the byte offset of the newest consistency record, which is the
            // 8-byte header plus the lengths of all earlier records. For example, earlier records
            // of 20 and 32 bytes give 60. When a table was needed, GetConsistencyUnit has just
            // appended that newest record.
            if (consistencyTableNeeded && m_ConsistencyRecords.Count > 0)
            {
                // RTB header (8 bytes) + length of previous consistency blocks
                var consistencyReference = 8;
                if (m_ConsistencyRecords.Count > 1)
                {
                    for (int i = 0; i < (m_ConsistencyRecords.Count - 1); i++)
                    {
                        consistencyReference += m_ConsistencyRecords[i].BlockLength;
                    }
                }

                addressBlock.ConsistencyReference = consistencyReference;
            }
        }

        /// <summary>
        /// Stores the data area and resets both status addresses to 0xffff. The status setter runs
        /// only when status generation is enabled, so otherwise the status bytes stay unassigned.
        /// </summary>
        private void SetAddressBlockParameters(ref AddressTableEntryStruct addressBlock, AddressSetter currentAddressSetter, int virtualAddress, int length, bool vgaGenerationForIOXSDisabled, CrReference dataReference)
        {
            addressBlock.VirtualAddress = virtualAddress;
            addressBlock.VirtualAddressLength = length;
            addressBlock.VirtualAddressIOPS = 0xffff;
            addressBlock.VirtualAddressIOCS = 0xffff;
            if (!vgaGenerationForIOXSDisabled)
            {
                currentAddressSetter(ref addressBlock, length);
            }
            addressBlock.IODataReference = (int)dataReference;
            // The alternative cr is the opposite one, e.g. ref: input, alt-ref: output
            dataReference = dataReference == CrReference.Input ? CrReference.Output : CrReference.Input;
            if (GetBlockVersion(0) == 0x100)
            {
                addressBlock.SetIOCSReferenceV100((int)dataReference); // cr alternative
            }
            else
            {
                addressBlock.SetIOCSReferenceV102((int)dataReference); // cr alternative
            }
        }

        /// <summary>
        /// Sets the IOPS and IOCS of an input (or diagnosis) entry: its IOPS follows its data in the input area, its IOCS
        /// takes the next byte of the output area; both running offsets move on by the status bytes.
        /// </summary>
        private void FindAndSetVirtualAddressIOPS(ref AddressTableEntryStruct addressBlock, int length)
        {
            addressBlock.VirtualAddressIOPS = offsetVGAInput + length;
            addressBlock.VirtualAddressIOPSLength = lengthIOPS;
            offsetVGAInput += lengthIOPS;

            addressBlock.VirtualAddressIOCS = offsetVGAOutput;
            addressBlock.VirtualAddressIOCSLength = lengthIOCS;
            offsetVGAOutput += lengthIOCS;
        }

        /// <summary>
        /// Sets the IOPS and IOCS of an output entry: its IOPS follows its data in the output area, its IOCS takes the
        /// next byte of the input area; both running offsets move on by the status bytes.
        /// </summary>
        private void FindAndSetVirtualAddressIOCS(ref AddressTableEntryStruct addressBlock, int length)
        {
            addressBlock.VirtualAddressIOPS = offsetVGAOutput + length;
            addressBlock.VirtualAddressIOPSLength = lengthIOPS;
            offsetVGAOutput += lengthIOPS;

            addressBlock.VirtualAddressIOCS = offsetVGAInput;
            addressBlock.VirtualAddressIOCSLength = lengthIOCS;
            offsetVGAInput += lengthIOCS;
        }

        /// <summary>
        /// Returns false and adds nothing when Addresses is empty. Otherwise it prepends the
        /// reserved entry and reports true. The module has to be an IConfigObject, or the cast
        /// throws.
        /// </summary>
        protected virtual bool CreateLogicalAddressBlocks(object module, bool preConditionForInputAddressIsTheFirstInAddressTable)
        {
            if (this.Addresses.Count == 0)
            {
                return false;
            }

            var configObject = (IConfigObject)module;
            // Every IO controller/drive controller must have the MPA Address Block
            CreateMAPAddressEntry(configObject, preConditionForInputAddressIsTheFirstInAddressTable);
            var objectId = configObject.ConfigObject.CoreObject.Id;

            // The proxy entry is added only for the module whose core object Id equals that of the
            // first element of Modules.
            if (objectId.Equals(Modules.FirstOrDefault()?.Id))
            {
                // exports the ref. to Station Proxy & Rack Proxy
                CreateStationProxyAddressEntry(configObject);
            }

            return true;
        }

        /// <summary>
        /// Lengths of 1, 2 or 4 bytes never use a data set. Any other length larger than the
        /// smaller of the interface and CPU consistency limits takes the next input or output data
        /// set number, and the counter moves on. Any other IO type at that point gets 0. A length
        /// within the limits returns ExtendedConsistency. For example, limits of 64 and 254 with an
        /// input length of 100 return the current InputDSNr.
        /// </summary>
        public int CalculateDSNumber(int addressLength, IoType ioType)
        {
            if (addressLength == 1 || addressLength == 2 || addressLength == 4)
            {
                // consistency length is needed, do not use dataset
                return NoDSMapping;
            }

            var maxConsistencyRange = 0;
            var controllerCoreAttrAccess = new AttributeAccessCode();
            maxConsistencyRange = controllerInterfaceSubmodule.AttributeAccess.GetAnyAttribute<int>("PnIoMaxConsistencyDataRange", controllerCoreAttrAccess, NoDSMapping);
            var ctrlCpu = NavigationUtilities.GetCpu(controllerInterfaceSubmodule);
            var maxExtended = 0;
            // Without a CPU, and for any attribute that is missing, the limit falls back to
            // NoDSMapping.
            if (ctrlCpu is null)
            {
                maxExtended = NoDSMapping;
            }
            else
            {
                maxExtended = ctrlCpu.AttributeAccess.GetAnyAttribute<int>("MaxConsistencyDataRange", controllerCoreAttrAccess.GetNew(), NoDSMapping);
            }

            if (addressLength > Math.Min(maxExtended, maxConsistencyRange))
            {
                int offsetDsNumber = 0;
                if (ioType == IoType.Input)
                {
                    offsetDsNumber = InputDSNr++;
                }
                else if (ioType == IoType.Output)
                {
                    offsetDsNumber = OutputDSNr++;
                }
                return offsetDsNumber;
            }

            return ExtendedConsistency;
        }

        /// <summary>
        /// Returns the consistency class without the table flag. It can still append a consistency
        /// record to m_ConsistencyRecords when the item types are mixed.
        /// </summary>
        public int GetConsistencyUnit(IConfigBase submodule, IoType ioType)
        {
            return this.GetConsistencyUnit(submodule, ioType, out bool _);
        }

        /// <summary>
        /// Returns the consistency class of the address
        /// </summary>
        private int GetConsistencyUnit(IConfigBase submodule, IoType ioType, out bool consistencyTableNeeded)
        {
            consistencyTableNeeded = false;

            var isVirtual = VirtualObjectsUtility.IsVirtualSubmodule(submodule.ConfigObject);

            // A virtual submodule whose own consistency attribute reads successfully and names a
            // defined DataItemTypes value returns that value directly, and no table is built.
            if (isVirtual)
            {
                var attrAccessVirtual = new AttributeAccessCode();
                var consistencyClass = submodule.AttributeAccess.GetAnyAttribute<int>("PnVirtualSubmoduleConsistencyUnit", attrAccessVirtual, -1);
                if (attrAccessVirtual.IsOkay &&
                    Enum.IsDefined(typeof(DataItemTypes), consistencyClass))
                {
                    return consistencyClass;
                }
            }

            var dataItemType = DataItemTypes.Overall;
            var attrAccess = new AttributeAccessCode();
            // Every IO type other than Input reads the output item type list.
            var dataItemTypes = ioType == IoType.Input ? "PnSubmoduleInputDataItemTypes" : "PnSubmoduleOutputDataItemTypes";
            var itemTypesString = submodule.AttributeAccess.GetAnyAttribute<string>(dataItemTypes, attrAccess, string.Empty);

            if (attrAccess.IsOkay)
            {
                // The list is separated by ';'. Empty items before the first value are skipped,
                // and any later item that differs from the first value, including an empty one,
                // makes a table necessary. "2;2;2" gives DIT8 without a table. "5;2" needs a table
                // even though both map to DIT8, and the class then stays Overall.
                var strValues = itemTypesString.Split(';');
                var initialItemTypeString = string.Empty;
                foreach (var dataItemTypeString in strValues)
                {
                    if (string.IsNullOrEmpty(initialItemTypeString))
                    {
                        initialItemTypeString = dataItemTypeString;
                    }
                    else if (initialItemTypeString != dataItemTypeString)
                    {
                        // there is a differnt value, so we have to use a consistency table
                        consistencyTableNeeded = true;
                    }
                }
                if (!consistencyTableNeeded)
                {
                    dataItemType = getDataItemTypeMapped(initialItemTypeString);
                }
            }

            // On a system HMI interface, a virtual submodule without a readable
            // Failsafe_SafetyMode attribute is forced to DIT8.
            if (isVirtual && Subtype.IsSystemHMI(this.interfaceSubmodule))
            {
                var attrAcc = new AttributeAccessCode();
                submodule.AttributeAccess.GetAnyAttribute<uint>("Failsafe_SafetyMode", attrAcc, 0);
                if (!attrAcc.IsOkay)
                    dataItemType = DataItemTypes.DIT8;
            }

            if (consistencyTableNeeded)
            {
                var consBlockStruct = new ConsistencyTableBlockStruct();
                var itemTypes = itemTypesString.Split(';');
                // Each list item adds one 12-byte block with its consistency code and size; an
                // unknown or empty item maps to Overall and so gets 0 for both.
                foreach (var itemType in itemTypes)
                {
                    DataItemTypes itemTypeMapped = getDataItemTypeMapped(itemType);
                    ConsistencyTableDSStruct consDSStruct = new ConsistencyTableDSStruct();
                    consDSStruct.BlockLength = 12; // fest
                    consDSStruct.Consistency = getConsistencyUnitMapped(itemTypeMapped);
                    consDSStruct.DataLength = getConsistencySize(itemTypeMapped);
                    consDSStruct.DataOffset = 0;
                    consBlockStruct.AddParamBlock(consDSStruct);
                    ++(consBlockStruct.ParamBlockCount);
                }

                m_ConsistencyRecords.Add(consBlockStruct);
            }

            // The returned number is the enum position: Overall 0, DIT8 1, DIT16 2, DIT32 3, DIT64
            // 4.
            return (int)dataItemType;
        }

        /// <summary>
        /// Size in bytes of one data item of the given type; Overall and any unknown type give 0.
        /// </summary>
        private static int getConsistencySize(DataItemTypes itemType)
        {
            switch (itemType)
            {
                case DataItemTypes.DIT8:
                    return 1;
                case DataItemTypes.DIT16:
                    return 2;
                case DataItemTypes.DIT32:
                    return 4;
                case DataItemTypes.DIT64:
                    return 8;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Consistency code written into a consistency table block; it equals the type's enum
        /// position.
        /// </summary>
        private static int getConsistencyUnitMapped(DataItemTypes itemType)
        {
            switch (itemType)
            {
                case DataItemTypes.DIT8:
                    return 1;
                case DataItemTypes.DIT16:
                    return 2;
                case DataItemTypes.DIT32:
                    return 3;
                case DataItemTypes.DIT64:
                    return 4;
                default:
                    return 0;
            }
        }

        /// <summary>
        /// Each pair of item type strings maps to one width, and any other string maps to Overall.
        /// </summary>
        private static DataItemTypes getDataItemTypeMapped(string dataItemTypeString)
        {
            DataItemTypes dataItemType = DataItemTypes.Overall;
            switch (dataItemTypeString)
            {
                case "2":
                case "5":
                    dataItemType = DataItemTypes.DIT8;
                    break;

                case "3":
                case "6":
                    dataItemType = DataItemTypes.DIT16;
                    break;

                case "4":
                case "7":
                    dataItemType = DataItemTypes.DIT32;
                    break;

                case "55":
                case "56":
                    dataItemType = DataItemTypes.DIT64;
                    break;

                default:
                    break;
            }
            return dataItemType;
        }

        /// <summary>
        /// A null object, or one whose IoType differs from Input, is not an input address.
        /// </summary>
        internal static bool IsInputAddress(IConfigObject cfgBase)
        {
            if (cfgBase is not null &&
                cfgBase.AttributeAccess.GetAnyAttribute<int>("IoType", new AttributeAccessCode(), 0) == (int)IoType.Input)
            {
                return true;
            }
            return false;
        }

        /// <summary>
        ///   <para>Data Item Type in ConsistencyTableDS</para>
        /// </summary>
        private enum DataItemTypes
        {
            /// <summary>
            ///   <para>Consistency is overall data item</para>
            /// </summary>
            Overall,
            /// <summary>
            ///   <para>Bytewise Consistency</para>
            /// </summary>
            DIT8,
            /// <summary>
            ///   <para>2 byte Consistency</para>
            /// </summary>
            DIT16,
            /// <summary>
            ///   <para>4 byte Consistency</para>
            /// </summary>
            DIT32,
            /// <summary>
            ///   <para>8 byte Consistency</para>
            /// </summary>
            DIT64
        }

        /// <summary>
        /// Reference numbers written to IODataReference and to the alternative CR reference; Output
        /// is implicitly 2.
        /// </summary>
        internal enum CrReference : int
        {
            Input = 1,
            Output
        }
    }
}

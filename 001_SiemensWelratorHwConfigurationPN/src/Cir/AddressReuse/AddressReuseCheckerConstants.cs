namespace Siemens.Welrator.HwConfiguration.PNFunctions.Cir.AddressReuse
{
    /// <summary>
    /// Byte offsets and lengths for reading Profinet and Profibus system data blocks, plus
    /// attribute names. The Pn offsets marked "relative" count from the start of their own
    /// sub-block, not from the start of the block. The Pb address entries start at byte 88
    /// (PbIndexOfFirstBlock), which equals MinimumSdbLength, and each entry is 14 bytes long. For
    /// example, entry n starts at 88 + 14 * n, so the third entry, n = 2, starts at byte 116. The
    /// count at byte 86 gives how many entries follow. Several Pn positions share the value 6 but
    /// refer to different sub-blocks; changing one does not affect the others.
    /// PnSubSlotBlockAddressInfoLenght adds 12 bytes per address item to the 24-byte base of a
    /// subslot block. Ident numbers 0xA640 and 0xB640 mark central and decentral reserve modules,
    /// and 32767 marks a reserved address. The attribute-name strings must match the model's
    /// attribute names exactly, since lookups fall back to their given defaults when a name does
    /// not match.
    /// </summary>
    internal class AddressReuseCheckerConstants
    {
        // Length of ushort in bytes.
        public const int UShortLength = 2;

        // Minimum length of Sdb in bytes.
        public const int MinimumSdbLength = 88;

        // Start of index block in Profibus block header in bytes.
        public const int PnStartOfIndexBlock = 110;

        // Index of the station number/IP address.
        public const int PnStationNumberIndex = 114;

        // Index of the Io system number.
        public const int PnIoSystemNumberIndex = 116;

        // Index of the ArData Pointer.
        public const int PnArDataPointerindex = 122;

        // Profinet Constants
        // Length of the AR-Table Header.
        public const int PnLengthOfArTableHeader = 8;

        // Relative position of ConfigDataPtr.
        public const int PnConfigDataPtrPosition = 6;

        // Relative position of address-table ptr.
        public const int PnAddressTablePtrPosition = 16;

        // Index of the Api block number.
        public const int PnApiBlockNumberPosition = 6;

        // Length of the ApiBlock Header length in bytes.
        public const int PnApiBlockHeaderLength = 8;

        // Index of the slot count in an API block.
        public const int PnApiBlockSlotCountPosition = 6;

        // Index of the address block count in an API block.
        public const int PnAddressBlockCountPosition = 6;

        // Index of the slot number in a slot block.
        public const int PnSlotNumberIndex = 4;

        // Index of the module ident number in the slot block.
        public const int PnModuleIdentNumberIndex = 8;

        // Index of the subblock count in the slot block.
        public const int PnSubBlockCountIndex = 18;

        // Minimum length of the slotBlock in bytes.
        public const int PnSlotBlockBaseLength = 20;

        // Minimum lengt of the subslotBlock in byte
        public const int PnSubSlotBlockBaseLength = 24;

        // Length of the address info in bytes.
        public const int PnSubSlotBlockAddressInfoLenght = 12;

        // Index of the module ident number in a subslot block.
        public const int PnSubModuleIdentNumberIndex = 4;

        // Index of the subslot type in a subslot block.
        public const int PnSubModuleTypeIndex = 9;

        // Index of the data type of Data item1 in a subslot block.
        public const int PnSubModuleFirstDataTypeIndex = 13;

        // Index of the data length of Data item1 in a subslot block.
        public const int PnSubModuleFirstDataLengthIndex = 14;

        // Index of the data type of Data item2 in a subslot block.
        public const int PnSubModuleSecondDataTypeIndex = 25;

        // Index of the data length of Data item2 in a subslot block.
        public const int PnSubModuleSecondDataLengthIndex = 26;

        // Data type IO inside next vs type.
        public const int PnDataTypeIO = 3;

        // Relative position of address value in an address information block.
        public const int PnAddressPositionInAddressBlock = 2;

        // Relative position of modulenumber in an address information block.
        public const int PnSlotPositionInAddressBlock = 4;

        // Relative position of submodulenumber in an address information block.
        public const int PnSubSlotPositionInAddressBlock = 6;

        // Relative position of APIblocknumber in an address information block.
        public const int PnApiPositionInAddressBlock = 40;

        // Profibus Constants
        // Index of the Io system number.
        public const int PbIoSystemNumberIndex = 78;

        // Index of the rack number.
        public const int PbRackNumberIndex = 80;

        // Index of the number of entries in an sdb block.
        public const int PbNumberOfEntriesIndex = 86;

        // Index of the first address information block.
        public const int PbIndexOfFirstBlock = 88;

        // Index of the station number in an address information block.
        public const int PbStationNumberIndex = 3;

        // Index of the block length in an address information block.
        public const int PbBlockLengthIndex = 6;

        // Index of the ident number in an address information block.
        public const int PbModuleIdentNumberIndex = 8;

        // Index of the slot number in an address information block.
        public const int PbSlotNumberIndex = 12;

        // Length of an address information block.
        public const int PbAddressEntryLength = 14;

        // Constant for reserving an Id.
        public const uint PbReserveAddressInSdb = 32767;

        // IdentNumber of a central reserved module.
        public const uint PbCentralReserveModuleIdentNumber = 0xA640;

        // IdentNumber of a decentral reserved module.
        public const uint PbDecentralReserveModuleIdentNumber = 0xB640;

        // Name of the attribute for PositionNumber.
        public const string AttribNamePositionNumber = "PositionNumber";

        // Name of the attribute for S7CpuType.
        public const string AttribNameS7TypeCode = "S7TypeCode";

        // Name of the attribute for PBAddress.
        public const string AttribNameNodePBMpiAddress = "NodePBMpiAddress";
    }
}

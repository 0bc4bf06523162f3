namespace Siemens.Welrator.Lang.Tags.DOLExternal.Tag
{
    using System;

    /// <summary>
    /// Bit flags, stored as uint.
    /// </summary>
    [Flags]
    public enum TagStates : uint
    {
        /// <summary>
        /// Zero means no failure bits are set. Test with HasFlag or masking, not with equality.
        /// </summary>
        Valid = 0, // Just to make writing easier
        NameInvalid = 1 << 0,
        TypeInvalid = 1 << 1,
        AddressInvalid = 1 << 2,
        AddressOverlap = 1 << 3,
        AddressDuplicate = 1 << 4,
        TypeAddressMismatch = 1 << 5,
        UnitAccessImpossible = 1 << 6,
        UnitsUnrelated = 1 << 7,
        TypeUnpublished = 1 << 8,
        TypeUnpublishedInstancePublished = 1 << 9,
        TypeNotSupportedOnTarget = 1 << 10,
        UdtOffsetsAreInvalid = 1 << 11,
        AddressOutOfRange = 1 << 12,
        TypeSizeInvalid = 1 << 13,
        /// <summary>
        /// All holds every defined bit, 0x3FFF for bits 0 to 13. A new state has to be added here,
        /// or the default GetStates call will skip it.
        /// </summary>
        All = NameInvalid | TypeInvalid | AddressInvalid | AddressOverlap | 
            AddressDuplicate | TypeAddressMismatch | UnitAccessImpossible |
            UnitsUnrelated | TypeUnpublished | TypeUnpublishedInstancePublished | TypeSizeInvalid | 
            TypeNotSupportedOnTarget | UdtOffsetsAreInvalid | AddressOutOfRange,
        // Members the PLC languages name that this copy lacked (values follow the last one). Those the ident manager
        // queries and tests as flags have bits of their own above All; Duplicate is the address duplicate, and None and
        // Undefined, which it compares a queried mask with, are Valid.
        AddressStoredInFileSystem = 0x4000,
        BitInByteAddressOutOfRange = 1u << 15,
        BitInWordAddressInvalidForByte = 1u << 16,
        ByteAddressOutOfRange = 1u << 17,
        DataBlockNotFound = 1u << 18,
        DataType_NOT_LABEL_TYPE = 1u << 19,
        DoubleWordAddressInvalidForWord = 1u << 25,
        Duplicate = AddressDuplicate,
        LABELTYPE_IS_UDT = 1u << 20,
        LDF_EXISTS = 1u << 21,
        None = Valid,
        SharedDBByteAddressOutOfRange = 1u << 22,
        Undefined = Valid,
        UnknownTagType = 1u << 23,
        WordAddressInvalidForWord = 1u << 24,
    }
}

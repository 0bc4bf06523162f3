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
        // Members the PLC languages name that this copy lacked (values follow the last one).
        AddressStoredInFileSystem,
        BitInByteAddressOutOfRange,
        BitInWordAddressInvalidForByte,
        ByteAddressOutOfRange,
        DataBlockNotFound,
        DataType_NOT_LABEL_TYPE,
        DoubleWordAddressInvalidForWord,
        Duplicate,
        LABELTYPE_IS_UDT,
        LDF_EXISTS,
        None,
        SharedDBByteAddressOutOfRange,
        Undefined,
        UnknownTagType,
        WordAddressInvalidForWord,
    }
}

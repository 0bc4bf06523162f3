namespace Siemens.Welrator.PlcLanguages.BlockLogic.Compiler.Instructions
{
    /// <summary>
    /// Numeric values are runtime status codes; TypeMismatchForCopy shares 32948 with
    /// ErrorCodes.TypeMismatch.
    /// </summary>
    internal enum ErrorCode
    {
        Default = 0,
        DbDoesNotExist = 32817,
        DbSignatureMismatch = 32804,
        TypeMismatchForCopy = 32948,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        NoError = 32949,
    };

    /// <summary>
    /// Several values are also reused in ErrorCodesSerializeDeserialize, so changing one here does
    /// not change the other.
    /// </summary>
    internal enum ErrorCodes
    {
        Ok = 0,
        VariantNull = 33104,
        WrongTypeCode = 33108,
        DBNumber0 = 33072,
        DBDoesNotExist = 33073,
        DBTooShort = 33074,
        DBReadOnly = 33076,
        VariantNotSufficient = 33107,
        TypeMismatch = 32948,
        IndexOutOfRange = 33666,
        IndexPlusSizeOutOfRange = 33667,
        UnknownTypeCode = 33109
    };

    /// <summary>
    /// Serialize and deserialize report index-plus-size overflow with different codes; 33107 equals
    /// ErrorCodes.VariantNotSufficient.
    /// </summary>
    internal enum ErrorCodesSerializeDeserialize
    {
        Ok = 0,
        WrongTypeCode = 33108,
        TypeMismatch = 33364,
        IndexOutOfRange = 33666,
        IndexPlusSizeOutOfRange_Serialize = 33363,
        IndexPlusSizeOutOfRange_Deserialize = 33107,
        DestArrayNull = 33360,
        SrcNull = 33104,
        UnknownTypeCode = 33109,
        // Members the PLC languages name that this copy lacked (values follow the last one).
        COD_DESERIALIZE_UNSERIALZABLE = 33667,
        COD_SERIALIZE_UNSERIALZABLE = 33668,
    };

    internal enum ErrorIDs
    {
        Ok = 0,
        VariantNull = 9516
    };
}

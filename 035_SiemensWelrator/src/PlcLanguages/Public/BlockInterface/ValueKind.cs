namespace Siemens.Welrator.PlcLanguages.Public.BlockInterface
{
    /// <summary>The kinds of a stored member value.</summary>
    public enum ValueKind : byte
    {
        /// <summary>A value the user entered as literal text.</summary>
        LiteralValue,

        /// <summary>A value given by a constant, referenced by its ident.</summary>
        Constant,

        /// <summary>A constant value inherited from the type.</summary>
        InheritedConstant,

        /// <summary>The raw bytes of an array.</summary>
        BulkValue
    }
}

namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Range type of a block signature
    /// </summary>
    public enum FailsafeBSignatureRangeType
    {
        /// <summary>
        /// No range
        /// </summary>
        None = 0,
        /// <summary>
        /// Common range
        /// </summary>
        Common = 1,
        /// <summary>
        /// 14 bit range
        /// </summary>
        _14BITA = 2,
        /// <summary>
        /// The ranges the coded compiler's signature descriptors name (callers give no values: implicit ones).
        /// </summary>
        Coded,
        Default,
        DefinitionScope,
        EntireBlock,
        Interval,
        Normal,
        Recall,
        Reduced,
        SignatureRange,
        StructuralProof,
        Undefined,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Reduced14Bit = 14,
    }
}

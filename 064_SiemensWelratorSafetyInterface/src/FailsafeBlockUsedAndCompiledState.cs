namespace Siemens.Welrator.Safety.Interface
{
    /// <summary>
    /// Describes the block used in fprogram and compiled state for a given block. 
    /// </summary>
    public enum FailsafeBlockUsedAndCompiledState
    {
        /// <summary>
        /// State is unknown
        /// </summary>
        Unknown = 0,
        /// <summary>
        /// block is not used in Fprogram and should not be there after compile
        /// </summary>
        No = 1,
        /// <summary>
        /// block is used in Fprogram and leads to a block after fcompile
        /// </summary>
        Yes = 2,
        /// <summary>
        /// block is not used in Fprogram,  but used because of fattribut
        /// </summary>
        NotUsedButFAttribut = 3,
        /// <summary>
        /// one of the sources is newer than the block created by compiler
        /// </summary>
        OutOfDate=4,
        // Members the safety parts name that this copy lacked (values follow the last one; a spelling of a member it has names that member).
        Error = 5,
        NoVersion = 6,
        NoVersionButOriginalFlagSet = 7,
        None = 8,
        NotAvailable = 9,
        NotInitialized = 10,
        NotUsedAndCompiled = 11,
        NotUsedOrNotCompiled = 12,
        USED_AND_COMPILED = 13,
        Undefined = 14,
        UnusedOrNotCompiled = 15,
        UsedAndCompiled = 16,
        UsedAndIncompletelyCompiled = 17,
        VersionDownloaded = 18,
        WasChanged = 19,
        WithoutSignature = 20,
        WíthSignature = 21,
    };

}
